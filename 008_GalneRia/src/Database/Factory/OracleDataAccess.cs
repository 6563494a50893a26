/*
 * Runs SQL and stored procedures against Oracle through System.Data.OracleClient, behind the
 * BaseDataAccess contract, with every instance wrapping exactly one OracleConnection. Each execute
 * method creates a fresh OracleCommand and hands it to ExecuteDataPrepare, which attaches the
 * shared connection, the currently stored transaction and the QueryParameterArray entries before
 * the command runs. OracleException and ServerException are caught, logged through LogUtility and
 * turned into a sentinel result (-1 or null) instead of being rethrown, and a finally block clears
 * the command's parameters. Because the transaction is read at prepare time, BeginTransaction must
 * be called before any command meant to run inside it.
 */
using System;
using System.Text;
using System.Data.OracleClient;
using System.Data;
using System.Xml;
using System.Globalization;
using GalneRia.Common;
namespace GalneRia.Database.Factory
{
    /// <summary>
    /// Oracle Connection Factory
    /// </summary>
    public sealed class OracleDataAccess : BaseDataAccess
    {
        /// <summary>
        /// The single connection shared by every command and adapter this instance builds; nothing
        /// in this class opens, closes or disposes it.
        /// </summary>
        private OracleConnection oraConnection;
        /// <summary>
        /// Set by BeginTransaction and attached to every command prepared afterwards; it stays null
        /// until then, so commands run outside a transaction.
        /// </summary>
        private OracleTransaction transaction;
        /// <summary>
        /// Holds the formatted text of the latest OracleException or ServerException caught by
        /// ExecuteNonQuery, ExecuteReader or ExecuteScalar.
        /// </summary>
        private string lastErrorMsg = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="OracleDataAccess"/> class.
        /// </summary>
        /// <param name="strDBConn">The STR DB conn.</param>
        private OracleDataAccess(string strDBConn)
        {
            lastErrorMsg = string.Empty;
            // The connection is only constructed here, not opened. ExecuteNonQuery, ExecuteScalar
            // and ExecuteReader need it open, while DataAdapter.Fill opens a closed connection
            // itself and closes it again afterwards.
            oraConnection = new OracleConnection(strDBConn);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OracleDataAccess"/> class.
        /// </summary>
        /// <param name="Conn">The conn.</param>
        private OracleDataAccess(OracleConnection Conn)
        {
            lastErrorMsg = string.Empty;
            // Wraps the caller's connection as is, in whatever state it arrives, so the caller
            // keeps control of opening and closing it.
            oraConnection = Conn;
        }
        #region 获取错误信息
        /// <summary>
        /// Gets the last error MSG.
        /// </summary>
        /// <value>The last error MSG.</value>
        public override string LastError
        {
            // A later successful call does not reset this, so it can still show an older failure;
            // check the sentinel return value first and read this only after a failure.
            get { return lastErrorMsg; }
        }
        #endregion
        #region 获取数据库类型
        /// <summary>
        /// 获取数据库类型
        /// </summary>
        /// <value>The type of the DB provider.</value>
        public override DBProviderTypes DBProviderType
        {
            get
            {
                return DBProviderTypes.OracleProvider;
            }
        }

        /// <summary>
        /// 获取数据库连接
        /// </summary>
        /// <value>The DB conn.</value>
        public override IDbConnection DBConnection
        {
            get
            {
                return oraConnection;
            }
        }
        #endregion
        #region 创建ORACLE的数据库连接

        /// <summary>
        /// 创建ORACLE连接
        /// </summary>
        /// <param name="connect">The connect.</param>
        /// <returns>IDataAccess.</returns>
        public static IDataAccess CreateConnect(string connect)
        {
            // The constructors are private, so this overload and the one taking an
            // OracleConnection are the only ways to create an instance.
            return new OracleDataAccess(connect);
        }

        /// <summary>
        /// 创建ORACLE连接
        /// </summary>
        /// <param name="connect">The connect.</param>
        /// <returns>IDataAccess.</returns>
        public static IDataAccess CreateConnect(OracleConnection connect)
        {
            return new OracleDataAccess(connect);
        }
        #endregion
        #region 启动事务
        /// <summary>
        /// 启动事务
        /// </summary>
        /// <returns>IDbTransaction.</returns>
        public override IDbTransaction BeginTransaction()
        {
            // Opens the transaction at ReadUncommitted on the shared connection and keeps it in
            // the field, so every command prepared afterwards is enlisted automatically. The
            // connection must already be open for OracleConnection.BeginTransaction to succeed.
            transaction = oraConnection.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted);
            return transaction;
        }
        #endregion
        #region 执行Insert, delete, Update语句
        /// <summary>
        /// Insert, delete, Update，此方法用于执行ExecuteNonQuery命令，通过参数
        /// 返回影响到的行数。
        /// </summary>
        /// <param name="commandType">Command type.</param>
        /// <param name="commandText">命令文本.</param>
        /// <param name="commandParameters">执行命令所用参数的集合.</param>
        /// <returns>返回影响到的行数.</returns>
        public override int ExecuteNonQuery(CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            OracleCommand cmd = new OracleCommand();
            try
            {
                #region 编写执行方法
                ExecuteDataPrepare(cmd, commandType, commandText, commandParameters);
                // The return value is the number of affected rows reported by the provider; -1 is
                // also what the catch blocks return on failure.
                int val = cmd.ExecuteNonQuery();

                if (commandParameters != null)
                {
                    for (int i = 0; i < commandParameters.Count; i++)
                    {
                        // Output, InputOutput and ReturnValue parameters get their values copied
                        // back into the caller's QueryParameterArray, matched by position. This
                        // relies on ExecuteDataPrepare having added one OracleParameter per entry,
                        // in the same order.
                        if (commandParameters.GetItem(i).ParameterDirect != ParameterDirection.Input)
                        {
                            commandParameters.GetItem(i).Value = cmd.Parameters[i].Value;
                        }
                    }
                }

                return val;
                #endregion
            }
            catch (OracleException oe)
            {
                // Stores the message for LastError and logs it, then reports the failure to the
                // caller as -1 rather than by throwing. Exception types other than the two caught
                // here still propagate.
                lastErrorMsg = string.Format(CultureInfo.CurrentCulture, "异常编号：{0},异常原因：{1}", oe.Source, oe.Message);
                LogUtility.Error(lastErrorMsg, "DBFactory/OracleDataAccess.cs");
                return -1;
            }
            catch (ServerException oe)
            {
                lastErrorMsg = string.Format(CultureInfo.CurrentCulture, "异常编号：{0},异常原因：{1}", oe.Source, oe.Message);
                LogUtility.Error(lastErrorMsg, "DBFactory/OracleDataAccess.cs");
                return -1;
            }
            finally
            {
                // Runs on success and on failure alike, after any output values were copied back,
                // so the parameters are detached from the command.
                cmd.Parameters.Clear();
            }
        }
        #endregion
        #region 执行DataReader语句
        /// <summary>
        /// ExecuteReader 返回一个IDataReader对象，按指定的CommandBehavior执行命令
        /// </summary>
        /// <param name="behavior">执行命令行为中的一个值.</param>
        /// <param name="commandType">Command type.</param>
        /// <param name="commandText">命令文本.</param>
        /// <param name="commandParameters">执行命令所用参数的集合.</param>
        /// <returns>IDataReader.</returns>
        public override IDataReader ExecuteReader(CommandBehavior behavior, CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            OracleCommand cmd = new OracleCommand();
            try
            {
                ExecuteDataPrepare(cmd, commandType, commandText, commandParameters);
                // The reader is returned still open on the shared connection; the caller must
                // dispose it, and passing CommandBehavior.CloseConnection also closes the
                // connection when the reader closes.
                return cmd.ExecuteReader(behavior);
            }
            catch (OracleException oe)
            {
                lastErrorMsg = string.Format(CultureInfo.CurrentCulture, "异常编号：{0},异常原因：{1}", oe.Source, oe.Message);
                LogUtility.Error(lastErrorMsg, "DBFactory/OracleDataAccess.cs");
                // A null return means the command failed and LastError holds the reason.
                return null;
            }
            catch (ServerException oe)
            {
                lastErrorMsg = string.Format(CultureInfo.CurrentCulture, "异常编号：{0},异常原因：{1}", oe.Source, oe.Message);
                LogUtility.Error(lastErrorMsg, "DBFactory/OracleDataAccess.cs");
                return null;
            }
            finally
            {
                cmd.Parameters.Clear();
            }
        }
        #endregion
        #region 执行ExecuteScalar语句
        /// <summary>
        /// ExecuteScalar 返回一个对象值<b>Object</b>.
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="commandText">命令文本.</param>
        /// <param name="commandParameters">执行命令所用参数的集合.</param>
        /// <remarks>
        /// 返回值类型为<b>Object</b>，用户可以通过<c>Convert.To{Type}</c>的方法转换为
        /// 需要的类型。
        /// <para>这个方法的输入<paramref name="commandParameters"/>是一个<b>QueryParameterArray</b>.</para>
        /// <para>返回值为<b>Object</b>,需要类型转换.</para>
        /// </remarks>
        /// <returns>一个对象.</returns>
        public override object ExecuteScalar(CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            OracleCommand cmd = new OracleCommand();
            object val = null;
            try
            {
                ExecuteDataPrepare(cmd, commandType, commandText, commandParameters);
                // ExecuteScalar yields the first column of the first row. It yields null only when
                // there is no row at all; a database NULL comes back as DBNull.Value and passes
                // through unchanged.
                val = cmd.ExecuteScalar();
                if (null == val)
                {
                    // A missing row is reported as a boxed int -1, which keeps it apart from a
                    // failure. For example, a lookup that matches no row returns -1, while an
                    // invalid table name returns null from the catch block.
                    val = -1;
                }
            }
            catch (OracleException oe)
            {
                lastErrorMsg = string.Format(CultureInfo.CurrentCulture, "异常编号：{0},异常原因：{1}", oe.Source, oe.Message);
                LogUtility.Error(lastErrorMsg, "DBFactory/OracleDataAccess.cs");
                return null;
            }
            catch (ServerException oe)
            {
                lastErrorMsg = string.Format(CultureInfo.CurrentCulture, "异常编号：{0},异常原因：{1}", oe.Source, oe.Message);
                LogUtility.Error(lastErrorMsg, "DBFactory/OracleDataAccess.cs");
                return null;
            }
            finally
            {
                cmd.Parameters.Clear();
            }
            return val;
        }
        #endregion
        #region 执行ExecuteXmlReader语句
        /// <summary>
        /// ExecuteXmlReader返回一个XmlReader对象.
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="commandText">命令文本.</param>
        /// <param name="commandParameters">执行命令所用参数的集合.</param>
        /// <returns>XmlReader.</returns>
        public override XmlReader ExecuteXmlReader(CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            return null;
        }

