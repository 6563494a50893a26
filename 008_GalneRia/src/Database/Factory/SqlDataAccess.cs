/*
 * Implements the database access contract on SQL Server, wrapping one SqlConnection and an
 * optional current transaction that every command built here shares. Instances come only from the
 * static CreateConnect overloads, since both constructors are private. Each execute method creates
 * a fresh SqlCommand and fills it through LoadCommand, which binds the connection, the stored
 * transaction and the converted parameters. It then runs the command and clears its parameters in
 * a finally block. SqlException and ServerException are caught, logged and turned into a sentinel
 * result of -1 or null; any other exception reaches the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace GalneRia.Database.Factory
{
    /// <summary>
    /// SQL Server 数据库访问类。
    /// </summary>
    public sealed class SqlDataAccess : BaseDataAccess
    {
        #region 定义内部变量
        /// <summary>
        /// The single connection every command and adapter uses; nothing in this class opens or
        /// closes it, so its state is left to the caller and to the adapters' Fill calls.
        /// </summary>
        private SqlConnection mConn;
        /// <summary>
        /// Set by BeginTransaction and attached to every later command through LoadCommand; it
        /// stays set after the transaction ends, because nothing here resets it.
        /// </summary>
        private SqlTransaction mTrans = null;
        /// <summary>
        /// Written only by ExecuteNonQuery, ExecuteReader and ExecuteScalar when they catch an
        /// error, and never cleared on success, so LastError can still describe an earlier call.
        /// </summary>
        string mErr = string.Empty;
        #endregion

        /// <summary>
        /// 连接构造函数
        /// </summary>
        /// <param name="strDBConn">数据库连接字符串</param>
        private SqlDataAccess(string strDBConn)
        {
            mErr = string.Empty;
            mConn = new SqlConnection(strDBConn);
        }

        /// <summary>
        /// 连接构造函数
        /// </summary>
        /// <param name="Conn">SQL Server数据库连接类</param>
        private SqlDataAccess(SqlConnection Conn)
        {
            mErr = string.Empty;
            // The given connection is stored as is, so the caller and this object share its open
            // or closed state.
            mConn = Conn;
        }


        #region IDataAccess 成员
        /// <summary>
        /// 获取最后发生的错误
        /// </summary>
        public override string LastError
        {
            // Holds the text built in a catch block (source, message and the SQL text), or an
            // empty string if none of the three recording methods has failed yet.
            get { return mErr; }
        }

        /// <summary>
        /// 数据库类型
        /// </summary>
        public override DBProviderTypes DBProviderType
        {
            get { return DBProviderTypes.SqlProvider; }
        }

        /// <summary>
        /// 返回当前数据库连接
        /// </summary>
        public override IDbConnection DBConnection
        {
            get { return mConn; }
        }
        #endregion

        /// <summary>
        /// 创建数据库访问对象
        /// </summary>
        /// <param name="connect">数据库连接字符串</param>
        /// <returns>数据库操作接口对象</returns>
        public static IDataAccess CreateConnect(string connect)
        {
            return new SqlDataAccess(connect);
        }
        /// <summary>
        /// 创建数据库访问对象
        /// </summary>
        /// <param name="connect">SQL Server数据库连接</param>
        /// <returns>数据库操作接口对象</returns>
        public static IDataAccess CreateConnect(SqlConnection connect)
        {
            return new SqlDataAccess(connect);
        }


        /// <summary>
        /// 开始事务
        /// </summary>
        /// <returns>数据库事务接口对象</returns>
        public override IDbTransaction BeginTransaction()
        {
            // SqlConnection.BeginTransaction needs an open connection. Storing the result in
            // mTrans is what makes every later command built by LoadCommand join this transaction.
            return mTrans = mConn.BeginTransaction(IsolationLevel.ReadUncommitted);
        }

        /// <summary>
        /// 执行SQL语句并返回
        /// </summary>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">SQL语句</param>
        /// <param name="commandParameters">参数</param>
        /// <returns>命令影响的记录数</returns>
        public override int ExecuteNonQuery(CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            SqlCommand command = new SqlCommand();
            try
            {
                // Raises the command wait limit to 1000 seconds, where the provider default is 30.
                // ExecuteReader does the same, while the scalar, XML and fill methods keep the
                // default.
                command.CommandTimeout = 1000;

                LoadCommand(command, commandType, commandText, commandParameters);

                // Needs an open connection, because nothing here opens mConn before executing.
                int iRet = command.ExecuteNonQuery();

                // Copies output, input-output and return values back into the caller's parameter
                // objects after execution.
                if (commandParameters != null)
                {
                    int iCount = commandParameters.Count;
                    for (int i = 0; i < iCount; i++)
                    {
                        if (commandParameters.GetItem(i).ParameterDirect != ParameterDirection.Input)
                        {
                            // The same index i is used on both lists, so this relies on
                            // LoadCommand having added every parameter in the same order; a
                            // skipped parameter would shift later positions.
                            commandParameters.GetItem(i).Value = command.Parameters[i].Value;
                        }
                    }
                }
                return iRet;
            }
            catch (SqlException ex)
            {
                mErr = string.Format(System.Globalization.CultureInfo.CurrentCulture, "Source: {0}\r\nMessage: {1}\r\nSQL: {2}", ex.Source, ex.Message, commandText);
                GalneRia.Common.LogUtility.Error(this.mErr, "数据库访问");
                // -1 marks failure here, while the actual cause is kept in LastError and in the
                // log.
                return -1;
            }
            catch (ServerException ex)
            {
                mErr = string.Format(System.Globalization.CultureInfo.CurrentCulture, "Source: {0}\r\nMessage: {1}\r\nSQL: {2}", ex.Source, ex.Message, commandText);
                GalneRia.Common.LogUtility.Error(this.mErr, "数据库访问");
                return -1;
            }
            finally
            {
                // Runs on both success and failure, clearing the parameters off the throwaway
                // command once its output values have been read.
                command.Parameters.Clear();
            }
        }

        /// <summary>
        /// 执行SQL语句并返回。
        /// </summary>
        /// <param name="behavior">命令</param>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">SQL语句</param>
        /// <param name="commandParameters">参数</param>
        /// <returns>数据库动态集</returns>
        public override IDataReader ExecuteReader(CommandBehavior behavior, CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            SqlCommand command = new SqlCommand();
            try
            {
                LoadCommand(command, commandType, commandText, commandParameters);
                command.CommandTimeout = 1000;

                // The reader is returned while still open. The connection stays busy until the
                // caller closes the reader, unless behavior includes CloseConnection.
                return command.ExecuteReader(behavior);
            }
            catch (SqlException ex)
            {
                mErr = string.Format(System.Globalization.CultureInfo.CurrentCulture, "Source: {0}\r\nMessage: {1}\r\nSQL: {2}", ex.Source, ex.Message, commandText);
                GalneRia.Common.LogUtility.Error(this.mErr, "数据库访问");
                return null;
            }
            catch (ServerException ex)
            {
                mErr = string.Format(System.Globalization.CultureInfo.CurrentCulture, "Source: {0}\r\nMessage: {1}\r\nSQL: {2}", ex.Source, ex.Message, commandText);
                GalneRia.Common.LogUtility.Error(this.mErr, "数据库访问");
                return null;
            }
            finally
            {
                // The reader has already executed when this runs, so clearing the parameter
                // collection does not affect the returned rows.
                command.Parameters.Clear();
            }
        }

        /// <summary>
        /// 执行SQL语句并返回记录集第一行的第一列的内容
        /// </summary>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">SQL语句</param>
        /// <param name="commandParameters">参数</param>
        /// <returns>记录集第一行的第一列的内容</returns>
        public override object ExecuteScalar(CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            SqlCommand command = new SqlCommand();
            object result = null;
            try
            {
                LoadCommand(command, commandType, commandText, commandParameters);

                // ExecuteScalar gives null when the query returns no rows. A database NULL in the
                // first cell arrives as DBNull.Value, which is not null and passes through
                // unchanged.
                result = command.ExecuteScalar();
                if (result == null)
                {
                    // An empty result becomes the boxed int -1. Example: a SELECT matching no rows
                    // yields -1, a failed SELECT yields null, and a row whose first cell is NULL
                    // yields DBNull.Value.
                    result = -1;
                }
            }
            catch (SqlException ex)
            {
                mErr = string.Format(System.Globalization.CultureInfo.CurrentCulture, "Source: {0}\r\nMessage: {1}\r\nSQL: {2}", ex.Source, ex.Message, commandText);
                GalneRia.Common.LogUtility.Error(this.mErr, "数据库访问");
                return null;
            }
            catch (ServerException ex)
            {
                mErr = string.Format(System.Globalization.CultureInfo.CurrentCulture, "Source: {0}\r\nMessage: {1}\r\nSQL: {2}", ex.Source, ex.Message, commandText);
                GalneRia.Common.LogUtility.Error(this.mErr, "数据库访问");
                return null;
            }
            finally
            {
                command.Parameters.Clear();
            }
            return result;
        }


        /// <summary>
        /// 执行SQL语句并将结果以XMLReader的方式返回
        /// </summary>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">SQL语句</param>
        /// <param name="commandParameters">参数</param>
        /// <returns>XmlReader</returns>
        public override System.Xml.XmlReader ExecuteXmlReader(CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            SqlCommand command = new SqlCommand();
            try
            {
                LoadCommand(command, commandType, commandText, commandParameters);
                // ExecuteXmlReader needs a query that returns XML, such as one using FOR XML.
                // Failures here are only logged, and LastError is not updated.
                return command.ExecuteXmlReader();
            }
            catch (SqlException ex)
            {
                StringBuilder sbErr = new StringBuilder();
                sbErr.AppendFormat("Source: {0}\r\nMessage: {1}", ex.Source, ex.Message);
                GalneRia.Common.LogUtility.Error(sbErr.ToString(), "数据库访问");
                return null;
            }
            catch (ServerException ex)
            {
                StringBuilder sbErr = new StringBuilder();
                sbErr.AppendFormat("Source: {0}\r\nMessage: {1}", ex.Source, ex.Message);
                GalneRia.Common.LogUtility.Error(sbErr.ToString(), "数据库访问");
                return null;
            }
            finally
            {
                command.Parameters.Clear();
            }
        }

        /// <summary>
        /// 将通用DataType类型转换为SQL Server的数据库类型
        /// </summary>
        /// <param name="dataType">数据类型</param>
        /// <returns>SQL Server的数据库类型</returns>
        public static SqlDbType GetDBType(DBDataType dataType)
        {
            // This starting value is always replaced, because the switch has a default branch.
            SqlDbType SqlType = SqlDbType.BigInt;
            switch (dataType)
            {
                case DBDataType.Binary:
                    SqlType = SqlDbType.Image;
                    break;
                case DBDataType.DateTime:
                    SqlType = SqlDbType.DateTime;
                    break;
                case DBDataType.Decimal:
                    SqlType = SqlDbType.Decimal;
                    break;
                case DBDataType.Float:
                    SqlType = SqlDbType.Float;
                    break;
                case DBDataType.Int:
                    SqlType = SqlDbType.Int;
                    break;
                case DBDataType.Text:
                    SqlType = SqlDbType.NText;
                    break;
                case DBDataType.Bool:
                    SqlType = SqlDbType.Bit;
                    break;
                // Every value not listed above maps to NVarChar. Example: DBDataType.String, which
                // has no case of its own, becomes SqlDbType.NVarChar.
                default:
                    SqlType = SqlDbType.NVarChar;
                    break;
            }
            return SqlType;
        }

        /// <summary>
        /// 装配参数到Command
        /// </summary>
        /// <param name="command">请求</param>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">SQL</param>
        /// <param name="commandParameters">参数</param>
        private void LoadCommand(SqlCommand command, CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            command.CommandType = commandType;
            // The connection is read through the DBConnection property and cast back to
            // SqlConnection. The property returns mConn, so the cast holds.
            command.Connection = (SqlConnection)this.DBConnection;
            command.CommandText = commandText;
            // Passing null here when no transaction was begun leaves the command outside any
            // transaction.
            command.Transaction = mTrans;

            // A null or empty parameter list leaves the command with no parameters, which suits
            // plain SQL text.
            if (commandParameters != null && commandParameters.Count > 0)
            {
                SqlParameter para = null;
                QueryParameter parma = null;
                for (int i = 0; i < commandParameters.Count; i++)
                {
                    parma = commandParameters.GetItem(i);
                    switch (parma.DataType)
                    {
                        case DBDataType.Binary:
                            // AddWithValue receives the enum value as its initial value, and the
                            // next line replaces that with the caller's data.
                            para = command.Parameters.AddWithValue(commandParameters.GetItem(i).Name, SqlDbType.Image);
                            para.Value = commandParameters.GetItem(i).Value;

                            // Only the binary branch copies size, nullability, precision, scale
                            // and source column or version from the QueryParameter.
                            para.Direction = commandParameters.GetItem(i).ParameterDirect;
                            para.Size = commandParameters.GetItem(i).DataLength;
                            para.IsNullable = commandParameters.GetItem(i).IsNullable;
                            para.Precision = commandParameters.GetItem(i).Precision;
                            para.Scale = commandParameters.GetItem(i).Scale;
                            para.SourceColumn = commandParameters.GetItem(i).SourceColumn;
                            para.SourceVersion = commandParameters.GetItem(i).SourceVersion;
                            break;

                        case DBDataType.Bool:
                        case DBDataType.DateTime:
                        case DBDataType.Decimal:
                        case DBDataType.Float:
                        case DBDataType.Int:
                        case DBDataType.String:
                        case DBDataType.Text:
                            // For these types AddWithValue lets the provider infer the SQL type
                            // from the runtime value, and only the direction is copied. GetDBType
                            // is not used here.
                            para = command.Parameters.AddWithValue(parma.Name, parma.Value);
                            para.Direction = parma.ParameterDirect;
                            break;
                        default:
                            // A parameter whose DataType matches no case is not added to the
                            // command at all, and nothing reports it.
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// 取得数据适配器
        /// </summary>
        /// <param name="selectCommandText">查询命令</param>
        /// <returns>数据适配器接口对象</returns>
        public override IDataAdapter GetDataAdapter(string selectCommandText)
        {
            // The command is created without a connection or transaction; the overload below
            // attaches mConn.
            IDbCommand command = new SqlCommand(selectCommandText);
            return GetDataAdapter(command);
        }
        /// <summary>
        /// 取得数据适配器
        /// </summary>
        /// <param name="selectCommand">查询命令</param>
        /// <returns>数据适配器接口对象</returns>
        public override IDataAdapter GetDataAdapter(IDbCommand selectCommand)
        {
            SqlDataAdapter adapter = new SqlDataAdapter();
            // The cast throws InvalidCastException if the command is not a SqlCommand.
            adapter.SelectCommand = (SqlCommand)selectCommand;
            adapter.SelectCommand.Connection = mConn;
            // SqlCommandBuilder derives the delete and update statements from the select, so the
            // select must return a primary key or unique column for the generated commands to be
            // built.
            SqlCommandBuilder commandBuilder = new SqlCommandBuilder(adapter);
            // Generating these commands queries the select's schema through mConn. No transaction
            // is attached to the select command here.
            adapter.DeleteCommand = commandBuilder.GetDeleteCommand();
            adapter.UpdateCommand = commandBuilder.GetUpdateCommand();
            return adapter;
        }

        /// <summary>
        /// 执行查询语句并将结果填充到数据集中
        /// </summary>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">查询语句</param>
        /// <param name="commandParameters">参数</param>
        /// <param name="ds">填充对象</param>
        /// <param name="tableName">数据表名称</param>
        /// <returns>命令影响的记录数</returns>
        public override int ExecuteDataSet(CommandType commandType, string commandText, QueryParameterArray commandParameters, DataSet ds, string tableName)
        {
            SqlCommand command = new SqlCommand();
            try
            {
                int iRet = -1;

                LoadCommand(command, commandType, commandText, commandParameters);
                // Fill opens a closed connection for its own duration and closes it again, and it
                // leaves an already open one open.
                SqlDataAdapter adapter = new SqlDataAdapter(command);
                // A null or empty tableName lets Fill choose the default table name.
                if (object.Equals(tableName, null) || tableName.Length < 1)
                {
                    // Fill returns the number of rows added. Example: a query returning 5 rows
                    // into an empty DataSet gives 5. A failure gives -1 and, unlike
                    // ExecuteNonQuery, does not update LastError.
                    iRet = adapter.Fill(ds);
                }
                else
                {
                    iRet = adapter.Fill(ds, tableName);
                }
                return iRet;
            }
            catch (SqlException ex)
            {
                StringBuilder sbErr = new StringBuilder();
                sbErr.AppendFormat("Source: {0}\r\nMessage: {1}", ex.Source, ex.Message);
                GalneRia.Common.LogUtility.Error(sbErr.ToString(), "数据库访问");
                return -1;
            }
            catch (ServerException ex)
            {
                StringBuilder sbErr = new StringBuilder();
                sbErr.AppendFormat("Source: {0}\r\nMessage: {1}", ex.Source, ex.Message);
                GalneRia.Common.LogUtility.Error(sbErr.ToString(), "数据库访问");
                return -1;
            }
            finally
            {
                command.Parameters.Clear();
            }
        }

        /// <summary>
        /// 执行查询语句并将结果填充到数据表中
        /// </summary>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">查询语句</param>
        /// <param name="commandParameters">参数</param>
        /// <param name="dataTable">填充对象</param>
        /// <returns>填充后的数据表</returns>
        public override DataTable ExecuteDataTable(CommandType commandType, string commandText, QueryParameterArray commandParameters, DataTable dataTable)
        {
            SqlCommand command = new SqlCommand();
            try
            {
                LoadCommand(command, commandType, commandText, commandParameters);
                SqlDataAdapter adapter = new SqlDataAdapter(command);
                // Rows go into the caller's table, which is also the return value, so the caller
                // keeps any rows and schema it already had there.
                adapter.Fill(dataTable);
                return dataTable;
            }
            catch (SqlException ex)
            {
                StringBuilder sbErr = new StringBuilder();
                sbErr.AppendFormat("Source: {0}\r\nMessage: {1}", ex.Source, ex.Message);
                GalneRia.Common.LogUtility.Error(sbErr.ToString(), "数据库访问");
                return null;
            }
            catch (ServerException ex)
            {
                StringBuilder sbErr = new StringBuilder();
                sbErr.AppendFormat("Source: {0}\r\nMessage: {1}", ex.Source, ex.Message);
                GalneRia.Common.LogUtility.Error(sbErr.ToString(), "数据库访问");
                return null;
            }
            finally
            {
                command.Parameters.Clear();
            }
        }

        /// <summary>
        /// 执行查询语句并将结果填充到数据表中
        /// </summary>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">查询语句</param>
        /// <param name="commandParameters">参数</param>
        /// <returns>查询结果数据表</returns>
        public DataTable ExecuteDataTable(CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            SqlCommand command = new SqlCommand();
            try
            {
                LoadCommand(command, commandType, commandText, commandParameters);
                // Unlike the adapter path, ExecuteReader needs mConn to be open already. The using
                // block closes the reader but leaves the connection open.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    DataTable dt = new DataTable();
                    // The invariant culture gives the new table's string comparisons and sorting
                    // the same result on every machine.
                    dt.Locale = System.Globalization.CultureInfo.InvariantCulture;
                    // Load reads the whole result set and builds the columns from the reader's
                    // schema.
                    dt.Load(reader);
                    return dt;
                }
            }
            catch (SqlException ex)
            {
                StringBuilder sbErr = new StringBuilder();
                sbErr.AppendFormat("Source: {0}\r\nMessage: {1}", ex.Source, ex.Message);
                GalneRia.Common.LogUtility.Error(sbErr.ToString(), "数据库访问");
                return null;
            }
            catch (ServerException ex)
            {
                StringBuilder sbErr = new StringBuilder();
                sbErr.AppendFormat("Source: {0}\r\nMessage: {1}", ex.Source, ex.Message);
                GalneRia.Common.LogUtility.Error(sbErr.ToString(), "数据库访问");
                return null;
            }
            finally
            {
                command.Parameters.Clear();
            }
        }
    }
}
