using System.Configuration;
using InvoiceToolsA.OperatorsDD;

namespace DRASATRA.client.Invoice.ExportInterfaces
{
    /// <summary>
    /// 商品增值税统计的数据源与刷新设置
    /// </summary>
    internal static class ConfigData
    {
        /// <summary>
        /// appSettings "TicketSelect.ConfigData" of the host: the SQLite file the goods VAT queries read.
        /// </summary>
        public static string SQLitePath { get; set; } = ConfigurationManager.AppSettings["TicketSelect.ConfigData"] ?? string.Empty;

        /// <summary>
        /// Whether the formal-invoice base query is used.
        /// </summary>
        public static bool FormalInvoice { get; set; } = true;

        private static string incrementalRefresh = string.Empty;

        public static bool BalanceFormalInvoice()
        {
            return FormalInvoice;
        }

        public static void EnableIncrementalRefeshInvoiceData()
        {
            incrementalRefresh = OperatorDataTable.InitializeCurrentYearData_A();
        }

        public static void DisableIncrementalRefeshInvoiceData()
        {
            incrementalRefresh = OperatorDataTable.OpenDebugModeData();
        }

        /// <summary>
        /// The data title the last refresh or migration opened.
        /// </summary>
        public static string ReadIsIncrementalRefeshInvoiceData()
        {
            return incrementalRefresh = OperatorDataTable.OpenMigratedData();
        }
    }

    internal static class Init
    {
        /// <summary>
        /// Opens the current year's data before the window is built.
        /// </summary>
        public static void ExecAppInit()
        {
            if (OperatorDataTable.DataSource.Length == 0)
            {
                OperatorDataTable.DataSource = ConfigData.SQLitePath;
            }
        }
    }
}
