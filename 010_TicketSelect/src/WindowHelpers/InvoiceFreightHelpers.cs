using System.Configuration;
using System;
using System.Diagnostics;
using InvoiceToolsA.OperatorsDD;

namespace DRASATRA.Common
{
    /// <summary>
    /// 货运发票查询的数据源与刷新
    /// </summary>
    internal static class Common
    {
        /// <summary>
        /// appSettings "TicketSelect.Common" of the host: the SQLite file holding T_FP_FreightXX and T_JW_FREIGHTEXT.
        /// </summary>
        public static string DataBaseFile { get; set; } = ConfigurationManager.AppSettings["TicketSelect.Common"] ?? string.Empty;

        /// <summary>
        /// Whether the data has no T_JW_FREIGHTEXT table (flat module).
        /// </summary>
        public static bool FlatModule { get; set; } = true;

        public static string GetDataBasePath()
        {
            return DataBaseFile;
        }

        public static bool IsFlatMoudle()
        {
            return FlatModule;
        }

        public static void RefreshAdvancedData()
        {
            OperatorDataTable.OpenDebugModeData();
        }

        public static void RefreshIncrementData()
        {
            OperatorDataTable.InitializeCurrentYearData_A();
        }

        /// <summary>
        /// "ToV2" once migrated data was opened.
        /// </summary>
        public static string ToV2()
        {
            return OperatorDataTable.OpenMigratedData().Length > 0 ? "ToV2" : string.Empty;
        }
    }

    internal static class Login
    {
        /// <summary>
        /// Records the time the window was opened.
        /// </summary>
        public static void LogNow()
        {
            Trace.WriteLine("InvoiceFreight " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        }
    }
}
