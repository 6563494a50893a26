/*
 * Static image helpers. One copies a System.Drawing bitmap into a frozen WPF BitmapImage; the
 * other judges from a path's extension whether the file is a picture.
 */
using System;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows;
using System.Drawing;
using System.IO;


namespace MyDesktop.Common
{
    public class IamgeHelper
    {
        /// <summary>
        /// 将Bitmap转成BitmapSource（BitmapImage 是 BitmapSource 的子类 ） 
        /// </summary>
        /// <param name="bitmap">System.Drawing.Bitmap</param>
        /// <returns>System.Windows.Media.Imaging.BitmapImage（BitmapSource）</returns>
        public static BitmapImage ConvertBitmapToBitmapImage(System.Drawing.Bitmap bitmap)
        {
            BitmapImage bitmapImage = new BitmapImage();
            using (MemoryStream ms = new MemoryStream())
            {
                // The bitmap is re-encoded in its own RawFormat. OnLoad makes EndInit read the
                // whole stream, so the image stays valid after the using block disposes ms.
                bitmap.Save(ms, bitmap.RawFormat);
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = ms;
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                bitmapImage.Freeze();//跨线程操作
            }
            return bitmapImage;
        }

        /// <summary>
        /// 判断文件是否是图片，如果是返回True
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>True-图片,False-文件</returns>
        public static bool IsPicture(string filePath)
        {
            // Takes the text after the last dot and lowercases it, so "a.b.PNG" gives "png". A
            // path with no dot yields the whole string, so "mygif" counts as a picture, and
            // Contains also accepts extensions such as "jpgx".
            string ext = filePath.Substring(filePath.LastIndexOf(".") + 1, filePath.Length - filePath.LastIndexOf(".") - 1).ToLower();
            if (ext.Contains("jpg") || ext.Contains("png") || ext.Contains("bmp") || ext.Contains("jpeg") || ext.Contains("gif"))
            {
                return true;
            }
            return false;
        }
    }
}
