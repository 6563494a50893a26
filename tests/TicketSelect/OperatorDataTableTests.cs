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
        public void FormattersLeaveColumnsTheyDoNotNameAlone()
        {
            // The formatters' column names are hidden strings, whose table is not in the source.
            var dt = SmallTable();

            OperatorDataTable.FormatDisplayColumns(ref dt);
            OperatorDataTable.FormatTaxRateColumn(ref dt, 0, true);
            OperatorDataTable.HideColumns(ref dt, 0);
            OperatorDataTable.RenameColumns(ref dt);

            Assert.Equal(new[] { "InvoiceCode", "Amount" }, new[] { dt.Columns[0].ColumnName, dt.Columns[1].ColumnName });
            Assert.Equal(typeof(double), dt.Columns[1].DataType);
            Assert.Equal(MappingType.Element, dt.Columns[0].ColumnMapping);
            Assert.Equal("011002", dt.Rows[1][0]);
        }

        [Fact]
        public void NoKeyIsVerified()
        {
            // The key's encoding name is a hidden string (table not in the source), so the check
            // stops before the native hash and no key passes.
            Assert.ThrowsAny<ArgumentException>(() => OperatorDataTable.IsVerified("0123456789abcdef", "0123456789abcdef"));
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
                ColumnOp.ResetColumnNames();
                ColumnOp.AddColumnName("No");
                foreach (DataColumn column in dt.Columns)
                {
                    ColumnOp.AddColumnName(column.ColumnName);
                }
                int n = 1;
                foreach (DataRow row in dt.Rows)
                {
                    var invoice = new ExportInvoice();
                    invoice.SetColumnValue("No", (n++).ToString());
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        invoice.SetColumnValue(dt.Columns[j].ColumnName, row.ItemArray[j].ToString());
                    }
                    xls.AddItem(invoice);
                }
                xls.SaveFile(file);

                using (var stream = File.OpenRead(file))
                {
                    var sheet = new HSSFWorkbook(stream).GetSheetAt(0);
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
