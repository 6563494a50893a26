/*
 * Implements the project's database access contract over SQLite using one SQLiteConnection and at
 * most one open SQLiteTransaction held in fields. Callers get an instance only through the static
 * CreateConnect factories and receive it as IDataAccess. Every execute method follows the same
 * path: it creates a fresh SQLiteCommand, lets PrepareCommand attach the shared connection, the
 * current transaction and the converted parameters, and then runs it. SQLiteException and
 * ServerException are logged and turned into a sentinel result (-1 or null), while other
 * exceptions reach the caller. The command's parameter list is cleared on every exit path.
 */
using System;
using System.Text;
using System.Data;

using System.Xml;
using System.Globalization;
using System.Data.SQLite;
using GalneRia.Common;

namespace GalneRia.Database.Factory
{
    /// <summary>
    /// SQLite数据库操作
    /// </summary>
    public sealed class SQLiteDataAccess : BaseDataAccess
    {
        /// <summary>
        /// 连接
        /// </summary>
        SQLiteConnection conn;
        /// <summary>
        /// 事务
        /// </summary>
        SQLiteTransaction tran;

        /// <summary>
        /// 错误描述
        /// </summary>
        string _mErrInfo;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strDBConn">数据库连接字符串</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private SQLiteDataAccess(string strDBConn)
        {
            // Starts empty, so LastError reads an empty string until a failure is recorded.
            _mErrInfo = string.Empty;
            // Creating the connection from a string does not open it, and no method here opens it.
            conn = new SQLiteConnection(strDBConn);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="Conn">数据库连接</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private SQLiteDataAccess(SQLiteConnection Conn)
        {
            _mErrInfo = string.Empty;
            // The caller's connection is used as given, in whatever open or closed state the
            // caller left it.
            conn = Conn;
        }


        /// <summary>
        /// 返回错误描述
        /// </summary>
        public override string LastError
        {
            // Returns the message from the most recent failure in ExecuteNonQuery, ExecuteReader
            // or ExecuteScalar. A later success does not reset it.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _mErrInfo; }
        }

        /// <summary>
        /// 返回数据库类型
        /// </summary>
        public override DBProviderTypes DBProviderType
        {
            // The value is fixed for this class and does not depend on the connection.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return DBProviderTypes.SqliteProvider; }
        }

        public override IDbConnection DBConnection
        {
            // PrepareCommand reads the connection through this property, so every command here
            // uses the same connection as conn.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return conn; }
        }

        /// <summary>
        /// 创建数据库访问对象
        /// </summary>
        /// <param name="connect">连接字符串</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IDataAccess CreateConnect(string connect)
        {
            // Both constructors are private, so these factories are the only way to build an
            // instance.
            IDataAccess dataAccess = new SQLiteDataAccess(connect);
            return dataAccess;
        }


        /// <summary>
        /// 创建数据库访问对象
        /// </summary>
        /// <param name="connect">数据库连接</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IDataAccess CreateConnect(SQLiteConnection connect)
        {
            // The connection is wrapped as given, with no new connection created.
            IDataAccess dataAccess = new SQLiteDataAccess(connect);
            return dataAccess;
        }

        /// <summary>
        /// 开始一个事务
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override IDbTransaction BeginTransaction()
        {
            // The transaction is kept in a field because PrepareCommand attaches it to every later
            // command while it is still open.
            tran = conn.BeginTransaction();
            // The caller commits or rolls back through this returned object; after that,
            // PrepareCommand no longer attaches it.
            return tran;
        }

        /// <summary>
        /// 执行SQL语句，返回受影响的行数。该方法用于执行非查询结果集语句。
        /// </summary>
        /// <param name="commandType">CommandType枚举值</param>
        /// <param name="commandText">SQL命令文本或存储过程</param>
        /// <param name="commandParameters">执行命令所需的存储过程参数值</param>
        /// <returns>受影响的行数</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override int ExecuteNonQuery(CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            // A new command is built for each call and is not reused across calls.
            SQLiteCommand cmd = new SQLiteCommand();
            try
            {
                // CommandTimeout is in seconds, so statements here may run for up to 1000 seconds.
                // ExecuteScalar and the fill methods keep the provider default.
                cmd.CommandTimeout = 1000;
                PrepareCommand(cmd, commandType, commandText, commandParameters);
                int val = cmd.ExecuteNonQuery();
                // Output, InputOutput and ReturnValue parameters are written back into the
                // caller's QueryParameterArray once the statement has run.
                if (commandParameters != null)
                {
                    for (int i = 0; i < commandParameters.Count; i++)
                    {
                        // Item i is paired by index with cmd.Parameters[i], which PrepareCommand
                        // added in list order.
                        if (commandParameters.GetItem(i).ParameterDirect != ParameterDirection.Input)
                            commandParameters.GetItem(i).Value = cmd.Parameters[i].Value;
                    }
                }
                return val;
            }
            catch (SQLiteException ex)
            {
                // The SQL text is stored with the message, so LastError shows which statement
                // failed.
                _mErrInfo = string.Format(CultureInfo.CurrentCulture, "Databaces error occurred when execute NonQuery!#Err Source:{0},Err Message:{1},sql Statement:{2}", ex.Source, ex.Message, commandText);
                LogUtility.Error(_mErrInfo, "GalneRia");
                // -1 signals failure to the caller, and the caller then reads LastError for the
                // details.
                return -1;
            }
            catch (ServerException ex)
            {
                _mErrInfo = string.Format(CultureInfo.CurrentCulture, "Databaces error occurred when execute NonQuery!#Err Source:{0},Err Message:{1},sql Statement:{2}", ex.Source, ex.Message, commandText);
                LogUtility.Error(_mErrInfo, "GalneRia");
                return -1;
            }
            finally
            {
                // Runs on success and on failure, after any output values have already been copied
                // back.
                cmd.Parameters.Clear();
            }
        }

