/*
 * Holds the SQL text for the invoice backup table and a set of fixed user messages. The table's
 * key is Role plus ID, so each insert or update touches one row. The statements are composite
 * format strings: insert and update take the same eleven arguments in the same order, and the two
 * date statements take one DateTime.
 */
using System;

namespace InvoiceUI.Common
{
    /// <summary>
    /// 公共常量：发票备份库（InvoiceBackup.db）的SQL与回传消息
    /// </summary>
    internal static class PublicInfo
    {
        /// <summary>
        /// 备份库密码（空：备份库不加密）
        /// </summary>
        public const string DBPASS = "";

        /// <summary>
        /// 备份库不存在时建表
        /// </summary>
        public const string INVOICE_CREATE_TABLE = "CREATE TABLE IF NOT EXISTS InvoiceBackup (Role TEXT NOT NULL, ID TEXT NOT NULL, Code INTEGER, Message TEXT, TypeCode TEXT, Number TEXT, Date TEXT, Info TEXT, SignKey TEXT, InvoiceURL TEXT, BackupTime TEXT, PRIMARY KEY (Role, ID))";

        /// <summary>
        /// {0}=角色 {1}=发票ID
        /// </summary>
        public const string INVOICE_QUERY_ID = "SELECT Code, Message, Date, TypeCode, Number, Info, SignKey, InvoiceURL FROM InvoiceBackup WHERE Role = '{0}' AND ID = '{1}'";

        /// <summary>
        /// {0}=角色 {1}=发票ID {2}=Code {3}=Message {4}=TypeCode {5}=Number {6}=Date {7}=Info {8}=SignKey {9}=InvoiceURL {10}=备份时间
        /// </summary>
        public const string INVOICE_INSERT_ID = "INSERT INTO InvoiceBackup (Role, ID, Code, Message, TypeCode, Number, Date, Info, SignKey, InvoiceURL, BackupTime) VALUES ('{0}', '{1}', {2}, '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', '{10}')";

        /// <summary>
        /// Uses the insert's argument order: {0} and {1} select the row and {2} to {10} are the new
        /// values, so one argument array serves both statements.
        /// </summary>
        public const string INVOICE_UPDATE_ID = "UPDATE InvoiceBackup SET Code = {2}, Message = '{3}', TypeCode = '{4}', Number = '{5}', Date = '{6}', Info = '{7}', SignKey = '{8}', InvoiceURL = '{9}', BackupTime = '{10}' WHERE Role = '{0}' AND ID = '{1}'";

        /// <summary>
        /// {0}=截止时间（DateTime），按备份时间的存储格式比较
        /// </summary>
        public const string INVOICE_QUERY_BACKUP_DATE = "SELECT TypeCode, Number FROM InvoiceBackup WHERE BackupTime < '{0:yyyy-MM-dd HH:mm:ss}'";

        /// <summary>
        /// Comparing 'yyyy-MM-dd HH:mm:ss' texts with &lt; follows time order, because every field
        /// is zero-padded and the largest unit comes first.
        /// </summary>
        public const string INVOICE_CLEANUP_BACKUP_DATE = "DELETE FROM InvoiceBackup WHERE BackupTime < '{0:yyyy-MM-dd HH:mm:ss}'";

        public const string PARTIAL_SUCCESS = "发票开具成功";
        public const string CANCEL_SUCCESS = "发票作废成功";
        public const string RESPONSE_NO_DATA = "没有找到发票的备份信息";
        public const string NORMAL = "发票联";
        public const string RED_INVOICE = "清单";
        public const string PRINT_FAIL = "打印失败";
        public const string PRINT_SUCCESS = "打印成功";

        /// <summary>
        /// BaseDirectory ends with a separator, so the log file lands next to the executable.
        /// </summary>
        public static readonly string LOG_PATH = AppDomain.CurrentDomain.BaseDirectory + "InvoiceUI.log";
    }
}
