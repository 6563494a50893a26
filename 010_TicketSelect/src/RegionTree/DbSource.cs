using System.Configuration;
namespace RegionTree
{
    /// <summary>
    /// 地区库
    /// </summary>
    internal static class DbSource
    {
        /// <summary>
        /// appSettings "TicketSelect.DbSource" of the host: the SQLite file holding the region table fs(fsId, fsName).
        /// </summary>
        public static string DataBaseFile { get; set; } = ConfigurationManager.AppSettings["TicketSelect.DbSource"] ?? string.Empty;

        public static string GetConnectionString()
        {
            return DataBaseFile;
        }
    }
}
