/*
 * Checks that a DataTable exported through the export factory's XLS file gives a header row and
 * one data row per table row, each led by a running number. Column names are added to ColumnOp
 * first, each row then becomes an invoice keyed by those names, and the saved file is read back
 * with NPOI's HSSF reader. The temporary file gets a unique name and is deleted in the finally
 * block, even when an assertion fails.
 */
using System;
using System.Data;
using System.IO;
using DRASATRA.Client.Invoice.ExportFactory;
using InvoiceToolsA.OperatorsDD;
using NPOI.HSSF.UserModel;
using ExportInvoice = DRASATRA.Client.Invoice.ExportFactory.Invoice;
using Xunit;

namespace Tests.TicketSelect
{
    public class OperatorDataTableTests
    {
        private static DataTable SmallTable()
        {
            var dt = new DataTable();
            dt.Columns.Add("InvoiceCode", typeof(string));
            dt.Columns.Add("Amount", typeof(double));
            dt.Rows.Add("011001", 10.5);
            dt.Rows.Add("011002", 20.0);
            return dt;
        }

        [Fact]
        public void ExportWritesAHeaderAndOneNumberedRowPerTableRow()
        {
            // The steps of OperatorDataTable.ExportAllToExcel after its save dialog.
            var dt = SmallTable();
            string file = Path.Combine(Path.GetTempPath(), "ticketselect-" + Guid.NewGuid().ToString("N") + ".xls");
            try
            {
                var xls = (XLSFile)ExportFactory.CreateFile(typeof(XLSFile));
                // ColumnOp is used only through static calls, so its name list is reset before the
                // names for this export are added.
                ColumnOp.ResetColumnNames();
                // "No" takes sheet column 0, so table column j lands in sheet column j+1. This is
                // why InvoiceCode is read from cell 1 and Amount from cell 2.
                ColumnOp.AddColumnName("No");
                foreach (DataColumn column in dt.Columns)
                {
                    ColumnOp.AddColumnName(column.ColumnName);
                }
                int n = 1;
                foreach (DataRow row in dt.Rows)
                {
                    var invoice = new ExportInvoice();
                    // n++ writes the current value and then increments it, so the two rows get "1"
                    // and "2".
                    invoice.SetColumnValue("No", (n++).ToString());
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        // Every value is stored as text by ToString, so the double 10.5 is read
                        // back as the string "10.5" through StringCellValue.
                        invoice.SetColumnValue(dt.Columns[j].ColumnName, row.ItemArray[j].ToString());
                    }
                    xls.AddItem(invoice);
                }
                xls.SaveFile(file);

                using (var stream = File.OpenRead(file))
                {
                    var sheet = new HSSFWorkbook(stream).GetSheetAt(0);
                    // LastRowNum is zero-based, so 2 means the header row plus two data rows.
                    Assert.Equal(2, sheet.LastRowNum);
                    Assert.Equal("InvoiceCode", sheet.GetRow(0).GetCell(1).StringCellValue);
                    Assert.Equal("2", sheet.GetRow(2).GetCell(0).StringCellValue);
                    Assert.Equal("011002", sheet.GetRow(2).GetCell(1).StringCellValue);
                    Assert.Equal("10.5", sheet.GetRow(1).GetCell(2).StringCellValue);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
