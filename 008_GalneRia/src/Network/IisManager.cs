/*
 * Looks up sites under the local IIS W3SVC metabase node through ADSI and finds the first site
 * whose first binding uses the given port. It then reports whether that site already holds a
 * virtual directory with the given name under its Root entry. The result is a code: 0 when no site
 * uses the port, -1 when the directory is found, -2 when the port matches without it, and 1 when
 * the node has no children.
 */
using System;
using System.DirectoryServices;
using System.IO;
using System.Runtime.CompilerServices;
namespace GalneRia.Network
{
    /// <summary>
    /// 这个类用于检测是否能够自动创建IIS站点
    /// </summary>
    public static class IisManager
    {
        /// <summary>
        /// 通过C#代码查询服务器端口
        /// </summary>
        /// <param name="serviceName">服务名称</param>
        /// <param name="port">服务端口</param>
        /// <param name="virtualDirName">虚拟目录名称</param>
        /// <returns>查询结果</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int QuerySitePortByCSharp(string serviceName, string port, string virtualDirName)
        {
            try
            {
				var localPath = "IIS://localhost/W3SVC/" + serviceName;
                DirectoryEntry entry = new DirectoryEntry(localPath);
                if (entry.Children == null)
                {
                    return 1;
                }

                foreach (DirectoryEntry site in entry.Children)
                {
                    //网站是否存在
                    if (site.Properties["ServerBindings"].Value == null)
                        continue;
                    //从ServerBingings获取端口号
                    string serverBinding = site.Properties["ServerBindings"][0].ToString();
                    // IIS bindings read "IP:port:host", so ":80:" splits into "", "80" and "", and
                    // index 1 holds the port.
                    string[] bindingParts = serverBinding.Split(new char[] { ':' });
                    string sitePort = string.Empty;
                    if (bindingParts[1] != null)
                    {
                        sitePort = bindingParts[1];
                    }

                    // The match is on text, so "080" does not equal "80".
                    if (sitePort.Equals(port, StringComparison.OrdinalIgnoreCase))
                    {
                        //检查站点是否存在
                        foreach (DirectoryEntry virtualDir in site.Children)
                        {
                            if (virtualDir.Path.EndsWith("Root", StringComparison.OrdinalIgnoreCase))
							{
								foreach (DirectoryEntry childVirtualDir in virtualDir.Children)
								{
                                    // Only direct children of a Root entry are checked, so deeper
                                    // virtual directories are not seen.
                                    if (childVirtualDir.SchemaClassName.EndsWith("VirtualDir", StringComparison.CurrentCulture))
                                    {
                                        if (childVirtualDir.Name.Equals(virtualDirName, StringComparison.OrdinalIgnoreCase))
                                        {
                                            return -1;	//错误：网站已存在
                                        }
                                    }
								}
                            }
                        }
                        //不存在网站
                        return -2;	//错误：域名已存在
                    }
                }
				return 0;
            }
            catch (Exception ex)
            {
				Common.LogUtility.Error("测试IIS站点错误:" + ex.Message + "," + ex.Source);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }
    }
}
