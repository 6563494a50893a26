/*
 * Builds a four-tab invoice statistics view over a SQLite database. Each tab has its own date
 * pickers, invoice number range, red-letter and void combo boxes and free-text filters. Its query
 * handler turns them into one SQL string, runs it through SqliteHelper.query, formats the
 * resulting DataTable, binds it to that tab's grid and keeps it in the matching FormItemTable
 * field for the export handlers. Export, refresh and migration actions branch on
 * TabControl1.SelectedIndex, so they act on the visible tab; the refresh actions re-run that tab's
 * query through TabControl1_Selected. Picker buttons open a modal BaseForm.MainWindow that hosts a
 * TicketSelect.SelectWindow and copy its Result into a filter box. Shared handlers keep the
 * invoice number boxes numeric and fill empty ones with the range ends that the queries then
 * parse.
 */
using System;
using System.CodeDom.Compiler;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Data.SQLite;
using BaseForm;
using InvoiceToolsA.OperatorsDD;

namespace TicketSelect.Window
{
    /// <summary>
    /// CustomerStatisticsWindows.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerStatisticsWindows : System.Windows.Controls.UserControl
    {
        #region 私有变量

        /// <summary>
        /// Result of the last query on tab 0, which both tab 0 export handlers read. It starts as
        /// an empty table, so exporting before any query passes an empty table rather than null.
        /// </summary>
        private DataTable FormItemTable = new DataTable();

        /// <summary>
        /// Last result of tab 1, replaced on each run of btnZZSQuery_Click and read by the tab 1
        /// exports.
        /// </summary>
        private DataTable FormItemTable1 = new DataTable();

        /// <summary>
        /// Last result of tab 2, replaced on each run of btnZZHYQuery_Click and read by the tab 2
        /// exports.
        /// </summary>
        private DataTable FormItemTable2 = new DataTable();

        /// <summary>
        /// Last result of tab 3, replaced on each run of btnHGZHXQueryQuery_Click and read by the
        /// tab 3 exports.
        /// </summary>
        private DataTable FormItemTable3 = new DataTable();

        #endregion

        #region 私有属性

        /// <summary>
        /// 是否按条件查询
        /// </summary>
        private bool IsDefaultQuery { get; set; }

        #endregion

        #region 共有方法

        /// <summary>
        /// 构造函数
        /// </summary>
        public CustomerStatisticsWindows()
        {
            // InitializeComponent must run first: every statement below uses named XAML elements,
            // which are not created until it has loaded the markup.
            InitializeComponent();
            // The explicit cast throws InvalidCastException if CreateRefreshBrush returns anything
            // that is not a Brush.
            btnRefreshInvoice.Background = (Brush)OperatorDataTable.CreateRefreshBrush();
            #region 显示当前日期

            // Each start picker gets January 1 of the current year, because the format copies the
            // year and keeps -01-01 as literal text. The query handlers read SelectedDate, not
            // Text, so these strings only count once the pickers have parsed them into dates.
            this.StartDate.Text = DateTime.Now.ToString("yyyy-01-01");
            // DateTime.Today has no time part, so the end of each default range is the date alone,
            // written in the current culture's long date pattern.
            this.EndDate.Text = DateTime.Today.ToLongDateString();
            this.StartDate1.Text = DateTime.Now.ToString("yyyy-01-01");
            this.EndDate1.Text = DateTime.Today.ToLongDateString();
            this.StartDate2.Text = DateTime.Now.ToString("yyyy-01-01");
            this.EndDate2.Text = DateTime.Today.ToLongDateString();
            this.StartDate3.Text = DateTime.Now.ToString("yyyy-01-01");
            this.EndDate3.Text = DateTime.Today.ToLongDateString();            
            // Index 1 is preselected in all eight red-letter and void combo boxes. The queries
            // compare the box text against 全部, 非红, 红冲, 非作废 and 作废, so which condition the default
            // adds depends on the item order declared in the XAML.
            this.PosNegInvoiceComboBox.SelectedIndex = 1;
            this.CancelInvoiceComboBox.SelectedIndex = 1;
            this.PosNegInvoiceComboBox1.SelectedIndex = 1;
            this.CancelInvoiceComboBox1.SelectedIndex = 1;
            this.PosNegInvoiceComboBox2.SelectedIndex = 1;
            this.CancelInvoiceComboBox2.SelectedIndex = 1;
            this.PosNegInvoiceComboBox3.SelectedIndex = 1;
            this.CancelInvoiceComboBox3.SelectedIndex = 1;

            #endregion

            #region 折叠解决水平滚动条不会自动收缩问题

            // Each grid is styled once here. It is styled again after every query, because each
            // query handler calls SetGridColumnStyles after replacing ItemsSource.
            OperatorDataTable.SetGridColumnStyles(ref grid);
            OperatorDataTable.SetGridColumnStyles(ref grid1);
            OperatorDataTable.SetGridColumnStyles(ref grid2);
            OperatorDataTable.SetGridColumnStyles(ref grid3);

            #endregion
        }
        #endregion

        #region 进销项清单查询
        /// <summary>
        /// 进销项清单查询窗体显示事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CustomerStatisticsWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The returned string is read as a set of one-character tab codes, and only its length
            // and the characters it contains are checked. The switch below decides which of the
            // four tabs stay visible from that.
            string str = SqlAssemblyES.GetVisibleTabCodes();
            // The same parsed digit indexes this array and also sets TabControl1.SelectedIndex, so
            // position n in the array is treated as tab n of TabControl1.
            TabItem[] TabItemlist = { this.TabItem0, this.TabItem1, this.TabItem2, this.TabItem3 };
            switch (str.Length)
            {
                // One code: every tab is collapsed first, then the tab whose index is that digit
                // is shown and selected. For example, "2" leaves TabItem2 as the only visible tab
                // and selects it.
                case 1:
                    foreach (var item in TabItemlist)
                    {
                        item.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    TabItemlist[int.Parse(str)].Visibility = System.Windows.Visibility.Visible;
                    TabControl1.SelectedIndex = int.Parse(str);
                    break;
                // Two codes: all tabs start visible and each matching pair hides one tab. "06" in
                // either order hides TabItem3, "02" hides TabItem2 and "62" hides TabItem1. A pair
                // that matches none of the three tests, such as "13", leaves all four tabs
                // visible.
                case 2:
                    foreach (var item in TabItemlist)
                        item.Visibility = System.Windows.Visibility.Visible;
                    if (str.Contains("0") && str.Contains("6"))
                    {
                        TabItemlist[3].Visibility = System.Windows.Visibility.Collapsed;
                    }
                    if (str.Contains("0") && str.Contains("2"))
                    {
                        TabItemlist[2].Visibility = System.Windows.Visibility.Collapsed;
                    }
                    if (str.Contains("6") && str.Contains("2"))
                    {
                        TabItemlist[1].Visibility = System.Windows.Visibility.Collapsed;
                    }
                    break;
                // An empty string, or one of three or more characters, shows every tab.
                default:
                    foreach (var item in TabItemlist)
                        item.Visibility = System.Windows.Visibility.Visible;
                    break;
            }

        }

        /// <summary>
        /// 刷新数据菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefreshInvoice_Click(object sender, RoutedEventArgs e)
        {
            // The menu is opened in code and anchored to the button, so it drops down below the
            // button instead of appearing at the mouse position.
            this.RefreshDataMenu.PlacementTarget = this.btnRefreshInvoice;
            this.RefreshDataMenu.Placement = PlacementMode.Bottom;
            this.RefreshDataMenu.IsOpen = true;
        }

        /// <summary>
        /// 增量刷新发票数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnIncrementRefresh_Click(object sender, RoutedEventArgs e)
        {
            // After the refresh, the visible tab is queried again so its grid shows the refreshed
            // data. The query handlers do not use sender or e, so passing them along changes
            // nothing.
            SqlAssemblyES.IncrementRefresh();
            TabControl1_Selected(sender, e);
        }

        /// <summary>
        /// 高级刷新发票数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdvancedRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Same sequence as the incremental refresh: refresh first, then re-query the selected
            // tab.
            SqlAssemblyES.AdvancedRefresh();
            TabControl1_Selected(sender, e);
        }

