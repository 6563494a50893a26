/*
 * Code-behind for the About dialog, which shows the plugin version plus a title and description
 * chosen by plugin type. Its OK button closes the main window passed in.
 */
using System;
using System.Windows;
using TicketSelect.Common;

namespace TicketSelect.Window
{
    /// <summary>
    /// About.xaml 的交互逻辑
    /// </summary>
    public partial class About
    {
        private BaseForm.MainWindow mainWin;
        public About(BaseForm.MainWindow _main, int nPluginType)
        {
            if (_main == null)
            {
                throw new ArgumentNullException("_main");
            }
            InitializeComponent();
            mainWin = _main;
            lblVersion.Content = "版本号 " + PluginInfo.Version.Trim();

            // Type 2 and any value other than 1 replace the title and detail text, while type 1
            // keeps the XAML defaults.
            if (nPluginType == 2)
            {
                lblTitle.Content = "DRASATRA.Plugin.VerificationT";
                lblDetail.Content = "版式文件验证工具功能与发票核验功能扩展";
            }
            else if (nPluginType != 1)
            {
                lblTitle.Content = "DRASATRA.Plugin.VerificationA";
                lblDetail.Content = "发票管理工具功能扩展";
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // This closes the main window handed to the constructor, not only this dialog.
            mainWin.Close();
        }
    }
}
