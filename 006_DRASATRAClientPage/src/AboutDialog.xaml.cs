using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace DRASATRA.Client.Page
{
    /// <summary>
    /// AboutDialog.xaml 的交互逻辑
    /// </summary>
    public partial class AboutDialog : UserControl
    {
        private Window _win;

        public AboutDialog(Window win)
        {
            InitializeComponent();
            _win = win;
            LoadBanner();
            LoadVersion();
        }

        private void LoadBanner()
        {
            string filePath = AppDomain.CurrentDomain.BaseDirectory + @"Resource\Public\about_banner.jpg";
            try
            {
                // Any exception while creating the image is swallowed, leaving the banner empty.
                AboutBanner.Source = new BitmapImage(new Uri(filePath, UriKind.Absolute));
            }
            catch (Exception)
            {
            }
        }

        private void LoadVersion()
        {
            this.txtb_Version.Text = "当前版本："+MainWindow.Version;

            string year = string.Empty;
            try
            {
                // Uses the fourth dot-separated part: "1.2.3.20150601" gives "2015" after the trim
                // below; with fewer than four parts the throw is caught, year stays empty and the
                // current year is used.
                year = MainWindow.Version.Split('.')[3];
                if (year.Length == 8 && year.StartsWith("20"))
                {
                    year = year.Substring(0, 4);
                }
            }
            catch
            {
            }
            if (String.IsNullOrEmpty(year))
            {
                year = System.DateTime.Now.Year.ToString();
            }
            this.txtb_Copyright.Text = string.Format("版权所有:@2014-{0}  示例软件公司",year);
        }

        private void Image_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _win.Close();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _win.Close();
        }
    }
}
