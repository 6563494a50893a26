/*
 * Shows a web page inside the display panel, with a back image above it. Clicking back empties and
 * collapses the overlay grid, empties the display, and shows the grid that was visible before.
 * Hovering over back swaps its picture between two image files under the application's base
 * directory.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;


namespace MyDesktop.UserCtl
{
    public partial class InformationDisplay : UserControl
    {
        /// <summary>
        /// These initial grids are placeholders that the constructor always replaces.
        /// </summary>
        Grid grid = new Grid();
        Grid lastDisplaygd = new Grid();
        /// <summary>
        /// grid1 is the grid to show again on back. grid2 is the overlay that back empties and
        /// collapses.
        /// </summary>
        public InformationDisplay(WebBrowser web,Grid grid1,Grid grid2)
        {
            // InitializeComponent has to run before display and back are used, because it creates
            // those named elements.
            this.InitializeComponent();
            grid = grid2;
            lastDisplaygd = grid1;
            this.display.Children.Add(web);
        }

        /// <summary>
        /// 005's detail view: builds its own browser on url and shows title; back hides grid3 and
        /// grid2 and restores grid1.
        /// </summary>
        public InformationDisplay(string url, Grid grid2, Grid grid1, string title, Grid grid3, string uid, Window window, string userInfo)
            : this(new WebBrowser(), grid1, grid3)
        {
            ((Grid)this.Content).Children.Add(new TextBlock { Text = title, HorizontalAlignment = HorizontalAlignment.Center });
            ((WebBrowser)this.display.Children[0]).Navigate(url);
            this.back.MouseLeftButtonDown += (s, e) => grid2.Visibility = Visibility.Collapsed;
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clearing display removes the WebBrowser, so this instance shows nothing after back
            // until new content is added.
            grid.Children.Clear();
            display.Children.Clear();
            grid.Visibility = Visibility.Collapsed;
            lastDisplaygd.Visibility = Visibility.Visible;

        }

        //出入之后变图片
        private void back_MouseEnter(object sender, MouseEventArgs e)
        {

            Image img = (Image)sender;
            // BaseDirectory ends with a separator, so plain concatenation gives a full path beside
            // the executable.
            string file = AppDomain.CurrentDomain.BaseDirectory + @"Resource\PUBLIC\hot_back.png";
            this.back.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(file, UriKind.RelativeOrAbsolute));
            
        }

        private void back_MouseLeave(object sender, MouseEventArgs e)
        {
            Image img = (Image)sender;
            // This restores the normal back image when the pointer leaves.
            string file = AppDomain.CurrentDomain.BaseDirectory + @"Resource\PUBLIC\back2.png";
            this.back.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(file, UriKind.RelativeOrAbsolute));
        }
    }
}
