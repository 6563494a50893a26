/*
 * A MenuItem that carries a plugin name. The name is stored in a plain backing field without
 * validation.
 */
using System.Windows.Controls;

namespace MyDesktop.UserCtl
{
    public class MenuItemCtl : MenuItem
    {
        private string pluginName;
        public string PluginName
        {
            get
            {
                return pluginName;
            }
            set
            {
                pluginName = value;
            }
        }
    }
}
