/*
 * Calls WinINet's InternetSetOption with a null handle, no buffer and option 42, ignoring its
 * boolean result and last error.
 */
using System;
using System.Runtime.InteropServices;

namespace MyDesktop.Common
{
    public class IEhelper
    {
        //重置IE的session
        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int lpdwBufferLength);

        public static void ResetSession()
        {
            InternetSetOption(IntPtr.Zero, 42, IntPtr.Zero, 0);
        }
    }
}
