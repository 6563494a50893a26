using System.Configuration;
using InvoiceToolsA.OperatorsDD;

namespace InvoiceToolsA.AppCode
{
    /// <summary>
    /// 销售发票统计的数据源与刷新
    /// </summary>
    internal static class PublicClass
    {
        /// <summary>
        /// appSettings "TicketSelect.PublicClass" of the host: the SQLite file holding SalesInvoiceInfo, ExpenseReceiptInfo and JdcPurchaseInvoiceDataInfo.
        /// </summary>
        public static string DataBaseFile { get; set; } = ConfigurationManager.AppSettings["TicketSelect.PublicClass"] ?? string.Empty;

        /// <summary>
        /// Codes of the tabs the user may see; empty shows every tab.
        /// </summary>
        public static string UserAuthorityList { get; set; } = string.Empty;

        /// <summary>
        /// The user's role; "管理员" may run the full re-upload refresh.
        /// </summary>
        public static string UserRole { get; set; } = string.Empty;

        public static string GetDataBaseFile()
        {
            return DataBaseFile;
        }

        public static string GetUserAuthorityList()
        {
            return UserAuthorityList;
        }

        public static string checkAdministratorOrNot()
        {
            return UserRole;
        }

        /// <summary>
        /// The stored values are plain text here; the product's cipher is not part of the source.
        /// </summary>
        public static string DecryptString(string value)
        {
            return value;
        }

        public static void HandleBatchUploadInvoices()
        {
            OperatorDataTable.InitializeCurrentYearData_A();
        }

        public static void HandleFullReUploadInvoices()
        {
            OperatorDataTable.OpenDebugModeData();
        }
    }
}
