/*
 * Decompresses a whole GZip byte array into a new array by copying the decompression stream into
 * memory. Input that is truncated or not GZip makes the stream throw.
 */
using System.IO;
using System.IO.Compression;

namespace InvoiceUI.Helper
{
    /// <summary>
    /// GZip解压
    /// </summary>
    internal class GZip
    {
        private static GZip instance = new GZip();
        public static GZip Instance => instance;

        public byte[] Decompress(byte[] data)
        {
            // Disposing the GZipStream also disposes the MemoryStream it wraps.
            using (GZipStream zip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (MemoryStream ms = new MemoryStream())
            {
                zip.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
