/*
 * Tests InvoiceBackupBLL, which keeps issued invoice rows in InvoiceBackup.db and each document as
 * a file under InvoiceFile in the program folder. The constructor and Dispose both delete the
 * database and that folder, so every test starts and ends without them. Restores look a row up by
 * taxpayer and invoice ID. The last test checks InvoiceInfo's totals on their own.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using InvoiceUI.BLL;
using InvoiceUI.Common;
using InvoiceUI.Model;
using Xunit;

namespace Tests.InvoiceUITests
{
    // InvoiceBackupBLL on a fresh InvoiceBackup.db (created by the BLL) in the program folder.
    [Collection("InvoiceBackup")]
    public class BackupTests : IDisposable
    {
        /// <summary>
        /// Both paths are fixed in the program folder, which is why the class joins the
        /// InvoiceBackup collection and does not run in parallel with other tests in it.
        /// </summary>
        private static readonly string Db = AppDomain.CurrentDomain.BaseDirectory + "InvoiceBackup.db";
        private static readonly string Files = AppDomain.CurrentDomain.BaseDirectory + "InvoiceFile";

        public BackupTests()
        {
            // Cleaning first removes leftovers from a run that stopped before its Dispose.
            Dispose();
        }

        public void Dispose()
        {
            // pooled connections keep the deleted file open
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            File.Delete(Db);
            if (Directory.Exists(Files)) Directory.Delete(Files, true);
        }

        private static InvoiceInfo Issued(string id, string number)
        {
            // The document is base64 of five bytes, the last being the eighth digit of the number,
            // so 00000001 and 00000002 give different files.
            return new InvoiceInfo { ID = id, Kind = 51, Code = 4011, TypeCode = "110125510", Number = number, Date = "2026-01-02 03:04:05", Info = "info", SignatureContent = "<EnterpriseData/>", InvoiceURL = "http://127.0.0.1/" + number, InvoiceFile = Convert.ToBase64String(new byte[] { 37, 80, 68, 70, (byte)number[7] }) };
        }

        [Fact]
        public void BackupThenRestoreKeepsResultAndDocument()
        {
            InvoiceBackupBLL bll = new InvoiceBackupBLL();
            InvoiceInfo invoice = Issued("A1", "00000001");
            // as SignatureBLL then the issue worker do it, twice (the second time an update)
            for (int i = 0; i < 2; i++)
            {
                bll.BackupInvoiceFile(invoice.TypeCode, invoice.Number, invoice.InvoiceFile);
                bll.BackupInvoiceInfo("TAXPAYER", invoice);
            }

            InvoiceInfo restored = bll.RestoreInvoiceInfo("TAXPAYER", new InvoiceInfo { ID = "A1" }, null, null, null, null, null, null);
            Assert.Equal(4011, restored.Code);
            // A restore from backup reports PARTIAL_SUCCESS with code 4011 and brings back the
            // number, URL and document.
            Assert.Equal(PublicInfo.PARTIAL_SUCCESS, restored.Message);
            Assert.Equal("00000001", restored.Number);
            Assert.Equal("http://127.0.0.1/00000001", restored.InvoiceURL);
            Assert.Equal(invoice.InvoiceFile, restored.InvoiceFile);

            InvoiceInfo other = bll.RestoreInvoiceInfo("AGENCY", new InvoiceInfo { ID = "A1" }, null, null, null, null, null, null);
            // The same ID under another taxpayer finds nothing: code 9999 and RESPONSE_NO_DATA.
            Assert.Equal(9999, other.Code);
            Assert.Equal(PublicInfo.RESPONSE_NO_DATA, other.Message);
        }

        [Fact]
        public void UpdateWithNewNumberDropsTheOldDocument()
        {
            InvoiceBackupBLL bll = new InvoiceBackupBLL();
            InvoiceInfo first = Issued("A2", "00000002");
            bll.BackupInvoiceFile(first.TypeCode, first.Number, first.InvoiceFile);
            bll.BackupInvoiceInfo("TAXPAYER", first);
            InvoiceInfo again = Issued("A2", "00000003");
            bll.BackupInvoiceFile(again.TypeCode, again.Number, again.InvoiceFile);
            bll.BackupInvoiceInfo("TAXPAYER", again);

            // Documents are named TypeCode_Number.pdf; updating A2 to 00000003 removes the file
            // for 00000002.
            Assert.False(File.Exists(Files + "/110125510_00000002.pdf"));
            Assert.Equal(again.InvoiceFile, bll.RestoreInvoiceInfo("TAXPAYER", new InvoiceInfo { ID = "A2" }, null, null, null, null, null, null).InvoiceFile);
        }

        [Fact]
        public void FirstBackupPurgesRowsOlderThanAYear()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // The culture is pinned to en-US for this test and restored in finally, so later tests
            // on this thread keep theirs.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                InvoiceBackupBLL seed = new InvoiceBackupBLL();
                foreach (var row in new[] { ("OLD", "00000004"), ("NEW", "00000005") })
                {
                    InvoiceInfo invoice = Issued(row.Item1, row.Item2);
                    seed.BackupInvoiceFile(invoice.TypeCode, invoice.Number, invoice.InvoiceFile);
                    seed.BackupInvoiceInfo("TAXPAYER", invoice);
                }
                // Backdates the rows: OLD to 370 days ago, past a year, and NEW to 300 days ago,
                // within it.
                SQLiteHelper.Instance.SqlOperation("UPDATE InvoiceBackup SET BackupTime = datetime('now', 'localtime', CASE ID WHEN 'OLD' THEN '-370 days' ELSE '-300 days' END)", Db, PublicInfo.DBPASS);

                // a new run's first backup cleans up
                new InvoiceBackupBLL().BackupInvoiceInfo("TAXPAYER", Issued("A3", "00000006"));

                InvoiceBackupBLL bll = new InvoiceBackupBLL();
                // OLD's row is gone, so its restore gives 9999, and its document file has been
                // deleted too.
                Assert.Equal(9999, bll.RestoreInvoiceInfo("TAXPAYER", new InvoiceInfo { ID = "OLD" }, null, null, null, null, null, null).Code);
                Assert.False(File.Exists(Files + "/110125510_00000004.pdf"));
                // NEW, at 300 days, survives the purge.
                Assert.Equal("00000005", bll.RestoreInvoiceInfo("TAXPAYER", new InvoiceInfo { ID = "NEW" }, null, null, null, null, null, null).Number);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TotalsFollowPriceKind()
        {
            var lines = new List<InvoiceList> { new InvoiceList { Amount = 100, TaxAmount = 13 }, new InvoiceList { Amount = 50, TaxAmount = 3 } };
            InvoiceInfo exclusive = new InvoiceInfo { PriceKind = 0, InvoiceList = lines };
            // With PriceKind 0 the line amounts exclude tax: Amount 100 + 50 = 150, tax 13 + 3 =
            // 16, 166 with tax and 150 without.
            Assert.Equal(150, exclusive.Amount);
            Assert.Equal(16, exclusive.TaxAmount);
            Assert.Equal(166, exclusive.AmountWithTax);
            Assert.Equal(150, exclusive.AmountWithoutTax);
            InvoiceInfo inclusive = new InvoiceInfo { PriceKind = 1, InvoiceList = lines };
            // With PriceKind 1 the amounts already include tax: the amount with tax stays 150 and
            // the amount without tax is 150 - 16 = 134.
            Assert.Equal(150, inclusive.AmountWithTax);
            Assert.Equal(134, inclusive.AmountWithoutTax);
            // An invoice with no lines gives 0 rather than an error.
            Assert.Equal(0, new InvoiceInfo().AmountWithTax);
        }
    }
}
