/*
 * Wraps one MySQL connection behind the provider-neutral data-access contract and runs commands,
 * readers, scalars and adapter fills against it. Every command goes through PrepareCommand, which
 * attaches the shared connection, any pending transaction and the caller's parameters. A failure
 * is caught, logged, and turned into a sentinel return value (-1 or null) instead of being
 * rethrown. Nothing in this class opens the connection, so the caller must open it before running
 * direct commands, and must call BeginTransaction before any command that should join the
 * transaction.
 */
using System;
using System.Data;
using System.Data.SQLite;
using MySql.Data.MySqlClient;
using System.Xml;
using System.Globalization;
using GalneRia.Common;

namespace GalneRia.Database.Factory
{
	public sealed class MySqlDataAccess : BaseDataAccess
	{
		/// <summary>
		/// Set once by a constructor and shared by every command and adapter this instance builds.
		/// </summary>
		private MySqlConnection dbConnection;

		/// <summary>
		/// Stays null until BeginTransaction runs. After that, PrepareCommand attaches it to every
		/// later command, because nothing in this class clears it.
		/// </summary>
		private MySqlTransaction dbTransaction = null;

		/// <summary>
		/// Holds the message of the most recent failure from ExecuteNonQuery, ExecuteReader or
		/// ExecuteScalar. A later success leaves it unchanged.
		/// </summary>
		private string lastError = string.Empty;

		public override string LastError
		{
			get
			{
				return lastError;
			}
		}

		public override DBProviderTypes DBProviderType
		{
			get
			{
				return DBProviderTypes.MySqlProvider;
			}
		}

		public override IDbConnection DBConnection
		{
			get
			{
				return dbConnection;
			}
		}

		/// <summary>
		/// The constructors are private, so instances come only from the CreateConnect factories.
		/// The string overload builds a new connection; the other adopts one the caller already
		/// owns.
		/// </summary>
		private MySqlDataAccess(string strDBConn)
		{
			dbConnection = new MySqlConnection(strDBConn);
		}

		private MySqlDataAccess(MySqlConnection Conn)
		{
			dbConnection = Conn;
		}

		public static IDataAccess CreateConnect(string connect)
		{
			return new MySqlDataAccess(connect);
		}

		public static IDataAccess CreateConnect(MySqlConnection connect)
		{
			return new MySqlDataAccess(connect);
		}

		/// <summary>
		/// Starts the transaction at ReadUncommitted, so its commands can read rows that other
		/// sessions have not yet committed. The transaction is stored so that PrepareCommand
		/// enlists each later command in it.
		/// </summary>
		public override IDbTransaction BeginTransaction()
		{
			dbTransaction = dbConnection.BeginTransaction(IsolationLevel.ReadUncommitted);
			return dbTransaction;
		}

		/// <summary>
		/// Returns the affected-row count, or -1 on a MySQL or server error. Output and return
		/// parameters are copied back into the caller's array before the finally block clears the
		/// command.
		/// </summary>
		public override int ExecuteNonQuery(CommandType commandType, string commandText, QueryParameterArray commandParameters)
		{
			MySqlCommand command = new MySqlCommand();
			try
			{
				// CommandTimeout is in seconds, so this allows 1000 seconds instead of the
				// provider default.
				command.CommandTimeout = 1000;
				PrepareCommand(command, commandType, commandText, commandParameters);
				int num = command.ExecuteNonQuery();
				if (commandParameters != null)
				{
					// Output values are copied by position, so item i must match command parameter
					// i. That holds only when PrepareCommand added a parameter for every item, in
					// the same order.
					for (int i = 0; i < commandParameters.Count; i++)
					{
						if (commandParameters.GetItem(i).ParameterDirect != ParameterDirection.Input)
						{
							commandParameters.GetItem(i).Value = command.Parameters[i].Value;
						}
					}
				}
				return num;
			}
			catch (MySqlException ex)
			{
				lastError = string.Format(CultureInfo.CurrentCulture, "SDK--MySql数据库操作失败！ <br/>信息为：[错误源：{0} <br/>错误信息：{1} <br/>语句：{2}]", ex.Source, ex.Message, commandText);
				LogUtility.Error(lastError, typeof(MySqlDataAccess).FullName);
				return -1;
			}
			catch (ServerException ex)
			{
				lastError = string.Format(CultureInfo.CurrentCulture, "SDK--MySql数据库操作失败！ <br/>信息为：[错误源：{0} <br/>错误信息：{1} <br/>语句：{2}]", ex.Source, ex.Message, commandText);
				LogUtility.Error(lastError, typeof(MySqlDataAccess).FullName);
				return -1;
			}
			finally
			{
				command.Parameters.Clear();
			}
		}