        /// <summary>
        /// 执行SQL语句，返回DataReader。
        /// </summary>
        /// <param name="commandType">CommandType枚举值</param>
        /// <param name="commandText">SQL命令文本或存储过程</param>
        /// <param name="commandParameters">执行命令所需的存储过程参数值</param>
        /// <returns>DataReader对象</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override IDataReader ExecuteReader(CommandBehavior behavior, CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();

            try
            {
                PrepareCommand(cmd, commandType, commandText, commandParameters);
                cmd.CommandTimeout = 1000;
                // The behavior is passed through unchanged. For example,
                // CommandBehavior.CloseConnection closes the shared connection when the caller
                // closes the reader, and the caller owns and must dispose the returned reader.
                IDataReader dr = cmd.ExecuteReader(behavior);
                return dr;
            }
            catch (SQLiteException ex)
            {
                _mErrInfo = string.Format(CultureInfo.CurrentCulture, "Databaces error occurred when execute Reader!#Err Source:{0},Err Message:{1},sql Statement:{2}", ex.Source, ex.Message, commandText);

                LogUtility.Error(_mErrInfo, "GalneRia");
                // Returns null on failure, so callers must check the result before reading.
                return null;
            }
            catch (ServerException ex)
            {
                _mErrInfo = string.Format(CultureInfo.CurrentCulture, "Databaces error occurred when execute Reader!#Err Source:{0},Err Message:{1},sql Statement:{2}", ex.Source, ex.Message, commandText);

                LogUtility.Error(_mErrInfo, "GalneRia");
                return null;
            }
            finally
            {
                cmd.Parameters.Clear();
            }
        }

