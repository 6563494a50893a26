/*
 * Wraps an OLE DB connection (the class summary names Microsoft Access) behind the project's
 * data-access interface, running commands, readers, scalars and adapter fills. Each public method
 * creates a fresh command and passes it through PrepareCommand, which attaches the shared
 * connection, any transaction opened by BeginTransaction, and parameters converted from a
 * QueryParameterArray. The connection and the current transaction live in fields, so every command
 * from one instance runs on the same connection and, once BeginTransaction has been called, inside
 * that transaction. Failures of type OleDbException or ServerException are logged and turned into
 * a sentinel return value (-1 or null) rather than thrown; any other exception propagates to the
 * caller.
 */
using GalneRia.Common;
using System;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Text;
using System.Xml;

namespace GalneRia.Database.Factory
{
    /// <summary>
    /// 提供Microsoft.Data.OleDb用来访问DBMS(数据库管理系统)Microsoft Access。
    /// 此类实现了IDataAccess接口,提供数据访问方法的实现(使用Microsoft.Data.OleDb访问数据库的实现类)。
    /// </summary>
    public sealed class OleDBDataAccess : BaseDataAccess
    {
        #region 私有变量
        /// <summary>
        /// Shared by every command this instance builds; PrepareCommand and GetDataAdapter both
        /// attach it, and nothing in this class opens or closes it.
        /// </summary>
        private OleDbConnection _sqlConn = null;
        /// <summary>
        /// Stays null until BeginTransaction runs; PrepareCommand copies it onto each command, so
        /// every later command joins that transaction.
        /// </summary>
        private OleDbTransaction _sqlTran = null;
        /// <summary>
        /// Holds the message from the most recent failure in ExecuteNonQuery, ExecuteReader or
        /// ExecuteScalar; a later success does not reset it.
        /// </summary>
        private string _LastError;
        #endregion

        #region 构造函数

        /// <summary>
        /// Builds the connection from the string but leaves it closed; instances come only from
        /// CreateConnect because both constructors are private.
        /// </summary>
        private OleDBDataAccess(string strDBConn)
        {
            _LastError = string.Empty;
            _sqlConn = new OleDbConnection(strDBConn);
        }

        /// <summary>
        /// Stores the caller's connection as is, so the caller and this instance share its open or
        /// closed state and its lifetime.
        /// </summary>
        private OleDBDataAccess(OleDbConnection Conn)
        {
            _LastError = string.Empty;
            _sqlConn = Conn;
        }
        #endregion

        #region 实现 IDataAccess
        /// <summary>
        /// Read it after a -1 or null result to learn why the call failed; it is empty until the
        /// first such failure.
        /// </summary>
        public override string LastError
        {
            get
            {
                return _LastError;
            }
        }
        /// <summary>
        /// 得到数据库提供者类型
        /// </summary>
        /// <returns></returns>
        public override DBProviderTypes DBProviderType
        {
            // Lets code that holds only the interface tell which provider type it has.
            get
            {
                return DBProviderTypes.OleDBProvider;
            }
        }
        /// <summary>
        /// Exposed as IDbConnection; PrepareCommand casts it back to OleDbConnection, which always
        /// succeeds because both constructors store one.
        /// </summary>
        public override IDbConnection DBConnection
        {
            get { return _sqlConn; }
        }
        #endregion

        #region 创建方法

        /// <summary>
        /// 建立DBAccess操作类
        /// </summary>
        /// <param name="connect">数据库连接字符串</param>
        /// <returns>IDataAccess实例</returns>
        public static IDataAccess CreateConnect(string connect)
        {
            // The connection is not opened here, so the caller must open DBConnection before
            // ExecuteNonQuery, ExecuteReader, ExecuteScalar or BeginTransaction.
            return new OleDBDataAccess(connect);
        }

        /// <summary>
        /// 建立DBAccess操作类
        /// </summary>
        /// <param name="connect">数据库连接</param>
        /// <returns>IDataAccess实例</returns>
        public static IDataAccess CreateConnect(OleDbConnection connect)
        {
            // The returned instance uses the supplied connection directly, so disposing either
            // side affects the other.
            return new OleDBDataAccess(connect);
        }
        #endregion

        #region IDataAccessProvider 成员
        /// <summary>
        /// 开始事务
        /// </summary>
        /// <returns>事务</returns>
        public override IDbTransaction BeginTransaction()
        {
            // The connection must already be open or OleDbConnection.BeginTransaction throws;
            // ReadUncommitted lets commands in this transaction see other transactions'
            // uncommitted rows.
            _sqlTran = _sqlConn.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted);
            // Kept in the field as well as returned, so PrepareCommand can enlist every later
            // command from this instance.
            return _sqlTran;
        }

