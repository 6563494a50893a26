namespace TicketSelect.Common
{
    /// <summary>
    /// 插件信息
    /// </summary>
    internal static class PluginInfo
    {
        /// <summary>
        /// The plug-in's version in the x.x.x form, taken from the assembly version.
        /// </summary>
        public static string Version
        {
            get { return typeof(PluginInfo).Assembly.GetName().Version.ToString(3); }
        }
    }
}
