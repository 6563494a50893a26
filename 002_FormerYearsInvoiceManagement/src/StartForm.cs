using System.IO;
using InvoiceToolsA.OperatorsDD;

namespace FormerYearsInvoiceManagement
{
    /// <summary>
    /// 当年数据初始化: opens the current year's invoice data for the statistics windows.
    /// </summary>
    internal static class StartForm
    {
        /// <summary>
        /// 当前登录用户
        /// </summary>
        public static string FormatLoginUser { get; set; } = string.Empty;

        /// <summary>
        /// Opens the data file named by ConstDefinition.dbName as the data source. Returns the
        /// opened file as the main form's title, or empty when there is no such file.
        /// </summary>
        public static string InitializeNewVersionCurrentYearData(bool showMessage, bool debugMode, bool migrated)
        {
            if (string.IsNullOrEmpty(ConstDefinition.dbName) || !File.Exists(ConstDefinition.dbName))
            {
                return string.Empty;
            }
            OperatorDataTable.DataSource = ConstDefinition.dbName;
            return ConstDefinition.dbName;
        }

        /// <summary>
        /// The old tax card is a device this build has no access to, so none is found.
        /// </summary>
        public static object OpenOldTaxcard()
        {
            return null;
        }

        /// <summary>
        /// Reads the old tax card's data; with no card there is nothing to open.
        /// </summary>
        public static string InitializeOldVersionCurrentYearData(object taxcard, bool showMessage)
        {
            return taxcard == null ? string.Empty : InitializeNewVersionCurrentYearData(showMessage, false, false);
        }
    }
}
