using System.Configuration;
using InvoiceToolsA.OperatorsDD;

namespace DRASATRA.Client.Invoice
{
    /// <summary>
    /// 货运统计的数据源与刷新
    /// </summary>
    internal static class Utils
    {
        /// <summary>
        /// appSettings "TicketSelect.Utils" of the host: the SQLite file holding Hztong, Yusuan and OilManage.
        /// </summary>
        public static string DataBaseFile { get; set; } = ConfigurationManager.AppSettings["TicketSelect.Utils"] ?? string.Empty;

        /// <summary>
        /// Whether the query covers the whole date range (detail mode).
        /// </summary>
        public static bool DetailMode { get; set; } = true;

        public static string GetConnectionString()
        {
            return DataBaseFile;
        }

        public static bool IsDetailMode()
        {
            return DetailMode;
        }

        /// <summary>
        /// One entry of a comma list, without the blanks around it.
        /// </summary>
        public static string NoRepeatString(string value)
        {
            return value.Trim();
        }

        public static void GetIncrementData()
        {
            OperatorDataTable.InitializeCurrentYearData_A();
        }

        public static void GetFullData()
        {
            OperatorDataTable.OpenDebugModeData();
        }

        /// <summary>
        /// "NO" once migrated data was opened.
        /// </summary>
        public static string GetSystemDatePermission()
        {
            return OperatorDataTable.OpenMigratedData().Length > 0 ? "NO" : string.Empty;
        }
    }
}
