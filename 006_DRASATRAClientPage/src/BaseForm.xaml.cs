/*
 * Provides a generic draggable window shell: callers set its title, add content to the grid
 * returned by GetGrid and show it, while Loaded applies a configured background image and a fixed
 * grid background.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System;
using System.Windows.Media;
using System.Windows.Controls;

namespace BaseForm
{
    /// <summary>
    /// BaseForm.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Path of the INI file holding the background setting, not of an image.
        /// </summary>
        string imagepath = AppDomain.CurrentDomain.BaseDirectory + @"config\sys\SysConfig.ini";

        public MainWindow()
        {
            InitializeComponent();
        }

        public MainWindow(string titleStr)
        {
            InitializeComponent();
            this.Title = titleStr;
            this.TitleName.Text = titleStr;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Reads key path in section WindowBackground; when that file does not exist the
            // default skin background under Resource\SKINS is used instead.
            string bgImagePath = INIHelper.Read("WindowBackground", "path", imagepath); ;
            if (!System.IO.File.Exists(bgImagePath))
            {
                bgImagePath = AppDomain.CurrentDomain.BaseDirectory+@"Resource\SKINS\蓝色水晶\background.jpg";
            }
            ImageBrush ib = new ImageBrush();
            ib.ImageSource = new BitmapImage(new Uri(bgImagePath, UriKind.Absolute));
            ib.Stretch = Stretch.Fill;
            this.Background = ib;


            // Both brushes use Stretch.Fill, so images are scaled to fill without keeping their
            // aspect ratio.
            string bgGridImagePath = AppDomain.CurrentDomain.BaseDirectory + @"Resource\Public\AreaBg.png"; ;
            ImageBrush ib2 = new ImageBrush();
            ib2.ImageSource = new BitmapImage(new Uri(bgGridImagePath, UriKind.Absolute));
            ib2.Stretch = Stretch.Fill;
            grid.Background = ib2;
        }

        public Grid GetGrid()
        {
            return this.grid;
        }
      

        private void x_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
