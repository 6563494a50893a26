using System.Windows;
using System.Windows.Controls;
using ButtonControl;

namespace ImageButton
{
    /// <summary>
    /// Builds one icon (an ImageButtonPage) and hands out its parts to the desktop (007) and
    /// template (012) pages. The menu items take the icon's name, id and origin at the time they
    /// are asked for, so a page sets those on the button first. Operation 1 edits the address,
    /// 2 deletes the icon.
    /// </summary>
    public class ImageButtonPlugIn
    {
        private readonly ImageButtonPage page = new ImageButtonPage();

        public UserControl GetUserControl()
        {
            return page;
        }

        public ControlLibrary.ButtonControl GetImageButton()
        {
            return page.button;
        }

        public void Setlable(string text)
        {
            page.label.Text = text;
        }

        public void SetSummary(string summary)
        {
            page.button.ToolTip = string.IsNullOrEmpty(summary) ? null : summary;
        }

        /// <summary>Applies the style of that key when the application or page has one.</summary>
        public void SetLayoutMode(string styleKey)
        {
            Style style = page.TryFindResource(styleKey) as Style;
            if (style != null)
            {
                page.button.Style = style;
            }
        }

        public void SetImageUrl(string url)
        {
            page.SetImage(url);
        }

        public void IsLable(bool show)
        {
            page.label.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>Takes the context menu off the icon.</summary>
        public void isMenu()
        {
            page.button.ContextMenu = null;
        }

        public MenuItemControl GetMenuItem()
        {
            return page.AddMenuItem("删除", 2);
        }

        public MenuItemControl GetupdateMenuItem()
        {
            return page.AddMenuItem("修改", 1);
        }

        public Border GetNewLabel()
        {
            return page.newLabel;
        }

        public TextBlock GetRedPoint()
        {
            return page.redPoint;
        }

        public TextBlock GetBluePoint()
        {
            return page.bluePoint;
        }

        public TextBlock GetDownloadProcessMask()
        {
            return page.downloadProcessMask;
        }

        public ProgressBar GetProgressBar()
        {
            return page.progressBar;
        }
    }
}
