namespace RegionTree
{
    /// <summary>
    /// 地区库
    /// </summary>
    internal static class DbSource
    {
        /// <summary>
        /// The SQLite file holding the region table fs(fsId, fsName).
        /// </summary>
        public static string DataBaseFile { get; set; } = string.Empty;

        public static string GetConnectionString()
        {
            return DataBaseFile;
        }
    }
}