        /// <summary>
        /// 执行不带返回值的查询方法
        /// </summary>
        /// <param name="commandType">Command类型</param>
        /// <param name="commandText">存储过程名称或SQL命令</param>
        /// <param name="commandParameters">Command参数</param>
        /// <returns>受影响的行数,失败时为-1</returns>
        public override int ExecuteNonQuery(CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            // A new command per call, so parameters from one call never leak into the next.
            var cmd = new OleDbCommand();
            try
            {
                PrepareCommand(cmd, commandType, commandText, commandParameters);
                // Returns the provider's affected-row count, e.g. 3 for an UPDATE touching three
                // rows.
                int ret = cmd.ExecuteNonQuery();
                // Output, InputOutput and ReturnValue values are written back into the caller's
                // QueryParameterArray, matched to cmd.Parameters by position i.
                if (commandParameters != null)
                {
                    for (int i = 0; i < commandParameters.Count; i++)
                    {
                        if (commandParameters.GetItem(i).ParameterDirect != ParameterDirection.Input)
                        {
                            commandParameters.GetItem(i).Value = cmd.Parameters[i].Value;
                        }
                    }
                }
                // Exceptions other than the two caught below pass straight through to the caller.
                return ret;
            }
            catch (OleDbException e)
            {
                // Records the failure in LastError before logging, then the method reports it
                // through the -1 return.
                _LastError = string.Format(CultureInfo.CurrentCulture, "捕获了一个异常：The Visual Store database returned an error.Source: {0}.Message: {1}", e.Source, e.Message);
                LogUtility.Error(_LastError, "GalneRia.Database.Factory.OleDBDataAccess.ExecuteNonQuery");
                // -1 signals failure; callers must check for it instead of catching the exception.
                return -1;
            }
            catch (ServerException e)
            {
                _LastError = string.Format(CultureInfo.CurrentCulture, "捕获了一个异常：The Visual Store database returned an error.Source: {0}.Message: {1}", e.Source, e.Message);
                LogUtility.Error(_LastError, "GalneRia.Database.Factory.OleDBDataAccess.ExecuteNonQuery");
                return -1;
            }
            finally
            {
                // Runs on success and failure alike, detaching the OleDbParameter objects from the
                // command.
                cmd.Parameters.Clear();
            }
        }
        /// <summary>
        /// 执行IDataReader查询方法
        /// </summary>
        /// <param name="behavior">CommandBehavior</param>
        /// <param name="commandType">Command类型</param>
        /// <param name="commandText">存储过程名称或SQL命令</param>
        /// <param name="commandParameters">Command参数</param>
        /// <returns>IDataReader实例</returns>
        public override IDataReader ExecuteReader(CommandBehavior behavior, CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            // The command is not disposed here because the returned reader still depends on it.
            var cmd = new OleDbCommand();
            try
            {
                PrepareCommand(cmd, commandType, commandText, commandParameters);
                // The behavior flag is passed through as is, e.g. CommandBehavior.CloseConnection
                // makes closing the reader close the shared connection too.
                IDataReader dr = cmd.ExecuteReader(behavior);
                return dr;
            }
            catch (OleDbException e)
            {
                _LastError = string.Format(CultureInfo.CurrentCulture, "捕获了一个异常：The Visual Store database returned an error.Source: {0}.Message: {1}", e.Source, e.Message);
                LogUtility.Error(_LastError, "GalneRia.Database.Factory.OleDBDataAccess.ExecuteReader");
                // Callers must test for null before reading, since no reader exists after a
                // failure.
                return null;
            }
            catch (ServerException e)
            {
                _LastError = string.Format(CultureInfo.CurrentCulture, "捕获了一个异常：The Visual Store database returned an error.Source: {0}.Message: {1}", e.Source, e.Message);
                LogUtility.Error(_LastError, "GalneRia.Database.Factory.OleDBDataAccess.ExecuteReader");
                return null;
            }
            finally
            {
                // Clears the parameter collection while the returned reader may still be open.
                cmd.Parameters.Clear();
            }
        }
        /// <summary>
        /// 执行Scalar查询方法
        /// </summary>
        /// <param name="commandType">Command类型</param>
        /// <param name="commandText">存储过程名称或SQL命令</param>
        /// <param name="commandParameters">Command参数</param>
        /// <returns>首行首列的查询结果</returns>
        public override object ExecuteScalar(CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            var cmd = new OleDbCommand();
            // Declared outside the try so the value can be returned after the finally block.
            object ret = null;
            try
            {

                PrepareCommand(cmd, commandType, commandText, commandParameters);
                // OleDbCommand.ExecuteScalar yields null when the query returns no rows, and
                // DBNull.Value when the first column of the first row is NULL.
                ret = cmd.ExecuteScalar();
                // Only the no-row case is caught here; a DBNull result is returned unchanged.
                if (ret == null)
                {
                    // Boxed int -1, so a query with no rows returns -1 instead of null, keeping
                    // null as the failure result.
                    ret = -1;
                }
            }
            catch (OleDbException oleDbEx)
            {
                _LastError = string.Format(CultureInfo.CurrentCulture, "捕获了一个异常：The Visual Store database returned an error.Source: {0}.Message: {1}", oleDbEx.Source, oleDbEx.Message);
                LogUtility.Error(_LastError, "GalneRia.Database.Factory.OleDBDataAccess.ExecuteScalar");
                // null means the call failed, which the -1 substitution above keeps distinct from
                // an empty result.
                return null;
            }
            catch (ServerException servEx)
            {
                _LastError = string.Format(CultureInfo.CurrentCulture, "捕获了一个异常：The Visual Store database returned an error.Source: {0}.Message: {1}", servEx.Source, servEx.Message);
                LogUtility.Error(_LastError, "GalneRia.Database.Factory.OleDBDataAccess.ExecuteScalar");
                return null;
            }
            finally
            {
                cmd.Parameters.Clear();
            }
            return ret;
        }
        /// <summary>
        /// 执行XMLReader查询方法
        /// </summary>
        /// <param name="commandType">Command类型</param>
        /// <param name="commandText">存储过程名称或SQL命令</param>
        /// <param name="commandParameters">Command参数</param>
        /// <returns>XMLReader实例</returns>
        public override XmlReader ExecuteXmlReader(CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            //未实现
            return null;
        }

