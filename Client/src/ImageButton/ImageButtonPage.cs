/*
 * Builds one icon entirely in code: the button's header stacks the image over the label, and a
 * single grid cell layers the button, a dark mask, a thin progress bar, a NEW badge and two
 * coloured dots. Every overlay starts collapsed and is exposed internally so that
 * ImageButtonPlugIn can hand it to a page, which decides when to show it. Context-menu items are
 * added only through AddMenuItem, which copies the button's current data into each item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ButtonControl;

namespace ImageButton
{
    /// <summary>
    /// One icon of a desktop or template page: the clickable ButtonControl (image over a label,
    /// the summary as tooltip) with its context menu, and the marks laid over it (new label, red
    /// and blue points, download progress and its mask), all hidden until a page shows them.
    /// </summary>
    public class ImageButtonPage : UserControl
    {
        internal readonly ControlLibrary.ButtonControl button = new ControlLibrary.ButtonControl();
        internal readonly Image image = new Image();
        internal readonly TextBlock label = new TextBlock();
        internal readonly Border newLabel = new Border();
        internal readonly TextBlock redPoint = new TextBlock();
        internal readonly TextBlock bluePoint = new TextBlock();
        internal readonly ProgressBar progressBar = new ProgressBar();
        internal readonly TextBlock downloadProcessMask = new TextBlock();

        public ImageButtonPage()
        {
            // The image is fixed at 48 by 48 with Uniform stretch, so every source image keeps its
            // aspect ratio in the same box and the icons line up.
            image.Width = 48;
            image.Height = 48;
            image.Stretch = Stretch.Uniform;
            label.TextAlignment = TextAlignment.Center;
            label.TextWrapping = TextWrapping.Wrap;
            label.HorizontalAlignment = HorizontalAlignment.Center;
            StackPanel header = new StackPanel();
            header.Children.Add(image);
            header.Children.Add(label);
            button.Header = header;
            // The empty menu is created up front so AddMenuItem can add to it; if
            // ImageButtonPlugIn.isMenu later sets it to null, AddMenuItem creates a new one.
            button.ContextMenu = new ContextMenu();

            newLabel.Child = new TextBlock { Text = "NEW", Foreground = Brushes.White, FontSize = 10 };
            newLabel.Background = Brushes.OrangeRed;
            newLabel.HorizontalAlignment = HorizontalAlignment.Right;
            newLabel.VerticalAlignment = VerticalAlignment.Top;
            newLabel.Visibility = Visibility.Collapsed;
            redPoint.Text = "●";
            redPoint.Foreground = Brushes.Red;
            bluePoint.Text = "●";
            bluePoint.Foreground = Brushes.DodgerBlue;
            // Both dots sit in the top-right corner, so when both are visible the blue one, which
            // is added to the grid later, covers the red one.
            foreach (TextBlock point in new[] { redPoint, bluePoint })
            {
                point.HorizontalAlignment = HorizontalAlignment.Right;
                point.VerticalAlignment = VerticalAlignment.Top;
                point.Visibility = Visibility.Collapsed;
            }
            progressBar.Height = 6;
            progressBar.VerticalAlignment = VerticalAlignment.Bottom;
            progressBar.Visibility = Visibility.Collapsed;
            // An alpha of 0x88 makes the mask semi-transparent black, so the icon stays visible
            // beneath it during a download.
            downloadProcessMask.Background = new SolidColorBrush(Color.FromArgb(0x88, 0, 0, 0));
            downloadProcessMask.Foreground = Brushes.White;
            downloadProcessMask.TextAlignment = TextAlignment.Center;
            downloadProcessMask.Visibility = Visibility.Collapsed;

            // Children of the grid share one cell and are drawn in the order they are added, from
            // the button at the bottom up through the mask and progress bar to the badge and dots,
            // so the marks stay visible above the mask.
            Grid grid = new Grid();
            grid.Children.Add(button);
            grid.Children.Add(downloadProcessMask);
            grid.Children.Add(progressBar);
            grid.Children.Add(newLabel);
            grid.Children.Add(redPoint);
            grid.Children.Add(bluePoint);
            Content = grid;
        }

        internal void SetImage(string url)
        {
            // RelativeOrAbsolute lets url be either an absolute address or a relative path.
            image.Source = new BitmapImage(new System.Uri(url, System.UriKind.RelativeOrAbsolute));
        }

        /// <summary>Adds an item of the icon's context menu carrying the icon's data.</summary>
        internal MenuItemControl AddMenuItem(string header, int operation)
        {
            if (button.ContextMenu == null)
            {
                button.ContextMenu = new ContextMenu();
            }
            // The item copies the button's plugin name, object id, XML flag and category as they
            // are now, so a page must set those on the button first; later changes to the button
            // do not reach items that already exist.
            MenuItemControl item = new MenuItemControl
            {
                Header = header,
                Operation = operation,
                MenuItemName = button.PluginName,
                ObjId = button.ObjId,
                IsFormXML = button.IsFormXML,
                CategoryName = button.CategoryName
            };
            button.ContextMenu.Items.Add(item);
            return item;
        }
    }
}
