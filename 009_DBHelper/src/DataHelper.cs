/*
 * Keeps each SQLite store as a file named after its key and opens a fresh connection for every
 * call through Open. Open resolves DataFolder, creates the folder, opens the key's .db file and
 * runs the key's embedded schema script on the first open of that key since start-up or since
 * DataFolder was last set. A lock guards the prepared set behind that rule. GetDataTable and
 * ExecuteSqlTran let errors propagate; GetExecteQuery, Update and ReplaceUserRows log them and
 * report failure through their return value.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;

namespace DBHelper
{
    /// <summary>
    /// The client's local SQLite stores. A key names a file in the data folder: "MicroTaxU" (the
    /// per-user cache) is MicroTaxU.db, "MicroTaxS" (system parameters) is MicroTaxS.db. The
    /// tables of a key (Schema/&lt;key&gt;.sql) are created when its file is first opened.
    /// </summary>
    public class DataHelper
    {
        /// <summary>
        /// Created once when the type initialises; every caller shares it, and so shares its
        /// prepared set.
        /// </summary>
        private static readonly DataHelper instance = new DataHelper();
        /// <summary>
        /// Keys whose schema script has already run against the current folder; compared ignoring
        /// case, so "microtaxu" and "MicroTaxU" count as one key.
        /// </summary>
        private readonly HashSet<string> prepared = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private string dataFolder;

        public static DataHelper Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 数据文件夹: the appSettings key "DataFolder", else Data beside the program.
        /// </summary>
        public string DataFolder
        {
            get
            {
                // An empty setting counts as missing, so both null and "" fall back to the Data
                // folder.
                if (string.IsNullOrEmpty(dataFolder))
                {
                    dataFolder = ConfigurationManager.AppSettings["DataFolder"];
                    if (string.IsNullOrEmpty(dataFolder))
                    {
                        dataFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
                    }
                }
                return dataFolder;
            }
            set
            {
                lock (prepared)
                {
                    dataFolder = value;
                    // The set is cleared under the same lock that Open uses, so the first open of
                    // each key in the new folder runs its schema script there.
                    prepared.Clear();
                }
            }
        }

        /// <summary>
        /// 查询 (with the values of the statement's parameters, if it has any)
        /// </summary>
        public DataTable GetDataTable(string sql, string db, params SQLiteParameter[] parameters)
        {
            DataTable dt = new DataTable();
            using (SQLiteConnection conn = Open(db))
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(sql, conn))
            {
                adapter.SelectCommand.Parameters.AddRange(parameters);
                // The connection is already open, so Fill leaves it open; the using block closes
                // it once the table is filled.
                adapter.Fill(dt);
            }
            return dt;
        }

        /// <summary>
        /// 在一个事务中执行多条语句, 返回影响的行数; 任一语句失败则全部回滚并返回0
        /// </summary>
        public int GetExecteQuery(List<string> sqls, string db)
        {
            using (SQLiteConnection conn = Open(db))
            using (SQLiteTransaction tran = conn.BeginTransaction())
            {
                // Counts add up over all statements: three statements touching 2, 0 and 5 rows
                // return 7. A successful batch that touches no rows also returns 0, the same as a
                // failure.
                int rows = 0;
                try
                {
                    foreach (string sql in sqls)
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(sql, conn, tran))
                        {
                            rows += cmd.ExecuteNonQuery();
                        }
                    }
                    tran.Commit();
                    return rows;
                }
                catch (Exception ex)
                {
                    tran.Rollback();
                    LogHelper.ErrorLog(db, ex);
                    return 0;
                }
            }
        }

        /// <summary>
        /// 执行一条语句(可带参数), 成功返回true
        /// </summary>
        public bool Update(string sql, string db, params SQLiteParameter[] parameters)
        {
            try
            {
                using (SQLiteConnection conn = Open(db))
                using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
                {
                    cmd.Parameters.AddRange(parameters);
                    cmd.ExecuteNonQuery();
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.ErrorLog(db, ex);
                return false;
            }
        }

        /// <summary>
        /// 在一个事务中执行带参数的语句(键为SQL, 值为它的参数), 任一语句失败则全部回滚
        /// </summary>
        public void ExecuteSqlTran(Dictionary<string, SQLiteParameter[]> sqls, string db)
        {
            using (SQLiteConnection conn = Open(db))
            using (SQLiteTransaction tran = conn.BeginTransaction())
            {
                try
                {
                    foreach (KeyValuePair<string, SQLiteParameter[]> item in sqls)
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(item.Key, conn, tran))
                        {
                            if (item.Value != null)
                            {
                                cmd.Parameters.AddRange(item.Value);
                            }
                            cmd.ExecuteNonQuery();
                        }
                    }
                    tran.Commit();
                }
                catch (Exception)
                {
                    tran.Rollback();
                    // The error is rethrown after the rollback, so callers see the original
                    // exception; ReplaceUserRows catches it and returns false.
                    throw;
                }
            }
        }

        /// <summary>
        /// 先删除该用户的行再插入新行（一个事务，值为参数）: each row gives the values of columns, in
        /// their order; false (and nothing changed) when a statement fails
        /// </summary>
        public bool ReplaceUserRows(string table, string userColumn, string userId, string[] columns, IEnumerable<object[]> rows, string db)
        {
            Dictionary<string, SQLiteParameter[]> sqls = new Dictionary<string, SQLiteParameter[]>();
            sqls.Add("delete from " + table + " where " + userColumn + "=@p0", new[] { new SQLiteParameter("@p0", userId) });
            string insert = "insert into " + table + " (" + userColumn + ", " + string.Join(", ", columns) + ") values (@p0"
                + string.Concat(columns.Select((c, i) => ", @p" + (i + 1))) + ") /*{0}*/";
            foreach (object[] row in rows)
            {
                // Values bind by position: row[i] goes to @p(i+1), which is the column at
                // columns[i], and @p0 again carries userId.
                sqls.Add(string.Format(insert, sqls.Count), new[] { new SQLiteParameter("@p0", userId) }
                    .Concat(row.Select((v, i) => new SQLiteParameter("@p" + (i + 1), v))).ToArray());
            }
            try
            {
                ExecuteSqlTran(sqls, db);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.ErrorLog(db, ex);
                return false;
            }
        }

        private SQLiteConnection Open(string db)
        {
            string folder = DataFolder;
            Directory.CreateDirectory(folder);
            SQLiteConnection conn = new SQLiteConnection("Data Source=" + Path.Combine(folder, db + ".db"));
            conn.Open();
            lock (prepared)
            {
                // Add returns false for a key that is already prepared. Under the lock, each key's
                // script therefore runs once per folder, even when several threads open the same
                // store together.
                if (prepared.Add(db))
                {
                    CreateTables(conn, db);
                }
            }
            return conn;
        }

        private static void CreateTables(SQLiteConnection conn, string db)
        {
            // The script is the embedded resource DBHelper.Schema.<key>.sql; a key without one
            // opens with no tables created.
            using (Stream stream = typeof(DataHelper).Assembly.GetManifestResourceStream("DBHelper.Schema." + db + ".sql"))
            {
                if (stream == null)
                {
                    return;
                }
                using (StreamReader reader = new StreamReader(stream))
                using (SQLiteCommand cmd = new SQLiteCommand(reader.ReadToEnd(), conn))
                {
                    // The whole script runs as one command text. The prepared set lives only in
                    // memory, so the script runs again on an existing file in every new process
                    // and has to cope with tables that already exist.
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
