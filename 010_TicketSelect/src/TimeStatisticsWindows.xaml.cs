/*
 * Builds invoice statistics for four tabs, each with its own date range, code range, filters,
 * result grid and stored result table. A menu choice picks one of four statistics modes, and
 * classification_Click sends it to the query method of the visible tab. That method checks the
 * inputs and builds a SQLite query whose date column, grouping and ordering depend on the mode. It
 * loads the result into the tab's DataTable field, folds rows into weeks for mode 2, and binds the
 * table to the tab's grid. The export handlers later read those same fields, so an export shows
 * whatever the last query of that tab returned.
 */
using BaseForm;
using DataExportImport;
using SWJCZPZ;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using InvoiceToolsA.OperatorsDD;

namespace TicketSelect
{
    /// <summary>
    /// TimeStatisticsWindows.xaml 的交互逻辑
    /// </summary>
    public partial class TimeStatisticsWindows : UserControl
    {
        #region 句柄
        /// <summary>
        /// One result table per tab, in tab order; each is replaced by its tab's query method and
        /// read by that tab's export handlers, so it stays null until the first query on that tab.
        /// </summary>
        DataTable dtAllTableInfo1, dtAllTableInfo2, dtAllTableInfo3, dtAllTableInfo4;
        /// <summary>
        /// Set to true by classification_Click before every query.
        /// </summary>
        bool DBChecked = false;
        #endregion

        /// <summary>
        /// Sets defaults for all four tabs before any query runs, so the first statistics request
        /// already has a date range and filter choices.
        /// </summary>
        public TimeStatisticsWindows()
        {
            InitializeComponent();
            btnRefreshInvoice.Background = (Brush)OperatorDataTable.CreateRefreshBrush();
            // The "yyy" year pattern prints the full year, so on 15 March 2024 this gives
            // "2024-03-01", which the date picker parses as the first of the month.
            StartDate.Text = DateTime.Now.ToString("yyy-MM" + "-01");             //设置起始日期默认值为当月1日
            EndDate.Text = DateTime.Today.ToLongDateString();            //设置结束日期默认值为当前日期

            // The other three tabs get the same month-to-date default so that each tab can be
            // queried on its own.
            StartDate1.Text = DateTime.Now.ToString("yyy-MM" + "-01");   //设置起始日期默认值为当月1日
            EndDate1.Text = DateTime.Today.ToLongDateString();   //设置结束日期默认值为当前日期      
            StartDate2.Text = DateTime.Now.ToString("yyy-MM" + "-01");             //设置起始日期默认值为当月1日
            EndDate2.Text = DateTime.Today.ToLongDateString();                     //设置结束日期默认值为当前日期   
            StartDate3.Text = DateTime.Now.ToString("yyy-MM" + "-01");             //设置起始日期默认值为当月1日
            EndDate3.Text = DateTime.Today.ToLongDateString();                     //设置结束日期默认值为当前日期   

            // Index 1 is the preselected filter value; index 0 and the "--" text are what the
            // query methods treat as no filter for these boxes.
            PosNegInvoiceComboBox.SelectedIndex = 1;//正负票
            CancelInvoiceComboBox.SelectedIndex = 1;//作废票
            PosNegInvoiceComboBox1.SelectedIndex = 1;
            CancelInvoiceComboBox1.SelectedIndex = 1;
            PosNegInvoiceComboBox2.SelectedIndex = 1;
            CancelInvoiceComboBox2.SelectedIndex = 1;
            PosNegInvoiceComboBox3.SelectedIndex = 1;
            CancelInvoiceComboBox3.SelectedIndex = 1;

            // Styles the empty grids now; each query method styles its grid again after it swaps
            // the ItemsSource.
            OperatorDataTable.SetGridColumnStyles(ref grid);//绑定数据到界面
            OperatorDataTable.SetGridColumnStyles(ref grid1);
            OperatorDataTable.SetGridColumnStyles(ref grid2);
            OperatorDataTable.SetGridColumnStyles(ref grid3);
        }