        /// <summary>
        /// 历史数据迁移
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOldDataMigration_Click(object sender, RoutedEventArgs e)
        {
            // The visible tab is re-queried only when the returned flag equals "5". For any other
            // value the grids keep what they show.
            if (SqlAssemblyES.GetDataMigrationFlag().Equals("5"))
            {
                TabControl1_Selected(sender, e);
            }
        }

        /// <summary>
        /// Dispatches to the query handler of the selected tab, which runs with whatever filters
        /// that tab shows now. Because of this, a refresh can also produce the date, number or
        /// empty-result message boxes, not only a button click.
        /// </summary>
        private void TabControl1_Selected(object sender, RoutedEventArgs e)
        {
            IsDefaultQuery = true;
            switch (this.TabControl1.SelectedIndex)
            {
                case 0:
                    {
                        this.btnJXXQuery_Click(sender, e);
                    }
                    break;
                case 1:
                    {
                        this.btnZZSQuery_Click(sender, e);
                    }
                    break;
                case 2:
                    {
                        this.btnZZHYQuery_Click(sender, e);
                    }
                    break;
                case 3:
                    {
                        this.btnHGZHXQueryQuery_Click(sender, e);
                    }
                    break;
                // SelectedIndex is -1 when no tab is selected, and then nothing is queried.
                default:
                    return;
            }
        }