		/// <summary>
		/// Returns an open reader that the caller must dispose, or null on failure. Passing
		/// CommandBehavior.CloseConnection also closes the shared connection when that reader is
		/// closed.
		/// </summary>
		public override IDataReader ExecuteReader(CommandBehavior behavior, CommandType commandType, string commandText, QueryParameterArray commandParameters)
		{
			MySqlCommand command = new MySqlCommand();
			try
			{
				PrepareCommand(command, commandType, commandText, commandParameters);
				command.CommandTimeout = 1000;
				return command.ExecuteReader(behavior);
			}
			catch (MySqlException ex)
			{
				lastError = string.Format(CultureInfo.CurrentCulture, "SDK--MySql数据库操作失败！ <br/>信息为：[错误源：{0} <br/>错误信息：{1} <br/>语句：{2}]", ex.Source, ex.Message, commandText);
				LogUtility.Error(lastError, typeof(MySqlDataAccess).FullName);
				return null;
			}
			catch (ServerException ex)
			{
				lastError = string.Format(CultureInfo.CurrentCulture, "SDK--MySql数据库操作失败！ <br/>信息为：[错误源：{0} <br/>错误信息：{1} <br/>语句：{2}]", ex.Source, ex.Message, commandText);
				LogUtility.Error(lastError, typeof(MySqlDataAccess).FullName);
				return null;
			}
			finally
			{
				command.Parameters.Clear();
			}
		}

		/// <summary>
		/// Three outcomes can be told apart: the first column of the first row; -1 when the query
		/// returns no rows, since the provider then gives null; and null when the command failed.
		/// </summary>
		public override object ExecuteScalar(CommandType commandType, string commandText, QueryParameterArray commandParameters)
		{
			MySqlCommand command = new MySqlCommand();
			object result = null;
			try
			{
				PrepareCommand(command, commandType, commandText, commandParameters);
				result = command.ExecuteScalar();
				if (result == null)
				{
					result = -1;
				}
			}
			catch (MySqlException ex)
			{
				lastError = string.Format(CultureInfo.CurrentCulture, "SDK--MySql数据库操作失败！ <br/>信息为：[错误源：{0} <br/>错误信息：{1} <br/>语句：{2}]", ex.Source, ex.Message, commandText);
				LogUtility.Error(lastError, typeof(MySqlDataAccess).FullName);
				return null;
			}
			catch (ServerException ex)
			{
				lastError = string.Format(CultureInfo.CurrentCulture, "SDK--MySql数据库操作失败！ <br/>信息为：[错误源：{0} <br/>错误信息：{1} <br/>语句：{2}]", ex.Source, ex.Message, commandText);
				LogUtility.Error(lastError, typeof(MySqlDataAccess).FullName);
				return null;
			}
			finally
			{
				command.Parameters.Clear();
			}
			return result;
		}

		public override XmlReader ExecuteXmlReader(CommandType commandType, string commandText, QueryParameterArray commandParameters)
		{
			return null;
		}

		/// <summary>
		/// Maps a neutral DBDataType to an SqlDbType. For example, Text becomes NText and Bool
		/// becomes Bit. String and any other value not listed fall to NVarChar, so the BigInt
		/// default set first is never returned.
		/// </summary>
		public static SqlDbType GetDBType(DBDataType dataType)
		{
			SqlDbType result = SqlDbType.BigInt;
			switch (dataType)
			{
			case DBDataType.Binary:
				result = SqlDbType.Image;
				break;
			case DBDataType.DateTime:
				result = SqlDbType.DateTime;
				break;
			case DBDataType.Decimal:
				result = SqlDbType.Decimal;
				break;
			case DBDataType.Float:
				result = SqlDbType.Float;
				break;
			case DBDataType.Int:
				result = SqlDbType.Int;
				break;
			case DBDataType.Text:
				result = SqlDbType.NText;
				break;
			case DBDataType.Bool:
				result = SqlDbType.Bit;
				break;
			default:
				result = SqlDbType.NVarChar;
				break;
			}
			return result;
		}