        /// <summary>
        /// 得到参数类型
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public static OleDbType GetDBType(DBDataType dataType)
        {
            // Maps the project's data type to an OLE DB type; it is static and needs no
            // connection.
            OleDbType oleDbType = OleDbType.Empty;
            switch (dataType)
            {
                case DBDataType.Binary:
                    oleDbType = OleDbType.Binary;
                    break;
                case DBDataType.DateTime:
                    // DBTimeStamp carries both date and time.
                    oleDbType = OleDbType.DBTimeStamp;
                    break;
                case DBDataType.Decimal:
                    oleDbType = OleDbType.Decimal;
                    break;
                case DBDataType.Float:
                    // Float maps to the 8-byte OleDbType.Double.
                    oleDbType = OleDbType.Double;
                    break;
                case DBDataType.Int:
                    oleDbType = OleDbType.Integer;
                    break;
                case DBDataType.Text:
                    // Text maps to VarWChar, a variable-length Unicode string.
                    oleDbType = OleDbType.VarWChar;
                    break;
                case DBDataType.Bool:
                    oleDbType = OleDbType.Boolean;
                    break;
                // Any other value, String included, maps to BSTR; e.g.
                // GetDBType(DBDataType.String) returns OleDbType.BSTR.
                default:
                    oleDbType = OleDbType.BSTR;
                    break;
            }
            return oleDbType;
        }

