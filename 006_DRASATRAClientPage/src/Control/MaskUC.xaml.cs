/*
 * Shows a stack of mask images that the user clicks away one at a time. On load, the last entry of
 * maskSources goes into lastImage and the others are added to the main panel as clickable images.
 * Clicking an image hides it and advances index. The flag of the entry at index then decides
 * whether the close button is shown, and mouse enter and leave on the grid apply the same rule.
 * After layout, the close button is placed near the top-right corner of lastImage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DRASATRA.Client.Page.Model;
using WpfAnimatedGif;

namespace DRASATRA.Client.Page.Control
{
    /// <summary>
    /// MaskUC.xaml 的交互逻辑
    /// </summary>
    public partial class MaskUC : UserControl
    {
        /// <summary>
        /// maskSources maps image source strings to a flag. Entries are used in the dictionary's
        /// enumeration order, and a value of 1 marks the entry after which the close button may
        /// appear.
        /// </summary>
        public MaskUC(Dictionary<string, int> maskSources)
        {
            InitializeComponent();
            this.maskSources = maskSources;
        }

        /// <summary>
        /// Number of images clicked away so far. After n clicks, entries 0 to n-1 are hidden and
        /// entry n is the one in view.
        /// </summary>
        private int index = 0;
        public Mask maskInfo = new Mask();
        private Dictionary<string, int> maskSources;

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (maskSources == null || maskSources.Count == 0) { return; }
            var count = maskSources.Count;
            ImageSourceConverter imageSourceConvert = new ImageSourceConverter();
            ImageSource bi3 = (ImageSource)imageSourceConvert.ConvertFrom(maskSources.Keys.ToList()[count - 1]);
            ImageBehavior.SetAnimatedSource(lastImage, bi3);

            // Images are added from the second-to-last entry down to the first. Later children of
            // a WPF panel draw on top, so entry 0 ends up topmost and is clicked first.
            for (int i = count - 2; i >= 0; i--)
            {
                var image = new Image();
                main.Children.Add(image);
                image.MouseLeftButtonUp += new MouseButtonEventHandler(image_MouseLeftButtonUp);

                imageSourceConvert = new ImageSourceConverter();
                ImageSource imageSource = (ImageSource)imageSourceConvert.ConvertFrom(maskSources.Keys.ToList()[i]);
                ImageBehavior.SetAnimatedSource(image, imageSource);
            }

            // The worker only queues a call back onto the UI thread at Background priority. The
            // size code therefore runs after pending layout work, when lastImage and guideUC have
            // their actual sizes.
            System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker();
            bw.DoWork += new System.ComponentModel.DoWorkEventHandler(delegate
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(() =>
                {
                    // Passes null for the event args; UserControl_SizeChanged never reads e.
                    this.UserControl_SizeChanged(this, null);
                }));
            });
            bw.RunWorkerAsync();
        }

        private void image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var tImage = (Image)sender;
            tImage.Visibility = Visibility.Hidden;
            index++;
            if (maskSources.Values.ToList()[index] == 1)//最后一张蒙版，显示关闭按钮
            {
                close.Visibility = Visibility.Visible;
            }
            else
            {
                close.Visibility = Visibility.Hidden;
            }
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            main.Width = lastImage.Width;
            main.Height = lastImage.Height;

            // Assumes lastImage is centred in guideUC and puts the button 5 pixels inside its
            // corner. With guideUC at 800x600 and the image at 400x300, the top margin is 155 and
            // the right margin is 205.
            var marginTop = (guideUC.ActualHeight - lastImage.ActualHeight) / 2 + 5d;//顶部边
            var marginRight = (guideUC.ActualWidth - lastImage.ActualWidth) / 2 + 5d;//右侧
            close.Margin = new Thickness(0, marginTop, marginRight, 0);
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            // Same flag test as in the click handler, so hovering over the grid shows the button
            // only when the entry in view allows it.
            if (maskSources == null || maskSources.Count == 0) { return; }
            if (maskSources.Values.ToList()[index] == 1)//最后一张蒙版，显示关闭按钮
            {
                close.Visibility = Visibility.Visible;
            }
            else
            {
                close.Visibility = Visibility.Hidden;
            }
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            close.Visibility = Visibility.Hidden;
        }
    }
}
