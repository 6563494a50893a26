// Stand-in for Wpf.Controls.SplitButton of the third-party assembly Wpf.SplitButton (not served by any registry).
// A button whose click raises Click; the MenuItem children written inside it in XAML form its drop-down menu,
// which opens on the button's right edge (the arrow part) or on a right click.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

namespace Wpf.Controls
{
    [ContentProperty("Items")]
    public class SplitButton : Button
    {
        private const double ArrowWidth = 16;

        public SplitButton()
        {
            ContextMenu = new ContextMenu();
        }

        /// <summary>The drop-down menu's items.</summary>
        public ItemCollection Items
        {
            get { return ContextMenu.Items; }
        }

        protected override void OnClick()
        {
            // A click on the arrow part opens the menu; elsewhere the button's own Click is raised.
            if (Mouse.LeftButton == MouseButtonState.Released && IsMouseOver
                && Mouse.GetPosition(this).X > ActualWidth - ArrowWidth && Items.Count > 0)
            {
                ContextMenu.PlacementTarget = this;
                ContextMenu.Placement = PlacementMode.Bottom;
                ContextMenu.IsOpen = true;
                return;
            }
            base.OnClick();
        }
    }
}