        #endregion
        #region 获取数据库类型
        /// <summary>
        /// 获取ORACLE数据库类型
        /// </summary>
        /// <param name="dataType">The data type.</param>
        /// <returns>The corresponding OracleType.</returns>
        public static OracleType GetDBType(DBDataType dataType)
        {
            OracleType rtnType;

            // Maps the provider-neutral type to an OracleType. For example, DBDataType.Decimal
            // maps to OracleType.Double and DBDataType.Bool to OracleType.Byte, while
            // DBDataType.String and any other value not listed fall to the default, NVarChar.
            switch (dataType)
            {
                case DBDataType.Binary:
                    rtnType = OracleType.Blob;
                    break;

                case DBDataType.DateTime:
                    rtnType = OracleType.DateTime;
                    break;

                case DBDataType.Decimal:
                    rtnType = OracleType.Double;
                    break;

                case DBDataType.Float:
                    rtnType = OracleType.Float;
                    break;

                case DBDataType.Int:
                    rtnType = OracleType.Int32;
                    break;

                case DBDataType.Text:
                    rtnType = OracleType.Clob;
                    break;

                case DBDataType.Bool:
                    rtnType = OracleType.Byte;
                    break;

                default:
                    rtnType = OracleType.NVarChar;
                    break;
            }
            return rtnType;
        }
        #endregion
        #region 执行语句生成
        /// <summary>
        /// Executes the data prepare.
        /// </summary>
        /// <param name="cmd">The CMD.</param>
        /// <param name="commandType">Type of the command.</param>
        /// <param name="commandText">The command text.</param>
        /// <param name="commandParameters">The command parameters.</param>
        private void ExecuteDataPrepare(OracleCommand cmd, CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            cmd.CommandType = commandType;
            // Goes through the DBConnection property, which returns oraConnection, so every
            // prepared command uses this instance's single connection.
            cmd.Connection = (OracleConnection)this.DBConnection;
            cmd.CommandText = commandText;
            // Attaches whatever BeginTransaction last stored, or null when it has not been called.
            cmd.Transaction = transaction;
            // A null or empty array leaves the command without parameters, which suits plain SQL
            // text.
            if (null != commandParameters && commandParameters.Count > 0)
            {

                OracleParameter parameter = null;
                QueryParameter qp = null;
                for (int i = 0; i < commandParameters.Count; i++)
                {
                    qp = commandParameters.GetItem(i);

                    //Adding the datatype for the sql-parameter
                    switch (qp.DataType)
                    {
                        case DBDataType.Binary:
                            // Binary parameters get their value, direction, size, nullability,
                            // source column and source version all copied from the QueryParameter.
                            parameter = cmd.Parameters.AddWithValue(commandParameters.GetItem(i).Name, OracleType.Blob);
                            parameter.Value = commandParameters.GetItem(i).Value;
                            parameter.Direction = commandParameters.GetItem(i).ParameterDirect;
                            parameter.Size = commandParameters.GetItem(i).DataLength;
                            parameter.IsNullable = commandParameters.GetItem(i).IsNullable;
                            parameter.SourceColumn = commandParameters.GetItem(i).SourceColumn;
                            parameter.SourceVersion = commandParameters.GetItem(i).SourceVersion;
                            break;

                        case DBDataType.Text:
                        case DBDataType.Float:
                        case DBDataType.String:
                        case DBDataType.Int:
                        case DBDataType.DateTime:
                        case DBDataType.Decimal:
                        case DBDataType.Bool:

                            // Every other listed type is added by name and value only, with the
                            // type inferred from the value and just the direction copied, so
                            // DataLength and the other settings are not applied here.
                            parameter = cmd.Parameters.AddWithValue(qp.Name, qp.Value);
                            parameter.Direction = qp.ParameterDirect;
                            break;
                        // A DataType outside the listed cases adds no parameter, so the command
                        // ends up with fewer parameters than the array holds.
                        default:
                            break;
                    }
                }
            }
        }
        #endregion
        #region 使用语句获取适配器 public override IDataAdapter GetDataAdapter(string selectCommandText)
        /// <summary>
        /// 使用语句获取适配器
        /// </summary>
        /// <param name="selectCommandText">The select command text.</param>
        /// <returns>IDataAdapter.</returns>
        public override IDataAdapter GetDataAdapter(string selectCommandText)
        {
            // The command is created without a connection; the other overload assigns the shared
            // one.
            IDbCommand dbCommand = new OracleCommand(selectCommandText);
            return GetDataAdapter(dbCommand);
        }
        #endregion
        #region 使用命令获取适配器 public override IDataAdapter GetDataAdapter(IDbCommand selectCommand)
        /// <summary>
        /// 使用命令获取适配器
        /// </summary>
        /// <param name="selectCommand">The select command.</param>
        /// <returns>IDataAdapter.</returns>
        public override IDataAdapter GetDataAdapter(IDbCommand selectCommand)
        {
            OracleDataAdapter adapter = new OracleDataAdapter();
            // The cast requires an OracleCommand; any other IDbCommand throws InvalidCastException
            // here.
            adapter.SelectCommand = (OracleCommand)selectCommand;
            adapter.SelectCommand.Connection = oraConnection;

            #region 自动填充生成操作语句
            // OracleCommandBuilder derives the change statements from the select command, which
            // needs a key or unique column in the selected table; only DeleteCommand and
            // UpdateCommand are assigned to the adapter.
            OracleCommandBuilder commandBuilder = new OracleCommandBuilder(adapter);

            adapter.DeleteCommand = commandBuilder.GetDeleteCommand();
            adapter.UpdateCommand = commandBuilder.GetUpdateCommand();
            #endregion

            return adapter;
        }
        #endregion
        #region 执行语句填充DataSet public override int ExecuteDataSet(CommandType commandType, string commandText, QueryParameterArray commandParameters, DataSet ds, string tableName)
        /// <summary>
        /// Executes the data set.
        /// </summary>
        /// <param name="commandType">Type of the command.</param>
        /// <param name="commandText">The command text.</param>
        /// <param name="commandParameters">The command parameters.</param>
        /// <param name="ds">The ds.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <returns>System.Int32.</returns>
        public override int ExecuteDataSet(CommandType commandType, string commandText, QueryParameterArray commandParameters, DataSet ds, string tableName)
        {
            OracleCommand cmd = new OracleCommand();
            try
            {
                int result;
                ExecuteDataPrepare(cmd, commandType, commandText, commandParameters);
                // The adapter reuses the prepared command, including its transaction and
                // parameters.
                OracleDataAdapter oraDataAdapter = new OracleDataAdapter(cmd);

                // A null or empty table name uses Fill(ds), which fills the default table name
                // that DataAdapter uses, while a given name fills or creates that table. Either
                // way the result is the number of rows added or refreshed.
                if (tableName == null || tableName.Length < 1)
                {
                    result = oraDataAdapter.Fill(ds);
                }
                else
                {
                    result = oraDataAdapter.Fill(ds, tableName);
                }
                return result;
            }
            catch (OracleException oe)
            {
                // Failures are logged through LogUtility and reported as -1.
                StringBuilder log = new StringBuilder();
                log.AppendFormat("异常编号：{0},异常原因：{1}", oe.Source, oe.Message);
                LogUtility.Error(log.ToString(), "DBFactory/OracleDataAccess.cs");

                return -1;
            }
            catch (ServerException oe)
            {
                StringBuilder log = new StringBuilder();
                log.AppendFormat("异常编号：{0},异常原因：{1}", oe.Source, oe.Message);
                LogUtility.Error(log.ToString(), "DBFactory/OracleDataAccess.cs");

                return -1;
            }
            finally
            {
                cmd.Parameters.Clear();
            }
        }
        #endregion
        #region 执行语句返回DataTable public override DataTable ExecuteDataTable(CommandType commandType, string commandText, QueryParameterArray commandParameters, DataTable dataTable)
        /// <summary>
        /// Executes the data table.
        /// </summary>
        /// <param name="commandType">Type of the command.</param>
        /// <param name="commandText">The command text.</param>
        /// <param name="commandParameters">The command parameters.</param>
        /// <param name="dataTable">The data table.</param>
        /// <returns>DataTable.</returns>
        public override DataTable ExecuteDataTable(CommandType commandType, string commandText, QueryParameterArray commandParameters, DataTable dataTable)
        {
            OracleCommand cmd = new OracleCommand();
            try
            {
                ExecuteDataPrepare(cmd, commandType, commandText, commandParameters);
                OracleDataAdapter oraDataAdapter = new OracleDataAdapter(cmd);
                // Rows are filled into the caller's own table, which is then returned as the same
                // instance; null means the command failed.
                oraDataAdapter.Fill(dataTable);
                return dataTable;
            }
            catch (OracleException oe)
            {
                StringBuilder log = new StringBuilder();
                log.AppendFormat("异常编号：{0},异常原因：{1}", oe.Source, oe.Message);
                LogUtility.Error(log.ToString(), "DBFactory/OracleDataAccess.cs");
                return null;
            }
            catch (ServerException oe)
            {
                StringBuilder log = new StringBuilder();
                log.AppendFormat("异常编号：{0},异常原因：{1}", oe.Source, oe.Message);
                LogUtility.Error(log.ToString(), "DBFactory/OracleDataAccess.cs");
                return null;
            }
            finally
            {
                cmd.Parameters.Clear();
            }
        }
        /// <summary>
        /// Executes the data table.
        /// </summary>
        /// <param name="commandType">Type of the command.</param>
        /// <param name="commandText">The command text.</param>
        /// <param name="commandParameters">The command parameters.</param>
        /// <returns>DataTable.</returns>
        public DataTable ExecuteDataTable(CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            OracleCommand cmd = new OracleCommand();
            try
            {
                ExecuteDataPrepare(cmd, commandType, commandText, commandParameters);
                // This overload reads through a data reader instead of an adapter, so the
                // connection must already be open; the using block closes the reader even when
                // Load throws.
                using (OracleDataReader dataReader = cmd.ExecuteReader())
                {
                    DataTable dt = new DataTable();
                    // Sets the new table's Locale to the current culture, which the table then
                    // uses when comparing and sorting strings.
                    dt.Locale = CultureInfo.CurrentCulture;
                    // Load builds the columns from the reader's schema and copies every row into a
                    // new table on each call.
                    dt.Load(dataReader);
                    return dt;
                }
            }
            catch (OracleException oe)
            {
                StringBuilder log = new StringBuilder();
                log.AppendFormat("异常编号：{0},异常原因：{1}", oe.Source, oe.Message);
                LogUtility.Error(log.ToString(), "DBFactory/OracleDataAccess.cs");
                return null;
            }
            catch (ServerException oe)
            {
                StringBuilder log = new StringBuilder();
                log.AppendFormat("异常编号：{0},异常原因：{1}", oe.Source, oe.Message);
                LogUtility.Error(log.ToString(), "DBFactory/OracleDataAccess.cs");
                return null;
            }
            finally
            {
                // Clears the parameters on both the success and the failure path, as every other
                // execute method does.
                cmd.Parameters.Clear();
            }
        }
        #endregion
    }
}
