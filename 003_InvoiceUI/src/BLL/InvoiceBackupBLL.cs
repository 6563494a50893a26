/*
 * Keeps a local copy of invoice results: one row per role and invoice ID in a password-protected
 * SQLite file in the application's base directory, and each invoice PDF as TypeCode_Number.pdf in
 * an InvoiceFile folder beside it. BackupInvoiceInfo first runs a once-per-instance purge of old
 * records, then inserts or updates the row for that role and ID, deleting the PDF of a number that
 * is being replaced. RestoreInvoiceInfo reads the row back into the caller's InvoiceInfo. When the
 * PDF is missing from disk, it asks SignatureBLL to produce it and saves the result with
 * BackupInvoiceFile. All SQL is built with string.Format from PublicInfo templates, and text
 * values pass through EscapeSql.
 */
using InvoiceUI.Common;
using InvoiceUI.Model;
using System.IO;
using System;
using System.Data;

namespace InvoiceUI.BLL
{
    /// <summary>
    /// 发票备份
    /// </summary>
    class InvoiceBackupBLL
    {
        /// <summary>
        /// Sole shared instance, created by the static constructor; each instance made through the
        /// public constructor has its own CleanStatus.
        /// </summary>
        private static InvoiceBackupBLL instance;
        /// <summary>
        /// 发票文件路径
        /// </summary>
        private string InvoicePath;
        /// <summary>
        /// 数据库文件路径
        /// </summary>
        private string dbPath;
        /// <summary>
        /// 是否清理数据
        /// </summary>
        private Boolean CleanStatus;
        /// <summary>静态属性</summary>
        public static InvoiceBackupBLL Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Runs once before the class is first used, so Instance is never null when read.
        /// </summary>
        static InvoiceBackupBLL()
        {
            instance = new InvoiceBackupBLL();
        }

        public InvoiceBackupBLL()
        {
            // Plain concatenation onto BaseDirectory puts the folder and the database file
            // directly in the application's base directory.
            InvoicePath = AppDomain.CurrentDomain.BaseDirectory + "InvoiceFile";
            dbPath = AppDomain.CurrentDomain.BaseDirectory + "InvoiceBackup.db";
            // True so that the first BackupInvoiceInfo call on this instance runs the purge.
            CleanStatus = true;
            // The table is created only when the database file is absent; SqlOperation opens with
            // FailIfMissing=false, so this same call also creates the file. An existing file is
            // assumed to hold the table already.
            if (!File.Exists(dbPath))
            {
                SQLiteHelper.Instance.SqlOperation(PublicInfo.INVOICE_CREATE_TABLE, dbPath, PublicInfo.DBPASS);
            }
        }
        /// <summary>
        /// 备份发票信息
        /// </summary>
        public void BackupInvoiceInfo(string role, InvoiceInfo invoiceInfo)
        {
            // Runs before the argument checks and outside the try, so the purge happens even for
            // rejected input and its exceptions reach the caller.
            CleanupInvoiceInfo();
            // Empty role or ID writes nothing, since the pair is the row key.
            if (string.IsNullOrEmpty(role) || string.IsNullOrEmpty(invoiceInfo.ID))
            {
                return;
            }
            // Role and ID are passed in that order; RestoreInvoiceInfo uses the same template, so
            // both methods look up the same row.
            string sql = string.Format(PublicInfo.INVOICE_QUERY_ID, EscapeSql(role), EscapeSql(invoiceInfo.ID));
            DataTable dt = SQLiteHelper.Instance.Query(sql, dbPath, PublicInfo.DBPASS);
            // Query returns null on an SQLite error; dt.Rows then throws inside this try, and the
            // empty catch ends the call without writing anything.
            try
            {
                int count = dt.Rows.Count;
                string message = invoiceInfo.Message;
                // For code 4011 PARTIAL_SUCCESS is stored, and for code 6011 CANCEL_SUCCESS is
                // stored; any other code keeps the caller's Message, which may be null.
                if (invoiceInfo.Code == 4011)
                {
                    message = PublicInfo.PARTIAL_SUCCESS;
                }
                else if (invoiceInfo.Code == 6011)
                {
                    message = PublicInfo.CANCEL_SUCCESS;
                }
                // With no row yet the record is inserted; otherwise it is updated. Both templates
                // take the same eleven arguments in the same order. Code is numeric and goes in
                // unescaped. The date column takes CancelDate when set and Date otherwise, and the
                // last argument stamps the write time as yyyy-MM-dd HH:mm:ss.
                if (count == 0)
                {
                    sql = string.Format(PublicInfo.INVOICE_INSERT_ID, new object[] {
                        EscapeSql(role),
                        EscapeSql(invoiceInfo.ID),
                        invoiceInfo.Code,
                        EscapeSql(message),
                        EscapeSql(invoiceInfo.TypeCode),
                        EscapeSql(invoiceInfo.Number),
                        EscapeSql(invoiceInfo.CancelDate == null ? invoiceInfo.Date : invoiceInfo.CancelDate),
                        EscapeSql(invoiceInfo.Info),
                        EscapeSql(invoiceInfo.SignatureContent),
                        EscapeSql(invoiceInfo.InvoiceURL),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                    });
                }
                else
                {
                    // Built from the trimmed TypeCode and Number already in the row. Example: a
                    // row holding 01/123 updated with invoice 01/456 deletes
                    // InvoiceFile//01_123.pdf, while a repeat of 01/123 keeps the file.
                    string fileName = dt.Rows[0]["TypeCode"].ToString().Trim() + "_" + dt.Rows[0]["Number"].ToString().Trim();
                    // 只删除旧号码的文件；同一号码的文件是签名刚写入的
                    if (Directory.Exists(InvoicePath) && fileName != invoiceInfo.TypeCode + "_" + invoiceInfo.Number)
                    {
                        string filePath = InvoicePath + "//" + fileName + ".pdf";
                        // File.Delete does not throw for a missing file, only for a missing
                        // folder, which the Directory.Exists check covers.
                        File.Delete(filePath);
                    }
                    sql = string.Format(PublicInfo.INVOICE_UPDATE_ID, new object[] {
                        EscapeSql(role),
                        EscapeSql(invoiceInfo.ID),
                        invoiceInfo.Code,
                        EscapeSql(message),
                        EscapeSql(invoiceInfo.TypeCode),
                        EscapeSql(invoiceInfo.Number),
                        EscapeSql(invoiceInfo.CancelDate == null ? invoiceInfo.Date : invoiceInfo.CancelDate),
                        EscapeSql(invoiceInfo.Info),
                        EscapeSql(invoiceInfo.SignatureContent),
                        EscapeSql(invoiceInfo.InvoiceURL),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                    });
                }
                // One write serves both branches; an SQLite error here also lands in the empty
                // catch.
                SQLiteHelper.Instance.SqlOperation(sql, dbPath, PublicInfo.DBPASS);
            }
            catch(Exception e) { }
        }