        /// <summary>
        /// Exports the selected rows of the visible tab. The tab index picks both the stored
        /// FormItemTable and the grid whose selection is used.
        /// </summary>
        private void Export_Click(object sender, RoutedEventArgs e)
        {
            switch (this.TabControl1.SelectedIndex)
            {
                case 0:
                    this.ExportSelectInfoToExcel_Click(sender, e);
                    break;
                case 1:
                    this.ExportSelectInfoToExcel1_Click(sender, e);
                    break;
                case 2:
                    this.ExportSelectInfoToExcel2_Click(sender, e);
                    break;
                case 3:
                    this.ExportSelectInfoToExcel3_Click(sender, e);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Exports every row of the table kept by the visible tab's last query, whatever is
        /// selected. Filters changed since that query have no effect until the query runs again.
        /// </summary>
        private void ExportAllToExcel_Click(object sender, RoutedEventArgs e)
        {
            switch (this.TabControl1.SelectedIndex)
            {
                case 0:
                    this.ExportAllInfoToExcel_Click(sender, e);
                    break;
                case 1:
                    this.ExportAllInfoToExcel1_Click(sender, e);
                    break;
                case 2:
                    this.ExportAllInfoToExcel2_Click(sender, e);
                    break;
                case 3:
                    this.ExportAllInfoToExcel3_Click(sender, e);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// 进销项选择导出-导出选择数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportSelectInfoToExcel_Click(object sender, RoutedEventArgs e)
        {
            // The table and grid come from the same query, because btnJXXQuery_Click sets
            // grid.ItemsSource and FormItemTable from one DataTable. Passing both lets the helper
            // work from the grid's selection together with the table.
            OperatorDataTable.ExportSelectedToExcel(FormItemTable, this.grid);
        }

        /// <summary>
        /// 进销项全部导出-导出全部数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportAllInfoToExcel_Click(object sender, RoutedEventArgs e)
        {
            // Only the table is passed, so the grid's selection plays no part in this export.
            OperatorDataTable.ExportAllToExcel(FormItemTable);
        }

        /// <summary>
        /// 增值税选择导出-导出选择数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportSelectInfoToExcel1_Click(object sender, RoutedEventArgs e)
        {
            // Same as the tab 0 selected export, using FormItemTable1 and grid1.
            OperatorDataTable.ExportSelectedToExcel(FormItemTable1, this.grid1);
        }

        /// <summary>
        /// 增值税全部导出-导出全部数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportAllInfoToExcel1_Click(object sender, RoutedEventArgs e)
        {
            OperatorDataTable.ExportAllToExcel(FormItemTable1);
        }

        /// <summary>
        /// 增值货运选择导出-导出选择数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportSelectInfoToExcel2_Click(object sender, RoutedEventArgs e)
        {
            // Same as the tab 0 selected export, using FormItemTable2 and grid2.
            OperatorDataTable.ExportSelectedToExcel(FormItemTable2, this.grid2);
        }

        /// <summary>
        /// 增值货运全部导出-导出全部数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportAllInfoToExcel2_Click(object sender, RoutedEventArgs e)
        {
            OperatorDataTable.ExportAllToExcel(FormItemTable2);
        }

        /// <summary>
        /// 海关完税凭证选择导出-导出选择数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportSelectInfoToExcel3_Click(object sender, RoutedEventArgs e)
        {
            // Same as the tab 0 selected export, using FormItemTable3 and grid3.
            OperatorDataTable.ExportSelectedToExcel(FormItemTable3, this.grid3);
        }

        /// <summary>
        /// 海关完税凭证全部导出-导出全部数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportAllInfoToExcel3_Click(object sender, RoutedEventArgs e)
        {
            OperatorDataTable.ExportAllToExcel(FormItemTable3);
        }

        private void export1_Click(object sender, RoutedEventArgs e)
        {
            // Opened the same way as the refresh menu: anchored to export1 and shown below it.
            this.ExportExcelMenu.PlacementTarget = this.export1;
            this.ExportExcelMenu.Placement = PlacementMode.Bottom;
            this.ExportExcelMenu.IsOpen = true;
        }

        /// <summary>
        /// An empty start field is reset to the lowest number and an empty end field to the
        /// highest. Any other value is zero-padded to eight digits, so "42" becomes "00000042".
        /// </summary>
        private void TextBox_MiscInfo_LostFocus(object sender, RoutedEventArgs e)
        {

            // One handler serves several invoice number boxes, and only the name prefix
            // StartInvoice tells a start box from the others. An empty box with any other name
            // receives 99999999. PadLeft never shortens text, so a value of nine or more digits
            // stays as typed.
            TextBox tb = sender as TextBox;
            if (tb.Name.StartsWith("StartInvoice") && tb.Text.Equals(""))
            {
                tb.Text = "00000001";
                return;
            }
            // For example, an empty end box becomes "99999999" and "7" in any box becomes
            // "00000007". After a box has lost focus it is never empty, which is what the
            // long.Parse calls in the query handlers rely on.
            tb.Text = tb.Text.Equals("") ? "99999999" : tb.Text.PadLeft(8, '0');
        }


        /// <summary>
        /// Selecting all text on focus means a newly typed number replaces the padded value instead
        /// of being added to it.
        /// </summary>
        private void TextBox_MiscInfo_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                (sender as TextBox).SelectAll();
            }
        }

        /// <summary>
        /// DataGrid行号
        /// </summary>
        /// <param name="e"></param>
        /// <param name="n"></param>
        private void dgQuery_LoadingRow(object e, System.Windows.Controls.DataGridRowEventArgs n)
        {
            // GetIndex is zero-based, so adding 1 numbers the first row 1. For example, row index
            // 9 is shown as number 10.
            var start = n.Row.GetIndex() + 1;
            // The number of digits in the 1-based row number picks the padding applied below.
            int len = start.ToString().Length;
            switch (len)
            {
                // Single-digit row numbers get two leading zeros, so row 5 shows as "005". Two-
                // and three-digit numbers get a leading zero and a trailing space, so row 12 shows
                // as "012 " and row 123 as "0123 ". Numbers of four or more digits are shown as
                // they are.
                case 1:
                    n.Row.Header = "00" + start + "";
                    break;
                case 2:
                case 3:
                    n.Row.Header = "0" + start + " ";
                    break;

                default:
                    n.Row.Header = start.ToString();
                    break;
            }
        }

        #endregion

        #region 进销项查询
        /// <summary>
        /// 进销项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnJXXQuery_Click(object sender, RoutedEventArgs e)
        {
            // A picker with no date stops the query with the same message as a start date after
            // the end date.
            if (!this.StartDate.SelectedDate.HasValue || !this.EndDate.SelectedDate.HasValue || this.StartDate.SelectedDate.Value > this.EndDate.SelectedDate.Value)
            {
                // Returning here leaves grid and FormItemTable holding the result of the previous
                // query.
                MessageBox.Show("开始时间不能大于结束时间", "提示信息", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;

            }

            // Both fields are parsed as numbers, so an empty field throws here before the
            // emptiness check further down is reached. The LostFocus handler refills an empty
            // field.
            if (long.Parse(StartInvoiceCode.Text) > long.Parse(EndInvoiceCode.Text))
            {
                // Equal numbers pass this check, so a one-invoice range such as 00000005 to
                // 00000005 is allowed.
                MessageBox.Show("发票号码开始不能大于结束号码", "提示信息", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Rows of tb_InvHead are grouped by InvID, so each invoice id yields one row. Its text
            // columns take the MAX within the group, and TotalNum, TaxExcludedTotal, TaxTotal and
            // TotalTax_cn are summed. The placeholders {0} and {1} receive the two dates formatted
            // below.
            string sql = "select MAX(InvID)AS InvID,MAX(InvCode)AS InvCode,MAX(InvNum)AS InvNum,MAX(IssueTime)AS IssueTime,MAX(lstBDKind)AS lstBDKind,MAX(lstByCustomerName)AS lstByCustomerName,MAX(lstOppCustomerName)AS lstOppCustomerName,MAX(invKind)AS invKind,SUM(TotalNum)AS TotalNum, SUM(TaxExcludedTotal)AS TaxExcludedTotal,SUM(TaxTotal)AS TaxTotal,SUM(TotalTax_cn)AS TotalTax_cn,MAX(Clerk)as Clerk,MAX(Note)as Note";
            sql += " from tb_InvHead where IssueTime between '{0}' AND '{1}'";
            string sql2 = "select MAX(InvID)AS InvID,MAX(InvCode)AS InvCode,MAX(InvNum)AS InvNum,MAX(IssueTime)AS IssueTime,MAX(lstBDKind)AS lstBDKind,MAX(lstByCustomerName)AS lstByCustomerName,MAX(lstOppCustomerName)AS lstOppCustomerName,MAX(invKind)AS invKind,SUM(TotalNum)AS TotalNum, SUM(TaxExcludedTotal)AS TaxExcludedTotal,SUM(TaxTotal)AS TaxTotal,SUM(TotalTax_cn)AS TotalTax_cn,MAX(Clerk)as Clerk,MAX(Note)as Note from tb_InvHead where IssueTime between '{0}' AND '{1}'";
            string sql3 = "select MAX(InvID)AS InvID,MAX(InvCode)AS InvCode,MAX(InvNum)AS InvNum,MAX(IssueTime)AS IssueTime,MAX(lstBDKind)AS lstBDKind,MAX(lstByCustomerName)AS lstByCustomerName,MAX(lstOppCustomerName)AS lstOppCustomerName,MAX(invKind)AS invKind,SUM(TotalNum)AS TotalNum, SUM(TaxExcludedTotal)AS TaxExcludedTotal,SUM(TaxTotal)AS TaxTotal,SUM(TotalTax_cn)AS TotalTax_cn,MAX(Clerk)as Clerk,MAX(Note)as Note from tb_InvHead where IssueTime between '{0}' AND '{1}'";

            // Both dates are written as yyyy-MM-dd and inserted inside quotes. BETWEEN includes
            // both ends of the range.
            string DateTimetxt = this.StartDate.SelectedDate.Value.ToString("yyyy-MM-dd");
            string DateTimetxt2 = this.EndDate.SelectedDate.Value.ToString("yyyy-MM-dd");

            sql = string.Format(sql, DateTimetxt, DateTimetxt2);
            sql2 = string.Format(sql2, DateTimetxt, DateTimetxt2);
            sql3 = string.Format(sql3, DateTimetxt, DateTimetxt2);


            // The bounds are inserted without quotes, as numeric literals. For example, start
            // 00000010 and end 00000020 append " and InvNum >=00000010 and InvNum<=00000020 ".
            if (!string.IsNullOrEmpty(StartInvoiceCode.Text) && !string.IsNullOrEmpty(EndInvoiceCode.Text))
            {
                sql += string.Format(@" and InvNum >={0} and InvNum<={1} ", this.StartInvoiceCode.Text, this.EndInvoiceCode.Text);
                sql2 += string.Format(@" and InvNum >={0} and InvNum<={1} ", this.StartInvoiceCode.Text, this.EndInvoiceCode.Text);
                sql3 += string.Format(@" and InvNum >={0} and InvNum<={1} ", this.StartInvoiceCode.Text, this.EndInvoiceCode.Text);
            }

            // 全部 adds no condition, 非红 keeps lstBDKind 0 and 红冲 keeps lstBDKind 1. Any other text
            // in the box also adds nothing.
            if (!this.PosNegInvoiceComboBox.Text.ToString().Equals("全部"))
            {
                if (this.PosNegInvoiceComboBox.Text.ToString().Equals("非红"))
                {
                    // These format strings have no placeholders, so the extra "" argument is
                    // ignored and the literal is appended exactly as written.
                    sql += string.Format(@" and lstBDKind=0 ", "");
                    sql2 += string.Format(@" and lstBDKind=0 ", "");
                    sql3 += string.Format(@" and lstBDKind=0 ", "");
                }
                else if (this.PosNegInvoiceComboBox.Text.ToString().Equals("红冲"))
                {
                    sql += string.Format(@" and lstBDKind=1 ", "");
                    sql2 += string.Format(@" and lstBDKind=1 ", "");
                    sql3 += string.Format(@" and lstBDKind=1 ", "");
                }
            }

            // 全部 adds nothing, 非作废 excludes invKind 2 and 作废 keeps only invKind 2.
            if (!this.CancelInvoiceComboBox.Text.ToString().Equals("全部"))
            {
                if (this.CancelInvoiceComboBox.Text.ToString().Equals("非作废"))
                {
                    sql += string.Format(@" and invKind<>2 ", "");
                    sql2 += string.Format(@" and invKind<>2 ", "");
                    sql3 += string.Format(@" and invKind<>2 ", "");
                }
                else if (this.CancelInvoiceComboBox.Text.ToString().Equals("作废"))
                {
                    sql += string.Format(@" and invKind=2 ", "");
                    sql2 += string.Format(@" and invKind=2 ", "");
                    sql3 += string.Format(@" and invKind=2 ", "");
                }
            }
            // Flag='0' is always required. GROUP BY and ORDER BY must follow every WHERE
            // condition, so any new filter has to be appended before this line.
            sql += @"  and Flag='0'  GROUP BY InvID Order by InvNum";
            sql2 += @"  and Flag='0'  GROUP BY InvID Order by InvNum";
            sql3 += @"  and Flag='0'  GROUP BY InvID Order by InvNum";

            // The three filtered statements are the same query, so only the first one runs, with
            // line breaks removed; any change to a filter must be applied to sql, sql2 and sql3
            // alike.
            sql = string.Format("{0}", sql.Replace("\r\n", ""), sql2.Replace("\r\n", ""), sql3.Replace("\r\n", ""));

            // The statement is sent as finished text with the connection string from
            // SqlAssemblyES. No parameters are used, so every value is already inside the string.
            DataTable dt = SqliteHelper.query(sql, SqlAssemblyES.GetConnectionString());//查询进销项票据
            // Formatting happens before the table is bound and stored, so the grid and the exports
            // both get the formatted columns. Passing by ref lets the helper hand back a different
            // DataTable.
            OperatorDataTable.FormatDisplayColumns(ref dt);
            // The grid is bound to DefaultView, so sorting in the grid works on the view and
            // leaves the row order of the table kept in FormItemTable as it is.
            grid.ItemsSource = dt.DefaultView;
            FormItemTable = dt;
            OperatorDataTable.SetGridColumnStyles(ref grid);
            // An empty result still replaces the grid contents and FormItemTable before this
            // message is shown.
            if (dt.Rows.Count.Equals(0))
                MessageBox.Show("查询结果为空", "提示信息", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        #endregion

        #region 增值税查询

        /// <summary>
        /// 增值税
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnZZSQuery_Click(object sender, RoutedEventArgs e)
        {
            // Same date rule as the first tab, read from StartDate1 and EndDate1.
            if (!this.StartDate1.SelectedDate.HasValue || !this.EndDate1.SelectedDate.HasValue || this.StartDate1.SelectedDate.Value > this.EndDate1.SelectedDate.Value)
            {
                MessageBox.Show("开始时间不能大于结束时间", "提示信息", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // As on tab 0, both boxes are parsed here, before the emptiness test that guards the
            // range condition further down.
            if (long.Parse(StartInvoiceCode1.Text) > long.Parse(EndInvoiceCode1.Text))
            {
                MessageBox.Show("发票号码开始不能大于结束号码", "提示信息", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            string DateTimetxt = this.StartDate1.SelectedDate.Value.ToString("yyyy-MM-dd");
            string DateTimetxt2 = this.EndDate1.SelectedDate.Value.ToString("yyyy-MM-dd");

            //发票类型拼串
            string sql = string.Format(@" Select * from tb_SmallQuotaInvoice where klplnmlpmioonpkompmqmimghgkbpmjalnnki between '{0}' AND '{1}' ", DateTimetxt, DateTimetxt2);
            // The invoice type adds a pair of conditions. The two 专票 entries require
            // imaeidjjgoediijjkodbhcmmhiimghmkinpak=0 and the two 普票 entries require
            // klehalljihckgfchmhlipfokljfbmophhhnh=1. 七栏式 entries use ShuiLv '13' and 五栏式 entries
            // use ShuiLv '11'. 全部 or any other text adds nothing. Unlike the other combo boxes,
            // this text is trimmed before it is compared.
            if (!InvoiceTypeComboBox.Text.Equals("全部"))
            {
                if (InvoiceTypeComboBox.Text.Trim().Equals("专票七栏式"))
                {
                    sql += string.Format(@" and ShuiLv='13' AND imaeidjjgoediijjkodbhcmmhiimghmkinpak=0 ", "");
                }
                else if (InvoiceTypeComboBox.Text.Trim().Equals("专票五栏式"))
                {
                    sql += string.Format(@" and ShuiLv ='11' AND imaeidjjgoediijjkodbhcmmhiimghmkinpak=0 ", "");
                }
                else if (InvoiceTypeComboBox.Text.Trim().Equals("普票七栏式"))
                {
                    sql += string.Format(@" and ShuiLv ='13' AND klehalljihckgfchmhlipfokljfbmophhhnh=1 ", "");
                }
                else if (InvoiceTypeComboBox.Text.Trim().Equals("普票五栏式"))
                {
                    sql += string.Format(@" and ShuiLv ='11' AND klehalljihckgfchmhlipfokljfbmophhhnh=1 ", "");
                }
            }

            // The same unquoted numeric range as tab 0, on column
            // nnifnhgemhalohfojoikamlcncjffolkjenb.
            if (!string.IsNullOrEmpty(StartInvoiceCode1.Text) && !string.IsNullOrEmpty(EndInvoiceCode1.Text))
            {
                sql += string.Format(@" and nnifnhgemhalohfojoikamlcncjffolkjenb >={0} and nnifnhgemhalohfojoikamlcncjffolkjenb<={1} ", this.StartInvoiceCode1.Text, this.EndInvoiceCode1.Text);
            }

            // The same 0 and 1 mapping as tab 0, on column
            // mhfkggjccclimjeheddlcblkkcmdknhdoailmieijf instead of lstBDKind.
            if (!this.PosNegInvoiceComboBox1.Text.ToString().Equals("全部"))
            {
                if (this.PosNegInvoiceComboBox1.Text.ToString().Equals("非红"))
                {
                    sql += string.Format(@" and mhfkggjccclimjeheddlcblkkcmdknhdoailmieijf=0 ", "");
                }
                else if (this.PosNegInvoiceComboBox1.Text.ToString().Equals("红冲"))
                {
                    sql += string.Format(@" and mhfkggjccclimjeheddlcblkkcmdknhdoailmieijf=1 ", "");
                }
            }

            // The same void mapping as tab 0, on column babcmadfaefaefjcihlpdljocafghkhdfemijb
            // instead of invKind.
            if (!this.CancelInvoiceComboBox1.Text.ToString().Equals("全部"))
            {
                if (this.CancelInvoiceComboBox1.Text.ToString().Equals("非作废"))
                {
                    sql += string.Format(@" and babcmadfaefaefjcihlpdljocafghkhdfemijb<>2 ", "");
                }
                else if (this.CancelInvoiceComboBox1.Text.ToString().Equals("作废"))
                {
                    sql += string.Format(@" and babcmadfaefaefjcihlpdljocafghkhdfemijb=2 ", "");
                }
            }
            // A filter box is skipped only while it shows its exact watermark text; anything else,
            // including an empty box, is split on commas. Each piece goes through
            // InvoiceDBHelper.EscapeSql and becomes a LIKE '%piece%' test, and the tests are
            // joined by or inside parentheses. For example, A,B gives " and ( col like '%A%' or
            // col like '%B%' ) ". An empty piece, from an empty box or a trailing comma, gives
            // like '%%'.
            if (!CustomerNameText.Text.ToString().Equals("客户名称,多个逗号隔开"))
            {
                var customArry = this.CustomerNameText.Text.Split(',');
                sql += " and ( ";
                for (int i = 0; i < customArry.Length; i++)
                {
                    sql += string.Format("hfbeagigofiliddifikmjhfonkdmnpkjahciel like '%{0}%' or ", InvoiceDBHelper.EscapeSql(customArry[i]));
                }
                // Each test ends in " or ", which is four characters, so cutting four removes the
                // last one. Split always returns at least one piece, so there is always one " or "
                // to cut.
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }
            if (!this.GoodsNameText.Text.ToString().Equals("商品名称,多个逗号隔开"))
            {
                // Same comma-split LIKE pattern as the customer filter, applied to the column the
                // goods names are matched against.
                var goodsArry = this.GoodsNameText.Text.Split(',');

                sql += " and ( ";
                for (int i = 0; i < goodsArry.Length; i++)
                {
                    sql += string.Format("ehfncjmcaefgmibemghhmaohmmbjobjihadc like '%{0}%' or ", InvoiceDBHelper.EscapeSql(goodsArry[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }

            // Same pattern again for the goods type column, skipped only while the box shows its
            // own watermark.
            if (!this.GoodsTypeText.Text.ToString().Equals("商品类型,多个逗号隔开"))
            {
                var goodsTypeArry = this.GoodsTypeText.Text.Split(',');
                sql += " and ( ";
                for (int i = 0; i < goodsTypeArry.Length; i++)
                {
                    sql += string.Format("jjahgidfkobgoobbdbpmajjefijknmjghdfod like '%{0}%' or ", InvoiceDBHelper.EscapeSql(goodsTypeArry[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }

            // The remark is trimmed before both the watermark check and the LIKE, and is matched
            // as one whole string without splitting on commas. The appended text starts with "and"
            // and no space of its own; the space comes from the text before it, which always ends
            // in one.
            if (!this.RemarkText.Text.Trim().Equals("备注支持模糊查询"))
            {
                sql += string.Format("and cafekglldfaemgjpddglgciphmdklgkeimnew like '%{0}%'", InvoiceDBHelper.EscapeSql(this.RemarkText.Text.Trim()));
            }
            // Ordered by iklgcjnenmeppodnnovpbpjklgojmhmnokkgi, the same column the other two
            // detail tabs use.
            sql += "  Order by iklgcjnenmeppodnnovpbpjklgojmhmnokkgi";

            // Run, format, bind and store in the same order as tab 0, using grid1 and
            // FormItemTable1.
            DataTable dt = SqliteHelper.query(sql, SqlAssemblyES.GetConnectionString());
            OperatorDataTable.FormatDisplayColumns(ref dt);
            this.grid1.ItemsSource = dt.DefaultView;
            FormItemTable1 = dt;
            OperatorDataTable.SetGridColumnStyles(ref grid1);
            if (dt.Rows.Count.Equals(0))
                MessageBox.Show("查询结果为空", "提示信息", MessageBoxButton.OK, MessageBoxImage.Warning);
        }


        /// <summary>
        /// 客户查询按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnZZSCustomerName_Click(object sender, RoutedEventArgs e)
        {

            //消费组件
            BaseForm.MainWindow win = new BaseForm.MainWindow("10");
            // This local grid is the dialog's container returned by GetGrid. It hides the tab 0
            // grid field inside this method.
            var grid = win.GetGrid();
            // The picker receives its host window, a distinct list query over the column that the
            // customer filter searches, and that column's name.
            var selectWindow = new TicketSelect.SelectWindow(win, "select distinct hfbeagigofiliddifikmjhfonkdmnpkjahciel from tb_SmallQuotaInvoice order by hfbeagigofiliddifikmjhfonkdmnpkjahciel", "hfbeagigofiliddifikmjhfonkdmnpkjahciel");
            grid.Children.Add(selectWindow);

            win.Width = 500;
            win.Height = 510;
            // ShowDialog blocks until the window closes, so Result is read only after the user has
            // finished with the picker.
            win.ShowDialog();
            // An empty Result means the dialog closed without a choice, and the field keeps its
            // text. "0.00" (nothing chosen) resets the field to its watermark text, which the query reads as no
            // filter.
            if (!selectWindow.Result.Equals(""))
            {
                this.CustomerNameText.Text = selectWindow.Result;
                if (selectWindow.Result.Equals("0.00"))
                {
                    this.CustomerNameText.Text = "客户名称,多个逗号隔开";
                }
            }
        }

        /// <summary>
        /// 商品查询按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnZZSGoodsName_Click(object sender, RoutedEventArgs e)
        {
            //消费组件
            BaseForm.MainWindow win = new BaseForm.MainWindow("6");
            var grid = win.GetGrid();
            // Same dialog flow as the customer picker. It lists the distinct values of the column
            // the goods filter searches and writes the choice to GoodsNameText.
            var selectWindow = new TicketSelect.SelectWindow(win, "select distinct ehfncjmcaefgmibemghhmaohmmbjobjihadc from tb_SmallQuotaInvoice order by ehfncjmcaefgmibemghhmaohmmbjobjihadc", "ehfncjmcaefgmibemghhmaohmmbjobjihadc");
            grid.Children.Add(selectWindow);

            win.Width = 500;
            win.Height = 510;
            win.ShowDialog();
            if (!selectWindow.Result.Equals(""))
            {
                this.GoodsNameText.Text = selectWindow.Result;
                if (selectWindow.Result.Equals("0.00"))
                {
                    this.GoodsNameText.Text = "商品名称,多个逗号隔开";
                }
            }
        }

        #endregion

        #region 增值税货运查询

        /// <summary>
        /// 增值货运发票查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnZZHYQuery_Click(object sender, RoutedEventArgs e)
        {
            // Same date check as tabs 0 and 1, on StartDate2 and EndDate2.
            if (!this.StartDate2.SelectedDate.HasValue || !this.EndDate2.SelectedDate.HasValue || this.StartDate2.SelectedDate.Value > this.EndDate2.SelectedDate.Value)
            {
                MessageBox.Show("开始时间不能大于结束时间", "提示信息", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;

            }

            // As on the other tabs, an empty box is caught by long.Parse here, before the range
            // condition below is built.
            if (long.Parse(StartInvoiceCode2.Text) > long.Parse(EndInvoiceCode2.Text))
            {
                MessageBox.Show("发票号码开始不能大于结束号码", "提示信息", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            string DateTimetxt = this.StartDate2.SelectedDate.Value.ToString("yyyy-MM-dd");
            string DateTimetxt2 = this.EndDate2.SelectedDate.Value.ToString("yyyy-MM-dd");
            //拼接sql
            string sql = string.Format(@" Select * from cpmgifbagimgcdddemhfcibjgdfoafjcjfhfpl where klplnmlpmioonpkompmqmimghgkbpmjalnnki between '{0}' AND '{1}' ", DateTimetxt, DateTimetxt2);

            // The range, red-letter and void conditions use the same column names as tab 1,
            // applied to this tab's table.
            if (!string.IsNullOrEmpty(StartInvoiceCode2.Text) && !string.IsNullOrEmpty(EndInvoiceCode2.Text))
            {
                sql += string.Format(@" and nnifnhgemhalohfojoikamlcncjffolkjenb >={0} and nnifnhgemhalohfojoikamlcncjffolkjenb<={1} ", this.StartInvoiceCode2.Text, this.EndInvoiceCode2.Text);
            }

            if (!this.PosNegInvoiceComboBox2.Text.ToString().Equals("全部"))
            {
                if (this.PosNegInvoiceComboBox2.Text.ToString().Equals("非红"))
                {
                    sql += string.Format(@" and mhfkggjccclimjeheddlcblkkcmdknhdoailmieijf=0 ", "");
                }
                else if (this.PosNegInvoiceComboBox2.Text.ToString().Equals("红冲"))
                {
                    sql += string.Format(@" and mhfkggjccclimjeheddlcblkkcmdknhdoailmieijf=1 ", "");
                }
            }

            if (!this.CancelInvoiceComboBox2.Text.ToString().Equals("全部"))
            {
                if (this.CancelInvoiceComboBox2.Text.ToString().Equals("非作废"))
                {
                    sql += string.Format(@" and babcmadfaefaefjcihlpdljocafghkhdfemijb<>2 ", "");
                }
                else if (this.CancelInvoiceComboBox2.Text.ToString().Equals("作废"))
                {
                    sql += string.Format(@" and babcmadfaefaefjcihlpdljocafghkhdfemijb=2 ", "");
                }
            }
            // Five comma-split LIKE filters follow. Each uses the tab 1 pattern and is skipped
            // only while its box shows its own watermark.
            if (!this.ExpenseItemText.Text.ToString().Equals("费用项目名称,多个逗号隔开"))
            {
                var expenseArry = this.ExpenseItemText.Text.Split(',');

                sql += " and ( ";
                for (int i = 0; i < expenseArry.Length; i++)
                {
                    sql += string.Format("afjdkoojedehghiajloajbhnfmdnlfmiclm like '%{0}%' or ", InvoiceDBHelper.EscapeSql(expenseArry[i]));
                }
                // Cuts the trailing " or " as on tab 1.
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }
            if (!this.RcvInvNameText.Text.ToString().Equals("收票方名称,多个逗号隔开"))
            {
                var expenseArry = this.RcvInvNameText.Text.Split(',');

                sql += " and ( ";
                for (int i = 0; i < expenseArry.Length; i++)
                {
                    sql += string.Format("faekckdnmcfidkjchhdmdbnhphbmbggohekp like '%{0}%' or ", InvoiceDBHelper.EscapeSql(expenseArry[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }
            if (!this.RcvNameText.Text.ToString().Equals("收货方名称,多个逗号隔开"))
            {
                var expenseArry = this.RcvNameText.Text.Split(',');

                sql += " and ( ";
                for (int i = 0; i < expenseArry.Length; i++)
                {
                    sql += string.Format("lnddlggpoiikfpectahgcedjfamppnpepmbp like '%{0}%' or ", InvoiceDBHelper.EscapeSql(expenseArry[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }
            if (!this.ShipperNameText.Text.ToString().Equals("托运人名称,多个逗号隔开"))
            {
                var expenseArry = this.ShipperNameText.Text.Split(',');

                sql += " and ( ";
                for (int i = 0; i < expenseArry.Length; i++)
                {
                    sql += string.Format("nefekckpnkmmnmjmbfmimcdkggplhjmjehnhg like '%{0}%' or ", InvoiceDBHelper.EscapeSql(expenseArry[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }
            if (!this.CargoInfoText.Text.ToString().Equals("货物信息,多个逗号隔开"))
            {
                var expenseArry = this.CargoInfoText.Text.Split(',');

                sql += " and ( ";
                for (int i = 0; i < expenseArry.Length; i++)
                {
                    sql += string.Format("lghkdalblkkahoeajnkfehpcfjcfldaibijpd like '%{0}%' or ", InvoiceDBHelper.EscapeSql(expenseArry[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }
            sql += "  Order by iklgcjnenmeppodnnovpbpjklgojmhmnokkgi";

            // The result is bound to grid2 and kept in FormItemTable2 for the tab 2 exports.
            DataTable dt = SqliteHelper.query(sql, SqlAssemblyES.GetConnectionString());
            OperatorDataTable.FormatDisplayColumns(ref dt);
            this.grid2.ItemsSource = dt.DefaultView;
            FormItemTable2 = dt;
            OperatorDataTable.SetGridColumnStyles(ref grid2);
            if (dt.Rows.Count.Equals(0))
                MessageBox.Show("查询结果为空", "提示信息", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// 收票方查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnZZHYRcvInvName_Click(object sender, RoutedEventArgs e)
        {
            //消费组件
            BaseForm.MainWindow win = new BaseForm.MainWindow("14");
            var grid = win.GetGrid();
            // Picker for RcvInvNameText. It lists the distinct values of the column that box
            // filters on, with the same Result handling as the customer picker.
            var selectWindow = new TicketSelect.SelectWindow(win, "select distinct faekckdnmcfidkjchhdmdbnhphbmbggohekp from cpmgifbagimgcdddemhfcibjgdfoafjcjfhfpl order by faekckdnmcfidkjchhdmdbnhphbmbggohekp", "faekckdnmcfidkjchhdmdbnhphbmbggohekp");
            grid.Children.Add(selectWindow);

            win.Width = 500;
            win.Height = 510;
            win.ShowDialog();
            if (!selectWindow.Result.Equals(""))
            {
                this.RcvInvNameText.Text = selectWindow.Result;
                if (selectWindow.Result.Equals("0.00"))
                {
                    this.RcvInvNameText.Text = "收票方名称,多个逗号隔开";
                }
            }
        }

        /// <summary>
        /// 收货方查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnZZHYRcvName_Click(object sender, RoutedEventArgs e)
        {
            //消费组件
            BaseForm.MainWindow win = new BaseForm.MainWindow("16");
            var grid = win.GetGrid();
            // Same flow for RcvNameText, listing the column that box filters on.
            var selectWindow = new TicketSelect.SelectWindow(win, "select distinct lnddlggpoiikfpectahgcedjfamppnpepmbp from cpmgifbagimgcdddemhfcibjgdfoafjcjfhfpl order by lnddlggpoiikfpectahgcedjfamppnpepmbp", "lnddlggpoiikfpectahgcedjfamppnpepmbp");
            grid.Children.Add(selectWindow);

            win.Width = 500;
            win.Height = 510;
            win.ShowDialog();
            if (!selectWindow.Result.Equals(""))
            {
                this.RcvNameText.Text = selectWindow.Result;
                if (selectWindow.Result.Equals("0.00"))
                {
                    this.RcvNameText.Text = "收货方名称,多个逗号隔开";
                }
            }
        }

        /// <summary>
        /// 托运方查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnZZHYShipperName_Click(object sender, RoutedEventArgs e)
        {
            //消费组件
            BaseForm.MainWindow win = new BaseForm.MainWindow("18");
            var grid = win.GetGrid();
            // Same flow for ShipperNameText, listing the column that box filters on.
            var selectWindow = new TicketSelect.SelectWindow(win, "select distinct nefekckpnkmmnmjmbfmimcdkggplhjmjehnhg from cpmgifbagimgcdddemhfcibjgdfoafjcjfhfpl order by nefekckpnkmmnmjmbfmimcdkggplhjmjehnhg", "nefekckpnkmmnmjmbfmimcdkggplhjmjehnhg");
            grid.Children.Add(selectWindow);

            win.Width = 500;
            win.Height = 510;
            win.ShowDialog();
            if (!selectWindow.Result.Equals(""))
            {
                this.ShipperNameText.Text = selectWindow.Result;
                if (selectWindow.Result.Equals("0.00"))
                {
                    this.ShipperNameText.Text = "托运人名称,多个逗号隔开";
                }
            }
        }

        #endregion

        #region 海关完税查询
        /// <summary>
        /// 海关完税凭证查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHGZHXQueryQuery_Click(object sender, RoutedEventArgs e)
        {
            // Same date check on StartDate3 and EndDate3.
            if (!this.StartDate3.SelectedDate.HasValue || !this.EndDate3.SelectedDate.HasValue || this.StartDate3.SelectedDate.Value > this.EndDate3.SelectedDate.Value)
            {
                MessageBox.Show("开始时间不能大于结束时间", "提示信息", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;

            }

            if (long.Parse(StartInvoiceCode3.Text) > long.Parse(EndInvoiceCode3.Text))
            {
                MessageBox.Show("发票号码开始不能大于结束号码", "提示信息", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            string DateTimetxt = this.StartDate3.SelectedDate.Value.ToString("yyyy-MM-dd");
            string DateTimetxt2 = this.EndDate3.SelectedDate.Value.ToString("yyyy-MM-dd");
            //拼接sql
            string sql = string.Format(@" Select * from kancijepkdpengoifgffpnlafnnaicmdllg where klplnmlpmioonpkompmqmimghgkbpmjalnnki between '{0}' AND '{1}' ", DateTimetxt, DateTimetxt2);

            // Range, red-letter and void conditions with the same columns as tabs 1 and 2, on this
            // tab's table.
            if (!string.IsNullOrEmpty(StartInvoiceCode3.Text) && !string.IsNullOrEmpty(EndInvoiceCode3.Text))
            {
                sql += string.Format(@" and nnifnhgemhalohfojoikamlcncjffolkjenb >={0} and nnifnhgemhalohfojoikamlcncjffolkjenb<={1} ", this.StartInvoiceCode3.Text, this.EndInvoiceCode3.Text);
            }

            if (!this.PosNegInvoiceComboBox3.Text.ToString().Equals("全部"))
            {
                if (this.PosNegInvoiceComboBox3.Text.ToString().Equals("非红"))
                {
                    sql += string.Format(@" and mhfkggjccclimjeheddlcblkkcmdknhdoailmieijf=0 ", "");
                }
                else if (this.PosNegInvoiceComboBox3.Text.ToString().Equals("红冲"))
                {
                    sql += string.Format(@" and mhfkggjccclimjeheddlcblkkcmdknhdoailmieijf=1 ", "");
                }
            }

            if (!this.CancelInvoiceComboBox3.Text.ToString().Equals("全部"))
            {
                if (this.CancelInvoiceComboBox3.Text.ToString().Equals("非作废"))
                {
                    sql += string.Format(@" and babcmadfaefaefjcihlpdljocafghkhdfemijb<>2 ", "");
                }
                else if (this.CancelInvoiceComboBox3.Text.ToString().Equals("作废"))
                {
                    sql += string.Format(@" and babcmadfaefaefjcihlpdljocafghkhdfemijb=2 ", "");
                }
            }
            // Five more comma-split LIKE filters in the tab 1 pattern, each skipped only while its
            // box shows its own watermark.
            if (!this.PurchaseText.Text.ToString().Equals("进口企业名称,多个逗号隔开"))
            {
                var expenseArry = this.PurchaseText.Text.Split(',');

                sql += " and ( ";
                for (int i = 0; i < expenseArry.Length; i++)
                {
                    sql += string.Format("befddjjhlmmdgoabgjlhjanffddefcgbjcnjo like '%{0}%' or ", InvoiceDBHelper.EscapeSql(expenseArry[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }
            // This box is skipped only when its text equals 商品名称,多个逗号隔开, the same watermark string
            // that GoodsNameText uses on tab 1.
            if (!this.VehicleTypeText.Text.ToString().Equals("商品名称,多个逗号隔开"))
            {
                var expenseArry = this.VehicleTypeText.Text.Split(',');

                sql += " and ( ";
                for (int i = 0; i < expenseArry.Length; i++)
                {
                    sql += string.Format("ohgnjaehhogljmdhdkfgakmccjnhplmlnnghe like '%{0}%' or ", InvoiceDBHelper.EscapeSql(expenseArry[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }
            if (!this.BrandTypeText.Text.ToString().Equals("品牌型号,多个逗号隔开"))
            {
                var expenseArry = this.BrandTypeText.Text.Split(',');

                sql += " and ( ";
                for (int i = 0; i < expenseArry.Length; i++)
                {
                    sql += string.Format("gioammdfjblodkbjgohlielmjpcnchiogmed like '%{0}%' or ", InvoiceDBHelper.EscapeSql(expenseArry[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }
            if (!this.CertNumText.Text.ToString().Equals("合格证编号,多个逗号隔开"))
            {
                var expenseArry = this.CertNumText.Text.Split(',');

                sql += " and ( ";
                for (int i = 0; i < expenseArry.Length; i++)
                {
                    sql += string.Format("bnadebjpnfnlcohgoleglpgacjljjmpkdiamj like '%{0}%' or ", InvoiceDBHelper.EscapeSql(expenseArry[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }
            if (!this.VehicleIdentifyNumText.Text.ToString().Equals("车辆识别号,多个逗号隔开"))
            {
                var expenseArry = this.VehicleIdentifyNumText.Text.Split(',');

                sql += " and ( ";
                for (int i = 0; i < expenseArry.Length; i++)
                {
                    sql += string.Format("pbpidhiifgndkdopljnnahempoiicligjopic like '%{0}%' or ", InvoiceDBHelper.EscapeSql(expenseArry[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }

            sql += "  Order by iklgcjnenmeppodnnovpbpjklgojmhmnokkgi";

            // The result is bound to grid3 and kept in FormItemTable3 for the tab 3 exports.
            DataTable dt = SqliteHelper.query(sql, SqlAssemblyES.GetConnectionString());
            OperatorDataTable.FormatDisplayColumns(ref dt);
            this.grid3.ItemsSource = dt.DefaultView;
            FormItemTable3 = dt;
            OperatorDataTable.SetGridColumnStyles(ref grid3);
            if (dt.Rows.Count.Equals(0))
                MessageBox.Show("查询结果为空", "提示信息", MessageBoxButton.OK, MessageBoxImage.Warning);
        }


        /// <summary>
        /// 进口企业查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHGZHXPurchase_Click(object sender, RoutedEventArgs e)
        {
            //消费组件
            BaseForm.MainWindow win = new BaseForm.MainWindow("17");
            var grid = win.GetGrid();
            // Picker for PurchaseText. It lists the distinct values of the column that box filters
            // on in this tab's table.
            var selectWindow = new TicketSelect.SelectWindow(win, "select distinct befddjjhlmmdgoabgjlhjanffddefcgbjcnjo from kancijepkdpengoifgffpnlafnnaicmdllg order by befddjjhlmmdgoabgjlhjanffddefcgbjcnjo", "befddjjhlmmdgoabgjlhjanffddefcgbjcnjo");
            grid.Children.Add(selectWindow);

            win.Width = 500;
            win.Height = 510;
            win.ShowDialog();
            if (!selectWindow.Result.Equals(""))
            {
                this.PurchaseText.Text = selectWindow.Result;
                if (selectWindow.Result.Equals("0.00"))
                {
                    this.PurchaseText.Text = "进口企业名称,多个逗号隔开";
                }
            }
        }


        #endregion

        private void TextBox_MiscInfo_PreviewKeyDown(object e, KeyEventArgs n)
        {
            // Top-row and keypad digit keys reach the box. Every other key, including Backspace,
            // Delete, Tab and the arrows, is marked handled and never reaches it, unless its Key
            // name equals the literal in the last test. Shift with a digit key still reports the
            // digit key, so characters such as ! can be typed, and TextChanged then removes them.
            if (n.Key >= Key.D0 && n.Key <= Key.D9 || n.Key >= Key.NumPad0 && n.Key <= Key.NumPad9 || n.Key.ToString() == "AllowedKeyName")
                n.Handled = false;
            else
                n.Handled = true;

        }

        private void TextBox_MiscInfo_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            int result = 0;
            // Text that parses as an int and has no minus sign is left alone. Anything else is
            // rebuilt from its ASCII digits only: 12a3 becomes 123 and -5 becomes 5. A digit
            // string too long for int also fails TryParse, but comes out unchanged.
            if (!int.TryParse(tb.Text, out result) || tb.Text.Contains("-"))
            {
                string s = "";
                foreach (char c in tb.Text)
                {
                    if (c >= '0' && c <= '9')
                    {
                        s += c;
                    }
                }
                // Assigning Text moves the caret, so it is put back at the end to let typing
                // continue after the last digit.
                tb.Text = s;
                tb.SelectionStart = tb.Text.Length;//获取焦点.
            }
        }
    }
}
