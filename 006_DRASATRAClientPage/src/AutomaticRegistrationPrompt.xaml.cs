/*
 * Shows a generated password for a user in a prompt hosted by another window, letting the user
 * copy it or go straight to a modal password-change dialog owned by the main window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DRASATRA.Client.Page.Module.SelfRegist;

namespace DRASATRA.Client.Page
{
    /// <summary>
    /// AutomaticRegistrationPrompt.xaml 的交互逻辑
    /// </summary>
    public partial class AutomaticRegistrationPrompt : UserControl
    {
        private Window _win;
        private MainWindow _mainWindow;
        private string _userName = "";

        public AutomaticRegistrationPrompt(Window win, MainWindow mainWindow, string userName, string passWord)
        {
            InitializeComponent();
            _userName = userName;
            _win = win;
            _mainWindow = mainWindow;
            txtPassword.Text = passWord;
        }

        private void lblCopy_Click(object sender, RoutedEventArgs e)
        {
            //复制密码
            Clipboard.SetText(txtPassword.Text.Trim());
        }

        /// <summary>
        /// Closes this prompt first, then hosts a ChangePasswordDialogForJSPUser for the same user
        /// inside a generic titled window, sized 400 by 245 and hidden from the taskbar; ShowDialog
        /// blocks until that window is closed.
        /// </summary>
        private void btnUpdataPwd_Click(object sender, RoutedEventArgs e)
        {
            _win.Close();
            BaseForm.MainWindow baseForms = new BaseForm.MainWindow("密码修改");
            Grid grd = baseForms.GetGrid();
            ChangePasswordDialogForJSPUser pwdform = new ChangePasswordDialogForJSPUser(_userName);
            baseForms.Owner = (Window)_mainWindow;
            baseForms.ShowInTaskbar = false;
            grd.Children.Add(pwdform);
            baseForms.Height = 245;
            baseForms.Width = 400;
            baseForms.ShowDialog();

        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            _win.Close();
        }
    }
}
