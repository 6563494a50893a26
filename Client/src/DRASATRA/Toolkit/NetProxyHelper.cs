using System;
using System.Net;
using Microsoft.Win32;

namespace DRASATRA.Toolkit.NetProxyHelper
{
    /// <summary>
    /// The proxy settings of this program (Config\sys\NetworkSet.ini: agentType "1" = own proxy,
    /// serverAddress, port, userName, passWord, authScheme) and of the system's browser (the IE
    /// Internet Settings in the registry: ProxyEnable, ProxyServer).
    /// </summary>
    public static class NetProxyHelper
    {
        private static string NetworkSetPath
        {
            get { return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "sys", "NetworkSet.ini"); }
        }

        /// <summary>
        /// true when the browser uses a proxy; address and port receive it ("http=" entry of a
        /// per-protocol list).
        /// </summary>
        public static bool DidBrowserSetNetProxy(ref string address, ref string port)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings"))
            {
                if (key == null || Convert.ToInt32(key.GetValue("ProxyEnable", 0)) != 1) return false;
                string server = Convert.ToString(key.GetValue("ProxyServer", ""));
                foreach (string entry in server.Split(';'))
                {
                    if (entry.IndexOf('=') < 0 || entry.StartsWith("http=", StringComparison.OrdinalIgnoreCase))
                    {
                        server = entry.Substring(entry.IndexOf('=') + 1);
                        break;
                    }
                }
                int colon = server.LastIndexOf(':');
                if (colon <= 0) return false;
                address = server.Substring(0, colon);
                port = server.Substring(colon + 1);
                return true;
            }
        }

        /// <summary>
        /// true when this program is set to its own proxy (agentType "1" with an address).
        /// </summary>
        public static bool DidMicroTaxSetNetProxy(out string ip, out string port, out string userName, out string passWord, out string authScheme)
        {
            ip = INIHelper.Read("serverAddress", "Value", NetworkSetPath);
            port = INIHelper.Read("port", "Value", NetworkSetPath);
            userName = INIHelper.Read("userName", "Value", NetworkSetPath);
            passWord = INIHelper.Read("passWord", "Value", NetworkSetPath);
            authScheme = INIHelper.Read("authScheme", "Value", NetworkSetPath);
            return INIHelper.Read("agentType", "Value", NetworkSetPath).Equals("1") && !string.IsNullOrEmpty(ip);
        }

        /// <summary>
        /// The browser's proxy, with the proxy account saved in this program's settings.
        /// </summary>
        public static bool DidBrowserSetNetProxyAndGetUserAndPassword(out string ip, out string port, out string userName, out string passWord)
        {
            ip = "";
            port = "";
            userName = INIHelper.Read("userName", "Value", NetworkSetPath);
            passWord = INIHelper.Read("passWord", "Value", NetworkSetPath);
            return DidBrowserSetNetProxy(ref ip, ref port);
        }

        /// <summary>
        /// The proxy for web requests: this program's own, else the browser's, else none (null).
        /// </summary>
        public static IWebProxy GetMyWebProxy()
        {
            string ip, port, userName, passWord, authScheme;
            if (DidMicroTaxSetNetProxy(out ip, out port, out userName, out passWord, out authScheme)
                || DidBrowserSetNetProxyAndGetUserAndPassword(out ip, out port, out userName, out passWord))
            {
                return new WebProxy(ip + ":" + port, false) { Credentials = new NetworkCredential(userName, passWord) };
            }
            return null;
        }
    }
}
