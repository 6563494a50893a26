using System.Diagnostics;
using System.IO;

namespace DRASATRA.Toolkit
{
    /// <summary>
    /// The client's version (007 calls the same thing GlobalTax.GetSysVersion).
    /// </summary>
    public static class WsptSdkA
    {
        /// <summary>
        /// The file version of the program at path; an empty path means this client (MicroTax).
        /// A missing file gives "".
        /// </summary>
        public static string GetSysVersion(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return typeof(WsptSdkA).Assembly.GetName().Version.ToString();
            }
            if (!File.Exists(path))
            {
                return "";
            }
            return FileVersionInfo.GetVersionInfo(path).FileVersion ?? "";
        }
    }
}
