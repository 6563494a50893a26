/*
 * Runs SQL against a SQLite file named on each call, opening and closing a new connection every
 * time with the given password. Query loads all result rows into a DataTable, while SqlOperation
 * executes a statement that returns no rows. FailIfMissing=false lets either method create a
 * missing database file, which InvoiceBackupBLL relies on when it first builds its table.
 */
using System;
using System.Windows;
using System.Data;
using System.Data.SQLite;

namespace InvoiceUI.Common
{
    /// <summary>
    /// SQLite
    /// </summary>
    public class SQLiteHelper
    {
        private static SQLiteHelper instance;
        private SQLiteHelper() { }
        static SQLiteHelper() { instance = new SQLiteHelper(); }

        /// <summary>静态属性</summary>
        public static SQLiteHelper Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="query">SQL语句</param>
        /// <param name="database">数据库文件路径</param>
        /// <param name="password">数据库密码</param>
        /// <returns>结果表；SQLite出错时返回null（SQLiteHelper.2.cs的做法，调用方判断null）</returns>
        public DataTable Query(string query, string database, string password)
        {
            try
            {
                // Pooling=true lets repeated opens reuse connections; the using block closes this
                // one after the rows have been loaded.
                using (SQLiteConnection objConn = new SQLiteConnection("Data Source=" + database + "; Version=3;Pooling=true;FailIfMissing=false"))
                {
                    // 密码在Open之前设置（SQLiteHelper.2.cs的做法），空密码即不加密
                    objConn.SetPassword(password);
                    objConn.Open();
                    SQLiteCommand objCmd = new SQLiteCommand(query, objConn);
                    SQLiteDataReader objReader = objCmd.ExecuteReader();
                    DataTable contentTable = new DataTable();
                    // Load reads every row before the connection closes, so the returned table
                    // remains usable afterwards.
                    contentTable.Load(objReader);
                    return contentTable;
                }
            }
            catch (SQLiteException)
            {
                // Only SQLite errors become null; other exceptions propagate.
                return null;
            }
        }

        /// <summary>
        /// SQL操作
        /// </summary>
        /// <param name="query">SQL语句</param>
        /// <param name="database">数据库文件路径</param>
        /// <param name="password">数据库密码</param>
        public void SqlOperation(string query, string database, string password)
        {
            // There is no catch here, so any SQLite failure reaches the caller, and the
            // affected-row count is discarded.
            using (SQLiteConnection objConn = new SQLiteConnection("Data Source=" + database + "; Version=3;Pooling=true;FailIfMissing=false"))
            {
                objConn.SetPassword(password);
                objConn.Open();
                SQLiteCommand objCmd = new SQLiteCommand(query, objConn);
                objCmd.ExecuteNonQuery();
            }
        }
    }
}
