/*
 * Lets the user filter three invoice tables in a local SQLite database, one per tab:
 * SalesInvoiceInfo, ExpenseReceiptInfo and JdcPurchaseInvoiceDataInfo. Each query button checks
 * its date and number ranges, builds a SQL string from that tab's filter controls, runs it through
 * SqliteHelper.query and reduces the result to a four-row summary keyed by the type column. The
 * summary is bound to the tab's grid and kept in dt1, dt2 or dt3, which the Excel export handlers
 * read. Picker buttons open a modal SelectWindow over a distinct-values query and copy its result
 * into a filter box. The refresh menu items call PublicClass upload routines and then rerun the
 * selected tab's query, and the user's authority string decides on load which tabs are shown.
 */
using BaseForm;
using InvoiceToolsA.AppCode;
using Microsoft.Win32;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using TicketSelect.Window;
using InvoiceToolsA.OperatorsDD;

namespace TicketSelect.Window
{
    using MainWindow = BaseForm.MainWindow;

    /// <summary>
    /// SalesInvoiceStatisticWindows.xaml 的交互逻辑
    /// </summary>
    public partial class SalesInvoiceStatisticWindows : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Last summary table bound to grid1, set by btnQuery1_Click. It stays null until that
        /// query has run, and ExportSelected_Click and ExportAll_Click pass it on as it is.
        /// </summary>
        private DataTable dt1 = null;
        /// <summary>
        /// Last summary table bound to grid2, set by btnQuery2_Click and null until then.
        /// </summary>
        private DataTable dt2 = null;
        /// <summary>
        /// Last summary table bound to grid3, set by btnQuery3_Click and null until then.
        /// </summary>
        private DataTable dt3 = null;
        /// <summary>
        /// Set to true by export1_Click each time it reruns a query.
        /// </summary>
        private bool loaded = false;

        /// <summary>
        /// Puts every tab's filters at their defaults: each date range runs from January 1 of the
        /// current year to today, and both status combo boxes on each tab start at index 1. The
        /// grids get their column styles before any data is bound.
        /// </summary>
        public SalesInvoiceStatisticWindows()
        {
            // 此调用是设计器所必需的。
            InitializeComponent();

            btnRefreshInvoice.Background = OperatorDataTable.CreateRefreshBrush();

            // The format takes only the year from the clock and writes 01-01 literally, so in any
            // month the start date is January 1.
            StartDate1.Text = DateTime.Now.ToString("yyyy-01-01");
            EndDate1.Text = DateTime.Today.ToLongDateString();
            StartDate2.Text = DateTime.Now.ToString("yyyy-01-01");
            EndDate2.Text = DateTime.Today.ToLongDateString();
            StartDate3.Text = DateTime.Now.ToString("yyyy-01-01");
            EndDate3.Text = DateTime.Today.ToLongDateString();

            PosNegInvoiceComboBox1.SelectedIndex = 1;
            CancelInvoiceComboBox1.SelectedIndex = 1;

            PosNegInvoiceComboBox2.SelectedIndex = 1;
            CancelInvoiceComboBox2.SelectedIndex = 1;

            PosNegInvoiceComboBox3.SelectedIndex = 1;
            CancelInvoiceComboBox3.SelectedIndex = 1;

            // The same styles are applied again after every query binds a new table.
            OperatorDataTable.SetGridColumnStyles(ref grid1);
            OperatorDataTable.SetGridColumnStyles(ref grid2);
            OperatorDataTable.SetGridColumnStyles(ref grid3);
        }

