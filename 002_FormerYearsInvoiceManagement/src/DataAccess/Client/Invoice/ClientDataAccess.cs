using System.Configuration;
using InvoiceToolsA.OperatorsDD;

namespace Alrovan.FormerYearsInvoiceManagement.DataAccess.Client.Invoice
{
    /// <summary>
    /// 增值税发票查询的数据源与刷新
    /// </summary>
    internal static class ClientDataAccess
    {
        /// <summary>
        /// appSettings "TicketSelect.ClientDataAccess" of the host: the SQLite file the VAT queries read.
        /// </summary>
        public static string DataBaseFile { get; set; } = ConfigurationManager.AppSettings["TicketSelect.ClientDataAccess"] ?? string.Empty;

        public static string GetConnectionString()
        {
            return DataBaseFile;
        }

        /// <summary>
        /// Whether the data file holds invoice data yet.
        /// </summary>
        public static bool CheckIfDataExist()
        {
            return System.IO.File.Exists(DataBaseFile);
        }

        /// <summary>
        /// The stored values are plain text here; the product's cipher is not part of the source.
        /// </summary>
        public static string Encrypt(string value)
        {
            return value;
        }

        public static void IncrementRefreshData()
        {
            OperatorDataTable.InitializeCurrentYearData_A();
        }

        public static void AdvancedRefreshData()
        {
            OperatorDataTable.OpenDebugModeData();
        }

        /// <summary>
        /// The data title the migration opened.
        /// </summary>
        public static string GetDataBaseType()
        {
            return OperatorDataTable.OpenMigratedData();
        }
    }
}
