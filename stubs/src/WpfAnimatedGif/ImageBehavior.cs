// Stand-in for WpfAnimatedGif's ImageBehavior (the WpfAnimatedGif package is not served). It
// shows the given source in the Image (a gif shows its first frame); it does not animate.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfAnimatedGif
{
    public static class ImageBehavior
    {
        public static readonly DependencyProperty AnimatedSourceProperty =
            DependencyProperty.RegisterAttached("AnimatedSource", typeof(ImageSource), typeof(ImageBehavior),
                new PropertyMetadata(null, (d, e) => { Image image = d as Image; if (image != null) image.Source = (ImageSource)e.NewValue; }));

        public static void SetAnimatedSource(Image obj, ImageSource value)
        {
            obj.SetValue(AnimatedSourceProperty, value);
        }
    }
}
