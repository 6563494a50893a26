using System;
using System.IO;
using System.Net;

namespace DRASATRA.Client.Page.Common
{
    /// <summary>
    /// 通过http协议下载文件（FTP 下载见 FTPHelper）
    /// </summary>
    public class DownloadHelper
    {
        /// <summary>
        /// Returns "1" on success, otherwise the exception text (as FTPHelper does); a failed
        /// download leaves no file behind.
        /// </summary>
        public static string HttpDownload(string localFile, string remoteFile)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(localFile));
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(remoteFile, localFile);
                }
                return "1";
            }
            catch (Exception ex)
            {
                if (File.Exists(localFile))
                {
                    File.Delete(localFile);
                }
                return ex.ToString();
            }
        }
    }
}
