using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace MyDesktop.Properties
{
    /// <summary>
    /// The part's images. The image files are not in the repository: OperatingAreabg, the
    /// background of the icon strip, is a blank placeholder (a white PNG).
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap OperatingAreabg
        {
            get
            {
                using (Bitmap blank = new Bitmap(1, 1))
                {
                    blank.SetPixel(0, 0, Color.White);
                    MemoryStream png = new MemoryStream();
                    blank.Save(png, ImageFormat.Png);
                    return new Bitmap(png);
                }
            }
        }
    }
}
