using System.Configuration;
using InvoiceToolsA.OperatorsDD;

namespace InvoiceCommon
{
    /// <summary>
    /// 机动车发票查询的数据源与刷新
    /// </summary>
    internal static class InvoiceHelper
    {
        /// <summary>
        /// appSettings "TicketSelect.InvoiceHelper" of the host: the SQLite file the vehicle invoice queries read.
        /// </summary>
        public static string DataBaseFile { get; set; } = ConfigurationManager.AppSettings["TicketSelect.InvoiceHelper"] ?? string.Empty;

        /// <summary>
        /// Whether the extended base query is used.
        /// </summary>
        public static bool ExtendedMode { get; set; } = true;

        public static string GetDatabasePath()
        {
            return DataBaseFile;
        }

        public static bool IsExtendedMode()
        {
            return ExtendedMode;
        }

        public static void PrepareAdvancedRefresh()
        {
            OperatorDataTable.OpenDebugModeData();
        }

        public static void PrepareIncrementRefresh()
        {
            OperatorDataTable.InitializeCurrentYearData_A();
        }

        /// <summary>
        /// The data title the migration opened.
        /// </summary>
        public static string MigrateOldData()
        {
            return OperatorDataTable.OpenMigratedData();
        }
    }
}
