namespace Aisino.Plugin.Core
{
    /// <summary>
    /// Numbered strings of 004's licence check (registry paths and value names, the checker's
    /// CLSID, app and business code prefixes, file names). The table is not part of the source:
    /// every id gives string.Empty.
    /// </summary>
    public static class StringTable
    {
        public static string Get(int id)
        {
            return string.Empty;
        }
    }
}