        /// <summary>
        /// 预备Command方法
        /// </summary>
        /// <param name="cmd">待预备的Command实例</param>
        /// <param name="commandType">Command类型</param>
        /// <param name="commandText">存储过程名称或SQL命令</param>
        /// <param name="commandParameters">Command参数</param>
        /// <returns></returns>
        private void PrepareCommand(OleDbCommand cmd, CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            // Sets type, connection, text and transaction on every call, so the command never runs
            // outside the instance's current transaction.
            cmd.CommandType = commandType;
            // Uses the property rather than the field, so both read the same connection.
            cmd.Connection = (OleDbConnection)this.DBConnection;
            cmd.CommandText = commandText;
            // null when no transaction has been started, which runs the command on its own.
            cmd.Transaction = _sqlTran;
            // A null or empty parameter array leaves the collection empty.
            if ((commandParameters != null) && (commandParameters.Count > 0))
            {
                OleDbParameter parameter = null;
                QueryParameter queryParameter = null;

                // Parameters are added in array order; OLE DB text commands bind '?' placeholders
                // by position, not by name, so the array order must match the placeholder order.
                for (int colindex = 0; colindex < commandParameters.Count; colindex++)
                {
                    queryParameter = commandParameters.GetItem(colindex);
                    switch (queryParameter.DataType)
                    {
                        // Binary parameters copy the whole QueryParameter description, including
                        // size, precision, scale and source column, onto the OleDbParameter.
                        case DBDataType.Binary:
                            parameter = cmd.Parameters.AddWithValue(commandParameters.GetItem(colindex).Name, OleDbType.Binary);
                            parameter.Value = commandParameters.GetItem(colindex).Value;
                            parameter.Direction = commandParameters.GetItem(colindex).ParameterDirect;
                            parameter.Size = commandParameters.GetItem(colindex).DataLength;
                            parameter.IsNullable = commandParameters.GetItem(colindex).IsNullable;
                            parameter.Precision = commandParameters.GetItem(colindex).Precision;
                            parameter.Scale = commandParameters.GetItem(colindex).Scale;
                            parameter.SourceColumn = commandParameters.GetItem(colindex).SourceColumn;
                            parameter.SourceVersion = commandParameters.GetItem(colindex).SourceVersion;
                            break;

                        // These seven types set only name, value and direction; AddWithValue
                        // infers the OLE DB type from the runtime type of the value.
                        case DBDataType.Text:
                        case DBDataType.Float:
                        case DBDataType.String:
                        case DBDataType.Int:
                        case DBDataType.DateTime:
                        case DBDataType.Decimal:
                        case DBDataType.Bool:
                            parameter = cmd.Parameters.AddWithValue(queryParameter.Name, queryParameter.Value);
                            parameter.Direction = queryParameter.ParameterDirect;
                            break;
                        // Parameters of any other data type are not added to the command, so the
                        // command receives fewer parameters than the array holds.
                        default:
                            break;
                    }
                }
            }
        }

        #endregion

        #region ExecuteDataAdapter
        public override IDataAdapter GetDataAdapter(string selectCommandText)
        {
            // The command is created without a connection; the overload below attaches the shared
            // one.
            IDbCommand selectCommand = new OleDbCommand(selectCommandText);
            return GetDataAdapter(selectCommand);
        }

        public override IDataAdapter GetDataAdapter(IDbCommand selectCommand)
        {
            // Used as the adapter's SelectCommand; the builder below derives the update and delete
            // commands from it.
            var adapter = new OleDbDataAdapter();
            adapter.SelectCommand = (OleDbCommand)selectCommand;
            // Set before the command builder is created, because the builder reads the select's
            // schema through this connection when it generates commands.
            adapter.SelectCommand.Connection = _sqlConn;
            // OleDbCommandBuilder can generate update and delete SQL only when the select returns
            // a primary key or unique column.
            OleDbCommandBuilder cmdBuilder = new OleDbCommandBuilder(adapter);
            adapter.DeleteCommand = cmdBuilder.GetDeleteCommand();
            adapter.UpdateCommand = cmdBuilder.GetUpdateCommand();
            return adapter;
        }

        /// <summary>
        /// 执行DataSet查询方法
        /// </summary>
        /// <param name="commandType">Command类型</param>
        /// <param name="commandText">存储过程名称或SQL命令</param>
        /// <param name="commandParameters">Command参数</param>
        /// <param name="ds">DataSet实例</param>
        /// <param name="tableName">表名</param>
        /// <returns>填充行数</returns>
        public override int ExecuteDataSet(CommandType commandType, string commandText,
                                  QueryParameterArray commandParameters, DataSet ds, string tableName)
        {
            // Same prepare-and-clear pattern as ExecuteNonQuery, but filled through a data
            // adapter.
            var cmd = new OleDbCommand();
            try
            {
                PrepareCommand(cmd, commandType, commandText, commandParameters);
                var da = new OleDbDataAdapter(cmd);
                int result;
                // A null or empty table name fills the DataSet's default table; otherwise rows go
                // to the named table, created if it does not exist.
                if (tableName == null || tableName.Length < 1)
                {
                    // Fill opens a closed connection and closes it again afterwards, so unlike
                    // ExecuteNonQuery this path works on a closed connection.
                    result = da.Fill(ds);
                }
                else
                {
                    result = da.Fill(ds, tableName);
                }
                // The number of rows added or refreshed in the DataSet.
                return result;
            }
            catch (OleDbException oleDbEx)
            {
                StringBuilder sbText = new StringBuilder();
                sbText.AppendFormat("捕获了一个异常：The Visual Store database returned an error.Source: {0}.Message: {1}", oleDbEx.Source, oleDbEx.Message);
                LogUtility.Error(sbText.ToString(), "GalneRia.Database.Factory.OleDBDataAccess.ExecuteDataSet");
                // Failures here are logged only; LastError keeps its previous value, so -1 is the
                // only signal.
                return -1;
            }
            catch (ServerException servEx)
            {
                StringBuilder sbText = new StringBuilder();
                sbText.AppendFormat("捕获了一个异常：The Visual Store database returned an error.Source: {0}.Message: {1}", servEx.Source, servEx.Message);
                LogUtility.Error(sbText.ToString(), "GalneRia.Database.Factory.OleDBDataAccess.ExecuteDataSet");
                return -1;
            }
            finally
            {
                cmd.Parameters.Clear();
            }
        }

