/*
 * A user control whose visual content comes entirely from its XAML, loaded in the constructor.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace MyDesktop.UserCtl
{
    public partial class ImageButton : UserControl
    {
        public ImageButton()
        {
            this.InitializeComponent();
        }
    }
}