        /// <summary>
        /// 执行SQL语句，返回结果集的第一行第一列。该方法用于执行结果集语句。
        /// </summary>
        /// <param name="commandType">CommandType枚举值</param>
        /// <param name="commandText">SQL命令文本或存储过程</param>
        /// <param name="commandParameters">执行命令所需的存储过程参数值</param>
        /// <returns>结果集的第一行第一列，无结果时为-1</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object ExecuteScalar(CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            // Starts as null so that the failure paths below return null.
            object val = null;
            try
            {
                PrepareCommand(cmd, commandType, commandText, commandParameters);
                // ExecuteScalar returns null only when the query yields no row, and a NULL first
                // cell arrives as DBNull.Value instead.
                val = cmd.ExecuteScalar();
                // For a SELECT matching no rows the result becomes -1, while a matching row whose
                // first column is NULL still returns DBNull.Value.
                if (val == null)
                    val = -1;
            }
            catch (SQLiteException ex)
            {
                _mErrInfo = string.Format(CultureInfo.CurrentCulture, "Databaces error occurred when execute ExecuteScalar!#Err Source:{0},Err Message:{1},sql Statement:{2}", ex.Source, ex.Message, commandText);
                LogUtility.Error(_mErrInfo, "GalneRia");
                // A failure returns null, which callers can tell apart from the -1 used for an
                // empty result.
                return null;
            }
            catch (ServerException ex)
            {
                _mErrInfo = string.Format(CultureInfo.CurrentCulture, "Databaces error occurred when execute ExecuteScalar!#Err Source:{0},Err Message:{1},sql Statement:{2}", ex.Source, ex.Message, commandText);
                LogUtility.Error(_mErrInfo, "GalneRia");
                return null;
            }
            finally
            {
                cmd.Parameters.Clear();
            }

