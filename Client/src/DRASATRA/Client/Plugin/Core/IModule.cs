using System.Windows.Controls;

namespace DRASATRA.Client.Plugin.Core
{
    /// <summary>
    /// 插件: a class of a DLL in the plug-in folder (010 Select) that the client lists and opens.
    /// </summary>
    public interface IModule
    {
        string PluginName { get; set; }
        bool IsMax { get; set; }
        UserControl GetPluginWindow(object[] param);
    }
}
