using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DRASATRA.Client.Plugin.Core;

namespace DRASATRA.Client.Plugin.Manager
{
    /// <summary>
    /// 插件管理: loads the public IModule classes of the DLLs in a folder into Plugins.
    /// </summary>
    public class PluginManager
    {
        private static readonly PluginManager instance = new PluginManager();
        private static readonly List<IModule> plugins = new List<IModule>();

        public static PluginManager GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// 已加载的插件
        /// </summary>
        public static List<IModule> Plugins
        {
            get { return plugins; }
        }

        /// <summary>
        /// 搜索目录下的插件; a class already loaded (same type name) is not added twice.
        /// </summary>
        public void SearchPlugins(string dir)
        {
            if (!Directory.Exists(dir))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(dir, "*.dll"))
            {
                Type[] types;
                try
                {
                    types = Assembly.LoadFrom(file).GetTypes();
                }
                catch (Exception ex)
                {
                    LogHelper.ErrorLog(file, ex);
                    continue;
                }
                foreach (Type type in types)
                {
                    if (type.IsClass && !type.IsAbstract && typeof(IModule).IsAssignableFrom(type)
                        && !plugins.Exists(p => p.GetType().FullName == type.FullName))
                    {
                        plugins.Add((IModule)Activator.CreateInstance(type));
                    }
                }
            }
        }
    }
}
