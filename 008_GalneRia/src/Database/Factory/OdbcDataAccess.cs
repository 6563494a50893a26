/*
 * Wraps an ODBC connection behind the shared data-access interface, turning each call into a fresh
 * OdbcCommand that runs on the held connection and the current transaction. Instances come only
 * from the static CreateConnect methods, because both constructors are private. The command
 * methods share PrepareCommand, which copies QueryParameter entries into ODBC parameters. Provider
 * errors are logged and turned into sentinel results (-1 or null) rather than thrown. After each
 * call the command's parameter list is cleared.
 */
using System;
using System.Text;
using System.Data.Odbc;
using System.Data;
using System.Globalization;
using GalneRia.Common;

namespace GalneRia.Database.Factory {
    public sealed class OdbcDataAccess : BaseDataAccess {
        /// <summary>
        /// Shared by every command this instance runs. Nothing in this class opens or closes it, so
        /// its state is left to the caller.
        /// </summary>
        OdbcConnection sqlConn;
        /// <summary>
        /// Stays null until BeginTransaction is called. After that, PrepareCommand enlists every
        /// later command in this transaction.
        /// </summary>
        OdbcTransaction sqlTran;
        /// <summary>
        /// Holds the message from the most recent error caught by the scalar, non-query and reader
        /// methods. It starts empty and is never reset on success.
        /// </summary>
        private string lastError;

        /// <summary>
        /// Builds a new, unopened connection from the connection string.
        /// </summary>
        OdbcDataAccess(string strDBConn) : base() {
            this.lastError = string.Empty;
            sqlConn = new OdbcConnection(strDBConn);
        }

        /// <summary>
        /// Reuses a connection the caller already owns, in whatever state it is in.
        /// </summary>
        OdbcDataAccess(OdbcConnection Conn) : base() {
            this.lastError = string.Empty;
            sqlConn = Conn;
        }
        /// <summary>
        /// 最后错误
        /// </summary>
        public override string LastError {
            get { return lastError; }
        }
        public override DBProviderTypes DBProviderType {
            get { return DBProviderTypes.OdbcProvider; }
        }
        public override IDbConnection DBConnection {
            get {
                return sqlConn;
            }
        }

        public static IDataAccess CreateConnect(string connection) {
            return new OdbcDataAccess(connection);
        }

        public static IDataAccess CreateConnect(OdbcConnection connection) {
            return new OdbcDataAccess(connection);
        }

        /// <summary>
        /// Starts the transaction at ReadUncommitted isolation and keeps it so PrepareCommand
        /// attaches it to the commands that follow. The connection must already be open for this to
        /// succeed.
        /// </summary>
        public override IDbTransaction BeginTransaction() {
            sqlTran = sqlConn.BeginTransaction(IsolationLevel.ReadUncommitted);
            return sqlTran;
        }


        /// <summary>
        /// Returns the affected-row count from the driver, or -1 if an OdbcException or
        /// ServerException was caught and logged.
        /// </summary>
        public override Int32 ExecuteNonQuery(CommandType commandType, string commandText, QueryParameterArray commandParameters) {
            OdbcCommand cmd = new OdbcCommand();
            try {
                PrepareCommand(cmd, commandType, commandText, commandParameters);
                int val = cmd.ExecuteNonQuery();
                // Copies values back into the caller's QueryParameterArray for every parameter
                // that is not input-only. It matches them by position, so entry i is read from
                // cmd.Parameters[i].
                if (commandParameters != null) {
                    for (int i = 0; i < commandParameters.Count; i++) {
                        if (commandParameters.GetItem(i).ParameterDirect != ParameterDirection.Input) {
                            commandParameters.GetItem(i).Value = cmd.Parameters[i].Value;
                        }
                    }
                }
                return val;
            }
            catch (OdbcException ex) {
                lastError = string.Format(CultureInfo.CurrentCulture, "An exception occurred in the class of " + GetType().Name + ":{0}, message:{1}", ex.Source, ex.Message);
                LogUtility.Error(lastError, this.GetType().Name);
                return -1;
            }
            catch (ServerException ex) {
                lastError = string.Format(CultureInfo.CurrentCulture, "An exception occurred in the class of " + GetType().Name + ":{0}, message:{1}", ex.Source, ex.Message);
                LogUtility.Error(lastError, this.GetType().Name);
                return -1;
            }
            finally {
                cmd.Parameters.Clear();
            }
        }