            // Reached only when no handled exception occurred, after the finally block has cleared
            // the parameters.
            return val;
        }

        /// <summary>
        /// SQLite不支持XmlReader，始终返回null。
        /// </summary>
        /// <param name="commandType">CommandType枚举值</param>
        /// <param name="commandText">SQL命令文本或存储过程</param>
        /// <param name="commandParameters">执行命令所需的存储过程参数值</param>
        /// <returns>null</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override XmlReader ExecuteXmlReader(CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            // SQLite has no XML result mode, so callers must read XML through the other methods.
            return null;
        }


        /// <summary>
        /// 获取SQL数据类型
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static SqlDbType GetDBType(DBDataType dataType)
        {
            // The initial BigInt is always overwritten because the default branch covers every
            // unlisted value.
            SqlDbType DBType = SqlDbType.BigInt;

            // Maps to SQL Server type names; PrepareCommand does not call this and lets
            // AddWithValue infer the types instead.
            switch (dataType)
            {
                case DBDataType.Binary:
                    DBType = SqlDbType.Image;
                    break;
                case DBDataType.DateTime:
                    DBType = SqlDbType.DateTime;
                    break;
                case DBDataType.Decimal:
                    DBType = SqlDbType.Decimal;
                    break;
                case DBDataType.Float:
                    DBType = SqlDbType.Float;
                    break;
                case DBDataType.Int:
                    DBType = SqlDbType.Int;
                    break;
                case DBDataType.Text:
                    DBType = SqlDbType.NText;
                    break;
                case DBDataType.Bool:
                    DBType = SqlDbType.Bit;
                    break;
                default:
                    // String and any other unlisted value fall here. For example,
                    // DBDataType.String maps to NVarChar.
                    DBType = SqlDbType.NVarChar;
                    break;
            }
            return DBType;
        }


        /// <summary>
        /// 数据准备
        /// </summary>
        /// <param name="cmd">SqlCommad</param>
        /// <param name="commandType">类型</param>
        /// <param name="commandText">Sql语句</param>
        /// <param name="commandParameters">参数</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PrepareCommand(SQLiteCommand cmd, CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {

            cmd.CommandType = commandType;
            // Casts back to SQLiteConnection, which always succeeds because DBConnection returns
            // the conn field.
            cmd.Connection = (SQLiteConnection)DBConnection;
            cmd.CommandText = commandText;
            // When no transaction has been started, or the last one has been committed or rolled
            // back (its Connection is then null), the command runs outside any transaction.
            cmd.Transaction = tran != null && tran.Connection != null ? tran : null;
            // A null or empty array leaves the command with no parameters.
            if (commandParameters != null && commandParameters.Count > 0)
            {
                SQLiteParameter parameter = null;
                QueryParameter queryParameter = null;
                for (int iLoop = 0; iLoop < commandParameters.Count; iLoop++)
                {
                    // Each item is read by position, so parameters are added to the command in the
                    // same order as the caller's list.
                    queryParameter = commandParameters.GetItem(iLoop);
                    switch (queryParameter.DataType)
                    {
                        case DBDataType.Binary:
                            // AddWithValue takes the parameter's type from its first value, so it
                            // receives the caller's bytes and binds them as a blob. Only Binary
                            // parameters also get Size, IsNullable, SourceColumn and
                            // SourceVersion.
                            parameter = cmd.Parameters.AddWithValue(commandParameters.GetItem(iLoop).Name, commandParameters.GetItem(iLoop).Value);
                            parameter.Direction = commandParameters.GetItem(iLoop).ParameterDirect;
                            parameter.Size = commandParameters.GetItem(iLoop).DataLength;
                            parameter.IsNullable = commandParameters.GetItem(iLoop).IsNullable;
                            parameter.SourceColumn = commandParameters.GetItem(iLoop).SourceColumn;
                            parameter.SourceVersion = commandParameters.GetItem(iLoop).SourceVersion;

                            break;
                        case DBDataType.Text:
                        case DBDataType.String:
                        case DBDataType.Int:
                        case DBDataType.Float:
                        case DBDataType.DateTime:
                        case DBDataType.Decimal:
                        case DBDataType.Bool:
                            // These types pass only name, value and direction. Size and the
                            // source-mapping settings stay at the provider defaults.
                            parameter = cmd.Parameters.AddWithValue(queryParameter.Name, queryParameter.Value);
                            parameter.Direction = queryParameter.ParameterDirect;
                            break;
                        // A parameter whose DataType is not listed above is not bound to the
                        // command.
                        default: continue;
                    }
                }
            }
        }

        /// <summary>
        /// 返回一个数据填充器,用于通过DataSet和DataTable填充数据
        /// </summary>
        /// <param name="selectCommandText">SQL命令值</param>
        /// <returns>SQLiteDataAdapter对象</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override IDataAdapter GetDataAdapter(string selectCommandText)
        {
            // The command is created without a connection; the overload below attaches conn.
            IDbCommand comm = new SQLiteCommand(selectCommandText);
            return GetDataAdapter(comm);
        }

        /// <summary>
        /// 返回一个数据填充器,用于通过DataSet和DataTable填充数据
        /// </summary>
        /// <param name="selectCommand">IDataCommand</param>
        /// <returns>SQLiteDataAdapter对象</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override IDataAdapter GetDataAdapter(IDbCommand selectCommand)
        {
            SQLiteDataAdapter dataAdapter = new SQLiteDataAdapter();
            // The cast requires an SQLiteCommand, and any other IDbCommand throws
            // InvalidCastException here.
            dataAdapter.SelectCommand = (SQLiteCommand)selectCommand;
            // Setting the connection replaces whatever connection the passed command already had.
            dataAdapter.SelectCommand.Connection = conn;
            // The builder derives statements from the select, which needs the selected table to
            // return a primary key or unique column for these commands to be generated.
            SQLiteCommandBuilder cmdBulider = new SQLiteCommandBuilder(dataAdapter);
            // The Delete and Update commands are fetched now and stored on the adapter, so later
            // changes to the select command do not affect them.
            dataAdapter.DeleteCommand = cmdBulider.GetDeleteCommand();
            dataAdapter.UpdateCommand = cmdBulider.GetUpdateCommand();
            return dataAdapter;
        }

        /// <summary>
        /// 执行SQL语句，填充DataSet。该方法用于执行结果集语句。
        /// </summary>
        /// <param name="commandType">CommandType枚举值</param>
        /// <param name="commandText">SQL命令文本或存储过程</param>
        /// <param name="commandParameters">执行命令所需的存储过程参数值</param>
        /// <returns>填充的行数，出错时为-1</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override int ExecuteDataSet(CommandType commandType, string commandText, QueryParameterArray commandParameters, DataSet ds, string tableName)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            try
            {
                int val;
                PrepareCommand(cmd, commandType, commandText, commandParameters);
                // The adapter opens the connection itself if it is closed and restores that state
                // after filling.
                SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);

                // For example, with a null or empty tableName the rows go into a table named
                // "Table", while "Orders" fills or creates a table of that name.
                if (tableName == null || tableName.Length < 1)
                    val = da.Fill(ds);
                else
                    val = da.Fill(ds, tableName);
                // Fill returns the number of rows added or refreshed in the DataSet.
                return val;
            }
            catch (SQLiteException ex)
            {
                StringBuilder sb = new StringBuilder();
                // This path only logs the error and does not update _mErrInfo, so LastError keeps
                // any earlier message.
                sb.AppendFormat("SQLite error occurred when Fill dataset! Err Source:{0} Err message:{1}", ex.Source, ex.Message);
                LogUtility.Error(sb.ToString(), "GalneRia");
                // -1 separates failure from a successful fill that returned zero rows.
                return -1;
            }
            catch (ServerException ex)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("SQLite error occurred when Fill dataset! Err Source:{0} Err message:{1}", ex.Source, ex.Message);
                LogUtility.Error(sb.ToString(), "GalneRia");
                return -1;
            }
            finally
            {
                cmd.Parameters.Clear();
            }
        }

        /// <summary>
        /// 执行SQL语句，填充DataTable。该方法用于执行结果集语句。
        /// </summary>
        /// <param name="commandType">CommandType枚举值</param>
        /// <param name="commandText">SQL命令文本或存储过程</param>
        /// <param name="commandParameters">执行命令所需的存储过程参数值</param>
        /// <returns>datatable</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override DataTable ExecuteDataTable(CommandType commandType, string commandText, QueryParameterArray commandParameters, DataTable dataTable)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            try
            {
                PrepareCommand(cmd, commandType, commandText, commandParameters);
                SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
                // Rows are added to whatever the caller's table already holds. If the table has a
                // primary key, matching rows are refreshed instead of duplicated.
                da.Fill(dataTable);
                // Returns the same instance the caller passed in, not a copy.
                return dataTable;
            }
            catch (SQLiteException ex)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("SQLite error occurred when Fill DataTable! Err Source:{0} Err message:{1}", ex.Source, ex.Message);
                LogUtility.Error(sb.ToString(), "GalneRia");
                // Failures are logged without updating LastError and are signalled only by the
                // null result.
                return null;
            }
            catch (ServerException ex)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("SQLite error occurred when Fill DataTable! Err Source:{0} Err message:{1}", ex.Source, ex.Message);
                LogUtility.Error(sb.ToString(), "GalneRia");
                return null;
            }
            finally
            {
                cmd.Parameters.Clear();
            }
        }

        /// <summary>
        /// 执行SQL语句，返回DataTable。该方法用于执行结果集语句。
        /// </summary>
        /// <param name="commandType">CommandType枚举值</param>
        /// <param name="commandText">SQL命令文本或存储过程</param>
        /// <param name="commandParameters">执行命令所需的存储过程参数值</param>
        /// <returns>datatable</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataTable ExecuteDataTable(CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            // This overload is not an override and builds its own table, reading through a data
            // reader instead of an adapter.
            SQLiteCommand cmd = new SQLiteCommand();
            try
            {
                PrepareCommand(cmd, commandType, commandText, commandParameters);
                // Unlike the adapter path, ExecuteReader needs the connection to be open already.
                // The using block disposes the reader once Load has consumed it.
                using (SQLiteDataReader dr = cmd.ExecuteReader())
                {
                    DataTable dataTable = new DataTable();
                    // An invariant locale makes the table's culture-dependent operations, such as
                    // sorting and case comparison, independent of the machine's culture.
                    dataTable.Locale = CultureInfo.InvariantCulture;
                    dataTable.Load(dr);
                    return dataTable;
                }
            }
            catch (SQLiteException ex)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("SQLite error occurred when Fill DataTable! Err Source:{0} Err message:{1}", ex.Source, ex.Message);
                LogUtility.Error(sb.ToString(), "GalneRia");
                // Returns null on failure and leaves LastError unchanged.
                return null;
            }
            catch (ServerException ex)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("SQLite error occurred when Fill DataTable! Err Source:{0} Err message:{1}", ex.Source, ex.Message);
                LogUtility.Error(sb.ToString(), "GalneRia");
                return null;
            }
            finally
            {
                // The reader is already disposed by this point, so clearing the parameters only
                // empties the command's list.
                cmd.Parameters.Clear();
            }
        }

    }
}