		/// <summary>
		/// Binds the command to the shared connection and the current transaction, then turns each
		/// QueryParameter into a MySqlParameter. A parameter whose DataType matches none of the
		/// listed cases is not added at all.
		/// </summary>
		private void PrepareCommand(MySqlCommand cmd, CommandType cmdType, string commandText, QueryParameterArray cmdParamArray)
		{
			cmd.CommandType = cmdType;
			cmd.Connection = (MySqlConnection)DBConnection;
			cmd.CommandText = commandText;
			cmd.Transaction = dbTransaction;
			if (cmdParamArray != null && cmdParamArray.Count > 0)
			{
				MySqlParameter mySqlParameter = null;
				QueryParameter item = null;
				for (int i = 0; i < cmdParamArray.Count; i++)
				{
					item = cmdParamArray.GetItem(i);
					// All non-binary types take their value and direction only, and the provider
					// infers the MySQL type from the value itself.
					switch (item.DataType)
					{
					case DBDataType.Binary:
						// AddWithValue takes the parameter's type from its first value, so it
						// receives the caller's bytes and binds them as a blob. Only Binary
						// parameters also get their size, nullability, precision, scale and
						// source settings copied.
						mySqlParameter = cmd.Parameters.AddWithValue(cmdParamArray.GetItem(i).Name, cmdParamArray.GetItem(i).Value);
						mySqlParameter.Direction = cmdParamArray.GetItem(i).ParameterDirect;
						mySqlParameter.Size = cmdParamArray.GetItem(i).DataLength;
						mySqlParameter.IsNullable = cmdParamArray.GetItem(i).IsNullable;
						mySqlParameter.Precision = cmdParamArray.GetItem(i).Precision;
						mySqlParameter.Scale = cmdParamArray.GetItem(i).Scale;
						mySqlParameter.SourceColumn = cmdParamArray.GetItem(i).SourceColumn;
						mySqlParameter.SourceVersion = cmdParamArray.GetItem(i).SourceVersion;
						break;
					case DBDataType.Text:
					case DBDataType.Float:
					case DBDataType.String:
					case DBDataType.Int:
					case DBDataType.DateTime:
					case DBDataType.Decimal:
					case DBDataType.Bool:
						mySqlParameter = cmd.Parameters.AddWithValue(item.Name, item.Value);
						mySqlParameter.Direction = item.ParameterDirect;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Wraps the SQL text in a command and hands it to the overload below, which binds it to
		/// the shared connection.
		/// </summary>
		public override IDataAdapter GetDataAdapter(string selectCommandText)
		{
			IDbCommand selectCommand = new MySqlCommand(selectCommandText);
			return GetDataAdapter(selectCommand);
		}

		/// <summary>
		/// The command builder derives the delete and update statements from the select command.
		/// Only those two, plus the select, are assigned to the adapter.
		/// </summary>
		public override IDataAdapter GetDataAdapter(IDbCommand selectCommand)
		{
			MySqlDataAdapter mySqlDataAdapter = new MySqlDataAdapter();
			// The cast means the command must be a MySqlCommand, otherwise an InvalidCastException
			// is thrown here.
			mySqlDataAdapter.SelectCommand = (MySqlCommand)selectCommand;
			mySqlDataAdapter.SelectCommand.Connection = dbConnection;
			MySqlCommandBuilder mySqlCommandBuilder = new MySqlCommandBuilder(mySqlDataAdapter);
			mySqlDataAdapter.DeleteCommand = mySqlCommandBuilder.GetDeleteCommand();
			mySqlDataAdapter.UpdateCommand = mySqlCommandBuilder.GetUpdateCommand();
			return mySqlDataAdapter;
		}

		/// <summary>
		/// Returns the number of rows that Fill added, or -1 on failure. Unlike the methods above,
		/// failures here are only logged, and LastError keeps its earlier value.
		/// </summary>
		public override int ExecuteDataSet(CommandType commandType, string commandText, QueryParameterArray commandParameters, DataSet ds, string tableName)
		{
			MySqlCommand command = new MySqlCommand();
			try
			{
				PrepareCommand(command, commandType, commandText, commandParameters);
				MySqlDataAdapter mySqlDataAdapter = new MySqlDataAdapter(command);
				// A null or empty table name falls back to Fill(ds), which puts the rows into the
				// adapter's default table name. Any other name fills or creates that named table.
				if (object.Equals(tableName, null) || tableName.Length < 1)
				{
					return mySqlDataAdapter.Fill(ds);
				}
				return mySqlDataAdapter.Fill(ds, tableName);
			}
			catch (MySqlException ex)
			{
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				stringBuilder.AppendFormat("SDK--MySql数据库操作失败！ <br/>信息为：[错误源：{0} <br/>错误信息：{1}]", ex.Source, ex.Message);
				LogUtility.Error(stringBuilder.ToString(), typeof(MySqlDataAccess).FullName);
				return -1;
			}
			catch (ServerException ex)
			{
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				stringBuilder.AppendFormat("SDK--MySql数据库操作失败！ <br/>信息为：[错误源：{0} <br/>错误信息：{1}]", ex.Source, ex.Message);
				LogUtility.Error(stringBuilder.ToString(), typeof(MySqlDataAccess).FullName);
				return -1;
			}
			finally
			{
				command.Parameters.Clear();
			}
		}

		/// <summary>
		/// Fills the caller's table and returns that same instance, or returns null on failure. The
		/// adapter opens and closes the connection itself if it finds it closed.
		/// </summary>
		public override DataTable ExecuteDataTable(CommandType commandType, string commandText, QueryParameterArray commandParameters, DataTable dataTable)
		{
			MySqlCommand command = new MySqlCommand();
			try
			{
				PrepareCommand(command, commandType, commandText, commandParameters);
				MySqlDataAdapter mySqlDataAdapter = new MySqlDataAdapter(command);
				mySqlDataAdapter.Fill(dataTable);
				return dataTable;
			}
			catch (MySqlException ex)
			{
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				stringBuilder.AppendFormat("MySql数据库操作失败！ <br/>信息为：[错误源：{0} <br/>错误信息：{1}]", ex.Source, ex.Message);
				LogUtility.Error(stringBuilder.ToString(), typeof(MySqlDataAccess).FullName);
				return null;
			}
			catch (ServerException ex)
			{
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				stringBuilder.AppendFormat("MySql数据库操作失败！ <br/>信息为：[错误源：{0} <br/>错误信息：{1}]", ex.Source, ex.Message);
				LogUtility.Error(stringBuilder.ToString(), typeof(MySqlDataAccess).FullName);
				return null;
			}
			finally
			{
				command.Parameters.Clear();
			}
		}

		/// <summary>
		/// Builds a new table from a reader instead of an adapter, so the connection must already
		/// be open. The invariant locale keeps string comparison and sorting in the table
		/// independent of the current culture. The using block disposes the reader before the table
		/// is returned.
		/// </summary>
		public DataTable ExecuteDataTable(CommandType commandType, string commandText, QueryParameterArray commandParameters)
		{
			MySqlCommand command = new MySqlCommand();
			try
			{
				PrepareCommand(command, commandType, commandText, commandParameters);
				using (MySqlDataReader mySqlDataReader = command.ExecuteReader())
				{
					DataTable dataTable = new DataTable();
					dataTable.Locale = CultureInfo.InvariantCulture;
					dataTable.Load(mySqlDataReader);
					return dataTable;
				}
			}
			catch (MySqlException ex)
			{
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				stringBuilder.AppendFormat("MySql数据库操作失败！ <br/>信息为：[错误源：{0} <br/>错误信息：{1}]", ex.Source, ex.Message);
				LogUtility.Error(stringBuilder.ToString(), typeof(MySqlDataAccess).FullName);
				return null;
			}
			catch (ServerException ex)
			{
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				stringBuilder.AppendFormat("MySql数据库操作失败！ <br/>信息为：[错误源：{0} <br/>错误信息：{1}]", ex.Source, ex.Message);
				LogUtility.Error(stringBuilder.ToString(), typeof(MySqlDataAccess).FullName);
				return null;
			}
			finally
			{
				command.Parameters.Clear();
			}
		}
	}
}