        #endregion

        #region IQueryDataTable

        public override DataTable ExecuteDataTable(CommandType commandType, string commandText,
                                          QueryParameterArray commandParameters, DataTable dataTable)
        {
            // Fills the caller's DataTable rather than creating one, so rows are added to whatever
            // it already holds.
            var cmd = new OleDbCommand();
            try
            {
                PrepareCommand(cmd, commandType, commandText, commandParameters);
                var da = new OleDbDataAdapter(cmd);
                // A null dataTable makes Fill throw ArgumentNullException, which these catch
                // blocks do not handle.
                da.Fill(dataTable);
                // Returns the same instance that was passed in, or null when a caught exception
                // occurs.
                return dataTable;
            }
            catch (OleDbException oleDbEx)
            {
                StringBuilder sbText = new StringBuilder();
                sbText.AppendFormat("捕获了一个异常：The Visual Store database returned an error.Source: {0}.Message: {1}", oleDbEx.Source, oleDbEx.Message);
                LogUtility.Error(sbText.ToString(), "GalneRia.Database.Factory.OleDBDataAccess.ExecuteDataTable");
                // As with ExecuteDataSet, the error is logged but not stored in LastError.
                return null;
            }
            catch (ServerException servEx)
            {
                StringBuilder sbText = new StringBuilder();
                sbText.AppendFormat("捕获了一个异常：The Visual Store database returned an error.Source: {0}.Message: {1}", servEx.Source, servEx.Message);
                LogUtility.Error(sbText.ToString(), "GalneRia.Database.Factory.OleDBDataAccess.ExecuteDataTable");
                return null;
            }
            finally
            {
                cmd.Parameters.Clear();
            }
        }

        /// <summary>
        /// Not an override, so it is reachable only through the concrete OleDBDataAccess type, not
        /// the IDataAccess interface.
        /// </summary>
        public DataTable ExecuteDataTable(CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            var cmd = new OleDbCommand();
            try
            {
                PrepareCommand(cmd, commandType, commandText, commandParameters);
                // ExecuteReader needs an open connection; the using block closes the reader once
                // the table is loaded.
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    var dt = new DataTable();
                    // The locale governs the table's string comparison, sorting and filtering.
                    dt.Locale = CultureInfo.CurrentCulture;
                    // Load builds the columns from the reader's schema and copies every row before
                    // the reader closes.
                    dt.Load(dr);
                    return dt;
                }
            }
            catch (OleDbException oleDbEx)
            {
                StringBuilder sbText = new StringBuilder();
                sbText.AppendFormat("捕获了一个异常：The Visual Store database returned an error.Source: {0}.Message: {1}", oleDbEx.Source, oleDbEx.Message);
                LogUtility.Error(sbText.ToString(), "GalneRia.Database.Factory.OleDBDataAccess.ExecuteDataTable");
                return null;
            }
            catch (ServerException servEx)
            {
                StringBuilder sbText = new StringBuilder();
                sbText.AppendFormat("捕获了一个异常：The Visual Store database returned an error.Source: {0}.Message: {1}", servEx.Source, servEx.Message);
                LogUtility.Error(sbText.ToString(), "GalneRia.Database.Factory.OleDBDataAccess.ExecuteDataTable");
                // null means failure; LastError is not updated on this path.
                return null;
            }
            finally
            {
                cmd.Parameters.Clear();
            }
        }
        #endregion
    }
}
