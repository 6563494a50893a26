using System.Configuration;
using InvoiceToolsA.OperatorsDD;

namespace SWJCZPZ
{
    /// <summary>
    /// 时间统计数据库
    /// </summary>
    internal static class DataSqlite
    {
        /// <summary>
        /// appSettings "TicketSelect.DataSqlite" of the host: the SQLite file holding the invoice and invoice_base tables.
        /// </summary>
        public static string DataBaseFile { get; set; } = ConfigurationManager.AppSettings["TicketSelect.DataSqlite"] ?? string.Empty;

        public static string GetMstConnection()
        {
            return DataBaseFile;
        }
    }

    internal static class SourceChineseSimplified
    {
        /// <summary>
        /// Codes of the tabs to show; empty shows every tab.
        /// </summary>
        public static string TabItems { get; set; } = string.Empty;

        public static string getTabItems()
        {
            return TabItems;
        }

        /// <summary>
        /// 旧数据迁移: "Y" once migrated data was opened.
        /// </summary>
        public static string getDM()
        {
            return OperatorDataTable.OpenMigratedData().Length > 0 ? "Y" : "N";
        }
    }
}

namespace DataExportImport
{
    internal static class InvoiceClassHelper
    {
        /// <summary>
        /// 高级刷新
        /// </summary>
        public static void InvoiceListRefreshAll()
        {
            OperatorDataTable.OpenDebugModeData();
        }
    }

    internal static class IncrementalRefreshInvoice
    {
        /// <summary>
        /// 增量刷新
        /// </summary>
        public static void RefreshInvoiceList()
        {
            OperatorDataTable.InitializeCurrentYearData_A();
        }
    }
}
