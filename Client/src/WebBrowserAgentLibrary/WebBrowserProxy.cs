/*
 * Sets a proxy for WinINet, which the in-process WebBrowser controls use, by marshalling an
 * INTERNET_PROXY_INFO into unmanaged memory and passing it to InternetSetOption with a null
 * handle.
 */
using System;
using System.Runtime.InteropServices;

namespace WebBrowserAgentLibrary
{
    /// <summary>
    /// Sets the proxy of the in-process IE WebBrowser controls: WinINet's per-process proxy option.
    /// </summary>
    public static class WebBrowserProxy
    {
        private const int INTERNET_OPTION_PROXY = 38;
        private const int INTERNET_OPEN_TYPE_PROXY = 3;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct INTERNET_PROXY_INFO
        {
            public int dwAccessType;
            public IntPtr proxy;
            public IntPtr proxyBypass;
        }

        [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int dwBufferLength);

        /// <summary>
        /// proxy is "host:port"; throws when WinINet refuses it.
        /// </summary>
        public static void SetProxy(string proxy)
        {
            // The struct holds pointers rather than strings, so both strings are first copied into
            // unmanaged ANSI memory.
            INTERNET_PROXY_INFO info = new INTERNET_PROXY_INFO
            {
                dwAccessType = INTERNET_OPEN_TYPE_PROXY,
                proxy = Marshal.StringToHGlobalAnsi(proxy),
                proxyBypass = Marshal.StringToHGlobalAnsi("local")
            };
            IntPtr buffer = Marshal.AllocCoTaskMem(Marshal.SizeOf(info));
            try
            {
                Marshal.StructureToPtr(info, buffer, false);
                // The null handle applies the option to the process rather than to a single
                // session; the last Win32 error is read right after the call fails, before
                // anything else can overwrite it.
                if (!InternetSetOption(IntPtr.Zero, INTERNET_OPTION_PROXY, buffer, Marshal.SizeOf(info)))
                {
                    throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
                }
            }
            finally
            {
                // The buffer and both strings are unmanaged, so they are freed here whether or not
                // the call succeeded or threw.
                Marshal.FreeCoTaskMem(buffer);
                Marshal.FreeHGlobal(info.proxy);
                Marshal.FreeHGlobal(info.proxyBypass);
            }
        }
    }
}
