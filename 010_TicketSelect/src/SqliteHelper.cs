/*
 * Static SQLite access through raw SQL text. Every call opens its own connection to the given
 * database file, applies the shared static Password and runs the statement. The add, delete and
 * update helpers all report whether the statement changed at least one row. The query helper
 * returns the first result table. Password and CurrentConn are process-wide, so they must be set
 * before the calls that depend on them.
 */
using System.Dynamic;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;
namespace TicketSelect
{
    public class SqliteHelper
    {
        private static string password = "";

        public static string Password
        {
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// This is read once when the type initialises. A missing key gives an empty string rather
        /// than null.
        /// </summary>
        private static string currentConn = System.Configuration.ConfigurationManager.AppSettings["TicketSelect.SqliteHelper"] ?? "";

        /// <summary>
        /// The database file the pickers read their value lists from (appSettings
        /// "TicketSelect.SqliteHelper" of the host).
        /// </summary>
        public static string CurrentConn
        {
            get { return currentConn; }
            set { currentConn = value; }
        }

        public static string getCurrentConn()
        {
            return currentConn;
        }

        /// <summary>
        /// Runs one statement on its own connection, which is released even when the statement
        /// throws, and returns the number of rows it changed.
        /// </summary>
        private static int Execute(string sql, string dbFile)
        {
            using (SQLiteConnection cnn = new SQLiteConnection("Data Source=" + dbFile))
            {
                // The password is applied before Open, because the key is used when the file is
                // opened.
                cnn.SetPassword(Password);
                cnn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(sql, cnn))
                {
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// 增加功能
        /// </summary>
        public static bool add(string sql, string dbFile)
        {
            // The three write helpers behave identically. The result is true only when at least
            // one row changed, so an UPDATE whose WHERE matches nothing returns false.
            int RowsAffected = Execute(sql, dbFile);
            if (RowsAffected > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 删除功能
        /// </summary>
        public static bool delete(string sql, string dbFile)
        {
            int RowsAffected = Execute(sql, dbFile);
            if (RowsAffected > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 修改功能
        /// </summary>
        public static bool update(string sql, string dbFile)
        {
            int RowsAffected = Execute(sql, dbFile);
            if (RowsAffected > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 查询功能
        /// </summary>
        public static DataTable query(string sql, string dbFile)
        {
            DataSet dataSet = new DataSet();
            using (SQLiteConnection cnn = new SQLiteConnection("Data Source=" + dbFile))
            {
                cnn.SetPassword(Password);
                cnn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(sql, cnn))//查询命令   
                using (SQLiteDataAdapter dataAdapter = new SQLiteDataAdapter(cmd))
                {
                    // Fill creates one table for each result set the SQL produces.
                    dataAdapter.Fill(dataSet);
                }
                cnn.Close();
            }
            // Only the first result set comes back, so results from any later statements in the
            // same text are dropped.
            return dataSet.Tables[0];
        }
    }
}