        /// <summary>
        /// The returned reader is still bound to the live connection and must be closed by the
        /// caller. On a caught error it returns null and sets LastError.
        /// </summary>
        public override IDataReader ExecuteReader(CommandBehavior behavior, CommandType commandType, string commandText, QueryParameterArray commandParameters) {
            OdbcCommand cmd = new OdbcCommand();
            try {
                PrepareCommand(cmd, commandType, commandText, commandParameters);
                IDataReader dataReader = cmd.ExecuteReader(behavior); return dataReader;
            }
            catch (OdbcException ex) {
                lastError = string.Format(CultureInfo.CurrentCulture, "An exception occurred in the class of " + GetType().Name + ":{0}, message:{1}", ex.Source, ex.Message);
                LogUtility.Error(lastError, this.GetType().Name);
                return null;
            }
            catch (ServerException ex) {
                lastError = string.Format(CultureInfo.CurrentCulture, "An exception occurred in the class of " + GetType().Name + ":{0}, message:{1}", ex.Source, ex.Message);
                LogUtility.Error(lastError, this.GetType().Name);
                return null;
            }
            finally {
                // Clearing only detaches the parameter objects after execution; the reader that
                // was already opened is returned unchanged.
                cmd.Parameters.Clear();
            }
        }


        /// <summary>
        /// When the query yields no row, ExecuteScalar gives null, and this method returns the
        /// boxed int -1 instead. A caught exception returns null, so callers can tell an empty
        /// result (-1) apart from a failure (null).
        /// </summary>
        public override Object ExecuteScalar(CommandType commandType, string commandText, QueryParameterArray commandParameters) {
            OdbcCommand cmd = new OdbcCommand();
            object dataReader = null;
            try {
                PrepareCommand(cmd, commandType, commandText, commandParameters);
                dataReader = cmd.ExecuteScalar();
                if (dataReader == null) {
                    dataReader = -1;
                }
            }
            catch (OdbcException ex) {
                lastError = string.Format(CultureInfo.CurrentCulture, "An exception occurred in the class of " + GetType().Name + ":{0}, message:{1}", ex.Source, ex.Message);
                LogUtility.Error(lastError, this.GetType().Name);
                return null;
            }
            catch (ServerException ex) {
                lastError = string.Format(CultureInfo.CurrentCulture, "An exception occurred in the class of " + GetType().Name + ":{0}, message:{1}", ex.Source, ex.Message);
                LogUtility.Error(lastError, this.GetType().Name);
                return null;
            }
            finally {
                cmd.Parameters.Clear();
            }
            return dataReader;
        }





        public override System.Xml.XmlReader ExecuteXmlReader(CommandType commandType, string commandText, QueryParameterArray commandParameters) { return null; }

        /// <summary>
        /// Maps the neutral DBDataType to an OdbcType. For example, Float becomes Double and Text
        /// becomes NText, while String and any value not listed fall through to NVarChar.
        /// </summary>
        public static OdbcType GetDBType(DBDataType dataType) {
            OdbcType dbType = OdbcType.NVarChar;
            switch (dataType) {
            case DBDataType.Binary:
                dbType = OdbcType.Image;
                break;
            case DBDataType.DateTime:
                dbType = OdbcType.DateTime;
                break;
            case DBDataType.Decimal:
                dbType = OdbcType.Decimal;
                break;
            case DBDataType.Float:
                dbType = OdbcType.Double;
                break;
            case DBDataType.Int:
                dbType = OdbcType.Int;
                break;
            case DBDataType.Text:
                dbType = OdbcType.NText;
                break;
            case DBDataType.Bool:
                dbType = OdbcType.Bit;
                break;
            default:
                dbType = OdbcType.NVarChar;
                break;
            }
            return dbType;
        }

