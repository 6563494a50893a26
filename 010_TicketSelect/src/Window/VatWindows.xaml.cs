/*
 * A WPF user control that filters invoice records and shows them in a grid with summed totals. The
 * filters are a date range, an invoice number range, several combo boxes, buyer names, buyer
 * regions and a remark. The search handler builds its query text in the strwhere field and runs it
 * against a SQLite database through SqliteHelper. Both XML export handlers reuse that query text,
 * so a search must run before either of them. The region picker keeps sProvinceCity and
 * sProvinceCityCondition in step with the area text box, and the search reads the condition from
 * them. The refresh handlers update data through ClientDataAccess and then rerun the search with
 * the current filters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;

using Microsoft.Win32;

using DRASATRA.Client.Invoice.ExportFactory;

using BaseForm;

using Alrovan.FormerYearsInvoiceManagement.Framework;
using Alrovan.FormerYearsInvoiceManagement.DataAccess.Client.Invoice;
using LinkerPlus;
using InvoiceToolsA.OperatorsDD;

namespace TicketSelect.Window
{
    /// <summary>
    /// VatWindows.xaml 的交互逻辑
    /// </summary>
    public partial class VatWindows : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Result table of the last search. The Excel and XML export handlers read it to check
        /// whether there is anything to export, so it stays null until the first search.
        /// </summary>
        private DataTable dtbl;

        private bool DATA_HAS_DELETE;

        /// <summary>
        /// Query text built by btnSearch_Click. It is empty until the first search. Afterwards it
        /// holds the filters of the last search, which the XML exports reuse after swapping its
        /// leading part.
        /// </summary>
        private string strwhere;
        /// <summary>
        /// Region condition built by BuyerAreaMore_Click, with one formatted fragment per picked
        /// area and a joiner between fragments. The search wraps it in another template when the
        /// area box is not at its default text.
        /// </summary>
        private string sProvinceCityCondition;
        /// <summary>
        /// Picked area names, each followed by a separator. They are passed back into
        /// RegionSelectWindow so the picker opens with the previous choice.
        /// </summary>
        private string sProvinceCity;

        public VatWindows()
        {

            // The license check runs before any UI is built, so a failure there stops construction
            // before InitializeComponent.
            LinkerPlus.InnerTools.CheckLicense();

            strwhere = "";
            sProvinceCityCondition = "";
            sProvinceCity = "";

            // The named controls used below come from the XAML, so InitializeComponent must run
            // before they are touched.
            InitializeComponent();
            btnRefreshInvoice.Background = (System.Windows.Media.Brush)OperatorDataTable.CreateRefreshBrush();

            // The start date is the current time formatted with a pattern from UILanguage, while
            // the end date is today's long date string. Index 1 on both combo boxes makes their
            // second item the default filter.
            StartDate.Text = DateTime.Now.ToString(UILanguage.GetLanguageByID(4404));
            EndDate.Text = DateTime.Today.ToLongDateString();
            PosNegInvoiceComboBox.SelectedIndex = 1;
            CancelInvoiceComboBox.SelectedIndex = 1;
        }

        private void BuyerNameMore_Click(object sender, RoutedEventArgs e)
        { 
            // Hosts a SelectWindow in a modal BaseForm window. ShowDialog blocks, so Result is
            // read only after the user closes the dialog.
            var window = new BaseForm.MainWindow(UILanguage.GetLanguageByID(11000));
            var grid = window.GetGrid();
            var journalCategoryWindow = new SelectWindow(window, UILanguage.GetLanguageByID(11016), UILanguage.GetLanguageByID(1282));
            grid.Children.Add(journalCategoryWindow);
            window.Width = 500;
            window.Height = 510;
            window.ShowDialog();
            // An empty result leaves the buyer text unchanged.
            if (!journalCategoryWindow.Result.Equals(""))
            {
                BuyerNameText.Text = journalCategoryWindow.Result;
            }
            // This runs after the first check. For this special result the text is first set to
            // the result, then overwritten with the default text. The search treats that default
            // text as no buyer filter.
            if (journalCategoryWindow.Result.Equals(UILanguage.GetLanguageByID(11182)))
            {
                BuyerNameText.Text = UILanguage.GetLanguageByID(1282);
            }
        }

        private void BuyerAreaMore_Click(object sender, RoutedEventArgs e)
        {
            var window = new BaseForm.MainWindow(UILanguage.GetLanguageByID(69312));
            var grid = window.GetGrid();
            // The picker is seeded with the previous name list so earlier picks show up again.
            var journalCategoryWindow = new RegionSelectWindow(window, sProvinceCity);
            grid.Children.Add(journalCategoryWindow);
            window.Width = 390;
            window.Height = 450;
            window.ShowDialog();
            if (!journalCategoryWindow.Result.Equals(""))
            {
                // Either this special value or "0" clears both region fields and restores the
                // default area text. The search treats that default text as no region filter.
                if (journalCategoryWindow.Result.Equals(UILanguage.GetLanguageByID(11182)) || journalCategoryWindow.Result.Equals("0"))
                {
                    BuyerAreaText.Text = UILanguage.GetLanguageByID(69328);
                    sProvinceCity = "";
                    sProvinceCityCondition = "";
                    return;
                }

                // Both fields are cleared before rebuilding, so a new pick replaces the previous
                // one rather than appending to it.
                String szAraTemp = "";
                sProvinceCity = "";
                sProvinceCityCondition = "";
                if (String.IsNullOrEmpty(journalCategoryWindow.Result) == false)
                {
                    // The result is a comma-separated list of entries, each split on ':' into a
                    // code and a name.
                    String[] cArry = journalCategoryWindow.Result.Split(',');
                    for (int j = 0; j < cArry.Length; j++)
                    {
                        string code = cArry[j].Split(':')[0];
                        string AreaName = cArry[j].Split(':')[1];
                        // Names ending in this suffix are cut to their first two characters for
                        // the condition. On the next lines any two-character name gets the suffix
                        // appended back for display, so the shown list keeps the suffix.
                        if (AreaName.EndsWith(UILanguage.GetLanguageByID(69340)) == true)
                        {
                            AreaName = AreaName.Substring(0, 2);
                        }
                        // Codes are joined with the separator only between entries, while
                        // sProvinceCity gets a separator after every name, including the last. For
                        // example, entries "A:n1,B:n2" give szAraTemp "A<sep>B" and a condition of
                        // two fragments with one joiner.
                        szAraTemp = szAraTemp + code;
                        sProvinceCity = sProvinceCity + AreaName + (AreaName.Length.Equals(2) ? UILanguage.GetLanguageByID(69340) : "") + UILanguage.GetLanguageByID(61950);
                        sProvinceCityCondition += String.Format(UILanguage.GetLanguageByID(69348), AreaName);
                        if (!j.Equals(cArry.Length - 1))
                        {
                            szAraTemp = szAraTemp + UILanguage.GetLanguageByID(61950);
                            sProvinceCityCondition += UILanguage.GetLanguageByID(69412);
                        }
                        
                    }

                }
                
                // The area box shows the picked codes, not the names.
                BuyerAreaText.Text = szAraTemp;

            }
        }

        /// <summary>
        /// Appends filters to strwhere in a fixed order: the base template with both dates, the
        /// number range, the two combo filters, the invoice type, buyer names, region, remark and
        /// finally a closing fragment. It then runs the query, formats and binds the result, and
        /// sums the totals.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Both dates are required before a search can run, so an empty date picker stops the
            // search with the same message as a start date after the end date.
            if (!StartDate.SelectedDate.HasValue || !EndDate.SelectedDate.HasValue || StartDate.SelectedDate.Value > EndDate.SelectedDate.Value)
            {
                System.Windows.MessageBox.Show(UILanguage.GetLanguageByID(4428), UILanguage.GetLanguageByID(1324), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                return;
            }
            // The numbers are compared as long values. For example, "00000010" counts as greater
            // than "00000009" by value, not by text.
            if (long.Parse(StartInvoiceCode.Text) > long.Parse(EndInvoiceCode.Text))
            {
                System.Windows.MessageBox.Show(UILanguage.GetLanguageByID(4462), UILanguage.GetLanguageByID(1324), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                return;
            }
            DATA_HAS_DELETE = true;
            // The base template is chosen by whether ClientDataAccess reports existing data. Both
            // templates get the two dates in the same pattern, and the same check is passed later
            // to FormatTaxRateColumn.
            if (ClientDataAccess.CheckIfDataExist()){
                strwhere = string.Format(UILanguage.GetLanguageByID(69424),
                StartDate.SelectedDate.Value.ToString(UILanguage.GetLanguageByID(644)), EndDate.SelectedDate.Value.ToString(UILanguage.GetLanguageByID(644)));
            }
            else
            {
                strwhere = String.Format(UILanguage.GetLanguageByID(70952),
                    StartDate.SelectedDate.Value.ToString(UILanguage.GetLanguageByID(644)), EndDate.SelectedDate.Value.ToString(UILanguage.GetLanguageByID(644)));
            }
            

            // The number range filter is added only when both boxes hold text.
            if (!String.IsNullOrEmpty(StartInvoiceCode.Text) && !String.IsNullOrEmpty(EndInvoiceCode.Text))
            {
                strwhere += string.Format(UILanguage.GetLanguageByID(54396), StartInvoiceCode.Text, EndInvoiceCode.Text);
            }

            // For each combo box, the value checked first adds nothing and each known value
            // appends its own fragment. Any other text also adds nothing.
            if (!PosNegInvoiceComboBox.Text.ToString().Equals(UILanguage.GetLanguageByID(6454)))
            {
                if (PosNegInvoiceComboBox.Text.ToString().Equals(UILanguage.GetLanguageByID(6462))) {
                    
                    strwhere += string.Format(UILanguage.GetLanguageByID(47600));
                }
                else if (PosNegInvoiceComboBox.Text.ToString().Equals(UILanguage.GetLanguageByID(6516))) {
                    strwhere += string.Format(UILanguage.GetLanguageByID(47666));
                }                
            }

            if (!CancelInvoiceComboBox.Text.ToString().Equals(UILanguage.GetLanguageByID(6568)))
            {
                if (CancelInvoiceComboBox.Text.ToString().Equals(UILanguage.GetLanguageByID(6580))) {

                    strwhere += string.Format(UILanguage.GetLanguageByID(71982));
                }
                else if (CancelInvoiceComboBox.Text.ToString().Equals(UILanguage.GetLanguageByID(6640))) {
                    strwhere += string.Format(UILanguage.GetLanguageByID(72054));
                }
                
            }

            // The outer test compares the untrimmed text, while the inner branches compare trimmed
            // text.
            if (InvoiceTypeComboBox.Text != UILanguage.GetLanguageByID(10430))
            {
                if (InvoiceTypeComboBox.Text.Trim().Equals(UILanguage.GetLanguageByID(414)))
                {
                    strwhere += UILanguage.GetLanguageByID(72126);
                }
                else if (InvoiceTypeComboBox.Text.Trim().Equals(UILanguage.GetLanguageByID(432)))
                {
                    strwhere += UILanguage.GetLanguageByID(72192);
                }
                else if (InvoiceTypeComboBox.Text.Trim().Equals(UILanguage.GetLanguageByID(488)))
                {
                    strwhere += UILanguage.GetLanguageByID(72258);
                }
                else if (InvoiceTypeComboBox.Text.Trim().Equals(UILanguage.GetLanguageByID(506)))
                {
                    strwhere += UILanguage.GetLanguageByID(72324);
                }
            }

            if (!BuyerNameText.Text.ToString().Equals(UILanguage.GetLanguageByID(1282)))
            {
                // Each comma-separated buyer name adds one fragment between an opening and a
                // closing fragment. The last four characters are cut once after the loop, so the
                // end of the per-name template is removed only after the final name. For example,
                // names "a,b" give two fragments and one cut.
                string[] split = BuyerNameText.Text.Split(',');
                strwhere += UILanguage.GetLanguageByID(10716);
                for (int j = 0; j <split.Length; j++)
                {
                    // Names are matched in encrypted form. Single quotes in the encrypted text are
                    // doubled so they do not end the quoted literal in the query.
                    strwhere += string.Format(UILanguage.GetLanguageByID(48162), ClientDataAccess.Encrypt(split[j]).Replace("'", "''"));
                }
                strwhere = strwhere.Substring(0, strwhere.Length - 4);
                strwhere += UILanguage.GetLanguageByID(10800);
            }

            // The test looks at the displayed area text, so the region condition is used only
            // while the picker has left that box at something other than its default.
            if (!BuyerAreaText.Text.ToString().Equals(UILanguage.GetLanguageByID(69328)))
            {
                strwhere += String.Format(UILanguage.GetLanguageByID(72390), sProvinceCityCondition);
            }

            //备注
            if (!RemarkText.Text.Trim().Equals(UILanguage.GetLanguageByID(1304)))
            {
                // The remark is trimmed, encrypted and quote-doubled the same way as the buyer
                // names.
                strwhere += string.Format(UILanguage.GetLanguageByID(48430), ClientDataAccess.Encrypt(RemarkText.Text.Trim()).Replace("'", "''"));
            }

            // The closing fragment is always appended last, after every optional filter.
            strwhere += UILanguage.GetLanguageByID(72414);

            
            DataTable tblResult = new DataTable();
            // If the query fails, its message is shown and the empty table from above goes on
            // through formatting. The grid is then cleared, the totals read zero and the no-rows
            // message follows.
            try
            {
                tblResult = SqliteHelper.query(strwhere, ClientDataAccess.GetConnectionString());
            }
            catch (System.Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
            
            // The formatting steps run on the table before it is bound to the grid and stored in
            // dtbl, so the exports see the same formatted columns.
            OperatorDataTable.FormatDisplayColumns(ref tblResult);
            OperatorDataTable.FormatTaxRateColumn(ref tblResult, 0, ClientDataAccess.CheckIfDataExist());
            OperatorDataTable.HideColumns(ref tblResult, 0);
            invoicegrid.ItemsSource = tblResult.DefaultView;
            dtbl = tblResult;
            OperatorDataTable.SetGridColumnStyles(ref invoicegrid);
            double decTotalAMT = 0;
            double decTotalTax = 0;
            double decTotalAMTTax = 0;
            // A row adds to the totals only if all three of its amount cells parse. One bad cell
            // skips the whole row, which keeps the three totals consistent. For example, a row
            // with amount "10", tax "" and total "11" adds nothing.
            foreach (DataRow row in tblResult.Rows)
            {
                double decRowAMT = 0;
                double decRowTax = 0;
                double decRowAMTTax = 0;
                if (double.TryParse(row[UILanguage.GetLanguageByID(796)].ToString(), out decRowAMT) && double.TryParse(row[UILanguage.GetLanguageByID(840)].ToString(), out decRowTax) && double.TryParse(row[UILanguage.GetLanguageByID(866)].ToString(), out decRowAMTTax))
                {
                    decTotalAMT += decRowAMT;
                    decTotalTax += decRowTax;
                    decTotalAMTTax += decRowAMTTax;
                }
            }
            // The count covers every returned row, including rows left out of the totals.
            txtTotalNum.Text = UILanguage.GetLanguageByID(59004) + tblResult.Rows.Count;
            txtTotalAMT.Text = UILanguage.GetLanguageByID(42666) + decTotalAMT.ToString(UILanguage.GetLanguageByID(788));
            txtTotalTax.Text = UILanguage.GetLanguageByID(42684) + decTotalTax.ToString(UILanguage.GetLanguageByID(788));
            txtTotalAMTTax.Text = UILanguage.GetLanguageByID(42702) + decTotalAMTTax.ToString(UILanguage.GetLanguageByID(788));

            if (tblResult.Rows.Count.Equals(0))
            {
                System.Windows.MessageBox.Show(UILanguage.GetLanguageByID(42720), UILanguage.GetLanguageByID(1324), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
            }
        }

        private void btnExportSelected_Click(object sender, RoutedEventArgs e)
        {
            // Passes the last result and the grid, so the helper can tell which rows are selected.
            OperatorDataTable.ExportSelectedToExcel(dtbl,invoicegrid);
        }

        private void btnExportAll_Click(object sender, RoutedEventArgs e)
        {
            // Passes the last search result as it stands, without requerying.
            OperatorDataTable.ExportAllToExcel(dtbl);
        }

        /////xml/////
        //导出选中
        private void btn_export_Click(object sender, RoutedEventArgs e)
        {
            // The XML export needs a non-empty last result and at least one selected grid row. The
            // file name defaults to the current time formatted with a UILanguage pattern.
            if (dtbl == null || dtbl.Rows.Count <= 0)
            {
                System.Windows.MessageBox.Show(UILanguage.GetLanguageByID(1312), UILanguage.GetLanguageByID(1324), System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Exclamation);
                return;
            }
            if (invoicegrid.SelectedItems.Count <=0)
            {
                System.Windows.MessageBox.Show(UILanguage.GetLanguageByID(1336), UILanguage.GetLanguageByID(1324), System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Exclamation);
                return;
            }
            System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
            sfd.Filter = UILanguage.GetLanguageByID(72546);
            sfd.FileName = DateTime.Now.ToString(UILanguage.GetLanguageByID(72586));
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }
            try
            {

                // Everything before the first occurrence of a marker string in the last query is
                // replaced with another template. This keeps the filters of the last search while
                // fetching a different set of columns.
                var sql = strwhere.Replace(strwhere.Substring(0, strwhere.IndexOf(UILanguage.GetLanguageByID(61816))), UILanguage.GetLanguageByID(72618));
                DataTable tbl1 = SqliteHelper.query(sql, ClientDataAccess.GetConnectionString());
                OperatorDataTable.FormatDisplayColumns(ref tbl1);

                // The ColumnOp name list is reset and filled with this table's column names before
                // any invoice is built, so names from an earlier export do not carry over.
                CT6XML ct6 = (CT6XML)ExportFactory.CreateFile(typeof(CT6XML));
                
                ColumnOp.ResetColumnNames();
                foreach (DataColumn dataColumna in tbl1.Columns)
                {
                    ColumnOp.AddColumnName(dataColumna.ColumnName);
                }
                DataTable dtblDetail = null;
                foreach (DataRow dataRow in tbl1.Rows)
                {
                    bool bSave = false;
                    foreach (DataRowView drv in invoicegrid.SelectedItems)
                    {
                        // A query row is exported when some selected grid row's column 1 ends with
                        // the query row's column 3 and its column 2 ends with column 4. For
                        // example, a grid value "X123" matches a query value "123".
                        if(drv.Row.ItemArray[1].ToString().EndsWith(dataRow.ItemArray[3].ToString()) && drv.Row.ItemArray[2].ToString().EndsWith(dataRow.ItemArray[4].ToString()))
                        {
                            bSave = true;
                            break;
                        }
                    }
                    if(bSave){
                        DetailedInvoice invoice = new DetailedInvoice();
                        for (int m = 0; m < tbl1.Columns.Count; m++)
                        {
                            
                            // Header values are set by column name as text, in the table's column
                            // order.
                            invoice.SetColumnValue(tbl1.Columns[m].ColumnName, dataRow.ItemArray[m].ToString());
                        }
                        // Details for each invoice are fetched by a separate query keyed on the
                        // row's columns 3 and 4.
                        string strDetail = string.Format(UILanguage.GetLanguageByID(73712), dataRow.ItemArray[3].ToString(), dataRow.ItemArray[4].ToString());

                        dtblDetail = SqliteHelper.query(strDetail, ClientDataAccess.GetConnectionString());
                        if (dtblDetail != null)
                        {
                            
                            for (int i = 0; i < dtblDetail.Rows.Count; i++)
                            {
                                var MD = new Dictionary<string, string>();
                                // Detail values are copied by column name, starting at column 1,
                                // so column 0 is left out. If two columns share a name, the later
                                // value wins.
                                for (int j = 1; j < dtblDetail.Columns.Count; j++)
                                {
                                    dtblDetail.Rows[i][j].ToString();
                                    if (!MD.ContainsKey(dtblDetail.Columns[j].ColumnName))
                                    {
                                        MD.Add(dtblDetail.Columns[j].ColumnName, dtblDetail.Rows[i][j].ToString());
                                    }
                                    else
                                    {
                                        MD[dtblDetail.Columns[j].ColumnName] = dtblDetail.Rows[i][j].ToString();
                                    }
                                }
                                invoice.AddDetailedItem(MD);
                                
                            }
                            // An invoice is added only when the detail query returned a table. A
                            // null result drops that invoice from the file.
                            ct6.AddItem(invoice);


                            
                        }

                    }
                    
                }

                // The file is written once, after all invoices are collected. An exception
                // anywhere in the loop skips both the save and the success message.
                ct6.SaveFile(sfd.FileName);



                System.Windows.MessageBox.Show(UILanguage.GetLanguageByID(1406), UILanguage.GetLanguageByID(1324), System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Exclamation);


            }
            catch (System.Exception er)
            {
                System.Windows.MessageBox.Show(er.Message);
            }
        }

        private void btn_exportAll_Click(object sender, RoutedEventArgs e)
        {
            // Like the selected-rows export, but every row of the requery is exported and no grid
            // selection is needed.
            if (dtbl == null || dtbl.Rows.Count <= 0)
            {
                System.Windows.MessageBox.Show(UILanguage.GetLanguageByID(1312), UILanguage.GetLanguageByID(1324), System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Exclamation);
                return;
            }            
            System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
            sfd.Filter = UILanguage.GetLanguageByID(72546);
            sfd.FileName = DateTime.Now.ToString(UILanguage.GetLanguageByID(72586));
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }
            try
            {
                // Rebuilds the query the same way as the selected-rows export, so it too depends
                // on a prior search.
                var sql = strwhere.Replace(strwhere.Substring(0, strwhere.IndexOf(UILanguage.GetLanguageByID(61816))), UILanguage.GetLanguageByID(72618));
                DataTable tbl1 = SqliteHelper.query(sql, ClientDataAccess.GetConnectionString());
                OperatorDataTable.FormatDisplayColumns(ref tbl1);

                CT6XML ct6 = (CT6XML)ExportFactory.CreateFile(typeof(CT6XML));
                
                ColumnOp.ResetColumnNames();
                foreach (DataColumn dataColumna in tbl1.Columns)
                {
                    ColumnOp.AddColumnName(dataColumna.ColumnName);
                }
                DataTable dtblDetail = null;
                foreach (DataRow dataRow in tbl1.Rows)
                {
                    
                    {
                        DetailedInvoice invoice = new DetailedInvoice();
                        for (int m = 0; m < tbl1.Columns.Count; m++)
                        {
                            
                            invoice.SetColumnValue(tbl1.Columns[m].ColumnName, dataRow.ItemArray[m].ToString());
                        }
                        // Each invoice's details come from a query keyed on its columns 3 and 4,
                        // as in the selected-rows export.
                        string strDetail = string.Format(UILanguage.GetLanguageByID(73712), dataRow.ItemArray[3].ToString(), dataRow.ItemArray[4].ToString());

                        dtblDetail = SqliteHelper.query(strDetail, ClientDataAccess.GetConnectionString());
                        if (dtblDetail != null)
                        {
                            
                            for (int i = 0; i < dtblDetail.Rows.Count; i++)
                            {
                                var MD = new Dictionary<string, string>();
                                for (int j = 1; j < dtblDetail.Columns.Count; j++)
                                {
                                    dtblDetail.Rows[i][j].ToString();
                                    if (!MD.ContainsKey(dtblDetail.Columns[j].ColumnName))
                                    {
                                        MD.Add(dtblDetail.Columns[j].ColumnName, dtblDetail.Rows[i][j].ToString());
                                    }
                                    else
                                    {
                                        MD[dtblDetail.Columns[j].ColumnName] = dtblDetail.Rows[i][j].ToString();
                                    }
                                }
                                invoice.AddDetailedItem(MD);
                                
                            }
                            // As in the selected-rows export, an invoice is kept only when its
                            // detail query returned a table.
                            ct6.AddItem(invoice);


                            
                        }

                    }
                    
                }

                ct6.SaveFile(sfd.FileName);



                System.Windows.MessageBox.Show(UILanguage.GetLanguageByID(1406), UILanguage.GetLanguageByID(1324), System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Exclamation);


            }
            catch (System.Exception er)
            {
                System.Windows.MessageBox.Show(er.Message);
            }
        }
        private void SelectMinMax_LostFocus(object sender, RoutedEventArgs e)
        {
            // The handler expects to be attached only to text boxes.
            var textbox = sender as System.Windows.Controls.TextBox;
            // An empty box whose name starts with the given prefix gets a default text instead of
            // padding.
            if (textbox.Name.StartsWith(UILanguage.GetLanguageByID(12734)) && textbox.Text.Equals(""))
            {
                textbox.Text = UILanguage.GetLanguageByID(12744);
                return;
            }
            // Otherwise the text is left-padded with zeros to eight characters. For example, "123"
            // becomes "00000123", and longer text stays unchanged.
            textbox.Text = textbox.Text.PadLeft(8, '0');
        }
        private void SelectMinMax_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting all text on focus lets the next keystroke replace the whole number.
            if (sender is TextBox)
            {
                (sender as TextBox).SelectAll();
            }
        }

        /// <summary>
        /// 导出xml
        /// </summary>
        /// <param name="e"></param>
        /// <param name="n"></param>
        private void exportXml_Click(object e, RoutedEventArgs n)
        {

            // Opens the XML export menu directly below its button.
            ExportXmlMenu.PlacementTarget = (exportXml);
            ExportXmlMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            ExportXmlMenu.IsOpen = true;

        }

        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="e"></param>
        /// <param name="n"></param>
        private void export_Click(object e, RoutedEventArgs n)
        {
            // Opens the Excel export menu directly below its button.
            ExportExcelMenu.PlacementTarget = (export);
            ExportExcelMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            ExportExcelMenu.IsOpen = true;

        }

        /// <summary>
        /// 刷新菜单
        /// </summary>
        /// <param name="e"></param>
        /// <param name="n"></param>
        private void RefreshData(object e, RoutedEventArgs n)
        {
            // Opens the refresh menu directly below the refresh button.
            RefreshDataMenu.PlacementTarget = (btnRefreshInvoice);
            RefreshDataMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            RefreshDataMenu.IsOpen = true;
        }

        /// <summary>
        /// 增量数据刷新
        /// </summary>
        /// <param name="e"></param>
        /// <param name="n"></param>
        private void IncrementRefresh_Click(object e, RoutedEventArgs n)
        {
            // After the refresh the search reruns with the current filters, including its date and
            // number checks, so the grid shows the updated data.
            ClientDataAccess.IncrementRefreshData();
            btnSearch_Click(e, n);

        }

        /// <summary>
        /// 高级数据刷新
        /// </summary>
        /// <param name="e"></param>
        /// <param name="n"></param>
        private void AdvancedRefresh_Click(object e, RoutedEventArgs n)
        {
            // The search reruns afterwards, the same way as after the incremental refresh.
            ClientDataAccess.AdvancedRefreshData();
            btnSearch_Click(e, n);
        }


        /// <summary>
        /// 数据库类型匹配时执行查询
        /// </summary>
        /// <param name="e"></param>
        /// <param name="n"></param>
        private void btnOldDataMigration_Click(object e, RoutedEventArgs n)
        {
            // The search reruns only when the reported database type equals this value. Otherwise
            // the click does nothing.
            if (ClientDataAccess.GetDataBaseType().Equals(UILanguage.GetLanguageByID(12798)))
            {
                btnSearch_Click(e, n);
            }
        }


        /// <summary>
        /// 行号不足位数时补齐
        /// </summary>
        /// <param name="e"></param>
        /// <param name="n"></param>
        private void FormatCol(object e, DataGridRowEventArgs n)
        {
            // The header shows the one-based row number. One digit gets one pair of wrapper
            // strings, two or three digits get the same string on both sides, and four or more
            // digits appear bare. For example, index 41 gives "42" and falls in the two-digit
            // case.
            var seq = n.Row.GetIndex() + 1;
            var str = seq.ToString();
            switch (str.Length)
            {
                case 1:
                    n.Row.Header = UILanguage.GetLanguageByID(12764) + str + UILanguage.GetLanguageByID(12772);
                    break;
                case 2:
                case 3:
                    n.Row.Header = UILanguage.GetLanguageByID(12782) + str + UILanguage.GetLanguageByID(12782);
                    break;
                default:
                    n.Row.Header = str;
                    break;

            }

        }


        private void TextBox_PreviewKeyDown(object e, KeyEventArgs n)
        {
            // Top-row and numpad digit keys pass through, as does one extra key named by a
            // UILanguage value. Every other key is marked handled, so it never reaches the text
            // box.
            if ((n.Key >= Key.D0 && n.Key <= Key.D9) || (n.Key >= Key.NumPad0 && n.Key <= Key.NumPad9) || n.Key.ToString() == UILanguage.GetLanguageByID(12788))
            {
                n.Handled = false;
            }
            else
            {
                n.Handled = true;
            }

        }

        private void StartInvoiceCode_TextChanged(object e, TextChangedEventArgs n)
        {
            TextBox text = e as TextBox;
            int MM = 0;
            // Text that parses as an int skips the filter unless it contains the given string.
            // Otherwise only the characters '0' to '9' are kept, so "12a3" becomes "123". Digit
            // strings too long for int also pass through the filter and stay unchanged.
            if (!int.TryParse(text.Text, out MM) || text.Text.Contains(UILanguage.GetLanguageByID(12782)))
            {
                string str = "";
                foreach (char i in text.Text)
                {
                    if (i >= '0' && i <= '9')
                    {
                        str += i;
                    }
                }
                text.Text = str;
                // Setting Text resets the caret, so it is moved back to the end for further
                // typing.
                text.SelectionStart = text.Text.Length;

            }
        }
    }

}
