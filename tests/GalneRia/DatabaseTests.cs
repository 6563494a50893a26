using System;
using System.Data;
using System.IO;
using GalneRia.Common;
using GalneRia.Database;
using GalneRia.Database.Entity;
using GalneRia.Database.Factory;
using GalneRia.Security;
using Xunit;

namespace GalneRiaTests
{
    [Collection("ServerConfiguration")]
    public class DatabaseTests
    {
        /// <summary>
        /// Exposes BaseData's protected owner type and data access, and sets the config path that
        /// BaseData reads in ConnectDataBase.
        /// </summary>
        class InvoiceData : BaseData
        {
            public InvoiceData(string configPath) { _stringConfigPath = configPath; }
            public AppOwnerType OwnerType { get { return m_eOwnerType; } }
            public IDataAccess Access { get { return m_iDataManage; } }
        }

        class Item
        {
            public int Id { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// Builds id and name parameters named with the provider's prefix, "@" for SQLite or "?"
        /// for MySQL, so one helper serves both.
        /// </summary>
        static QueryParameterArray Params(string prefix, int id, string name)
        {
            QueryParameterArray p = new QueryParameterArray();
            p.Add(prefix + "id", id);
            p.Add(prefix + "name", name);
            return p;
        }

        [Fact]
        public void SqliteThroughBaseDataReadsConfigAndRunsSql()
        {
            string db = Path.Combine(Path.GetTempPath(), "galneria-" + Guid.NewGuid().ToString("N") + ".db");
            // The connection string is stored scrambled by SetPassword, so BaseData has to
            // unscramble it before it can open the database file.
            string config = TestConfig.Write(
                "<Connect>" + SecurityUtility.SetPassword("Data Source=" + db) + "</Connect>" +
                "<ProviderType>SqliteProvider</ProviderType><OwnerType>CS</OwnerType>");
            InvoiceData data = new InvoiceData(config);

            Assert.True(data.ConnectDataBase(), data.GetLastError());
            Assert.Equal(AppOwnerType.APP_CS, data.OwnerType);
            Assert.Equal(DBProviderTypes.SqliteProvider, data.Access.DBProviderType);
            Assert.Equal(0, data.ExecuteSqlNoQuery("CREATE TABLE item (Id INTEGER, Name TEXT)"));
            Assert.Equal(1, data.ExecuteSqlNoQuery(CommandType.Text, "INSERT INTO item VALUES (@id, @name)", Params("@", 7, "seven")));
            Assert.Equal(1, data.ExecuteSqlNoQuery(CommandType.Text, "INSERT INTO item VALUES (@id, @name)", Params("@", 8, "eight")));

            // SQLite returns COUNT(*) as a 64-bit integer, hence 2L rather than 2.
            Assert.Equal(2L, data.ExecuteScalar("SELECT COUNT(*) FROM item"));
            DataSet ds = new DataSet();
            data.GetDataSet("SELECT * FROM item ORDER BY Id", ds, "item");
            // Ordered by Id, row 0 is id 7 and row 1 is id 8, named eight.
            Assert.Equal("eight", ds.Tables["item"].Rows[1]["Name"]);
            // Only @id is used by the query; the extra @name parameter has to be tolerated.
            DataTable table = data.GetDataTable(CommandType.Text, "SELECT * FROM item WHERE Id = @id", Params("@", 7, "x"));
            // ConverToModel turns the rows into Item objects; the first holds the id-7 row.
            Assert.Equal("seven", Reflection<Item>.ConverToModel(table)[0].Name);

            // A blob is written as bytes and read into the caller's buffer.
            Assert.Equal(0, data.ExecuteSqlNoQuery("CREATE TABLE doc (Body BLOB)"));
            // 3 is the byte count of the blob; AddImageData answers 0, not a row count, when it
            // succeeds.
            Assert.Equal(0, data.AddImageData("@body", "INSERT INTO doc VALUES (@body)", new byte[] { 1, 2, 3 }, 3));
            byte[] buffer = new byte[3];
            long length = 0;
            Assert.Equal(0, data.RetrieveImageData("SELECT Body FROM doc", buffer, ref length));
            Assert.Equal(new byte[] { 1, 2, 3 }, buffer);

            // A failing statement is logged and reported as -1.
            Assert.Equal(-1, data.ExecuteSqlNoQuery("INSERT INTO missing VALUES (1)"));
            data.Dispose();
        }

        static void Transactions(IDataAccess access, string prefix, string createTable)
        {
            // One open connection carries both transactions and the read that follows them.
            access.Open();
            try
            {
                access.ExecuteNonQuery(CommandType.Text, createTable, null);
                IDbTransaction commit = access.BeginTransaction();
                access.ExecuteNonQuery("INSERT INTO item VALUES (" + prefix + "id, " + prefix + "name)", Params(prefix, 1, "kept"));
                commit.Commit();
                IDbTransaction rollback = access.BeginTransaction();
                access.ExecuteNonQuery("INSERT INTO item VALUES (" + prefix + "id, " + prefix + "name)", Params(prefix, 2, "dropped"));
                rollback.Rollback();

                DataTable table = access.ExecuteDataTable(CommandType.Text, "SELECT Name FROM item", null);
                // Only the committed row 1 survives, so the table holds exactly the kept row.
                Assert.Single(table.Rows);
                Assert.Equal("kept", table.Rows[0]["Name"]);
            }
            finally
            {
                access.Close();
                access.Dispose();
            }
        }

        [Fact]
        public void SqliteTransactionCommitsAndRollsBack()
        {
            string db = Path.Combine(Path.GetTempPath(), "galneria-" + Guid.NewGuid().ToString("N") + ".db");
            Transactions(DataAccessFactory.CreateDataAccess("Data Source=" + db, DBProviderTypes.SqliteProvider),
                "@", "CREATE TABLE item (Id INTEGER, Name TEXT)");
        }

        [Fact]
        public void MySqlFromConfigCommitsAndRollsBack()
        {
            string config = TestConfig.Write(
                "<Connect>" + SecurityUtility.SetPassword("Server=127.0.0.1;Port=3306;Database=enterprise_test;Uid=enterprise;Pwd=enterprise;SslMode=None") + "</Connect>" +
                "<ProviderType>MySqlProvider</ProviderType>");
            ServerConfiguration.SetPath(config);
            string connect = SecurityUtility.GetPassword(ServerConfiguration.GetItem(ConstVar.Connect));
            DBProviderTypes type = DataAccessFactory.GetDBProviderType(ServerConfiguration.GetItem(ConstVar.ProviderType));
            IDataAccess access = DataAccessFactory.CreateDataAccess(connect, type);

            // A Binary parameter, as AddImageData sends it, is written as bytes.
            access.Open();
            // DROP before CREATE in one command lets the test run again on a database that still
            // has the table.
            access.ExecuteNonQuery(CommandType.Text, "DROP TABLE IF EXISTS doc; CREATE TABLE doc (Body BLOB)", null);
            QueryParameterArray body = new QueryParameterArray();
            body.Add(new QueryParameter("?body", new byte[] { 1, 2, 3 }, DBDataType.Binary, ParameterDirection.Input, 3));
            Assert.Equal(1, access.ExecuteNonQuery("INSERT INTO doc VALUES (?body)", body));
            Assert.Equal(new byte[] { 1, 2, 3 }, access.ExecuteScalar(CommandType.Text, "SELECT Body FROM doc", null));

            // InnoDB is named because MySQL's MyISAM engine ignores transactions, which would keep
            // the rolled-back row.
            Transactions(access, "?",
                "DROP TABLE IF EXISTS item; CREATE TABLE item (Id INT, Name VARCHAR(20)) ENGINE=InnoDB");
        }
    }
}
