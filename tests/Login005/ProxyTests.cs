using DRASATRA.Toolkit.NetProxyHelper;
using Microsoft.Win32;
using Xunit;

namespace Login005
{
    /// <summary>
    /// The proxy the detail view gives its browser when this program has none of its own: the
    /// browser's (IE Internet Settings; Mono keeps the registry in files).
    /// </summary>
    public class ProxyTests
    {
        [Fact]
        public void BrowsersHttpEntryIsTakenWhenEnabled()
        {
            const string keyPath = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath))
            {
                object enable = key.GetValue("ProxyEnable"), server = key.GetValue("ProxyServer");
                try
                {
                    key.SetValue("ProxyEnable", 1, RegistryValueKind.DWord);
                    key.SetValue("ProxyServer", "https=10.1.1.1:8443;http=10.1.1.1:3128");

                    string address = "", port = "";
                    Assert.True(NetProxyHelper.DidBrowserSetNetProxy(ref address, ref port));
                    Assert.Equal("10.1.1.1:3128", address + ":" + port);
                    Assert.Equal(new System.Uri("http://10.1.1.1:3128/"), ((System.Net.WebProxy)NetProxyHelper.GetMyWebProxy()).Address);

                    key.SetValue("ProxyEnable", 0, RegistryValueKind.DWord);
                    Assert.False(NetProxyHelper.DidBrowserSetNetProxy(ref address, ref port));
                    Assert.Null(NetProxyHelper.GetMyWebProxy());
                }
                finally
                {
                    if (enable == null) key.DeleteValue("ProxyEnable", false); else key.SetValue("ProxyEnable", enable);
                    if (server == null) key.DeleteValue("ProxyServer", false); else key.SetValue("ProxyServer", server);
                }
            }
        }
    }
}
