/*
 * Runs DataHelper on a new, GUID-named data folder for each test instance, then checks through the
 * same calls the DALs make that a database file gets its tables on first use and that a statement
 * list is one transaction. The constructor repoints the singleton's DataFolder before any call, so
 * each test starts from files that do not exist yet. Both tests sit in the "DataHelper"
 * collection, which other test classes also join, so that no other test can move the folder while
 * one of these runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using DBHelper;
using Xunit;

namespace Tests.ClientCore
{
    /// <summary>Tests that move DataHelper's data folder run one at a time.</summary>
    [CollectionDefinition("DataHelper", DisableParallelization = true)]
    public class DataHelperCollection
    {
    }

    // DataHelper on a temporary data folder, through the calls the DALs make.
    [Collection("DataHelper")]
    public class DataHelperTests
    {
        /// <summary>
        /// The folder is not created here: the File.Exists check on MicroTaxS.db shows that the
        /// first Update makes the folder and the file.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "clientcore-" + Guid.NewGuid().ToString("N"));

        public DataHelperTests()
        {
            DataHelper.Instance.DataFolder = folder;
        }

        [Fact]
        public void A_new_file_gets_its_tables_and_keeps_what_is_written()
        {
            // The read below needs Rows[0], so this also proves that a new MicroTaxS already holds
            // an AppDownloadAddress row in System_Parameters.
            Assert.True(DataHelper.Instance.Update("UPDATE System_Parameters SET Value='ftp://127.0.0.1/apps' WHERE Name='AppDownloadAddress'", "MicroTaxS"));

            DataTable dt = DataHelper.Instance.GetDataTable("select * from System_Parameters where Name='AppDownloadAddress'", "MicroTaxS");
            Assert.Equal("ftp://127.0.0.1/apps", dt.Rows[0]["Value"]);
            Assert.True(File.Exists(Path.Combine(folder, "MicroTaxS.db")));
            // A statement on a table that does not exist gives false and does not throw.
            Assert.False(DataHelper.Instance.Update("update NoSuchTable set a=1", "MicroTaxS"));
        }

        [Fact]
        public void A_failing_statement_rolls_the_whole_list_back()
        {
            string insert = "INSERT INTO PayBy ( id, UserId, title, payUrl, Runtime ) VALUES ({0},'u1','t','http://127.0.0.1/pay',0)";
            // The second statement fails, so the first insert is undone as well: the count is 0
            // and the PayBy query finds no 'u1' row.
            int rows = DataHelper.Instance.GetExecteQuery(new List<string> { string.Format(insert, 1), "INSERT INTO NoSuchTable VALUES (1)" }, "MicroTaxU");

            Assert.Equal(0, rows);
            Assert.Equal(0, DataHelper.Instance.GetDataTable("select * from PayBy where UserId='u1'", "MicroTaxU").Rows.Count);
            // The same id-1 insert now succeeds along with id 2, and the count 2 is one affected
            // row per statement.
            Assert.Equal(2, DataHelper.Instance.GetExecteQuery(new List<string> { string.Format(insert, 1), string.Format(insert, 2) }, "MicroTaxU"));
        }
    }
}