        /// <summary>
        /// Decides which tabs are shown from a tag string of digit characters, using one rule for a
        /// one-character tag, one for a two-character tag, and another for everything else.
        /// </summary>
        void Filter(object sender, RoutedEventArgs e)
        {
            // The tag length picks the branch below: one character names a single tab index, two
            // characters name a combination, and any other length shows every tab.
            string tabItemTag = SourceChineseSimplified.getTabItems();    //获取需要显示的Tab页

            TabItem[] listTabItem = { TabItem0, TabItem1, TabItem2, TabItem3 };
            int listTabItemLength = tabItemTag.Length;

            // With a single digit, only that tab stays visible and it is selected; for example "2"
            // hides tabs 0, 1 and 3 and selects tab 2.
            if (listTabItemLength.Equals(1))
            {
                foreach (var tabItem in listTabItem)
                {
                    tabItem.Visibility = Visibility.Collapsed;
                }
                // The tag is parsed again here, so the same digit both shows the tab and becomes
                // the TabControl selection.
                listTabItem[int.Parse(tabItemTag)].Visibility = Visibility.Visible;
                TabControl1.SelectedIndex = int.Parse(tabItemTag);
                return;
            }
            else if (tabItemTag.Length.Equals(2))
            {
                // For two-character tags every tab is first made visible, and the checks below
                // then hide one tab per matching digit pair.
                foreach (var tabItem in listTabItem)
                {
                    tabItem.Visibility = Visibility.Visible;
                }
                // "35" (in either order) hides tab 3.
                if (tabItemTag.Contains("3") && tabItemTag.Contains("5"))
                {
                    listTabItem[3].Visibility = Visibility.Collapsed;
                }
                // "32" (in either order) hides tab 2.
                if (tabItemTag.Contains("3") && tabItemTag.Contains("2"))
                {
                    listTabItem[2].Visibility = Visibility.Collapsed;
                }
                // "52" (in either order) hides tab 1; a tag such as "01" matches none of these
                // pairs, so all four tabs stay visible.
                if (tabItemTag.Contains("5") && tabItemTag.Contains("2"))
                {
                    listTabItem[1].Visibility = Visibility.Collapsed;
                    return;
                }
            }
            else
            {
                // Empty tags or tags of three or more characters leave all four tabs visible.
                foreach (var tabItem in listTabItem)
                {
                    tabItem.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 根据查询条件生成查询SQL语句
        /// </summary>
        /// <param name="tabItem">Tab页选中项的Index</param>
        void SelectSQL(int tabItem)
        {
            // A missing date counts as an invalid range too, so the message appears whenever
            // either picker is empty, not only when start is after end.
            if (!StartDate.SelectedDate.HasValue || !EndDate.SelectedDate.HasValue || StartDate.SelectedDate > EndDate.SelectedDate)
            {
                System.Windows.MessageBox.Show("开始时间不能大于结束时间", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // The codes are compared as numbers, but the SQL below compares them as text; this
            // works because the LostFocus handler pads both boxes to eight digits, and "00000123"
            // < "00000456" holds in both orders.
            if (long.Parse(StartInvoiceCode.Text) > long.Parse(EndInvoiceCode.Text))
            {
                System.Windows.MessageBox.Show("开始代码不能大于结束代码", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // The date column depends on the mode: 0 filters Remark01 as a timestamp, 1
            // MainColumn8, 2 MainColumn10 and 3 MainColumn9, each compared as text against
            // yyyy-MM-dd strings.
            string sql = "";

            if (tabItem.Equals(0))
            {
                // Remark01 holds times, so the bounds are padded to 00:00:00 and 23:59:59; a range
                // of 2024-03-01 to 2024-03-05 then includes everything up to the last second of
                // the 5th.
                sql = string.Format("select * from invoice where Remark01 >= '{0} 00:00:00' and Remark01 <= '{1} 23:59:59'", StartDate.SelectedDate.Value.ToString("yyy-MM-dd"), EndDate.SelectedDate.Value.ToString("yyy-MM-dd"));
            }
            if (tabItem.Equals(1))
            {
                // For date-only columns the plain yyyy-MM-dd strings are enough, because text
                // comparison of that format matches calendar order.
                sql = string.Format("select * from invoice where MainColumn8 >= '{0}' and MainColumn8 <= '{1}'", StartDate.SelectedDate.Value.ToString("yyy-MM-dd"), EndDate.SelectedDate.Value.ToString("yyy-MM-dd"));
            }
            if (tabItem.Equals(2))
            {
                sql = string.Format("select * from invoice where MainColumn10 >= '{0}' and MainColumn10 <= '{1}'", StartDate.SelectedDate.Value.ToString("yyy-MM-dd"), EndDate.SelectedDate.Value.ToString("yyy-MM-dd"));
            }
            if (tabItem.Equals(3))
            {
                sql = string.Format("select * from invoice where MainColumn9 >= '{0}' and MainColumn9 <= '{1}'", StartDate.SelectedDate.Value.ToString("yyy-MM-dd"), EndDate.SelectedDate.Value.ToString("yyy-MM-dd"));
            }

            // "全票" means no type filter; any other text adds a subquery that joins invoice_base on
            // MainColumn0 and MainColumn1 and checks the type code in MainColumn4.
            if (InvoiceTypeComboBox.Text != "全票")
            {
                if (InvoiceTypeComboBox.Text.Trim().Equals("专票"))
                {
                    // Each type text maps to its own code: "专票" to '01', "普票" to '02', "区块链" to
                    // '25' and "统一" to '12'; unknown text adds nothing.
                    sql += " and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn4='01')";
                }
                else if (InvoiceTypeComboBox.Text.Trim().Equals("普票"))
                {
                    sql += " and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn4='02')";
                }
                else if (InvoiceTypeComboBox.Text.Trim().Equals("区块链"))
                {
                    sql += " and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn4='25')";
                }
                else if (InvoiceTypeComboBox.Text.Trim().Equals("统一"))
                {
                    sql += " and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn4='12')";
                }
            }

            // The code range applies only when both boxes hold text; after LostFocus they usually
            // hold padded values such as "00000000" and "99999999", which together cover every
            // eight-digit code.
            if (!(string.IsNullOrEmpty(StartInvoiceCode.Text)) && !(string.IsNullOrEmpty(EndInvoiceCode.Text)))
            {
                sql += string.Format(" and MainColumn1 >= '{0}' and MainColumn1 <= '{1}'", StartInvoiceCode.Text, EndInvoiceCode.Text);
            }
            // "--" skips the sign filter; otherwise the sign of MainColumn18 in invoice_base
            // decides, with zero counted among the positive invoices.
            if (!(PosNegInvoiceComboBox.Text.ToString().Equals("--")))
            {
                if (PosNegInvoiceComboBox.Text.ToString().Equals("正数票"))
                {
                    sql += string.Format(" and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn18>=0)");
                }
                else if (PosNegInvoiceComboBox.Text.ToString().Equals("负数票"))
                {
                    sql += string.Format(" and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn18<0)");
                }
            }
            // "--" skips the cancellation filter; "未作废" keeps rows with no matching base row
            // flagged MainColumn20 = 1, and "已作废" keeps only flagged rows.
            if (!(CancelInvoiceComboBox.Text.ToString().Equals("--")))
            {
                if (CancelInvoiceComboBox.Text.ToString().Equals("未作废"))
                {
                    sql += string.Format(" and rowid not in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn20 = 1)");
                }
                else if (CancelInvoiceComboBox.Text.ToString().Equals("已作废"))
                {
                    sql += string.Format(" and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn20 = 1)");
                }
            }

            // The group by keeps one row per invoice key, and the order by puts the newest date
            // first, then the highest number within that date.
            if (tabItem.Equals(0))
                sql += " group by InvoiceCode,InvoiceNo order by Remark01 DESC, InvoiceNo DESC";
            if (tabItem.Equals(1))
                sql += " group by MainColumn0,MainColumn1 order by MainColumn8 DESC, MainColumn1 DESC";
            if (tabItem.Equals(2))
                sql += " group by MainColumn0,MainColumn1 order by MainColumn10 DESC, MainColumn1 DESC";
            // Mode 3 orders by MainColumn1 only.
            if (tabItem.Equals(3))
                sql += " group by MainColumn0,MainColumn1 order by MainColumn1 DESC";

            string sql2 = "";

            if (tabItem.Equals(0))
            {
                sql2 = string.Format("select * from invoice where Remark01 >= '{0} 00:00:00' and Remark01 <= '{1} 23:59:59'", StartDate.SelectedDate.Value.ToString("yyy-MM-dd"), EndDate.SelectedDate.Value.ToString("yyy-MM-dd"));
            }
            if (tabItem.Equals(1))
            {
                sql2 = string.Format("select * from invoice where MainColumn8 >= '{0}' and MainColumn8 <= '{1}'", StartDate.SelectedDate.Value.ToString("yyy-MM-dd"), EndDate.SelectedDate.Value.ToString("yyy-MM-dd"));
            }
            if (tabItem.Equals(2))
            {
                sql2 = string.Format("select * from invoice where MainColumn10 >= '{0}' and MainColumn10 <= '{1}'", StartDate.SelectedDate.Value.ToString("yyy-MM-dd"), EndDate.SelectedDate.Value.ToString("yyy-MM-dd"));
            }
            if (tabItem.Equals(3))
            {
                sql2 = string.Format("select * from invoice where MainColumn9 >= '{0}' and MainColumn9 <= '{1}'", StartDate.SelectedDate.Value.ToString("yyy-MM-dd"), EndDate.SelectedDate.Value.ToString("yyy-MM-dd"));
            }

            if (!(string.IsNullOrEmpty(StartInvoiceCode.Text)) && !(string.IsNullOrEmpty(EndInvoiceCode.Text)))
            {
                sql2 += string.Format(" and MainColumn1 >= '{0}' and MainColumn1 <= '{1}'", StartInvoiceCode.Text, EndInvoiceCode.Text);
            }
            if (!(PosNegInvoiceComboBox.Text.ToString().Equals("--")))
            {
                if (PosNegInvoiceComboBox.Text.ToString().Equals("正数票"))
                {
                    sql2 += string.Format(" and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn18>=0)");
                }
                else if (PosNegInvoiceComboBox.Text.ToString().Equals("负数票"))
                {
                    sql2 += string.Format(" and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn18<0)");
                }
            }
            if (!(CancelInvoiceComboBox.Text.ToString().Equals("--")))
            {
                if (CancelInvoiceComboBox.Text.ToString().Equals("未作废"))
                {
                    sql2 += string.Format(" and rowid not in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn20 = 1)");
                }
                else if (CancelInvoiceComboBox.Text.ToString().Equals("已作废"))
                {
                    sql2 += string.Format(" and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn20 = 1)");
                }
            }

            if (tabItem.Equals(0))
                sql2 += " group by InvoiceCode,InvoiceNo order by Remark01 DESC, InvoiceNo DESC";
            if (tabItem.Equals(1))
                sql2 += " group by MainColumn0,MainColumn1 order by MainColumn8 DESC, MainColumn1 DESC";
            if (tabItem.Equals(2))
                sql2 += " group by MainColumn0,MainColumn1 order by MainColumn10 DESC, MainColumn1 DESC";
            if (tabItem.Equals(3))
                sql2 += " group by MainColumn0,MainColumn1 order by MainColumn1 DESC";

            string sql3 = "";

            if (tabItem.Equals(0))
            {
                sql3 = string.Format("select * from invoice where Remark01 >= '{0} 00:00:00' and Remark01 <= '{1} 23:59:59'", StartDate.SelectedDate.Value.ToString("yyy-MM-dd"), EndDate.SelectedDate.Value.ToString("yyy-MM-dd"));
            }
            if (tabItem.Equals(1))
            {
                sql3 = string.Format("select * from invoice where MainColumn8 >= '{0}' and MainColumn8 <= '{1}'", StartDate.SelectedDate.Value.ToString("yyy-MM-dd"), EndDate.SelectedDate.Value.ToString("yyy-MM-dd"));
            }
            if (tabItem.Equals(2))
            {
                sql3 = string.Format("select * from invoice where MainColumn10 >= '{0}' and MainColumn10 <= '{1}'", StartDate.SelectedDate.Value.ToString("yyy-MM-dd"), EndDate.SelectedDate.Value.ToString("yyy-MM-dd"));
            }
            if (tabItem.Equals(3))
            {
                sql3 = string.Format("select * from invoice where MainColumn9 >= '{0}' and MainColumn9 <= '{1}'", StartDate.SelectedDate.Value.ToString("yyy-MM-dd"), EndDate.SelectedDate.Value.ToString("yyy-MM-dd"));
            }

            if (!(string.IsNullOrEmpty(StartInvoiceCode.Text)) && !(string.IsNullOrEmpty(EndInvoiceCode.Text)))
            {
                sql3 += string.Format(" and MainColumn1 >= '{0}' and MainColumn1 <= '{1}'", StartInvoiceCode.Text, EndInvoiceCode.Text);
            }
            if (!(PosNegInvoiceComboBox.Text.ToString().Equals("--")))
            {
                if (PosNegInvoiceComboBox.Text.ToString().Equals("正数票"))
                {
                    sql3 += string.Format(" and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn18>=0)");
                }
                else if (PosNegInvoiceComboBox.Text.ToString().Equals("负数票"))
                {
                    sql3 += string.Format(" and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn18<0)");
                }
            }
            if (!(CancelInvoiceComboBox.Text.ToString().Equals("--")))
            {
                if (CancelInvoiceComboBox.Text.ToString().Equals("未作废"))
                {
                    sql3 += string.Format(" and rowid not in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn20 = 1)");
                }
                else if (CancelInvoiceComboBox.Text.ToString().Equals("已作废"))
                {
                    sql3 += string.Format(" and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn20 = 1)");
                }
            }

            if (tabItem.Equals(0))
                sql3 += " group by InvoiceCode,InvoiceNo order by Remark01 DESC, InvoiceNo DESC";
            if (tabItem.Equals(1))
                sql3 += " group by MainColumn0,MainColumn1 order by MainColumn8 DESC, MainColumn1 DESC";
            if (tabItem.Equals(2))
                sql3 += " group by MainColumn0,MainColumn1 order by MainColumn10 DESC, MainColumn1 DESC";
            if (tabItem.Equals(3))
                sql3 += " group by MainColumn0,MainColumn1 order by MainColumn1 DESC";

            string sqlAll = "";

            // The outer select reorders the inner result by the mode's date column, so the final
            // order comes from the outer query.
            if (tabItem.Equals(0))
                sqlAll = string.Format("select * from ({0}) order by Remark01 DESC", sql, sql2, sql3);
            if (tabItem.Equals(1))
                sqlAll = string.Format("select * from ({0}) order by MainColumn8 DESC", sql, sql2, sql3);
            if (tabItem.Equals(2))
                sqlAll = string.Format("select * from ({0}) order by MainColumn10 DESC", sql, sql2, sql3);
            if (tabItem.Equals(3))
                sqlAll = string.Format("select * from ({0}) order by MainColumn1 DESC", sql, sql2, sql3);

            // The query runs on the connection returned by DataSqlite.GetMstConnection, and its
            // result replaces the table that the tab-0 export handlers read.
            dtAllTableInfo1 = SqliteHelper.query(sqlAll, DataSqlite.GetMstConnection());
            // Only mode 2 gets weekly folding, and it must run before FormatDisplayColumns because
            // it works on the columns as the query returns them.
            if (tabItem.Equals(2))
            {
                DataBaseDeal(ref dtAllTableInfo1);
            }
            OperatorDataTable.FormatDisplayColumns(ref dtAllTableInfo1);
            grid.ItemsSource = dtAllTableInfo1.DefaultView;      //界面加载数据
            OperatorDataTable.SetGridColumnStyles(ref grid);  //绑定数据到界面
            // The first four grid columns belong to the four modes; all are hidden, and then the
            // one whose index equals the mode is shown again, so mode 2 leaves only column 2
            // visible.
            grid.Columns[0].Visibility = Visibility.Hidden;
            grid.Columns[1].Visibility = Visibility.Hidden;
            grid.Columns[2].Visibility = Visibility.Hidden;
            grid.Columns[3].Visibility = Visibility.Hidden;
            grid.Columns[tabItem].Visibility = Visibility.Visible;
            // An empty result still replaces the grid contents, so the user sees an empty grid
            // along with the message.
            if (dtAllTableInfo1.Rows.Count.Equals(0))
            {
                System.Windows.MessageBox.Show("当前条件没找到数据,请重新设置过滤条件", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// 根据查询条件生成查询SQL语句
        /// </summary>
        /// <param name="tabItem">Tab页选中项的Index</param>
        void SelectSQL1(int tabItem)
        {
            if (!StartDate1.SelectedDate.HasValue || !EndDate1.SelectedDate.HasValue || StartDate1.SelectedDate > EndDate1.SelectedDate)
            {
                System.Windows.MessageBox.Show("开始时间不能大于结束时间", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            if (long.Parse(StartInvoiceCode1.Text) > long.Parse(EndInvoiceCode1.Text))
            {
                System.Windows.MessageBox.Show("开始代码不能大于结束代码", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            string sql = "";

            if (tabItem.Equals(0))
            {
                sql = string.Format("select * from invoice where Remark01 >= '{0} 00:00:00' and Remark01 <= '{1} 23:59:59'", StartDate1.SelectedDate.Value.ToString("yyy-MM-dd"), EndDate1.SelectedDate.Value.ToString("yyy-MM-dd"));
            }
            if (tabItem.Equals(1))
            {
                sql = string.Format("select * from invoice where MainColumn8 >= '{0}' and MainColumn8 <= '{1}'", StartDate1.SelectedDate.Value.ToString("yyy-MM-dd"), EndDate1.SelectedDate.Value.ToString("yyy-MM-dd"));
            }
            if (tabItem.Equals(2))
            {
                sql = string.Format("select * from invoice where MainColumn10 >= '{0}' and MainColumn10 <= '{1}'", StartDate1.SelectedDate.Value.ToString("yyy-MM-dd"), EndDate1.SelectedDate.Value.ToString("yyy-MM-dd"));
            }
            if (tabItem.Equals(3))
            {
                sql = string.Format("select * from invoice where MainColumn9 >= '{0}' and MainColumn9 <= '{1}'", StartDate1.SelectedDate.Value.ToString("yyy-MM-dd"), EndDate1.SelectedDate.Value.ToString("yyy-MM-dd"));
            }

            // The invoice type comes from the same InvoiceTypeComboBox that tab 0 reads, so
            // changing it on one tab affects both queries.
            if (InvoiceTypeComboBox.Text != "全票")
            {
                if (InvoiceTypeComboBox.Text.Trim().Equals("专票"))
                {
                    sql += " and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn4='01')";
                }
                else if (InvoiceTypeComboBox.Text.Trim().Equals("普票"))
                {
                    sql += " and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn4='02')";
                }
                else if (InvoiceTypeComboBox.Text.Trim().Equals("区块链"))
                {
                    sql += " and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn4='25')";
                }
                else if (InvoiceTypeComboBox.Text.Trim().Equals("统一"))
                {
                    sql += " and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn4='12')";
                }
            }

            if (!(string.IsNullOrEmpty(StartInvoiceCode1.Text)) && !(string.IsNullOrEmpty(EndInvoiceCode1.Text)))
            {
                sql += string.Format(" and MainColumn1 >= '{0}' and MainColumn1 <= '{1}'", StartInvoiceCode1.Text, EndInvoiceCode1.Text);
            }
            if (!PosNegInvoiceComboBox1.Text.ToString().Equals("--"))
            {
                if (PosNegInvoiceComboBox1.Text.ToString().Equals("正数票"))
                {
                    sql += string.Format(" and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn18>=0)");
                }
                else if (PosNegInvoiceComboBox1.Text.ToString().Equals("负数票"))
                {
                    sql += string.Format(" and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn18<0)");
                }
            }
            if (!CancelInvoiceComboBox1.Text.ToString().Equals("--"))
            {
                if (CancelInvoiceComboBox1.Text.ToString().Equals("未作废"))
                {
                    sql += string.Format(" and rowid not in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn20 = 1)");
                }
                else if (CancelInvoiceComboBox1.Text.ToString().Equals("已作废"))
                {
                    sql += string.Format(" and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn20 = 1)");
                }
            }
            // "全部" means no customer filter; otherwise the comma-separated names become OR-ed LIKE
            // terms, each passed through InvoiceDBHelper.EscapeSql first.
            if (!CustomerNameText.Text.ToString().Equals("全部"))
            {
                String[] customerName = CustomerNameText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < customerName.Length; i++)
                {
                    sql += string.Format(" MainColumn1 like '%{0}%' or ", InvoiceDBHelper.EscapeSql(customerName[i]));
                }
                // Each term ends with " or ", which is four characters, so cutting four characters
                // removes the last connector; "A,B" becomes " and ( MainColumn1 like '%A%' or
                // MainColumn1 like '%B%' )".
                sql = sql.Substring(0, sql.Length - 4);
                sql += " )";
            }
            // Goods names use the same split, LIKE and trim pattern on MainColumn3.
            if (!GoodsNameText.Text.ToString().Equals("全部"))
            {
                String[] goodsNameText = GoodsNameText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < goodsNameText.Length; i++)
                {
                    sql += string.Format(" MainColumn3 like '%{0}%' or ", InvoiceDBHelper.EscapeSql(goodsNameText[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " )";
            }
            // Goods types use the same pattern on MainColumn4.
            if (!GoodsTypeText.Text.ToString().Equals("全部"))
            {
                String[] goodsTypeText = GoodsTypeText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < goodsTypeText.Length; i++)
                {
                    sql += string.Format(" MainColumn4 like '%{0}%' or ", InvoiceDBHelper.EscapeSql(goodsTypeText[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " )";
            }
            // The text "备注" in the remark box is treated as no filter; any other trimmed text is
            // matched as a substring of MainColumn21.
            if (!RemarkText.Text.Trim().Equals("备注"))
            {
                sql += string.Format(" and MainColumn21 like '%{0}%'", InvoiceDBHelper.EscapeSql(RemarkText.Text.Trim()));
            }

            if (tabItem.Equals(0))
                sql += " group by InvoiceCode,InvoiceNo order by Remark01 DESC, InvoiceNo DESC";
            if (tabItem.Equals(1))
                sql += " group by MainColumn0,MainColumn1 order by MainColumn8 DESC, MainColumn1 DESC";
            if (tabItem.Equals(2))
                sql += " group by MainColumn0,MainColumn1 order by MainColumn10 DESC, MainColumn1 DESC";
            if (tabItem.Equals(3))
                sql += " group by MainColumn0,MainColumn1 order by MainColumn1 DESC";
            // Unlike tab 0, this query is run directly, without an outer reordering select.
            dtAllTableInfo2 = SqliteHelper.query(sql, DataSqlite.GetMstConnection());
            if (tabItem.Equals(2))
            {
                DataBaseDeal(ref dtAllTableInfo2);
            }
            OperatorDataTable.FormatDisplayColumns(ref dtAllTableInfo2);
            grid1.ItemsSource = dtAllTableInfo2.DefaultView;      //界面加载数据
            OperatorDataTable.SetGridColumnStyles(ref grid1);  //绑定数据到界面
            grid1.Columns[0].Visibility = Visibility.Hidden;
            grid1.Columns[1].Visibility = Visibility.Hidden;
            grid1.Columns[2].Visibility = Visibility.Hidden;
            grid1.Columns[3].Visibility = Visibility.Hidden;
            grid1.Columns[tabItem].Visibility = Visibility.Visible;
            if (dtAllTableInfo2.Rows.Count.Equals(0))
            {
                System.Windows.MessageBox.Show("当前条件没找到数据,请重新设置过滤条件", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// 根据查询条件生成查询SQL语句
        /// </summary>
        /// <param name="tabItem">Tab页选中项的Index</param>
        void SelectSQL2(int tabItem)
        {
            if (!StartDate2.SelectedDate.HasValue || !EndDate2.SelectedDate.HasValue || StartDate2.SelectedDate > EndDate2.SelectedDate)
            {
                System.Windows.MessageBox.Show("开始时间不能大于结束时间", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            if (long.Parse(StartInvoiceCode2.Text) > long.Parse(EndInvoiceCode2.Text))
            {
                System.Windows.MessageBox.Show("开始代码不能大于结束代码", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            string sql = "";

            if (tabItem.Equals(0))
            {
                sql = string.Format("select * from invoice where Remark01 >= '{0} 00:00:00' and Remark01 <= '{1} 23:59:59'", StartDate2.SelectedDate.Value.ToString("yyy-MM-dd"), EndDate2.SelectedDate.Value.ToString("yyy-MM-dd"));
            }
            if (tabItem.Equals(1))
            {
                sql = string.Format("select * from invoice where MainColumn8 >= '{0}' and MainColumn8 <= '{1}'", StartDate2.SelectedDate.Value.ToString("yyy-MM-dd"), EndDate2.SelectedDate.Value.ToString("yyy-MM-dd"));
            }
            if (tabItem.Equals(2))
            {
                sql = string.Format("select * from invoice where MainColumn10 >= '{0}' and MainColumn10 <= '{1}'", StartDate2.SelectedDate.Value.ToString("yyy-MM-dd"), EndDate2.SelectedDate.Value.ToString("yyy-MM-dd"));
            }
            if (tabItem.Equals(3))
            {
                sql = string.Format("select * from invoice where MainColumn9 >= '{0}' and MainColumn9 <= '{1}'", StartDate2.SelectedDate.Value.ToString("yyy-MM-dd"), EndDate2.SelectedDate.Value.ToString("yyy-MM-dd"));
            }

            if (!(string.IsNullOrEmpty(StartInvoiceCode2.Text)) && !(string.IsNullOrEmpty(EndInvoiceCode2.Text)))
            {
                sql += string.Format(" and MainColumn1 >= '{0}' and MainColumn1 <= '{1}'", StartInvoiceCode2.Text, EndInvoiceCode2.Text);
            }
            if (!PosNegInvoiceComboBox2.Text.ToString().Equals("--"))
            {
                if (PosNegInvoiceComboBox2.Text.ToString().Equals("正数票"))
                {
                    sql += string.Format(" and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn18>=0)");
                }
                else if (PosNegInvoiceComboBox2.Text.ToString().Equals("负数票"))
                {
                    sql += string.Format(" and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn18<0)");
                }
            }
            if (!CancelInvoiceComboBox2.Text.ToString().Equals("--"))
            {
                if (CancelInvoiceComboBox2.Text.ToString().Equals("未作废"))
                {
                    sql += string.Format(" and rowid not in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn20 = 1)");
                }
                else if (CancelInvoiceComboBox2.Text.ToString().Equals("已作废"))
                {
                    sql += string.Format(" and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn20 = 1)");
                }
            }

            // Each filter below works the same way: "全部" skips it, and otherwise each
            // comma-separated value adds an escaped LIKE term, with the trailing " or " cut off
            // before the closing parenthesis.
            if (!ExpenseItemText.Text.ToString().Equals("全部"))
            {
                String[] taxName = ExpenseItemText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < taxName.Length; i++)
                {
                    sql += string.Format(" MainColumn3 like '%{0}%' or ", InvoiceDBHelper.EscapeSql(taxName[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " )";
            }
            // This filter matches MainColumn3, the same column as the expense filter above, so
            // when both are set a row must satisfy both groups.
            if (!RcvInvNameText.Text.ToString().Equals("全部"))
            {
                String[] rcvInvName = RcvInvNameText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < rcvInvName.Length; i++)
                {
                    sql += string.Format(" MainColumn3 like '%{0}%' or ", InvoiceDBHelper.EscapeSql(rcvInvName[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " )";
            }
            // Names are matched against MainColumn8, the column that mode 1 also uses as its date
            // range.
            if (!RcvNameText.Text.ToString().Equals("全部"))
            {
                String[] rcvName = RcvNameText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < rcvName.Length; i++)
                {
                    sql += string.Format(" MainColumn8 like '%{0}%' or ", InvoiceDBHelper.EscapeSql(rcvName[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " )";
            }
            // Matched against MainColumn18, the same column name that the sign filter checks in
            // invoice_base; here it is the invoice table's column.
            if (!ShipperNameText.Text.ToString().Equals("全部"))
            {
                String[] shipperName = ShipperNameText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < shipperName.Length; i++)
                {
                    sql += string.Format(" MainColumn18 like '%{0}%' or ", InvoiceDBHelper.EscapeSql(shipperName[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " )";
            }
            if (!CargoInfoText.Text.ToString().Equals("全部"))
            {
                String[] cargoInfo = CargoInfoText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < cargoInfo.Length; i++)
                {
                    sql += string.Format(" MainColumn22 like '%{0}%' or ", InvoiceDBHelper.EscapeSql(cargoInfo[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " )";
            }

            if (tabItem.Equals(0))
                sql += " group by InvoiceCode,InvoiceNo order by Remark01 DESC, InvoiceNo DESC";
            if (tabItem.Equals(1))
                sql += " group by MainColumn0,MainColumn1 order by MainColumn8 DESC, MainColumn1 DESC";
            if (tabItem.Equals(2))
                sql += " group by MainColumn0,MainColumn1 order by MainColumn10 DESC, MainColumn1 DESC";
            if (tabItem.Equals(3))
                sql += " group by MainColumn0,MainColumn1 order by MainColumn1 DESC";
            // The result replaces the table that the tab-2 export handlers read.
            dtAllTableInfo3 = SqliteHelper.query(sql, DataSqlite.GetMstConnection());
            if (tabItem.Equals(2))
            {
                DataBaseDeal(ref dtAllTableInfo3);
            }
            OperatorDataTable.FormatDisplayColumns(ref dtAllTableInfo3);
            grid2.ItemsSource = dtAllTableInfo3.DefaultView;      //界面加载数据
            OperatorDataTable.SetGridColumnStyles(ref grid2);  //绑定数据到界面
            grid2.Columns[0].Visibility = Visibility.Hidden;
            grid2.Columns[1].Visibility = Visibility.Hidden;
            grid2.Columns[2].Visibility = Visibility.Hidden;
            grid2.Columns[3].Visibility = Visibility.Hidden;
            grid2.Columns[tabItem].Visibility = Visibility.Visible;
            if (dtAllTableInfo3.Rows.Count.Equals(0))
            {
                System.Windows.MessageBox.Show("当前条件没找到数据,请重新设置过滤条件", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// 根据查询条件生成查询SQL语句
        /// </summary>
        /// <param name="tabItem">Tab页选中项的Index</param>
        void SelectSQL3(int tabItem)
        {
            if (!StartDate3.SelectedDate.HasValue || !EndDate3.SelectedDate.HasValue || StartDate3.SelectedDate > EndDate3.SelectedDate)
            {
                System.Windows.MessageBox.Show("开始时间不能大于结束时间", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            if (long.Parse(StartInvoiceCode3.Text) > long.Parse(EndInvoiceCode3.Text))
            {
                System.Windows.MessageBox.Show("开始代码不能大于结束代码", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            string sql = "";

            if (tabItem.Equals(0))
            {
                sql = string.Format("select * from invoice where Remark01 >= '{0} 00:00:00' and Remark01 <= '{1} 23:59:59'", StartDate3.SelectedDate.Value.ToString("yyy-MM-dd"), EndDate3.SelectedDate.Value.ToString("yyy-MM-dd"));
            }
            if (tabItem.Equals(1))
            {
                sql = string.Format("select * from invoice where MainColumn8 >= '{0}' and MainColumn8 <= '{1}'", StartDate3.SelectedDate.Value.ToString("yyy-MM-dd"), EndDate3.SelectedDate.Value.ToString("yyy-MM-dd"));
            }
            if (tabItem.Equals(2))
            {
                sql = string.Format("select * from invoice where MainColumn10 >= '{0}' and MainColumn10 <= '{1}'", StartDate3.SelectedDate.Value.ToString("yyy-MM-dd"), EndDate3.SelectedDate.Value.ToString("yyy-MM-dd"));
            }
            if (tabItem.Equals(3))
            {
                sql = string.Format("select * from invoice where MainColumn9 >= '{0}' and MainColumn9 <= '{1}'", StartDate3.SelectedDate.Value.ToString("yyy-MM-dd"), EndDate3.SelectedDate.Value.ToString("yyy-MM-dd"));
            }

            if (!(string.IsNullOrEmpty(StartInvoiceCode3.Text)) && !(string.IsNullOrEmpty(EndInvoiceCode3.Text)))
            {
                sql += string.Format(" and MainColumn1 >= '{0}' and MainColumn1 <= '{1}'", StartInvoiceCode3.Text, EndInvoiceCode3.Text);
            }
            if (!PosNegInvoiceComboBox3.Text.ToString().Equals("--"))
            {
                if (PosNegInvoiceComboBox3.Text.ToString().Equals("正数票"))
                {
                    sql += string.Format(" and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn18>=0)");
                }
                else if (PosNegInvoiceComboBox3.Text.ToString().Equals("负数票"))
                {
                    sql += string.Format(" and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn18<0)");
                }
            }
            if (!CancelInvoiceComboBox3.Text.ToString().Equals("--"))
            {
                if (CancelInvoiceComboBox3.Text.ToString().Equals("未作废"))
                {
                    sql += string.Format(" and rowid not in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn20 = 1)");
                }
                else if (CancelInvoiceComboBox3.Text.ToString().Equals("已作废"))
                {
                    sql += string.Format(" and rowid in (select a.rowid from invoice a left join invoice_base b where a.MainColumn0=b.MainColumn0 and a.MainColumn1=b.MainColumn1 and b.MainColumn20 = 1)");
                }
            }

            // This box uses "No" as its no-filter text, matching what PurchaseBtn_Click writes on
            // reset; "A,B" becomes " and ( MainColumn15='A' or  MainColumn15='B' )".
            if (!PurchaseText.Text.ToString().Equals("No"))
            {
                String[] purchase = PurchaseText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < purchase.Length; i++)
                {
                    sql += string.Format(" MainColumn15='{0}' or ", InvoiceDBHelper.EscapeSql(purchase[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " )";
            }
            // Vehicle type, brand, certificate number and identification number follow the same
            // exact-match pattern on MainColumn16, 17, 23 and 24.
            if (!VehicleTypeText.Text.ToString().Equals("全部"))
            {
                String[] vehicleType = VehicleTypeText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < vehicleType.Length; i++)
                {
                    sql += string.Format(" MainColumn16='{0}' or ", InvoiceDBHelper.EscapeSql(vehicleType[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " )";
            }
            if (!BrandTypeText.Text.ToString().Equals("全部"))
            {
                String[] brandType = BrandTypeText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < brandType.Length; i++)
                {
                    sql += string.Format(" MainColumn17='{0}' or ", InvoiceDBHelper.EscapeSql(brandType[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " )";
            }
            if (!CertNumText.Text.ToString().Equals("全部"))
            {
                String[] certNum = CertNumText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < certNum.Length; i++)
                {
                    sql += string.Format(" MainColumn23='{0}' or ", InvoiceDBHelper.EscapeSql(certNum[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " )";
            }
            if (!VehicleIdentifyNumText.Text.ToString().Equals("全部"))
            {
                String[] vehicleIdentifyNum = VehicleIdentifyNumText.Text.Split(',');
                sql += " and (";
                for (int i = 0; i < vehicleIdentifyNum.Length; i++)
                {
                    sql += string.Format(" MainColumn24='{0}' or ", InvoiceDBHelper.EscapeSql(vehicleIdentifyNum[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " )";
            }

            if (tabItem.Equals(0))
                sql += " group by InvoiceCode,InvoiceNo order by Remark01 DESC, InvoiceNo DESC";
            if (tabItem.Equals(1))
                sql += " group by MainColumn0,MainColumn1 order by MainColumn8 DESC, MainColumn1 DESC";
            if (tabItem.Equals(2))
                sql += " group by MainColumn0,MainColumn1 order by MainColumn10 DESC, MainColumn1 DESC";
            if (tabItem.Equals(3))
                sql += " group by MainColumn0,MainColumn1 order by MainColumn1 DESC";
            // The result replaces the table that the tab-3 export handlers read.
            dtAllTableInfo4 = SqliteHelper.query(sql, DataSqlite.GetMstConnection());
            if (tabItem.Equals(2))
            {
                DataBaseDeal(ref dtAllTableInfo4);
            }
            OperatorDataTable.FormatDisplayColumns(ref dtAllTableInfo4);
            grid3.ItemsSource = dtAllTableInfo4.DefaultView;      //界面加载数据
            OperatorDataTable.SetGridColumnStyles(ref grid3);  //绑定数据到界面
            grid3.Columns[0].Visibility = Visibility.Hidden;
            grid3.Columns[1].Visibility = Visibility.Hidden;
            grid3.Columns[2].Visibility = Visibility.Hidden;
            grid3.Columns[3].Visibility = Visibility.Hidden;
            grid3.Columns[tabItem].Visibility = Visibility.Visible;
            if (dtAllTableInfo4.Rows.Count.Equals(0))
            {
                System.Windows.MessageBox.Show("当前条件没找到数据,请重新设置过滤条件", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// 客户名称更多按钮事件
        /// </summary>
        private void CustomerNameMore_Click(object sender, RoutedEventArgs e)
        {
            // Each "more" handler opens a modal picker over the distinct values of one column and
            // writes the user's choice into the matching filter box once the dialog closes.
            BaseForm.MainWindow way = new BaseForm.MainWindow("客户名称");
            var grid = way.GetGrid();
            SelectWindow select = new SelectWindow(way, "select distinct MainColumn1 from invoice order by MainColumn1", "MainColumn1");
            grid.Children.Add((UIElement)select);
            way.Width = 500;
            way.Height = 510;
            way.ShowDialog();
            // An empty Result leaves the box unchanged; any other Result is copied in, and "0.00"
            // is then overwritten with the no-filter text, so the order of these two checks
            // matters.
            if (!select.Result.Equals(""))
            {
                CustomerNameText.Text = select.Result;
            }
            if (select.Result.Equals("0.00"))
            {
                CustomerNameText.Text = "全部";
            }
        }

        /// <summary>
        /// 服务名称更多按钮事件
        /// </summary>
        private void GoodsNameMore_Click(object sender, RoutedEventArgs e)
        {
            BaseForm.MainWindow way = new BaseForm.MainWindow("服务名称");
            var grid = way.GetGrid();
            // Lists distinct MainColumn3 values, the column that the goods-name filter in
            // SelectSQL1 matches.
            SelectWindow select = new SelectWindow(way, "select distinct MainColumn3 from invoice order by MainColumn3", "MainColumn3");
            grid.Children.Add((UIElement)select);
            way.Width = 500;
            way.Height = 510;
            way.ShowDialog();
            if (!select.Result.Equals(""))
            {
                GoodsNameText.Text = select.Result;
            }
            if (select.Result.Equals("0.00"))
            {
                GoodsNameText.Text = "全部";
            }
        }

        /// <summary>
        /// 申报日期更多按钮事件
        /// </summary>
        private void RcvInvNameMore_Click(object sender, RoutedEventArgs e)
        {
            BaseForm.MainWindow way = new BaseForm.MainWindow("申报日期");
            var grid = way.GetGrid();
            // Lists the same MainColumn3 values as GoodsNameMore_Click, and the result fills the
            // box that SelectSQL2 matches against MainColumn3.
            SelectWindow select = new SelectWindow(way, "select distinct MainColumn3 from invoice order by MainColumn3", "MainColumn3");
            grid.Children.Add((UIElement)select);
            way.Width = 500;
            way.Height = 510;
            way.ShowDialog();
            if (!select.Result.Equals(""))
            {
                RcvInvNameText.Text = select.Result;
            }
            if (select.Result.Equals("0.00"))
            {
                RcvInvNameText.Text = "全部";
            }
        }

        /// <summary>
        /// 接收方名称更多按钮事件
        /// </summary>
        private void RcvNameMore_Click(object sender, RoutedEventArgs e)
        {
            BaseForm.MainWindow way = new BaseForm.MainWindow("接收方名称");
            var grid = way.GetGrid();
            // Lists MainColumn8 values for the receiver filter in SelectSQL2.
            SelectWindow select = new SelectWindow(way, "select distinct MainColumn8 from invoice order by MainColumn8", "MainColumn8");
            grid.Children.Add((UIElement)select);
            way.Width = 500;
            way.Height = 510;
            way.ShowDialog();
            if (!select.Result.Equals(""))
            {
                RcvNameText.Text = select.Result;
            }
            if (select.Result.Equals("0.00"))
            {
                RcvNameText.Text = "全部";
            }
        }

        /// <summary>
        /// 发送方名称更多按钮事件
        /// </summary>
        private void ShipperNameMore_Click(object sender, RoutedEventArgs e)
        {
            BaseForm.MainWindow way = new BaseForm.MainWindow("发送方名称");
            var grid = way.GetGrid();
            // Lists MainColumn18 values for the shipper filter in SelectSQL2.
            SelectWindow select = new SelectWindow(way, "select distinct MainColumn18 from invoice order by MainColumn18", "MainColumn18");
            grid.Children.Add((UIElement)select);
            way.Width = 500;
            way.Height = 510;
            way.ShowDialog();
            if (!select.Result.Equals(""))
            {
                ShipperNameText.Text = select.Result;
            }
            if (select.Result.Equals("0.00"))
            {
                ShipperNameText.Text = "全部";
            }
        }

        /// <summary>
        /// 采购更多按钮事件
        /// </summary>
        private void PurchaseBtn_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as the other pickers, but a reset writes "No", the no-filter text that
            // SelectSQL3 checks for this box.
            BaseForm.MainWindow way = new BaseForm.MainWindow("采购");
            var grid = way.GetGrid();
            SelectWindow select = new SelectWindow(way, "select distinct MainColumn15 from invoice order by MainColumn15", "MainColumn15");
            grid.Children.Add((UIElement)select);
            way.Width = 500;
            way.Height = 510;
            way.ShowDialog();
            if (!select.Result.Equals(""))
            {
                PurchaseText.Text = select.Result;
            }
            if (select.Result.Equals("0.00"))
            {
                PurchaseText.Text = "No";
            }
        }

        /// <summary>
        /// 按周汇总数据
        /// </summary>
        private void DataBaseDeal(ref DataTable dataBase)
        {
            // The new column is inserted at the position of "勾选客户", so the label takes that
            // column's place in the grid once the source column is removed.
            dataBase.Columns.Add("客户", typeof(string)).SetOrdinal(dataBase.Columns.IndexOf("勾选客户"));
            foreach (DataRow dr in dataBase.Rows)
            {
                // "勾选客户" must parse as a date and "result" as an integer, or the parse calls
                // throw.
                DateTime dateTime = DateTime.Parse(dr["勾选客户"].ToString());
                // With r taken from "result", the range ends (7 - r) % 7 days after the date and
                // starts six days before that end; for 2024-03-13 and r = 3 this gives 2024-03-11
                // to 2024-03-17, while r = 0 or 7 makes the date itself the end.
                DateTime m = dateTime.AddDays((7 - int.Parse(dr["result"].ToString())) % 7 - 6);
                DateTime n = dateTime.AddDays((7 - int.Parse(dr["result"].ToString())) % 7);
                // The label joins the two dates with "-", such as "2024-03-11-2024-03-17", and
                // rows are later merged when their labels are equal.
                dr["客户"] = m.ToString("yyy-MM-dd") + "-" + n.ToString("yyy-MM-dd");
            }
            dataBase.Columns.Remove("勾选客户");
            dataBase.Columns.Remove("result");
            // Only neighbouring rows merge, so rows of one week must already be adjacent in the
            // query order. Walking backwards lets RemoveAt(i) run without shifting rows not yet
            // visited, and sums flow into the earlier row: amounts 10, 20, 30 in one week become
            // 50 at i = 2 and then 60 in the first row.
            for (int i = dataBase.Rows.Count - 1; i >= 1; i--)
            {
                if (dataBase.Rows[i]["客户"].Equals(dataBase.Rows[i - 1]["客户"]))
                {
                    // The four summed columns must hold numeric text, because each value is parsed
                    // as a double, and the sum is stored back into the row.
                    dataBase.Rows[i - 1]["金额"] = double.Parse(dataBase.Rows[i - 1]["金额"].ToString()) + double.Parse(dataBase.Rows[i]["金额"].ToString());
                    dataBase.Rows[i - 1]["成本"] = double.Parse(dataBase.Rows[i - 1]["成本"].ToString()) + double.Parse(dataBase.Rows[i]["成本"].ToString());
                    dataBase.Rows[i - 1]["支出现值"] = double.Parse(dataBase.Rows[i - 1]["支出现值"].ToString()) + double.Parse(dataBase.Rows[i]["支出现值"].ToString());
                    dataBase.Rows[i - 1]["设备"] = double.Parse(dataBase.Rows[i - 1]["设备"].ToString()) + double.Parse(dataBase.Rows[i]["设备"].ToString());
                    dataBase.Rows.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Exports the selected rows of grid together with the last tab-0 result; before any tab-0
        /// query that table is still null.
        /// </summary>
        private void btnExportInvoiceList_Click(object sender, RoutedEventArgs e)
        {
            OperatorDataTable.ExportSelectedToExcel(dtAllTableInfo1, grid);     //导出选择的数据到Excel文件
        }

        /// <summary>
        /// Exports the whole last tab-0 result, whatever is currently shown in the grid.
        /// </summary>
        private void btnExportAllInvoiceList_Click(object sender, RoutedEventArgs e)
        {
            OperatorDataTable.ExportAllToExcel(dtAllTableInfo1);     //导出全部的数据到Excel文件
        }

        /// <summary>
        /// Tabs 1 to 3 pair their table and grid the same way: dtAllTableInfo2 with grid1,
        /// dtAllTableInfo3 with grid2, and dtAllTableInfo4 with grid3.
        /// </summary>
        private void btnExportInvoiceList1_Click(object sender, RoutedEventArgs e)
        {
            OperatorDataTable.ExportSelectedToExcel(dtAllTableInfo2, grid1);     //导出选择的数据到Excel文件
        }

        private void btnExportAllInvoiceList1_Click(object sender, RoutedEventArgs e)
        {
            OperatorDataTable.ExportAllToExcel(dtAllTableInfo2);     //导出全部的数据到Excel文件
        }

        private void btnExportInvoiceList2_Click(object sender, RoutedEventArgs e)
        {
            OperatorDataTable.ExportSelectedToExcel(dtAllTableInfo3, grid2);     //导出选择的数据到Excel文件
        }

        private void btnExportAllInvoiceList2_Click(object sender, RoutedEventArgs e)
        {
            OperatorDataTable.ExportAllToExcel(dtAllTableInfo3);     //导出全部的数据到Excel文件
        }

        private void btnExportInvoiceList3_Click(object sender, RoutedEventArgs e)
        {
            OperatorDataTable.ExportSelectedToExcel(dtAllTableInfo4, grid3);     //导出选择的数据到Excel文件
        }

        private void btnExportAllInvoiceList3_Click(object sender, RoutedEventArgs e)
        {
            OperatorDataTable.ExportAllToExcel(dtAllTableInfo4);     //导出全部的数据到Excel文件
        }

        /// <summary>
        /// Opens the export menu directly below the export1 button instead of at the mouse
        /// position.
        /// </summary>
        private void export1_Click(object sender, RoutedEventArgs e)
        {
            ExportExcelMenu.PlacementTarget = export1;
            ExportExcelMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            ExportExcelMenu.IsOpen = true;
        }

        /// <summary>
        /// 开始代码和截止代码输入框变化时前面自动加0
        /// </summary>
        private void StartInvoiceCode_LostFocus(object sender, RoutedEventArgs e)
        {
            // Shared by the start and end code boxes; the box is told apart by its Name, and only
            // names starting with "Start" get the low default.
            TextBox txtBox = sender as TextBox;
            if (txtBox.Name.StartsWith("Start") && txtBox.Text.Equals(""))
            {
                // An empty start box becomes the lowest eight-digit code, so the code range starts
                // at zero.
                txtBox.Text = "00000000";
            }
            else
            {
                // An empty end box gets its start value, the highest number.
                txtBox.Text = txtBox.Text.Equals("") ? "99999999" : txtBox.Text.PadLeft(8, '0');
            }
        }

        /// <summary>
        /// 当鼠标聚焦到代码时全选
        /// </summary>
        private void StartInvoiceCode_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting all text on focus lets the next typed digits replace a padded value such
            // as "00000000" instead of adding to it.
            if (sender is TextBox)
            {
                (sender as TextBox).SelectAll();
            }
        }

        /// <summary>
        /// 显示行号
        /// </summary>
        private void grid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are numbered from 1, and their format depends on the number of digits.
            string s;
            int sequenceLine = e.Row.GetIndex() + 1;
            s = sequenceLine.ToString();
            // Row 5 gets "第5行  ", rows 10 to 999 get the number with one space on each side, such
            // as " 42 ", and from row 1000 on the header is the bare number.
            switch (s.Length)
            {
                case 1:
                    e.Row.Header = "第" + s + "行  ";
                    break;

                case 2:
                case 3:
                    e.Row.Header = " " + s + " ";
                    break;

                default:
                    e.Row.Header = s;
                    break;
            }
        }

        /// <summary>
        /// 根据当前Tab页和所选统计方式查询数据
        /// </summary>
        private void classification_Click(object sender, RoutedEventArgs e)
        {
            // Turns a menu choice into a mode index and runs the query of the tab that is
            // currently selected.
            DBChecked = true;
            // Any sender that is not a MenuItem headed "统计方式1", "统计方式2" or "统计方式3" runs mode 0,
            // which includes calls from the refresh handlers below.
            int groupIndex = 0;
            if (sender is MenuItem && (sender as MenuItem).Header.Equals("统计方式1"))
            {
                groupIndex = 1;
            }
            else if (sender is MenuItem && (sender as MenuItem).Header.Equals("统计方式2"))
            {
                groupIndex = 2;
            }
            else if (sender is MenuItem && (sender as MenuItem).Header.Equals("统计方式3"))
            {
                groupIndex = 3;
            }

            // A selected index outside 0 to 3 matches no case, so nothing is queried.
            switch (TabControl1.SelectedIndex)
            {
                case 0:
                    SelectSQL(groupIndex);
                    break;
                case 1:
                    SelectSQL1(groupIndex);
                    break;
                case 2:
                    SelectSQL2(groupIndex);
                    break;
                case 3:
                    SelectSQL3(groupIndex);
                    break;
            }
        }

        /// <summary>
        /// 导出勾选发票数据到Excel文件
        /// </summary>
        private void btnExportTimeInvoiceList_Click(object sender, RoutedEventArgs e)
        {
            // Routes "export selected" to the handler of the current tab, so the export uses that
            // tab's own table and grid.
            switch (TabControl1.SelectedIndex)
            {
                case 0:
                    btnExportInvoiceList_Click(sender, e);
                    break;
                case 1:
                    btnExportInvoiceList1_Click(sender, e);
                    break;
                case 2:
                    btnExportInvoiceList2_Click(sender, e);
                    break;
                case 3:
                    btnExportInvoiceList3_Click(sender, e);
                    break;
            }
        }

        /// <summary>
        /// 导出全部发票数据到Excel文件
        /// </summary>
        private void btnExportTimeAllInvoiceList_Click(object sender, RoutedEventArgs e)
        {
            // Routes "export all" to the handler of the current tab.
            switch (TabControl1.SelectedIndex)
            {
                case 0:
                    btnExportAllInvoiceList_Click(sender, e);
                    break;
                case 1:
                    btnExportAllInvoiceList1_Click(sender, e);
                    break;
                case 2:
                    btnExportAllInvoiceList2_Click(sender, e);
                    break;
                case 3:
                    btnExportAllInvoiceList3_Click(sender, e);
                    break;
            }
        }

        /// <summary>
        /// 代码输入框只允许输入数字
        /// </summary>
        private void StartInvoiceCode_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the top-row digit keys, the number-pad digit keys and Backspace reach the box;
            // Delete, arrows, Tab and all other keys are swallowed.
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key.ToString() == "Back")
            {
                e.Handled = false;
                return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// 当输入框文本变化时判断输入是否合法
        /// </summary>
        private void StartInvoiceCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Cleans text that got past KeyDown, such as pasted text: if it does not parse as an
            // int or holds a space, every character outside '0' to '9' is removed.
            TextBox txtInvoiceCode = sender as TextBox;
            int result = 0;
            // Any string of up to nine digits parses as an int, so padded eight-digit codes skip
            // the cleanup; "12a3" is rebuilt as "123".
            if (!int.TryParse(txtInvoiceCode.Text, out result) || txtInvoiceCode.Text.Contains(" "))
            {
                string value = "";
                char[] readArray = txtInvoiceCode.Text.ToCharArray();          //输入文本改变时判断输入字符合法性
                foreach (char item in readArray)
                {
                    // 48 and 57 are the character codes of '0' and '9'.
                    if (item >= 48 && item <= 57)
                    {
                        value += item;
                    }
                }
                // Setting Text raises TextChanged again, but the new text holds only digits and so
                // skips this block, unless it is too long to parse.
                txtInvoiceCode.Text = value;                                //将光标移动到文本最尾
                // Replacing Text resets the caret, so it is moved back to the end.
                txtInvoiceCode.SelectionStart = txtInvoiceCode.Text.Length;    
            }
        }

        /// <summary>
        /// Opens the refresh menu below its button; the actual refresh runs from the menu items.
        /// </summary>
        private void btnRefreshInvoice_Click(object sender, RoutedEventArgs e)
        {
            RefreshDataMenu.PlacementTarget = btnRefreshInvoice;
            RefreshDataMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            RefreshDataMenu.IsOpen = true;
        }

        private void AdvancedRefreshInvoice_Click(object sender, RoutedEventArgs e)
        {
            // Runs the full refresh first and then re-queries the current tab, so the grid shows
            // the refreshed data; unless this sender is a MenuItem headed with a statistics mode,
            // mode 0 is used.
            InvoiceClassHelper.InvoiceListRefreshAll();
            classification_Click(sender, e);
        }

        private void RefreshInvoice_Click(object sender, RoutedEventArgs e)
        {
            // Same flow with the incremental refresh.
            IncrementalRefreshInvoice.RefreshInvoiceList();
            classification_Click(sender, e);
        }

        private void OldDataMigration_Click(object sender, RoutedEventArgs e)
        {
            // The tab is re-queried only when getDM returns exactly "Y"; otherwise the click does
            // nothing.
            if (SourceChineseSimplified.getDM().Equals("Y"))
                classification_Click(sender, e);
        }
    }
}