        /// <summary>
        /// Binds the command to the shared connection and the current transaction, which is null
        /// when none has been started. It then converts each QueryParameter according to its
        /// DataType.
        /// </summary>
        private void PrepareCommand(OdbcCommand cmd, CommandType cmdType, string cmdText, QueryParameterArray cmdParms) {
            cmd.CommandType = cmdType;
            cmd.Connection = (OdbcConnection)DBConnection;
            cmd.CommandText = cmdText;
            cmd.Transaction = sqlTran;
            if (cmdParms != null && cmdParms.Count > 0) {
                OdbcParameter stParam = null;
                QueryParameter stPara = null;
                for (int i = 0; i < cmdParms.Count; i++) {
                    stPara = cmdParms.GetItem(i);
                    // Binary parameters carry their full metadata: value, direction, size,
                    // nullability, precision, scale and source column and version.
                    if (stPara.DataType == DBDataType.Binary) {
                        stParam = cmd.Parameters.AddWithValue(cmdParms.GetItem(i).Name, OdbcType.Image);
                        stParam.Value = cmdParms.GetItem(i).Value;
                        stParam.Direction = cmdParms.GetItem(i).ParameterDirect;
                        stParam.Size = cmdParms.GetItem(i).DataLength;
                        stParam.IsNullable = cmdParms.GetItem(i).IsNullable;
                        stParam.Precision = cmdParms.GetItem(i).Precision;
                        stParam.Scale = cmdParms.GetItem(i).Scale;
                        stParam.SourceColumn = cmdParms.GetItem(i).SourceColumn;
                        stParam.SourceVersion = cmdParms.GetItem(i).SourceVersion;
                    }
                    else if (stPara.DataType == DBDataType.Text
                        || stPara.DataType == DBDataType.Float
                        || stPara.DataType == DBDataType.String
                        || stPara.DataType == DBDataType.Int
                        || stPara.DataType == DBDataType.DateTime
                        || stPara.DataType == DBDataType.Decimal
                        || stPara.DataType == DBDataType.Bool) {
                        stParam = cmd.Parameters.AddWithValue(stPara.Name, stPara.Value);
                        stParam.Direction = stPara.ParameterDirect;
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the SELECT text in a command and hands it to the overload below, which attaches
        /// the connection.
        /// </summary>
        public override IDataAdapter GetDataAdapter(string selectCommandText) {
            IDbCommand cmd = new OdbcCommand(selectCommandText);
            return GetDataAdapter(cmd);
        }

        /// <summary>
        /// The supplied command must be an OdbcCommand, or the cast fails. It is rebound to this
        /// instance's connection, and OdbcCommandBuilder derives the DELETE and UPDATE commands
        /// from it. No INSERT command is assigned.
        /// </summary>
        public override IDataAdapter GetDataAdapter(IDbCommand selectCommand) {
            OdbcDataAdapter adapter = new OdbcDataAdapter();
            adapter.SelectCommand = (OdbcCommand)selectCommand;
            adapter.SelectCommand.Connection = sqlConn;
            OdbcCommandBuilder builder = new OdbcCommandBuilder(adapter);
            adapter.DeleteCommand = builder.GetDeleteCommand();
            adapter.UpdateCommand = builder.GetUpdateCommand();
            return adapter;
        }

        /// <summary>
        /// Returns the number of rows Fill added or refreshed, or -1 after logging a caught error.
        /// Unlike the methods above, it does not update LastError.
        /// </summary>
        public override int ExecuteDataSet(CommandType commandType, string commandText, QueryParameterArray commandParameters, DataSet ds, string tableName) {
            OdbcCommand cmd = new OdbcCommand();
            try {
                PrepareCommand(cmd, commandType, commandText, commandParameters);
                OdbcDataAdapter adapter = new OdbcDataAdapter(cmd);
                int dsCount;
                // A null or empty tableName lets the adapter use its default table naming;
                // otherwise the result set is loaded into a table with that name.
                if (Object.Equals(tableName, null) || tableName.Length < 1) {
                    dsCount = adapter.Fill(ds);
                }
                else {
                    dsCount = adapter.Fill(ds, tableName);
                }
                return dsCount;
            }
            catch (OdbcException ex) {
                StringBuilder msg = new StringBuilder();
                msg.AppendFormat("An exception occurred in the class of {0}, message:{1}", ex.Source, ex.Message);
                LogUtility.Error(msg.ToString(), this.GetType().Name);
                return -1;
            }
            catch (ServerException ex) {
                StringBuilder msg = new StringBuilder();
                msg.AppendFormat("An exception occurred in the class of {0}, message:{1}", ex.Source, ex.Message);
                LogUtility.Error(msg.ToString(), this.GetType().Name);
                return -1;
            }
            finally {
                cmd.Parameters.Clear();
            }
        }

        /// <summary>
        /// Fills the caller's DataTable and returns that same instance, or returns null after
        /// logging on a caught error. It does not touch LastError.
        /// </summary>
        public override DataTable ExecuteDataTable(CommandType commandType, string commandText, QueryParameterArray commandParameters, DataTable dataTable) {
            OdbcCommand cmd = new OdbcCommand();
            try {
                PrepareCommand(cmd, commandType, commandText, commandParameters);
                OdbcDataAdapter adapter = new OdbcDataAdapter(cmd);
                adapter.Fill(dataTable);
                return dataTable;
            }
            catch (OdbcException ex) {
                StringBuilder msg = new StringBuilder();
                msg.AppendFormat("An error occurred in the application database access layer.Program error: {0} {1}。", ex.Source, ex.Message);
                LogUtility.Error(msg.ToString(), this.GetType().Name);
                return null;
            }
            catch (ServerException ex) {
                StringBuilder msg = new StringBuilder();
                msg.AppendFormat("An error occurred in the application database access layer.Program error: {0} {1}。", ex.Source, ex.Message);
                LogUtility.Error(msg.ToString(), this.GetType().Name);
                return null;
            }
            finally {
                cmd.Parameters.Clear();
            }
        }

        /// <summary>
        /// Creates a new DataTable with the current culture as its locale and loads it straight
        /// from a data reader. The using block disposes the reader even when the table is returned
        /// from inside it.
        /// </summary>
        public DataTable ExecuteDataTable(CommandType commandType, string commandText, QueryParameterArray commandParameters) {
            OdbcCommand cmd = new OdbcCommand();
            try {
                PrepareCommand(cmd, commandType, commandText, commandParameters);
                using (OdbcDataReader dbReader = cmd.ExecuteReader()) {
                    DataTable dataTable = new DataTable();
                    dataTable.Locale = CultureInfo.CurrentCulture;
                    dataTable.Load(dbReader);
                    return dataTable;
                }
            }
            catch (OdbcException ex) {
                StringBuilder msg = new StringBuilder();
                msg.AppendFormat("An error occurred in the application database access layer.Program error: {0} {1}。", ex.Source, ex.Message);
                LogUtility.Error(msg.ToString(), this.GetType().Name);
                return null;
            }
            catch (ServerException ex) {
                StringBuilder msg = new StringBuilder();
                msg.AppendFormat("An error occurred in the application database access layer.Program error: {0} {1}。", ex.Source, ex.Message);
                LogUtility.Error(msg.ToString(), this.GetType().Name);
                return null;
            }
            finally {
                cmd.Parameters.Clear();
            }
        }
    }
}
