/*
 * Runs SQL against a password-protected SQLite file through one shared instance and opens a new
 * connection for each call. Query fills a DataSet and returns its first table, or null on a
 * SQLiteException. SqlOperation executes a statement without results and shows any SQLiteException
 * in a message box rather than throwing.
 */
using System.Data;
using System.Data.SQLite;
using System.Windows;

namespace InvoiceUI.Common
{
	internal class SQLiteHelper
	{
		private static SQLiteHelper instance = new SQLiteHelper();

		public static SQLiteHelper Instance => instance;

		public DataTable Query(string sql, string dbPath, string password)
		{
			try
			{
				using (SQLiteConnection sQLiteConnection = new SQLiteConnection("Data Source=" + dbPath))
				{
					// The password is applied before Open so that the encrypted file can be read
					// on open.
					sQLiteConnection.SetPassword(password);
					sQLiteConnection.Open();
					SQLiteCommand selectCommand = new SQLiteCommand(sql, sQLiteConnection);
					SQLiteDataAdapter sQLiteDataAdapter = new SQLiteDataAdapter(selectCommand);
					DataSet dataSet = new DataSet();
					sQLiteDataAdapter.Fill(dataSet);
					sQLiteConnection.Close();
					// Only the first result table is returned; any further result sets produced by
					// the sql are dropped.
					return dataSet.Tables[0];
				}
			}
			catch (SQLiteException)
			{
				return null;
			}
		}

		public void SqlOperation(string sql, string dbPath, string password)
		{
			try
			{
				using (SQLiteConnection sQLiteConnection = new SQLiteConnection("Data Source=" + dbPath))
				{
					sQLiteConnection.SetPassword(password);
					sQLiteConnection.Open();
					new SQLiteCommand(sql, sQLiteConnection).ExecuteNonQuery();
					sQLiteConnection.Close();
				}
			}
			catch (SQLiteException ex)
			{
				// The error is swallowed after display, so callers cannot tell whether the
				// statement succeeded.
				MessageBox.Show(ex.Message);
			}
		}
	}
}