        /// <summary>
        /// Overwrites fields of the passed InvoiceInfo and returns that same object. There is no
        /// catch here, so errors from the query, from short.Parse, from signing or from reading the
        /// PDF reach the caller. The platform arguments are used only when the PDF has to be
        /// regenerated.
        /// </summary>
        public InvoiceInfo RestoreInvoiceInfo(string role, InvoiceInfo invoiceInfo, string platformUserName, string platformRegCode, string platformAuthCode, string platformCerFilePath, string platformPfxFilePath, string platformPfxPassword)
        {
            string id = invoiceInfo.ID;
            string sql = string.Format(PublicInfo.INVOICE_QUERY_ID, EscapeSql(role), EscapeSql(id));
            DataTable dt = SQLiteHelper.Instance.Query(sql, dbPath, PublicInfo.DBPASS);
            // Code 9999 with RESPONSE_NO_DATA marks an ID that has no backup; the other fields
            // stay as the caller sent them.
            if (dt.Rows.Count == 0)
            {
                invoiceInfo.Code = 9999;
                invoiceInfo.Message = PublicInfo.RESPONSE_NO_DATA;
            }
            else
            {
                // The Code column is read as text and must parse as a short, or this throws.
                invoiceInfo.Code = short.Parse(dt.Rows[0]["Code"].ToString().Trim());
                invoiceInfo.Message = dt.Rows[0]["Message"].ToString().Trim();
                // BackupInvoiceInfo fills this single date column with CancelDate when one was
                // set, so a cancelled record returns its cancel date here.
                invoiceInfo.Date = dt.Rows[0]["Date"].ToString().Trim();

                if (invoiceInfo.Code == 6011)   // 发票已作废
                {
                    // Clearing these also makes the check below false, so for code 6011 no PDF is
                    // loaded or regenerated.
                    invoiceInfo.TypeCode = null;
                    invoiceInfo.Number = null;
                    invoiceInfo.Info = null;
                    invoiceInfo.SignatureContent = null;
                    invoiceInfo.InvoiceURL = null;
                }
                else
                {
                    invoiceInfo.TypeCode = dt.Rows[0]["TypeCode"].ToString().Trim();
                    invoiceInfo.Number = dt.Rows[0]["Number"].ToString().Trim();
                    invoiceInfo.Info = dt.Rows[0]["Info"].ToString().Trim();
                    invoiceInfo.SignatureContent = dt.Rows[0]["SignKey"].ToString().Trim();
                    invoiceInfo.InvoiceURL = dt.Rows[0]["InvoiceURL"].ToString().Trim();
                }
                // A PDF is sought only when signature content, type code and number are all
                // non-empty.
                if (!string.IsNullOrEmpty(invoiceInfo.SignatureContent) && !string.IsNullOrEmpty(invoiceInfo.TypeCode) && !string.IsNullOrEmpty(invoiceInfo.Number))
                {
                    // Disk is tried first; the signing service is called only when the file is not
                    // found.
                    invoiceInfo.InvoiceFile = RestoreInvoiceFile(invoiceInfo.TypeCode, invoiceInfo.Number);
                    if (invoiceInfo.InvoiceFile == null)
                    {
                        // Kind and Status are set on the object before it is passed to Signature.
                        invoiceInfo.Kind = 51;
                        invoiceInfo.Status = 12;
                        string sellerTaxCode = invoiceInfo.SellerTaxCode;
                        // Credentials come from the arguments, and the seller tax code comes from
                        // the invoice itself.
                        PlatformGlobalInfo pgi = new PlatformGlobalInfo(sellerTaxCode, platformUserName, platformRegCode, platformAuthCode, platformCerFilePath, platformPfxFilePath, platformPfxPassword);
                        SignatureBLL.Instance.Signature(pgi, invoiceInfo);
                        // Only a non-null result is saved, so the next restore of this number
                        // finds the PDF on disk.
                        if (invoiceInfo.InvoiceFile != null)
                        {
                            BackupInvoiceFile(invoiceInfo.TypeCode, invoiceInfo.Number, invoiceInfo.InvoiceFile);
                        }
                    }
                }
            }
            return invoiceInfo;
        }
        /// <summary>
        /// Decodes Base64 PDF content into InvoiceFile//TypeCode_Number.pdf, creating the folder if
        /// needed and overwriting any existing file (FileMode.Create). Every exception, including
        /// invalid Base64, is swallowed, so callers get no sign of failure.
        /// </summary>
        public void BackupInvoiceFile(string typeCode, string number, string invoiceFile)
        {
            try
            {
                if (!Directory.Exists(InvoicePath))
                {
                    Directory.CreateDirectory(InvoicePath);
                }
                string fileName = "//" + typeCode + "_" + number + ".pdf";
                using (FileStream fs = new FileStream(InvoicePath + fileName, FileMode.Create))
                {
                    byte[] buffer = Convert.FromBase64String(invoiceFile);
                    fs.Write(buffer, 0, buffer.Length);
                    fs.Close();
                }
            }
            catch (Exception e) { }
        }
        /// <summary>
        /// Reverse of BackupInvoiceFile: reads the whole PDF and returns it as single-line Base64,
        /// or null when the file does not exist, which RestoreInvoiceInfo treats as the cue to
        /// regenerate it.
        /// </summary>
        private string RestoreInvoiceFile(string TypeCode, string number)
        {
            string fileName = "//" + TypeCode + "_" + number + ".pdf";
            if (File.Exists(InvoicePath + fileName))
            {
                using (FileStream fs = new FileStream(InvoicePath + fileName, FileMode.Open))
                {
                    byte[] buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, buffer.Length);
                    string invoiceFile = Convert.ToBase64String(buffer, 0, buffer.Length, Base64FormattingOptions.None);
                    return invoiceFile;
                }
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 清理数据
        /// </summary>
        private void CleanupInvoiceInfo()
        {
            // The cutoff is exactly 365 days before the current local time and goes to both purge
            // templates as a formatted DateTime.
            DateTime backupDate = DateTime.Now.AddDays(-365);
            if (CleanStatus)
            {
                // Cleared before any work, so the purge runs at most once per instance even if it
                // fails part way.
                CleanStatus = false;
                string sql;
                // Without the PDF folder there are no files to delete, so only the row purge below
                // runs.
                if (Directory.Exists(InvoicePath))
                {
                    sql = string.Format(PublicInfo.INVOICE_QUERY_BACKUP_DATE, backupDate);
                    DataTable dtCleanup = SQLiteHelper.Instance.Query(sql, dbPath, PublicInfo.DBPASS);
                    // With no old rows found, the method returns early and skips
                    // INVOICE_CLEANUP_BACKUP_DATE as well.
                    if (dtCleanup.Rows.Count == 0)
                    {
                        return;
                    }
                    // Files are deleted before the rows because their names come from those rows.
                    foreach (DataRow dr in dtCleanup.Rows)
                    {
                        string fileName = dr["TypeCode"].ToString().Trim() + "_" + dr["Number"].ToString().Trim();
                        string filePath = InvoicePath + "//" + fileName + ".pdf";
                        File.Delete(filePath);
                    }
                }
                sql = string.Format(PublicInfo.INVOICE_CLEANUP_BACKUP_DATE, backupDate);
                SQLiteHelper.Instance.SqlOperation(sql, dbPath, PublicInfo.DBPASS);
            }
        }
        /// <summary>
        /// SQL字符串转义
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal; for
            // example, it's becomes it''s. Null passes through, and string.Format renders it as an
            // empty string.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
