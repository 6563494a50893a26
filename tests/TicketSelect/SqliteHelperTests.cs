/*
 * Runs SqliteHelper's static add, update, delete and query calls against a throwaway SQLite file,
 * which Dispose deletes. The boolean results are expected to be true when a statement changed rows
 * and false when nothing matched.
 */
using System;
using System.IO;
using TicketSelect;
using Xunit;

namespace Tests.TicketSelect
{
    public class SqliteHelperTests : IDisposable
    {
        /// <summary>
        /// The file name includes a new Guid, and xUnit creates one instance per test, so no two
        /// tests share a database.
        /// </summary>
        private readonly string dbFile = Path.Combine(Path.GetTempPath(), "ticketselect-" + Guid.NewGuid().ToString("N") + ".db");

        public void Dispose()
        {
            File.Delete(dbFile);
        }

        [Fact]
        public void AddUpdateDeleteAndQueryWorkOnOneFile()
        {
            // The result of the create statement is not checked; only the row-changing statements
            // are asserted.
            SqliteHelper.add("create table invoice (InvoiceCode text, InvoiceNo text, Amount real)", dbFile);
            Assert.True(SqliteHelper.add("insert into invoice values ('011001', '00000001', 10.5), ('011001', '00000002', 20)", dbFile));
            Assert.True(SqliteHelper.update("update invoice set Amount = 30 where InvoiceNo = '00000002'", dbFile));
            Assert.True(SqliteHelper.delete("delete from invoice where InvoiceNo = '00000001'", dbFile));

            // After the update and the delete, only row 00000002 is left, with Amount 30.
            var table = SqliteHelper.query("select InvoiceNo, Amount from invoice order by InvoiceNo", dbFile);

            Assert.Single(table.Rows);
            Assert.Equal("00000002", table.Rows[0]["InvoiceNo"]);
            Assert.Equal(30.0, Convert.ToDouble(table.Rows[0]["Amount"]));
        }

        [Fact]
        public void StatementsThatChangeNoRowReturnFalse()
        {
            SqliteHelper.add("create table fs (fsId integer, fsName text)", dbFile);

            // The table is empty, so neither statement matches a row and both are expected to
            // return false.
            Assert.False(SqliteHelper.update("update fs set fsName = 'x' where fsId = 1", dbFile));
            Assert.False(SqliteHelper.delete("delete from fs where fsId = 1", dbFile));
        }
    }
}
