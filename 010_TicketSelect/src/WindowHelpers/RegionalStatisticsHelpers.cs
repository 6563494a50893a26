using System.Configuration;
using InvoiceToolsA.OperatorsDD;

namespace TicketSelect.Modal
{
    /// <summary>
    /// 地区统计的数据源与刷新
    /// </summary>
    internal static class Co
    {
        /// <summary>
        /// appSettings "TicketSelect.Co" of the host: the SQLite file holding lgty_upload_log, lgty_invoice and lgty_name_and_unit.
        /// </summary>
        public static string DataBaseFile { get; set; } = ConfigurationManager.AppSettings["TicketSelect.Co"] ?? string.Empty;

        /// <summary>
        /// Codes of the tabs to show; empty shows every tab.
        /// </summary>
        public static string TabCodes { get; set; } = string.Empty;

        public static string GetSqliteDB()
        {
            return DataBaseFile;
        }

        public static string SwitchPermission()
        {
            return TabCodes;
        }

        public static void Increment()
        {
            OperatorDataTable.InitializeCurrentYearData_A();
        }

        public static void Complete()
        {
            OperatorDataTable.OpenDebugModeData();
        }

        /// <summary>
        /// "全部" once migrated data was opened.
        /// </summary>
        public static string GetHWFPOrJDC()
        {
            return OperatorDataTable.OpenMigratedData().Length > 0 ? "全部" : string.Empty;
        }
    }
}
