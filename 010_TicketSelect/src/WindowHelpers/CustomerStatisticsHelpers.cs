using System.Configuration;
using InvoiceToolsA.OperatorsDD;

namespace TicketSelect.Window
{
    /// <summary>
    /// 进销项统计的数据源与刷新
    /// </summary>
    internal static class SqlAssemblyES
    {
        /// <summary>
        /// appSettings "TicketSelect.SqlAssemblyES" of the host: the SQLite file holding tb_InvHead, tb_SmallQuotaInvoice and the two further tables.
        /// </summary>
        public static string DataBaseFile { get; set; } = ConfigurationManager.AppSettings["TicketSelect.SqlAssemblyES"] ?? string.Empty;

        /// <summary>
        /// Codes of the tabs to show; empty shows every tab.
        /// </summary>
        public static string TabCodes { get; set; } = string.Empty;

        public static string GetConnectionString()
        {
            return DataBaseFile;
        }

        public static string GetVisibleTabCodes()
        {
            return TabCodes;
        }

        public static void IncrementRefresh()
        {
            OperatorDataTable.InitializeCurrentYearData_A();
        }

        public static void AdvancedRefresh()
        {
            OperatorDataTable.OpenDebugModeData();
        }

        /// <summary>
        /// "5" once migrated data was opened.
        /// </summary>
        public static string GetDataMigrationFlag()
        {
            return OperatorDataTable.OpenMigratedData().Length > 0 ? "5" : string.Empty;
        }
    }
}
