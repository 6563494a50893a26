/*
 * Invoice exports are built in a fixed order: reset and fill ColumnOp's column list, create an
 * ExportFile subclass through CreateFile, add Invoice objects, then call SaveFile. The column list
 * is static and is read only when SaveFile runs, so the columns in force at save time decide what
 * every file writes. Invoices store their values by column name, and any column without a value is
 * written as an empty string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace DRASATRA.Client.Invoice.ExportFactory
{
    /// <summary>
    /// 导出文件工厂
    /// </summary>
    public static class ExportFactory
    {
        /// <summary>
        /// A new, empty export file of the given kind (XLSFile or CT6XML).
        /// </summary>
        public static ExportFile CreateFile(Type fileType)
        {
            // fileType must be an ExportFile subclass with a public parameterless constructor; any
            // other type makes CreateInstance or the cast throw.
            return (ExportFile)Activator.CreateInstance(fileType);
        }
    }

    /// <summary>
    /// The column names of the next export, in order.
    /// </summary>
    public static class ColumnOp
    {
        /// <summary>
        /// There is one list for the whole process, and every ExportFile shares it.
        /// </summary>
        private static readonly List<string> columnNames = new List<string>();

        public static IList<string> ColumnNames
        {
            // Returns the live list, so edits made through it change the columns of the next save.
            get { return columnNames; }
        }

        public static void ResetColumnNames()
        {
            columnNames.Clear();
        }

        public static void AddColumnName(string name)
        {
            columnNames.Add(name);
        }
    }

    /// <summary>
    /// One exported invoice: a value per column name.
    /// </summary>
    public class Invoice
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public void SetColumnValue(string columnName, string value)
        {
            // Setting a column again replaces its earlier value.
            values[columnName] = value;
        }

        public string GetColumnValue(string columnName)
        {
            string value;
            return values.TryGetValue(columnName, out value) ? value : string.Empty;
        }
    }

    /// <summary>
    /// An invoice with its detail lines.
    /// </summary>
    public class DetailedInvoice : Invoice
    {
        /// <summary>
        /// Each detail line is its own name-to-value map; only CT6XML writes these lines, and
        /// XLSFile ignores them.
        /// </summary>
        private readonly List<Dictionary<string, string>> items = new List<Dictionary<string, string>>();

        public IList<Dictionary<string, string>> DetailedItems
        {
            get { return items; }
        }

        public void AddDetailedItem(Dictionary<string, string> item)
        {
            items.Add(item);
        }
    }

    public abstract class ExportFile
    {
        /// <summary>
        /// Invoices are kept in the order AddItem was called, which is the order both formats write
        /// them.
        /// </summary>
        protected readonly List<Invoice> invoices = new List<Invoice>();

        public void AddItem(Invoice invoice)
        {
            invoices.Add(invoice);
        }

        public abstract void SaveFile(string path);
    }

    /// <summary>
    /// Excel 97-2003 workbook: a header row of the column names, then one row per invoice.
    /// </summary>
    public class XLSFile : ExportFile
    {
        public override void SaveFile(string path)
        {
            HSSFWorkbook workbook = new HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet("Sheet1");
            IRow header = sheet.CreateRow(0);
            for (int c = 0; c < ColumnOp.ColumnNames.Count; c++)
            {
                header.CreateCell(c).SetCellValue(ColumnOp.ColumnNames[c]);
            }
            for (int r = 0; r < invoices.Count; r++)
            {
                // Row 0 is the header, so invoice r goes to row r + 1: the third invoice (r = 2)
                // lands on row 3. Every cell is written as text.
                IRow row = sheet.CreateRow(r + 1);
                for (int c = 0; c < ColumnOp.ColumnNames.Count; c++)
                {
                    row.CreateCell(c).SetCellValue(invoices[r].GetColumnValue(ColumnOp.ColumnNames[c]));
                }
            }
            // FileMode.Create replaces any existing file at path.
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                workbook.Write(fs);
            }
        }
    }

    /// <summary>
    /// XML invoice file: each invoice with its column values and detail lines.
    /// </summary>
    public class CT6XML : ExportFile
    {
        public override void SaveFile(string path)
        {
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true };
            using (XmlWriter writer = XmlWriter.Create(path, settings))
            {
                writer.WriteStartElement("Invoices");
                foreach (Invoice invoice in invoices)
                {
                    writer.WriteStartElement("Invoice");
                    // Invoice columns follow ColumnOp's order, while the detail lines below use
                    // their own dictionary keys instead.
                    foreach (string name in ColumnOp.ColumnNames)
                    {
                        writer.WriteStartElement("Column");
                        writer.WriteAttributeString("Name", name);
                        writer.WriteString(invoice.GetColumnValue(name));
                        writer.WriteEndElement();
                    }
                    // A plain Invoice gets Column elements only. A DetailedInvoice adds one Item
                    // element per detail line, and each Item holds one Column element per key with
                    // the value as its text.
                    DetailedInvoice detailed = invoice as DetailedInvoice;
                    if (detailed != null)
                    {
                        foreach (Dictionary<string, string> item in detailed.DetailedItems)
                        {
                            writer.WriteStartElement("Item");
                            foreach (KeyValuePair<string, string> pair in item)
                            {
                                writer.WriteStartElement("Column");
                                writer.WriteAttributeString("Name", pair.Key);
                                writer.WriteString(pair.Value);
                                writer.WriteEndElement();
                            }
                            writer.WriteEndElement();
                        }
                    }
                    writer.WriteEndElement();
                }
                // Closing the root element and then disposing the writer completes the file.
                writer.WriteEndElement();
            }
        }
    }
}