        /// <summary>
        /// Doubles each single quote so that a value placed inside '...' in the built SQL stays one
        /// string literal: O'Neil becomes O''Neil. Null comes back as null, which string.Format
        /// writes as an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Shows only the tabs the authority string allows. A one-character string is read as a
        /// 1-based tab number, so it must be 1, 2 or 3; "2" leaves only TabItem2 visible and
        /// selects it. A two-character string first shows all tabs and then hides one for each
        /// digit pair it holds.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            string qxList = PublicClass.GetUserAuthorityList();
            TabItem[] tabItems = new TabItem[] { TabItem1, TabItem2, TabItem3 };
            if (qxList.Length == 1)
            {
                foreach (var item in tabItems)
                {
                    item.Visibility = Visibility.Collapsed;
                }
                tabItems[int.Parse(qxList) - 1].Visibility = Visibility.Visible;

                TabControl1.SelectedIndex = int.Parse(qxList) - 1;
            }
            else if (qxList.Length == 2)
            {
                foreach (var item in tabItems)
                {
                    item.Visibility = Visibility.Visible;
                }
                // "46" hides the third tab and "48" the second; in both cases the first tab stays
                // visible and selected.
                if (qxList.Contains("4") && qxList.Contains("6"))
                {
                    tabItems[2].Visibility = Visibility.Collapsed;
                }

                if (qxList.Contains("4") && qxList.Contains("8"))
                {
                    tabItems[1].Visibility = Visibility.Collapsed;
                }

                // "68" hides the first tab, so the selection moves to index 1, which this branch
                // leaves visible.
                if (qxList.Contains("6") && qxList.Contains("8"))
                {
                    tabItems[0].Visibility = Visibility.Collapsed;
                    TabControl1.SelectedIndex = 1;
                }
            }
            else
            {
                // An empty string and strings of three or more characters land here.
                foreach (var item in tabItems)
                {
                    item.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Runs the sales-invoice query. It checks the ranges, appends one AND clause for each
        /// filled filter to a date-bounded select on SalesInvoiceInfo, and then shows a four-row
        /// summary built from the matched rows rather than the rows themselves. btnQuery2_Click and
        /// btnQuery3_Click follow the same steps on their own tables and filters.
        /// </summary>
        private void btnQuery1_Click(object sender, RoutedEventArgs e)
        {
            // Compares the picked dates. A picker with no date stops the query with the same
            // message, as the SQL build below reads SelectedDate.Value.
            if (!StartDate1.SelectedDate.HasValue || !EndDate1.SelectedDate.HasValue || StartDate1.SelectedDate > EndDate1.SelectedDate)
            {
                System.Windows.MessageBox.Show("起始日期不能大于结束日期。", "提示！", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Both number boxes must hold digits that fit an Int64. The key and text filters keep
            // them digit-only, and LostFocus fills an emptied box with its lowest or highest value.
            if (Int64.Parse(StartInvoiceCode1.Text) > Int64.Parse(EndInvoiceCode1.Text))
            {
                System.Windows.MessageBox.Show("开始发票号码不能大于结束号码。", "提示！", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Both dates go in as yyyy-MM-dd text and both bounds use >= and <=, so the comparison
            // with InvoiceDate is a text comparison that includes both end days.
            string sql = string.Format("select  id,InvoiceType,InvoiceCode,InvoiceNum,InvoiceDate,PosNegInvoice,CancelInvoice,CustomerName,RcvInvName,TotalAmount,TotalTax,AmountTax,Clerk,OtherRemark from SalesInvoiceInfo where InvoiceDate>='{0}' and InvoiceDate<='{1}'", StartDate1.SelectedDate.Value.ToString("yyyy-MM-dd"), EndDate1.SelectedDate.Value.ToString("yyyy-MM-dd"));
            // Only the four listed codes add a clause; any other text that is not "全部" leaves the
            // invoice type unfiltered.
            if (InvoiceTypeComboBox.Text != "全部")
            {
                if (InvoiceTypeComboBox.Text.Trim().Equals("010"))
                {
                    sql += " and invoicetype='010'";
                }
                else if (InvoiceTypeComboBox.Text.Trim().Equals("051"))
                {
                    sql += " and invoicetype='051'";
                }
                else if (InvoiceTypeComboBox.Text.Trim().Equals("025"))
                {
                    sql += " and invoicetype='025'";
                }
                else if (InvoiceTypeComboBox.Text.Trim().Equals("056"))
                {
                    sql += " and invoicetype='056'";
                }
            }
            if (!String.IsNullOrEmpty(StartInvoiceCode1.Text) && !String.IsNullOrEmpty(EndInvoiceCode1.Text))
            {
                // The codes are compared as text, which follows number order only because
                // LostFocus pads both boxes to eight digits: "9" sorts after "10", but "00000009"
                // sorts before "00000010".
                sql += string.Format(" and invoicecode>='{0}' and invoicecode<='{1}'", StartInvoiceCode1.Text, EndInvoiceCode1.Text);
            }

            // "蓝发票" and "红发票" map to the stored values 'blue' and 'red'; text matching neither
            // adds no clause.
            if (!PosNegInvoiceComboBox1.Text.ToString().Equals("全部"))
            {
                if (PosNegInvoiceComboBox1.Text.ToString().Equals("蓝发票"))
                {
                    sql += string.Format(" and PosNegInvoice='blue'");
                }
                else if (PosNegInvoiceComboBox1.Text.ToString().Equals("红发票"))
                {
                    sql += string.Format(" and PosNegInvoice='red'");
                }
            }

            // "否" and "是" map to the stored CancelInvoice values '00' and '01'.
            if (!CancelInvoiceComboBox1.Text.ToString().Equals("全部"))
            {
                if (CancelInvoiceComboBox1.Text.ToString().Equals("否"))
                {
                    sql += string.Format(" and CancelInvoice='00'");
                }
                else if (CancelInvoiceComboBox1.Text.ToString().Equals("是"))
                {
                    sql += string.Format(" and CancelInvoice='01'");
                }
            }

            // Each comma-separated piece becomes one LIKE test, and the tests are joined with OR
            // inside one AND group. For "A,B" the loop writes "( … LIKE '%a%' OR  … LIKE '%b%' OR
            // ", the Substring drops the trailing " OR " and the closing parenthesis ends the
            // group. Every piece goes through PublicClass.DecryptString before its quotes are
            // doubled, and CR and LF are removed from the column so text stored across lines still
            // matches.
            if (!CustomerNameText.Text.ToString().Equals(""))
            {
                string[] customerNameArray = CustomerNameText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < customerNameArray.Length; i++)
                {
                    sql += string.Format(" replace(replace(CustomerName,CHAR(13),''),CHAR(10),'') LIKE '%{0}%' OR ", SqlText(PublicClass.DecryptString(customerNameArray[i])));
                }
                // The four characters removed are the space, O, R and space that the last pass of
                // the loop left behind.
                sql = sql.Substring(0, sql.Length - 4);
                sql += ")";
            }

            // This filter and the next one both search CommonGoodsJson, so when both are set a row
            // must match one piece from each box.
            if (!GoodsNameText.Text.ToString().Equals(""))
            {
                string[] CommonGoodsNameArray = GoodsNameText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < CommonGoodsNameArray.Length; i++)
                {
                    sql += string.Format(" replace(replace(CommonGoodsJson,CHAR(13),''),CHAR(10),'') LIKE '%{0}%' OR ", SqlText(PublicClass.DecryptString(CommonGoodsNameArray[i])));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += ")";
            }

            if (!GoodsTypeText.Text.ToString().Equals(""))
            {
                string[] lableArray = GoodsTypeText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < lableArray.Length; i++)
                {
                    sql += string.Format(" replace(replace(CommonGoodsJson,CHAR(13),''),CHAR(10),'') LIKE '%{0}%' OR ", SqlText(PublicClass.DecryptString(lableArray[i])));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += ")";
            }

            // Unlike the other text filters, the remark is trimmed and used whole, without
            // splitting on commas.
            if (!RemarkText.Text.Trim().Equals(""))
            {
                sql += string.Format(" and replace(replace(OtherRemark,CHAR(13),''),CHAR(10),'') LIKE '%{0}%'", SqlText(PublicClass.DecryptString(RemarkText.Text.Trim())));
            }

            // desc applies only to InvoiceCode; InvoiceDate sorts ascending.
            sql += " order by InvoiceDate,InvoiceCode desc";

            // tempDt holds every matched row, and is used only as the source for the summary
            // below.
            DataTable tempDt = SqliteHelper.query(sql, PublicClass.GetDataBaseFile());
            // Clone copies the columns of the result but none of its rows, so the summary shares
            // the query's schema.
            DataTable fillTempDt = tempDt.Clone();

            // Exactly four rows are built, one for each label set below, whatever the number of
            // matches, including none.
            for (int i = 0; i < 4; i++)
            {
                DataRow dataRow = fillTempDt.NewRow();
                // Text columns get a single space instead of DBNull, so rows with no match still
                // show a visible value; id is numeric and stays empty.
                dataRow["id"] = DBNull.Value;
                dataRow["InvoiceCode"] = " ";
                dataRow["CustomerName"] = " ";
                dataRow["OtherRemark"] = " ";
                fillTempDt.Rows.Add(dataRow);
            }

            fillTempDt.Rows[0]["InvoiceType"] = "资产汇总";
            fillTempDt.Rows[1]["InvoiceType"] = "发票汇总";
            fillTempDt.Rows[2]["InvoiceType"] = "折让汇总";
            fillTempDt.Rows[3]["InvoiceType"] = "税金汇总";

            // Each summary row takes id, InvoiceCode, CustomerName and OtherRemark from the first
            // result row, in the query's sort order, whose InvoiceType equals its label; every
            // other column stays empty. With three matching rows for "发票汇总", only the first fills
            // row 1, and a label with no match keeps its placeholders.
            foreach (DataRow item in fillTempDt.Rows)
            {
                foreach (DataRow item1 in tempDt.Rows)
                {
                    if (item["InvoiceType"].Equals(item1["InvoiceType"]))
                    {
                        item["id"] = item1["id"];
                        item["InvoiceCode"] = item1["InvoiceCode"];
                        item["CustomerName"] = item1["CustomerName"];
                        item["OtherRemark"] = item1["OtherRemark"];
                        break;
                    }
                }
            }

            // The table is formatted before it is bound, kept in dt1 for the export handlers, and
            // the column styles are reapplied once the new ItemsSource is set.
            OperatorDataTable.FormatDisplayColumns(ref fillTempDt);
            grid1.ItemsSource = fillTempDt.DefaultView;
            dt1 = fillTempDt;
            OperatorDataTable.SetGridColumnStyles(ref grid1);
        }

        /// <summary>
        /// Opens the picker dialog modally and copies its result into the customer-name filter. The
        /// dialog is given the query of the customer names and its column.
        /// </summary>
        private void CustomerNameMore_Click(object sender, RoutedEventArgs e)
        {
            MainWindow SelectCommonTaxNameWindow = new MainWindow("开票单位");
            Grid SelectGrid = SelectCommonTaxNameWindow.GetGrid();
            SelectWindow selectWindow = new SelectWindow(SelectCommonTaxNameWindow, "select distinct CustomerName from SalesInvoiceInfo order by CustomerName", "CustomerName");
            SelectGrid.Children.Add(selectWindow);
            SelectCommonTaxNameWindow.Width = 500;
            SelectCommonTaxNameWindow.Height = 510;
            // ShowDialog blocks until the picker window closes, so Result is read only after the
            // user has finished in it.
            SelectCommonTaxNameWindow.ShowDialog();
            // Any non-empty result is copied first. The nothing-chosen result is then cleared below, so
            // it never stays in the filter.
            if (!selectWindow.Result.Equals(""))
            {
                CustomerNameText.Text = selectWindow.Result;
            }

            // The "0.00" result (nothing chosen) means clear the filter rather than use it as text.
            if (selectWindow.Result.Equals("0.00"))
            {
                CustomerNameText.Text = "";
            }
        }

        /// <summary>
        /// Same picker flow over the distinct CommonGoodsJson values of SalesInvoiceInfo. The
        /// chosen text fills GoodsNameText, which btnQuery1_Click splits on commas and matches
        /// against CommonGoodsJson.
        /// </summary>
        private void GoodsNameMore_Click(object sender, RoutedEventArgs e)
        {
            MainWindow SelectCommonTaxNameWindow = new MainWindow("商品名称");
            Grid SelectGrid = SelectCommonTaxNameWindow.GetGrid();
            SelectWindow selectWindow = new SelectWindow(SelectCommonTaxNameWindow, "select distinct CommonGoodsJson from SalesInvoiceInfo order by CommonGoodsJson", "CommonGoodsJson");
            SelectGrid.Children.Add(selectWindow);
            SelectCommonTaxNameWindow.Width = 500;
            SelectCommonTaxNameWindow.Height = 510;
            SelectCommonTaxNameWindow.ShowDialog();
            if (!selectWindow.Result.Equals(""))
            {
                GoodsNameText.Text = selectWindow.Result;
            }

            if (selectWindow.Result.Equals("0.00"))
            {
                GoodsNameText.Text = "";
            }
        }

        /// <summary>
        /// Same checks and clause building as btnQuery1_Click, on ExpenseReceiptInfo. There is no
        /// invoice-type filter, and the summary rows are keyed by InvoiceTypeName and take
        /// GoodsListJson in place of CustomerName.
        /// </summary>
        private void btnQuery2_Click(object sender, RoutedEventArgs e)
        {
            if (!StartDate2.SelectedDate.HasValue || !EndDate2.SelectedDate.HasValue || StartDate2.SelectedDate > EndDate2.SelectedDate)
            {
                System.Windows.MessageBox.Show("起始日期不能大于结束日期。", "提示！", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (Int64.Parse(StartInvoiceCode2.Text) > Int64.Parse(EndInvoiceCode2.Text))
            {
                System.Windows.MessageBox.Show("开始发票号码不能大于结束号码。", "提示！", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // The selected columns include RcvInvName, RcvName, ShipperName and CargoInfo, which
            // the summary table and any export from this tab carry as columns.
            string sql = string.Format("select  id,InvoiceTypeName,InvoiceCode,InvoiceNum,InvoiceDate,PosNegInvoice,CancelInvoice,GoodsListJson,RcvInvName,RcvName,ShipperName,CargoInfo,TotalAmount,TotalTax,AmountTax,Clerk,OtherRemark from ExpenseReceiptInfo where InvoiceDate>='{0}' and InvoiceDate<='{1}'", StartDate2.SelectedDate.Value.ToString("yyyy-MM-dd"), EndDate2.SelectedDate.Value.ToString("yyyy-MM-dd"));
            if (!String.IsNullOrEmpty(StartInvoiceCode2.Text) && !String.IsNullOrEmpty(EndInvoiceCode2.Text))
            {
                sql += string.Format(" and invoicecode>='{0}' and invoicecode<='{1}'", StartInvoiceCode2.Text, EndInvoiceCode2.Text);
            }
            if (!PosNegInvoiceComboBox2.Text.ToString().Equals("全部"))
            {
                if (PosNegInvoiceComboBox2.Text.ToString().Equals("蓝发票"))
                {
                    sql += string.Format(" and PosNegInvoice='blue'");
                }
                else if (PosNegInvoiceComboBox2.Text.ToString().Equals("红发票"))
                {
                    sql += string.Format(" and PosNegInvoice='red'");
                }
            }

            if (!CancelInvoiceComboBox2.Text.ToString().Equals("全部"))
            {
                if (CancelInvoiceComboBox2.Text.ToString().Equals("否"))
                {
                    sql += string.Format(" and CancelInvoice='00'");
                }
                else if (CancelInvoiceComboBox2.Text.ToString().Equals("是"))
                {
                    sql += string.Format(" and CancelInvoice='01'");
                }
            }

            // ExpenseItemText is matched against GoodsListJson; the four filters after it each
            // match the column of the same name as their box.
            if (!ExpenseItemText.Text.ToString().Equals(""))
            {
                string[] customerNameArray = ExpenseItemText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < customerNameArray.Length; i++)
                {
                    sql += string.Format(" replace(replace(GoodsListJson,CHAR(13),''),CHAR(10),'') LIKE '%{0}%' OR ", SqlText(PublicClass.DecryptString(customerNameArray[i])));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += ")";
            }

            if (!RcvInvNameText.Text.ToString().Equals(""))
            {
                string[] lableArray = RcvInvNameText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < lableArray.Length; i++)
                {
                    sql += string.Format(" replace(replace(RcvInvName,CHAR(13),''),CHAR(10),'') LIKE '%{0}%' OR ", SqlText(PublicClass.DecryptString(lableArray[i])));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += ")";
            }

            if (!RcvNameText.Text.ToString().Equals(""))
            {
                string[] TaxNameArray = RcvNameText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < TaxNameArray.Length; i++)
                {
                    sql += string.Format(" replace(replace(RcvName,CHAR(13),''),CHAR(10),'') LIKE '%{0}%' OR ", SqlText(PublicClass.DecryptString(TaxNameArray[i])));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += ")";
            }
            if (!ShipperNameText.Text.ToString().Equals(""))
            {
                string[] taxRateArray = ShipperNameText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < taxRateArray.Length; i++)
                {
                    sql += string.Format(" replace(replace(ShipperName,CHAR(13),''),CHAR(10),'') LIKE '%{0}%' OR ", SqlText(PublicClass.DecryptString(taxRateArray[i])));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += ")";
            }
            if (!CargoInfoText.Text.ToString().Equals(""))
            {
                string[] taxRebatesArray = CargoInfoText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < taxRebatesArray.Length; i++)
                {
                    sql += string.Format(" replace(replace(CargoInfo,CHAR(13),''),CHAR(10),'') LIKE '%{0}%' OR ", SqlText(PublicClass.DecryptString(taxRebatesArray[i])));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += ")";
            }

            // As on the sales tab, only InvoiceCode sorts descending, and this order decides which
            // matching row fills each summary label.
            sql += " order by InvoiceDate,InvoiceCode desc";
            
            DataTable tempDt = SqliteHelper.query(sql, PublicClass.GetDataBaseFile());
            DataTable fillTempDt = tempDt.Clone();

            for (int i = 0; i < 4; i++)
            {
                DataRow dataRow = fillTempDt.NewRow();
                dataRow["id"] = DBNull.Value;
                dataRow["InvoiceCode"] = " ";
                dataRow["GoodsListJson"] = " ";
                dataRow["OtherRemark"] = " ";
                fillTempDt.Rows.Add(dataRow);
            }

            fillTempDt.Rows[0]["InvoiceTypeName"] = "资产汇总";
            fillTempDt.Rows[1]["InvoiceTypeName"] = "发票汇总";
            fillTempDt.Rows[2]["InvoiceTypeName"] = "折让汇总";
            fillTempDt.Rows[3]["InvoiceTypeName"] = "税金汇总";

            // The label is compared with InvoiceTypeName here, so a result row fills a summary row
            // only when its type name equals one of the four labels set above.
            foreach (DataRow item in fillTempDt.Rows)
            {
                foreach (DataRow item1 in tempDt.Rows)
                {
                    if (item["InvoiceTypeName"].Equals(item1["InvoiceTypeName"]))
                    {
                        item["id"] = item1["id"];
                        item["InvoiceCode"] = item1["InvoiceCode"];
                        item["GoodsListJson"] = item1["GoodsListJson"];
                        item["OtherRemark"] = item1["OtherRemark"];
                        break;
                    }
                }
            }

            OperatorDataTable.FormatDisplayColumns(ref fillTempDt);
            grid2.ItemsSource = fillTempDt.DefaultView;
            dt2 = fillTempDt;
            OperatorDataTable.SetGridColumnStyles(ref grid2);
        }

        /// <summary>
        /// Picker over the distinct RcvInvName values of ExpenseReceiptInfo, filling the box that
        /// btnQuery2_Click matches against RcvInvName.
        /// </summary>
        private void RcvInvNameMore_Click(object sender, RoutedEventArgs e)
        {
            MainWindow SelectCommonTaxNameWindow = new MainWindow("受票单位");
            Grid SelectGrid = SelectCommonTaxNameWindow.GetGrid();
            SelectWindow selectWindow = new SelectWindow(SelectCommonTaxNameWindow, "select distinct RcvInvName from ExpenseReceiptInfo order by RcvInvName", "RcvInvName");
            SelectGrid.Children.Add(selectWindow);
            SelectCommonTaxNameWindow.Width = 500;
            SelectCommonTaxNameWindow.Height = 510;
            SelectCommonTaxNameWindow.ShowDialog();
            if (!selectWindow.Result.Equals(""))
            {
                RcvInvNameText.Text = selectWindow.Result;
            }

            if (selectWindow.Result.Equals("0.00"))
            {
                RcvInvNameText.Text = "";
            }
        }

        /// <summary>
        /// Picker over the distinct RcvName values of ExpenseReceiptInfo, filling the box that
        /// btnQuery2_Click matches against RcvName.
        /// </summary>
        private void RcvNameMore_Click(object sender, RoutedEventArgs e)
        {
            MainWindow SelectCommonTaxNameWindow = new MainWindow("收款人");
            Grid SelectGrid = SelectCommonTaxNameWindow.GetGrid();
            SelectWindow selectWindow = new SelectWindow(SelectCommonTaxNameWindow, "select distinct RcvName from ExpenseReceiptInfo order by RcvName", "RcvName");
            SelectGrid.Children.Add(selectWindow);
            SelectCommonTaxNameWindow.Width = 500;
            SelectCommonTaxNameWindow.Height = 510;
            SelectCommonTaxNameWindow.ShowDialog();
            if (!selectWindow.Result.Equals(""))
            {
                RcvNameText.Text = selectWindow.Result;
            }

            if (selectWindow.Result.Equals("0.00"))
            {
                RcvNameText.Text = "";
            }
        }

        /// <summary>
        /// Picker over the distinct ShipperName values of ExpenseReceiptInfo, filling the box that
        /// btnQuery2_Click matches against ShipperName.
        /// </summary>
        private void ShipperNameMore_Click(object sender, RoutedEventArgs e)
        {
            MainWindow SelectCommonTaxNameWindow = new MainWindow("付款人");
            Grid SelectGrid = SelectCommonTaxNameWindow.GetGrid();
            SelectWindow selectWindow = new SelectWindow(SelectCommonTaxNameWindow, "select distinct ShipperName from ExpenseReceiptInfo order by ShipperName", "ShipperName");
            SelectGrid.Children.Add(selectWindow);
            SelectCommonTaxNameWindow.Width = 500;
            SelectCommonTaxNameWindow.Height = 510;
            SelectCommonTaxNameWindow.ShowDialog();
            if (!selectWindow.Result.Equals(""))
            {
                ShipperNameText.Text = selectWindow.Result;
            }

            if (selectWindow.Result.Equals("0.00"))
            {
                ShipperNameText.Text = "";
            }
        }

        /// <summary>
        /// Same flow on JdcPurchaseInvoiceDataInfo, with vehicle filters in place of the expense
        /// ones and the same four summary labels keyed by InvoiceTypeName.
        /// </summary>
        private void btnQuery3_Click(object sender, RoutedEventArgs e)
        {
            if (!StartDate3.SelectedDate.HasValue || !EndDate3.SelectedDate.HasValue || StartDate3.SelectedDate > EndDate3.SelectedDate)
            {
                System.Windows.MessageBox.Show("起始日期不能大于结束日期。", "提示！", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (Int64.Parse(StartInvoiceCode3.Text) > Int64.Parse(EndInvoiceCode3.Text))
            {
                System.Windows.MessageBox.Show("开始发票号码不能大于结束号码。", "提示！", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            string sql = string.Format("select  id,InvoiceTypeName,InvoiceCode,InvoiceNum,InvoiceDate,PosNegInvoice,CancelInvoice,GoodsListJson,PurchaserName,VehicleType,BrandType,CertNum,VehicleIdentifyNum,TotalTax,TaxRebates,TaxAmount,Clerk,OtherRemark from JdcPurchaseInvoiceDataInfo where InvoiceDate>='{0}' and InvoiceDate<='{1}'", StartDate3.SelectedDate.Value.ToString("yyyy-MM-dd"), EndDate3.SelectedDate.Value.ToString("yyyy-MM-dd"));
            if (!String.IsNullOrEmpty(StartInvoiceCode3.Text) && !String.IsNullOrEmpty(EndInvoiceCode3.Text))
            {
                sql += string.Format(" and invoicecode>='{0}' and invoicecode<='{1}'", StartInvoiceCode3.Text, EndInvoiceCode3.Text);
            }
            if (!PosNegInvoiceComboBox3.Text.ToString().Equals("全部"))
            {
                if (PosNegInvoiceComboBox3.Text.ToString().Equals("蓝发票"))
                {
                    sql += string.Format(" and PosNegInvoice='blue'");
                }
                else if (PosNegInvoiceComboBox3.Text.ToString().Equals("红发票"))
                {
                    sql += string.Format(" and PosNegInvoice='red'");
                }
            }

            if (!CancelInvoiceComboBox3.Text.ToString().Equals("全部"))
            {
                if (CancelInvoiceComboBox3.Text.ToString().Equals("否"))
                {
                    sql += string.Format(" and CancelInvoice='00'");
                }
                else if (CancelInvoiceComboBox3.Text.ToString().Equals("是"))
                {
                    sql += string.Format(" and CancelInvoice='01'");
                }
            }

            // PurchaseText is matched against GoodsListJson, the same column PurchaseBtn_Click
            // offers its choices from.
            if (!PurchaseText.Text.ToString().Equals(""))
            {
                string[] customerNameArray = PurchaseText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < customerNameArray.Length; i++)
                {
                    sql += string.Format(" replace(replace(GoodsListJson,CHAR(13),''),CHAR(10),'') LIKE '%{0}%' OR ", SqlText(PublicClass.DecryptString(customerNameArray[i])));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += ")";
            }

            if (!VehicleTypeText.Text.ToString().Equals(""))
            {
                string[] lableArray = VehicleTypeText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < lableArray.Length; i++)
                {
                    sql += string.Format(" replace(replace(VehicleType,CHAR(13),''),CHAR(10),'') LIKE '%{0}%' OR ", SqlText(PublicClass.DecryptString(lableArray[i])));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += ")";
            }

            if (!BrandTypeText.Text.ToString().Equals(""))
            {
                string[] TaxNameArray = BrandTypeText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < TaxNameArray.Length; i++)
                {
                    sql += string.Format(" replace(replace(BrandType,CHAR(13),''),CHAR(10),'') LIKE '%{0}%' OR ", SqlText(PublicClass.DecryptString(TaxNameArray[i])));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += ")";
            }
            if (!CertNumText.Text.ToString().Equals(""))
            {
                string[] taxRateArray = CertNumText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < taxRateArray.Length; i++)
                {
                    sql += string.Format(" replace(replace(CertNum,CHAR(13),''),CHAR(10),'') LIKE '%{0}%' OR ", SqlText(PublicClass.DecryptString(taxRateArray[i])));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += ")";
            }
            if (!VehicleIdentifyNumText.Text.ToString().Equals(""))
            {
                string[] taxRebatesArray = VehicleIdentifyNumText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < taxRebatesArray.Length; i++)
                {
                    sql += string.Format(" replace(replace(VehicleIdentifyNum,CHAR(13),''),CHAR(10),'') LIKE '%{0}%' OR ", SqlText(PublicClass.DecryptString(taxRebatesArray[i])));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += ")";
            }

            sql += " order by InvoiceDate,InvoiceCode desc";
            
            DataTable tempDt = SqliteHelper.query(sql, PublicClass.GetDataBaseFile());
            DataTable fillTempDt = tempDt.Clone();

            for (int i = 0; i < 4; i++)
            {
                DataRow dataRow = fillTempDt.NewRow();
                dataRow["id"] = DBNull.Value;
                dataRow["InvoiceCode"] = " ";
                dataRow["GoodsListJson"] = " ";
                dataRow["OtherRemark"] = " ";
                fillTempDt.Rows.Add(dataRow);
            }

            fillTempDt.Rows[0]["InvoiceTypeName"] = "资产汇总";
            fillTempDt.Rows[1]["InvoiceTypeName"] = "发票汇总";
            fillTempDt.Rows[2]["InvoiceTypeName"] = "折让汇总";
            fillTempDt.Rows[3]["InvoiceTypeName"] = "税金汇总";

            // Same first-match copy as on the other tabs; TotalTax, TaxRebates, TaxAmount and the
            // vehicle columns are not copied and stay empty.
            foreach (DataRow item in fillTempDt.Rows)
            {
                foreach (DataRow item1 in tempDt.Rows)
                {
                    if (item["InvoiceTypeName"].Equals(item1["InvoiceTypeName"]))
                    {
                        item["id"] = item1["id"];
                        item["InvoiceCode"] = item1["InvoiceCode"];
                        item["GoodsListJson"] = item1["GoodsListJson"];
                        item["OtherRemark"] = item1["OtherRemark"];
                        break;
                    }
                }
            }

            // dt3 is the table ExportSelected_Click and ExportAll_Click use while the third tab is
            // selected.
            OperatorDataTable.FormatDisplayColumns(ref fillTempDt);
            grid3.ItemsSource = fillTempDt.DefaultView;
            dt3 = fillTempDt;
            OperatorDataTable.SetGridColumnStyles(ref grid3);
        }

        /// <summary>
        /// Picker over the distinct GoodsListJson values of JdcPurchaseInvoiceDataInfo, filling
        /// PurchaseText for btnQuery3_Click.
        /// </summary>
        private void PurchaseBtn_Click(object sender, RoutedEventArgs e)
        {
            MainWindow SelectCommonTaxNameWindow = new MainWindow("购买方信息");
            Grid SelectGrid = SelectCommonTaxNameWindow.GetGrid();
            SelectWindow selectWindow = new SelectWindow(SelectCommonTaxNameWindow, "select distinct GoodsListJson from JdcPurchaseInvoiceDataInfo order by GoodsListJson", "GoodsListJson");
            SelectGrid.Children.Add(selectWindow);
            SelectCommonTaxNameWindow.Width = 500;
            SelectCommonTaxNameWindow.Height = 510;
            SelectCommonTaxNameWindow.ShowDialog();
            if (!selectWindow.Result.Equals(""))
            {
                PurchaseText.Text = selectWindow.Result;
            }

            if (selectWindow.Result.Equals("0.00"))
            {
                PurchaseText.Text = "";
            }
        }

        /// <summary>
        /// Opens ExportExcelMenu as a popup directly below export1; the target and placement are
        /// set before IsOpen so the menu is positioned against that button.
        /// </summary>
        private void ExportExcelMenu_BtnClick(object sender, RoutedEventArgs e)
        {
            ExportExcelMenu.PlacementTarget = export1;
            ExportExcelMenu.Placement = PlacementMode.Bottom;
            ExportExcelMenu.IsOpen = true;
        }

        /// <summary>
        /// Normalises a number box when it leaves focus, so the text range comparison in the
        /// queries follows number order. The box name decides the side, and a filled box of either
        /// side is padded with zeros to eight digits, so 123 becomes 00000123.
        /// </summary>
        private void TextBoxs_LostFocus(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TextBox textBox = sender as System.Windows.Controls.TextBox;
            // An emptied start box resets to the lowest number, and an emptied end box to the
            // highest, its start value.
            if (textBox.Name.StartsWith("Start") && textBox.Text.Equals(""))
            {
                textBox.Text = "00000000";
                return;
            }
            // PadLeft never shortens, so text of nine or more digits is kept as typed.
            textBox.Text = textBox.Text.Equals("") ? "99999999" : textBox.Text.PadLeft(8, '0');
        }

        /// <summary>
        /// Selecting all text on focus lets a typed number replace the padded value rather than
        /// join it.
        /// </summary>
        private void TextBoxs_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.TextBox)
            {
                (sender as System.Windows.Controls.TextBox).SelectAll();
            }
        }

        /// <summary>
        /// Numbers rows from 1 in the row header, padding shorter numbers so the headers line up.
        /// Row index 0 gives "1" with an ASCII space and an ideographic space before it and one
        /// ideographic space after; 10 to 999 get one ideographic space on each side; from 1000 on
        /// the number stands alone.
        /// </summary>
        private void grid1_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            int rowIndex = e.Row.GetIndex() + 1;
            string temp = rowIndex.ToString();

            switch (temp.Length)
            {
                case 1:
                    e.Row.Header = " 　" + temp + "　";
                    break;
                case 2:
                case 3:
                    e.Row.Header = "　" + temp + "　";
                    break;
                default:
                    e.Row.Header = temp;
                    break;
            }
        }

        /// <summary>
        /// Reruns the query of the selected tab so the grid and its dt field follow the current
        /// filters; the refresh handlers below reuse it. An index outside 0 to 2 runs nothing.
        /// </summary>
        private void export1_Click(object sender, RoutedEventArgs e)
        {
            loaded = true;
            switch (TabControl1.SelectedIndex)
            {
                case 0:
                    btnQuery1_Click(sender, e);
                    break;
                case 1:
                    btnQuery2_Click(sender, e);
                    break;
                case 2:
                    btnQuery3_Click(sender, e);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Passes the selected tab's last summary table and its grid to
        /// OperatorDataTable.ExportSelectedToExcel; before that tab has been queried the table
        /// passed is null.
        /// </summary>
        private void ExportSelected_Click(object sender, RoutedEventArgs e)
        {
            switch (TabControl1.SelectedIndex)
            {
                case 0:
                    OperatorDataTable.ExportSelectedToExcel(dt1, grid1);
                    break;
                case 1:
                    OperatorDataTable.ExportSelectedToExcel(dt2, grid2);
                    break;
                case 2:
                    OperatorDataTable.ExportSelectedToExcel(dt3, grid3);
                    break;
            }
        }

        /// <summary>
        /// Same tab switch as above, but hands only the table to
        /// OperatorDataTable.ExportAllToExcel.
        /// </summary>
        private void ExportAll_Click(object sender, RoutedEventArgs e)
        {
            switch (TabControl1.SelectedIndex)
            {
                case 0:
                    OperatorDataTable.ExportAllToExcel(dt1);
                    break;
                case 1:
                    OperatorDataTable.ExportAllToExcel(dt2);
                    break;
                case 2:
                    OperatorDataTable.ExportAllToExcel(dt3);
                    break;
            }
        }

        /// <summary>
        /// Lets only digit keys from the main row and the number pad, plus Delete, through to the
        /// box; every other key is marked handled so the box ignores it. TextBox_TextChanged strips
        /// any non-digit text that still gets in.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key.ToString() == "Delete")
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Keeps the box digit-only after any change. Text that int.TryParse accepts and that has
        /// no minus sign is left alone; anything else is rebuilt from its digits and the caret
        /// moves to the end, so "12a3" becomes "123". int.TryParse also accepts surrounding spaces
        /// and a leading plus, and values above int.MaxValue fail it, so a ten-digit 9999999999
        /// goes through the rebuild and comes back unchanged.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            System.Windows.Controls.TextBox tb = sender as System.Windows.Controls.TextBox;
            int rtn = 0;
            if (!(int.TryParse(tb.Text, out rtn) && !tb.Text.Contains("-")))
            {
                string temp = "";
                foreach (char item in tb.Text)
                {
                    if (item >= '0' && item <= '9')
                    {
                        temp += item;
                    }
                }
                tb.Text = temp;
                tb.SelectionStart = tb.Text.Length;
            }
        }

        /// <summary>
        /// Opens RefreshDataMenu as a popup below btnRefreshInvoice, whose background the
        /// constructor sets.
        /// </summary>
        private void AdvanceRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshDataMenu.PlacementTarget = btnRefreshInvoice;
            RefreshDataMenu.Placement = PlacementMode.Bottom;
            RefreshDataMenu.IsOpen = true;
        }

        /// <summary>
        /// Calls PublicClass.HandleBatchUploadInvoices first and then reruns the selected tab's
        /// query, so the grid is rebuilt only after that call returns.
        /// </summary>
        private void btnQuery_IncrementRefresh(object sender, RoutedEventArgs e)
        {
            PublicClass.HandleBatchUploadInvoices();
            export1_Click(sender, e);
        }

        /// <summary>
        /// Same order as the incremental refresh, with PublicClass.HandleFullReUploadInvoices as
        /// the first step.
        /// </summary>
        private void btnQuery_AdvancedRefresh(object sender, RoutedEventArgs e)
        {
            PublicClass.HandleFullReUploadInvoices();
            export1_Click(sender, e);
        }

        /// <summary>
        /// Reruns the selected tab's query only when checkAdministratorOrNot returns "管理员"; any
        /// other value leaves the grid as it is.
        /// </summary>
        private void btnQuery_OldDataMigration(object sender, RoutedEventArgs e)
        {
            if (PublicClass.checkAdministratorOrNot().Equals("管理员"))
            {
                export1_Click(sender, e);
            }
        }
    }
}
