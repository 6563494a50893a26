/*
 * Queries invoice statistics with SQLite-style SQL and shows them in four tabs, each with date and
 * invoice-number ranges, sign and cancel filters and keyword boxes. Every tab has a sum query
 * (mode 1, grouped by save time) and a detail query (mode 0), built by appending condition
 * fragments to a fixed base string and run through SqliteHelper.query; the resulting table is
 * bound to that tab's grid and kept in a field for export. Tab 0 merges the three record kinds of
 * tabs 1 to 3. The toolbar handlers dispatch on TabControl1.SelectedIndex, so the tab order must
 * match grid, grid1, grid2 and grid3.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using BaseForm;
using TicketSelect.Modal;
using MessageBox = System.Windows.MessageBox;
using InvoiceToolsA.OperatorsDD;

namespace TicketSelect.Window
{
    using MainWindow = BaseForm.MainWindow;

    /// <summary>
    /// RegionalStatisticsWindows.xaml 的交互逻辑
    /// </summary>
    public partial class RegionalStatisticsWindows : UserControl
    {
        /// <summary>
        /// Placeholder text of the keyword boxes. A box whose text equals it exactly adds no
        /// filter, and the picker dialogs put it back when their result is "0.00"; any other text,
        /// even an empty box, adds a LIKE group.
        /// </summary>
        private const string KeywordTip = "(可输入多个关键字，用逗号分割)";

        /// <summary>
        /// {0} and {1} are the start and end dates as yyyy-MM-dd. strftime cuts INVOICE_DATE to its
        /// day, so both ends are inclusive whatever the time of day. This bound is on INVOICE_DATE,
        /// while most base queries carry their own fixed lower bound on bill_time or
        /// local_bill_time.
        /// </summary>
        private const string DateCondition = " and strftime('%Y-%m-%d',INVOICE_DATE) >= strftime('%Y-%m-%d','{0}') and strftime('%Y-%m-%d',INVOICE_DATE) <= strftime('%Y-%m-%d','{1}')";

        /// <summary>
        /// Range on INVOICE_CODE compared as text. Because the number boxes are left-padded to
        /// eight digits on focus loss, text order agrees with numeric order for equal lengths, e.g.
        /// '00000950' &lt; '00001200'.
        /// </summary>
        private const string InvoiceCodeCondition = " and INVOICE_CODE >= '{0}' and INVOICE_CODE <= '{1}'";

        /// <summary>
        /// A row counts as positive when IS_NEGATIVE is anything but '1', including null; the
        /// explicit null test is needed because a &lt;&gt; comparison with null is not true in SQL.
        /// </summary>
        private const string PositiveCondition = " and (IS_NEGATIVE <> '1' or IS_NEGATIVE is null)";

        /// <summary>
        /// Counterpart of PositiveCondition: only rows whose IS_NEGATIVE is exactly '1'.
        /// </summary>
        private const string NegativeCondition = " and IS_NEGATIVE = '1' ";

        /// <summary>
        /// AND binds tighter than OR, so this keeps rows where both flags are present and differ
        /// from '1', or where both flags are null.
        /// </summary>
        private const string NotCancelledCondition = " and (IS_CANCEL_INVOICE <> '1' and IS_NEGATIVE <> '1' or IS_CANCEL_INVOICE is null and IS_NEGATIVE is null)";

        /// <summary>
        /// A row counts as cancelled when either flag is '1', so negative invoices also fall under
        /// this choice.
        /// </summary>
        private const string CancelledCondition = " and (IS_CANCEL_INVOICE ='1' or IS_NEGATIVE = '1' )";

        /// <summary>
        /// Added last by every builder in sum mode. The group by collapses each distinct bill_time
        /// to one row, so the sum() columns of the base queries total all lines saved at that time.
        /// Detail queries replace it with OrderText.
        /// </summary>
        private const string OrderSuffix = "  group by bill_time order by local_bill_time desc";

        /// <summary>
        /// OrderSuffix ends with exactly this text, which lets RefreshStatistics strip only the
        /// ordering (for the union) or swap the whole suffix for it (for details) with a plain
        /// Replace.
        /// </summary>
        private const string OrderText = " order by local_bill_time desc";

        /// <summary>
        /// UNION ALL pairs columns by position and takes the column names from the first select, so
        /// the three sum queries must return the same number of columns in matching order. Each
        /// returns ten, and the transport amounts therefore appear under the Jdc names
        /// LOCAL_TOTAL_COST and LOCAL_TOTAL_PRICE.
        /// </summary>
        private const string UnionSql = "select * from ({0}) union all select * from ({1}) union all select * from ({2})";

        /// <summary>
        /// Sum base for tab 1 and part of tab 0. It joins the upload log to invoice rows and
        /// name-and-unit rows by seq_no and totals count and count × price. The string ends inside
        /// WHERE, so every appended fragment starts with " and".
        /// </summary>
        private const string JdcSumSql = "select distinct lgty_upload_log.id as local_bill_upload_id,lgty_upload_log.name,lgty_upload_log.file_path,LGTY_UPLOAD_LOG.INVOICE_STATUS, bill_time as 'local_bill_time', INVOICE_CODE as 'local_invoice_code',INVOICE_NUMBER as 'local_invoice_number',check_code as 'local_check_code',sum(name_and_unit_use_count) as LOCAL_TOTAL_COST, sum(name_and_unit_use_count * PRICE) as LOCAL_TOTAL_PRICE from lgty_upload_log left join lgty_invoice on lgty_invoice.bill_no=lgty_upload_log.seq_no left join lgty_name_and_unit on lgty_name_and_unit.bill_no=lgty_upload_log.seq_no where is_jdc='1' and strftime('%Y-%m-%d',bill_time) >= strftime('%Y-%m-%d','2024-02-01')";

        /// <summary>
        /// Detail base for the same record kind (is_jdc = '2'), with Chinese headings for the grid.
        /// The casts turn stored values into INT or float columns, and ifnull turns missing vehicle
        /// and cargo fields into empty strings.
        /// </summary>
        private const string JdcDetailSql = "select lgty_upload_log.id as local_bill_upload_idx,lgty_upload_log.name,lgty_upload_log.file_path, LGTY_UPLOAD_LOG.INVOICE_STATUS,local_bill_time as '保存时间',local_invoice_code as '发票代码',local_bill_no as '发票号码',local_check_code as '校验码',local_first_goods_and_service_name as '货物或应税劳务、服务名称',local_saler_id as '销售方纳税人识别号',local_saler_tax_register_name as '销售方纳税人名称',local_buyer_id as '购方纳税人识别号',local_buyer_tax_register_name as '购方纳税人名称',local_goods_and_service_specification as '规格型号',LOCAL_GOODS_NAME as '商品名称',LOCAL_GOODS_TYPE as '商品类型',cast(local_goods_and_service_unit as INT) as '单位',cast(local_goods_and_service_count as float) as '数量',cast(local_goods_and_service_unit_price as INT) as '单价',cast(local_goods_and_service_amount as float) as '金额',cast(local_goods_and_service_tax_rate as float) as '税率',cast(local_goods_and_service_tax_amount as float) as '税额',local_invoice_check as '发票校验码',local_machine_number as '机器编码',local_area as '地区',ifnull(Remark,'') as '备注',ifnull(VEHICLE_TYPE, '') as '车辆类型',ifnull(BRAND_TYPE, '') as '厂牌类型',ifnull(CERT_NUM, '') as '合格证号码',ifnull(VEHICLE_IDENTIFY_NUM, '') as '车辆识别代号',ifnull(MAKE_DATE, '') as '生产日期', IFNULL(CARGO_INFO,'') as '货物信息',IFNULL(BA,'') as '标志' from lgty_upload_log left join lgty_invoice on lgty_invoice.bill_no=lgty_upload_log.seq_no where is_jdc = '2' and strftime('%Y-%m-%d',local_bill_time) >= strftime('%Y-%m-%d','2024-02-01')";

        /// <summary>
        /// Sum base for tab 2, totalling TOTAL_PRICE and TAX_SUM per group. Its ten columns line up
        /// with the other two sum queries so UnionSql can combine them.
        /// </summary>
        private const string TransportSumSql = "select distinct lgty_upload_log.id as local_bill_upload_id,lgty_upload_log.name,lgty_upload_log.file_path,LGTY_UPLOAD_LOG.INVOICE_STATUS,bill_time as 'local_bill_time',INVOICE_CODE as 'local_invoice_code',INVOICE_NUMBER as 'local_invoice_number',check_code as 'local_check_code',sum(TOTAL_PRICE) as 'local_amount_without_tax',sum(TAX_SUM) as 'local_amount_of_tax' from lgty_upload_log left join lgty_invoice on lgty_invoice.bill_no=lgty_upload_log.seq_no where  is_transport='1' and strftime('%Y-%m-%d',bill_time) >= strftime('%Y-%m-%d','2024-02-01')";

        /// <summary>
        /// Detail base for tab 2. Unlike the other bases, its fixed lower bound is on INVOICE_DATE,
        /// the same column DateCondition filters.
        /// </summary>
        private const string TransportDetailSql = "SELECT lgty_upload_log.id as local_bill_upload_idx,lgty_upload_log.name,lgty_upload_log.file_path,LGTY_UPLOAD_LOG.INVOICE_STATUS,LOCAL_BILL_TIME as '保存时间',LOCAL_INVOICE_CODE as '发票代码',LOCAL_INVOICE_NUMBER as '发票号码',LOCAL_CHECK_CODE as '校验码',LOCAL_AMOUNT_WITHOUT_TAX as '金额' , LOCAL_AMOUNT_OF_TAX as '税额',TAX_RATE as '税率', LOCAL_BILL_PAYER_ID as '开票人识别号',LOCAL_PAYEE_NAME as '开票人',LOCAL_BILL_PAYER_NAME as '开票人名称',LOCAL_BILL_PAYER_ADDRESS_AND_TEL as '开票人地址电话号码',LOCAL_BILL_PAYER_BANK_AND_ACOUNT as '开票人账号',LOCAL_PAYER_TAX_REGISTRATION_ID as '付款方识别号',LOCAL_PAYER_TAX_REGISTRATION_NAME as '付款方纳税人识别号及全称',LOCAL_PAYER_TAX_REGISTRATION_ADDRESS as '付款方纳税人地址电话号码',LOCAL_PAYER_TAX_REGISTRATION_ACCOUNT as '付款方纳税人账户',LOCAL_PAYEE_TAX_REGISTRATION_ID as '受票方识别号',LOCAL_PAYEE_TAX_REGISTRATION_NAME as '受票方纳税人名称',LOCAL_PAYEE_TAX_REGISTRATION_ADDRESS as '受票方地址电话号码',LOCAL_PAYEE_TAX_REGISTRATION_ACCOUNT as '受票方账户',LOCAL_FARE as '运费项目名称',CARGO_INFO as '货物信息',START_PLACE as '起运地',END_PLACE as '到达地',IS_COLLECT_CHECK as '代收单位代征税款凭证',BILL_VOLUME_AND_UNIT as '车船吨位',REFERENCE_CODE as '输入代码',OIL_CARD_NUMBER as '油卡号码',Remark as '摘要' from lgty_upload_log left join lgty_invoice on lgty_invoice.bill_no=lgty_upload_log.seq_no where is_transport='2' and strftime('%Y-%m-%d',INVOICE_DATE) >= strftime('%Y-%m-%d','2024-02-01')";

        /// <summary>
        /// Sum base for tab 3, built like JdcSumSql but on is_chezai = '1'; it must keep the same
        /// column count and order for UnionSql.
        /// </summary>
        private const string ChezaiSumSql = "select distinct lgty_upload_log.id as local_bill_upload_id,lgty_upload_log.name,lgty_upload_log.file_path,LGTY_UPLOAD_LOG.INVOICE_STATUS,bill_time as'local_bill_time',INVOICE_CODE as 'local_invoice_code',INVOICE_NUMBER as 'local_invoice_number',check_code as 'local_check_code',sum(name_and_unit_use_count) as LOCAL_TOTAL_COST, sum(name_and_unit_use_count * PRICE) as LOCAL_TOTAL_PRICE from lgty_upload_log left join lgty_invoice on lgty_invoice.bill_no=lgty_upload_log.seq_no left join lgty_name_and_unit on lgty_name_and_unit.bill_no=lgty_upload_log.seq_no where  is_chezai='1' and strftime('%Y-%m-%d',bill_time) >= strftime('%Y-%m-%d','2024-02-01')";

        /// <summary>
        /// Detail base for tab 3. It lists the same headings as JdcDetailSql, so when tab 0 loads
        /// both into one table their rows share columns.
        /// </summary>
        private const string ChezaiDetailSql = "select lgty_upload_log.id as local_bill_upload_idx,lgty_upload_log.name,lgty_upload_log.file_path,LGTY_UPLOAD_LOG.INVOICE_STATUS,local_bill_time as '保存时间',local_invoice_code as '发票代码',local_bill_no as '发票号码',local_check_code as '校验码',local_first_goods_and_service_name as '货物或应税劳务、服务名称',local_saler_id as '销售方纳税人识别号',local_saler_tax_register_name as '销售方纳税人名称',local_buyer_id as '购方纳税人识别号',local_buyer_tax_register_name as '购方纳税人名称',local_goods_and_service_specification as '规格型号',LOCAL_GOODS_NAME as '商品名称',LOCAL_GOODS_TYPE as '商品类型',cast(local_goods_and_service_unit as INT) as '单位',cast(local_goods_and_service_count as float) as '数量',cast(local_goods_and_service_unit_price as INT) as '单价',cast(local_goods_and_service_amount as float) as '金额',cast(local_goods_and_service_tax_rate as float) as '税率',cast(local_goods_and_service_tax_amount as float) as '税额',local_invoice_check as '发票校验码' ,local_machine_number as '机器编码',local_area as '地区',  ifnull(Remark,'') as '备注',ifnull(VEHICLE_TYPE, '') as '车辆类型',ifnull(BRAND_TYPE, '') as '厂牌类型',ifnull(CERT_NUM, '') as '合格证号码',ifnull(VEHICLE_IDENTIFY_NUM, '') as '车辆识别代号',ifnull(MAKE_DATE, '') as '生产日期', IFNULL(CARGO_INFO,'') as '货物信息', IFNULL(BA,'') as '标志'  from lgty_upload_log left join lgty_invoice on lgty_invoice.bill_no=lgty_upload_log.seq_no  where  is_chezai='2' and strftime('%Y-%m-%d',bill_time) >= strftime('%Y-%m-%d','2024-02-01')";

        /// <summary>
        /// Last result of tab 0, read by the export handlers; it stays null until tab 0 has run a
        /// query.
        /// </summary>
        DataTable dt = null;

        /// <summary>
        /// Last result of tab 1, used for its exports.
        /// </summary>
        DataTable yjtb = null;

        /// <summary>
        /// Last result of tab 2, used for its exports.
        /// </summary>
        DataTable fptb = null;
        /// <summary>
        /// Last result of tab 3, used for its exports.
        /// </summary>
        private DataTable dztb = null;
        //是否键盘选中
        private bool iskey = false;
        /// <summary>
        /// InitializeComponent must run first, because everything after it sets the XAML-created
        /// date pickers, combo boxes and grids.
        /// </summary>
        public RegionalStatisticsWindows()
        {
            //初始化组件
            InitializeComponent();
            #region 绿色主题更换颜色
            btnRefreshInvoice.Background = OperatorDataTable.CreateRefreshBrush();
            #endregion

            //设置本月一号为开始时间
            DateTime now = System.DateTime.Now;
            // start is today at midnight and becomes the end date; now supplies the year and month
            // of the start date.
            DateTime start = System.DateTime.Today;
            // In this custom format only yyyy and MM are replaced and the trailing 01 is copied
            // literally, so the start is the first day of the current month; '/' becomes the
            // culture's date separator.
            StartDate.Text = now.ToString($"yyyy/MM/01");
            // The long date string follows the current culture; the DatePicker parses Text into
            // SelectedDate, which the query builders read.
            EndDate.Text = start.ToLongDateString();

            // Same default range for tabs 1 to 3.
            StartDate1.Text = now.ToString($"yyyy/MM/01");
            EndDate1.Text = start.ToLongDateString();

            StartDate2.Text = now.ToString($"yyyy/MM/01");
            EndDate2.Text = start.ToLongDateString();

            StartDate3.Text = now.ToString($"yyyy/MM/01");
            EndDate3.Text = start.ToLongDateString();

            //设置默认是正向发票
            PosNegInvoiceComboBox.SelectedIndex = 1;

            // Index 1 of both filter combos is the default on all four tabs. The query builders
            // compare each combo's Text with fixed labels, so the item at this index decides which
            // fragment is appended.
            CancelInvoiceComboBox.SelectedIndex = 1;

            PosNegInvoiceComboBox1.SelectedIndex = 1;

            CancelInvoiceComboBox1.SelectedIndex = 1;

            PosNegInvoiceComboBox2.SelectedIndex = 1;

            CancelInvoiceComboBox2.SelectedIndex = 1;

            PosNegInvoiceComboBox3.SelectedIndex = 1;

            CancelInvoiceComboBox3.SelectedIndex = 1;


            // SetGridColumnStyles takes the grid by ref and is called again after every query,
            // once the new columns exist.
            OperatorDataTable.SetGridColumnStyles(ref grid);
            OperatorDataTable.SetGridColumnStyles(ref grid1);
            OperatorDataTable.SetGridColumnStyles(ref grid2);
            OperatorDataTable.SetGridColumnStyles(ref grid3);

        }

        /// <summary>
        /// Shows tabs according to the string from Co.SwitchPermission. One character selects a
        /// single tab by index; two characters, when they are two of 1, 2 and 3, hide the one tab
        /// among 1 to 3 whose digit is absent; any other length shows all four.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string comput = Co.SwitchPermission();
            // Array order must match the digits: character '0' means TabItem0, '3' means TabItem3.
            TabItem[] tiarry = new TabItem[] { TabItem0, TabItem1, TabItem2, TabItem3};
            // The single character must be a digit from 0 to 3, because it is parsed and used both
            // as an array index and as the selected tab. E.g. "2" collapses the others and shows
            // and selects TabItem2.
            if (comput.Length.Equals(1))
            {
                foreach (TabItem Itd in tiarry)
                {
                    Itd.Visibility = Visibility.Collapsed;
                }
                tiarry[int.Parse(comput)].Visibility = Visibility.Visible;
                TabControl1.SelectedIndex = int.Parse(comput);
            }
            else if (comput.Length.Equals(2))
            {
                // Everything is made visible first so that only the tab hidden below ends up
                // collapsed; e.g. "13" leaves tabs 0, 1 and 3 visible. Tab 0 stays visible in this
                // branch.
                foreach (TabItem Itd1 in tiarry)
                {
                    Itd1.Visibility = Visibility.Visible;
                }
                if (comput.Contains("1") && comput.Contains("2"))
                {
                    tiarry[3].Visibility = Visibility.Collapsed;
                }
                if (comput.Contains("1") && comput.Contains("3"))
                {
                    tiarry[2].Visibility = Visibility.Collapsed;
                }
                if (comput.Contains("2") && comput.Contains("3"))
                {
                    tiarry[1].Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // Empty strings and strings of three or more characters show every tab.
                foreach (TabItem Itd1 in tiarry)
                {
                    Itd1.Visibility = Visibility.Visible;
                }
            }

        }

        /// <summary>
        /// Sum button of tab 0 (mode 1); the handler below runs tab 0's detail query (mode 0).
        /// </summary>
        private void RefreshStatisticsBtnOnClick(object sender, RoutedEventArgs e)
        {
            RefreshStatistics(1);
        }

        private void StartStatisticsBtnOnClick(object sender, RoutedEventArgs e)
        {
            RefreshStatistics(0);
        }

        /// <summary>
        /// Tab 0: applies the same filters to all three record kinds through AppendCondition, then
        /// either unions their sums or stacks their details into one table, and binds the result to
        /// grid and dt.
        /// </summary>
        private void RefreshStatistics(int mode)
        {
            DateTime? startTime = StartDate.SelectedDate;
            // A missing date is reported with the same message as a reversed range; once this
            // check passes, AppendCondition can read both SelectedDate values.
            if (!startTime.HasValue || !EndDate.SelectedDate.HasValue || startTime > EndDate.SelectedDate)
            {
                MessageBox.Show("开始日期大于结束日期", "提示:", MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return;
            }

            // The numbers are compared numerically here only when both boxes are filled; with one
            // box empty, no range filter is added later either.
            if (!string.IsNullOrEmpty(StartInvoiceCode.Text) && !string.IsNullOrEmpty(EndInvoiceCode.Text) &&
                long.Parse(StartInvoiceCode.Text) > long.Parse(EndInvoiceCode.Text))
            {
                MessageBox.Show("开始发票号码大于结束发票号码!", "提示:", MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return;
            }

            // Each call reads the same tab-0 controls, so the three kinds get identical filters,
            // and each result ends with OrderSuffix.
            string jdcSql = AppendCondition(mode.Equals(1) ? JdcSumSql : JdcDetailSql);
            string transportSql = AppendCondition(mode.Equals(1) ? TransportSumSql : TransportDetailSql);
            string chezaiSql = AppendCondition(mode.Equals(1) ? ChezaiSumSql : ChezaiDetailSql);

            DataTable da;
            if (mode.Equals(1))
            {
                // Removing OrderText leaves each part ending in its group by, so each subquery
                // still yields one row per save time; the combined result has no ORDER BY of its
                // own.
                string sql = string.Format(UnionSql, jdcSql.Replace(OrderText, ""), transportSql.Replace(OrderText, ""), chezaiSql.Replace(OrderText, ""));
                da = SqliteHelper.query(sql, Co.GetSqliteDB());
            }
            else
            {
                // 明细查询: the three kinds list different fields, so the Transport and Chezai rows are
                // loaded into the Jdc table by column name (a field it lacks gets its own heading).
                // AppendCondition groups by save time for the sums; a detail query keeps every row.
                da = SqliteHelper.query(jdcSql.Replace(OrderSuffix, OrderText), Co.GetSqliteDB());
                // Rows loaded through CreateDataReader are added after the rows already in da, so
                // the detail result is sorted within each kind but not across the three.
                da.Load(SqliteHelper.query(transportSql.Replace(OrderSuffix, OrderText), Co.GetSqliteDB()).CreateDataReader());
                da.Load(SqliteHelper.query(chezaiSql.Replace(OrderSuffix, OrderText), Co.GetSqliteDB()).CreateDataReader());
            }
            OperatorDataTable.FormatDisplayColumns(ref da);
            grid.ItemsSource = da.DefaultView;
            // dt is replaced only after a query has run; an early return above keeps the previous
            // table for export.
            dt = da;
            OperatorDataTable.SetGridColumnStyles(ref grid);
            // An empty result still replaces the grid content and dt before the message appears.
            if (da.Rows.Count.Equals(0))
            {
                MessageBox.Show("查询结果为空!", "提示:", MessageBoxButton.OK,
                            MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Appends tab 0's filters in a fixed order: date range, invoice-code range when both boxes
        /// are filled, sign filter, cancel filter, then OrderSuffix. OrderSuffix must stay last
        /// because RefreshStatistics strips or swaps it by exact text. A combo showing "全部" or any
        /// unlisted label adds nothing.
        /// </summary>
        private string AppendCondition(string sql)
        {
            // SelectedDate.Value throws when a date is missing, so callers validate both dates
            // before calling this method.
            sql += string.Format(DateCondition, StartDate.SelectedDate.Value.ToString("yyyy-MM-dd"), EndDate.SelectedDate.Value.ToString("yyyy-MM-dd"));

            // Both bounds are required; the start box turns into "00000000" when left empty, so in
            // practice the end box decides whether a range is applied.
            if (!string.IsNullOrEmpty(StartInvoiceCode.Text) && !string.IsNullOrEmpty(EndInvoiceCode.Text))
            {
                sql += string.Format(InvoiceCodeCondition, StartInvoiceCode.Text, EndInvoiceCode.Text);
            }

            if (!PosNegInvoiceComboBox.Text.ToString().Equals("全部"))
            {
                if (PosNegInvoiceComboBox.Text.ToString().Equals("正常"))
                {
                    sql += PositiveCondition;
                }
                else if (PosNegInvoiceComboBox.Text.ToString().Equals("负数"))
                {
                    sql += NegativeCondition;
                }
            }
            if (!CancelInvoiceComboBox.Text.ToString().Equals("全部"))
            {
                if (CancelInvoiceComboBox.Text.ToString().Equals("未作废"))
                {
                    sql += NotCancelledCondition;
                }
                else if (CancelInvoiceComboBox.Text.ToString().Equals("已作废"))
                {
                    sql += CancelledCondition;
                }
            }
            // Always appended, even in detail mode; RefreshStatistics removes it afterwards.
            sql += OrderSuffix;
            return sql;
        }

        /// <summary>
        /// Tab 1 sum; the next handler runs tab 1's detail query.
        /// </summary>
        private void RefreshStatisticsBtnOnClick1(object sender, RoutedEventArgs e)
        {
            RefreshStatistics1(1);
        }

        private void StartStatisticsBtnOnClick1(object sender, RoutedEventArgs e)
        {
            RefreshStatistics1(0);
        }

        /// <summary>
        /// Tab 1 query for the Jdc records. It starts from the sum or detail base and appends the
        /// date range, invoice type, number range, sign and cancel filters, one OR group per
        /// keyword box and a remark match, then grouping or ordering by mode. The result goes to
        /// grid1 and yjtb.
        /// </summary>
        private void RefreshStatistics1(int mode)
        {
            DateTime? startTime = StartDate1.SelectedDate;
            if (!startTime.HasValue || !EndDate1.SelectedDate.HasValue || startTime > EndDate1.SelectedDate)
            {
                MessageBox.Show("开始日期大于结束日期", "提示:", MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return;
            }
            if (!string.IsNullOrEmpty(StartInvoiceCode1.Text) && !string.IsNullOrEmpty(EndInvoiceCode1.Text) &&
                long.Parse(StartInvoiceCode1.Text) > long.Parse(EndInvoiceCode1.Text))
            {
                MessageBox.Show("开始发票号码大于结束发票号码!", "提示:", MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return;
            }

            // The base must come first; every later fragment starts with " and" and extends its
            // WHERE clause.
            string sql = "";
            if (mode.Equals(1))
            {
                sql = JdcSumSql;
            }
            else
            {
                sql = JdcDetailSql;
            }
            sql += string.Format(DateCondition, StartDate1.SelectedDate.Value.ToString("yyyy-MM-dd"), EndDate1.SelectedDate.Value.ToString("yyyy-MM-dd"));
            // Each accepted label maps to one Bill_type code; "全部" or any other label adds no type
            // filter.
            if (InvoiceTypeComboBox.Text != "全部")
            {

                if (InvoiceTypeComboBox.Text.Trim().Equals("增值税专用发票"))
                {
                    sql += " and Bill_type = 'zzszyfp'";
                }
                else if (InvoiceTypeComboBox.Text.Trim().Equals("增值税电子专用发票"))
                {
                    sql += " and Bill_type = 'jdczzsfpzyfp'";
                }
                else if (InvoiceTypeComboBox.Text.Trim().Equals("普通发票"))
                {
                    sql += " and Bill_type = 'zzsptfp'";
                }
                else if (InvoiceTypeComboBox.Text.Trim().Equals("增值税电子普通发票"))
                {
                    sql += " and Bill_type = 'jdczzsptfp'";
                }
            }
            // On this tab the number range is on local_bill_no rather than INVOICE_CODE; both
            // bounds are inserted as text, so the eight-digit padding keeps their order numeric.
            if (!string.IsNullOrEmpty(StartInvoiceCode1.Text) && !string.IsNullOrEmpty(EndInvoiceCode1.Text))
            {
                sql += string.Format(" and local_bill_no >= '{0}' and local_bill_no <= '{1}'", StartInvoiceCode1.Text, EndInvoiceCode1.Text);
            }

            // Same sign and cancel fragments as tab 0.
            if (!PosNegInvoiceComboBox1.Text.ToString().Equals("全部"))
            {
                if (PosNegInvoiceComboBox1.Text.ToString().Equals("正常"))
                {
                    sql += PositiveCondition;
                }
                else if (PosNegInvoiceComboBox1.Text.ToString().Equals("负数"))
                {
                    sql += NegativeCondition;
                }
            }
            if (!CancelInvoiceComboBox1.Text.ToString().Equals("全部"))
            {
                if (CancelInvoiceComboBox1.Text.ToString().Equals("未作废"))
                {
                    sql += NotCancelledCondition;
                }
                else if (CancelInvoiceComboBox1.Text.ToString().Equals("已作废"))
                {
                    sql += CancelledCondition;
                }
            }
            // Comma-separated terms become one bracketed OR group of LIKE matches, e.g. "A,B"
            // gives " and ( local_customer_name like '%A%' or local_customer_name like '%B%' ) ".
            // Terms pass through InvoiceDBHelper.EscapeSql but are not trimmed, so a space after a
            // comma becomes part of the next term.
            if (!CustomerNameText.Text.ToString().Equals(KeywordTip))
            {
                string[] customerNameSplit = CustomerNameText.Text.Split(',');
                sql += " and ( ";
                for (int i = 0; i < customerNameSplit.Length; i++)
                {
                    sql += string.Format("local_customer_name like '%{0}%' or ", InvoiceDBHelper.EscapeSql(customerNameSplit[i]));
                }
                // Cuts the four characters " or " left by the last term before the group is
                // closed.
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }

            // Same pattern for goods names. An empty box is not the placeholder, so it yields like
            // '%%', which matches every non-null value.
            if (!GoodsNameText.Text.ToString().Equals(KeywordTip))
            {
                string[] goodsNameSplit = GoodsNameText.Text.Split(',');
                sql += " and ( ";
                for (int i = 0; i < goodsNameSplit.Length; i++)
                {
                    sql += string.Format("LOCAL_GOODS_NAME like '%{0}%' or ", InvoiceDBHelper.EscapeSql(goodsNameSplit[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }


            // Goods-type terms match LOCAL_GOODS_TYPE with the same OR grouping.
            if (!GoodsTypeText.Text.ToString().Equals(KeywordTip))
            {
                string[] goodsTypeText = GoodsTypeText.Text.Split(',');
                sql += " and ( ";
                for (int i = 0; i < goodsTypeText.Length; i++)
                {
                    sql += string.Format("LOCAL_GOODS_TYPE like '%{0}%' or ", InvoiceDBHelper.EscapeSql(goodsTypeText[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }
            // The remark box has its own placeholder and takes one trimmed term, not a
            // comma-separated list.
            if (!RemarkText.Text.Trim().Equals("如:汽油、柴油补录添加摘要"))
            {
                sql += string.Format(" and remark like '%{0}%'", InvoiceDBHelper.EscapeSql(RemarkText.Text.Trim()));
            }
            // Only the sums are grouped by save time; a detail query keeps every row.
            sql += mode.Equals(1) ? OrderSuffix : OrderText;

            DataTable da = SqliteHelper.query(sql, Co.GetSqliteDB());
            OperatorDataTable.FormatDisplayColumns(ref da);
            grid1.ItemsSource = da.DefaultView;
            // yjtb keeps this table for tab 1's export handlers.
            yjtb = da;
            OperatorDataTable.SetGridColumnStyles(ref grid1);
            if (da.Rows.Count.Equals(0))
            {
                MessageBox.Show("查询结果为空!", "提示:", MessageBoxButton.OK,
                                MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Tab 2 sum; the next handler runs tab 2's detail query.
        /// </summary>
        private void RefreshStatisticsBtnOnClick2(object sender, RoutedEventArgs e)
        {
            RefreshStatistics2(1);
        }

        private void StartStatisticsBtnOnClick2(object sender, RoutedEventArgs e)
        {
            RefreshStatistics2(0);
        }

        /// <summary>
        /// Tab 2 query for transport records. It uses the INVOICE_CODE range and keyword groups
        /// over goods name, payer id, payer registration name, payee registration id and cargo
        /// info. The result goes to grid2 and fptb.
        /// </summary>
        private void RefreshStatistics2(int mode)
        {
            DateTime? startTime = StartDate2.SelectedDate;
            if (!startTime.HasValue || !EndDate2.SelectedDate.HasValue || startTime > EndDate2.SelectedDate)
            {
                MessageBox.Show("开始日期大于结束日期", "提示:", MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return;
            }

            if (!string.IsNullOrEmpty(StartInvoiceCode2.Text) && !string.IsNullOrEmpty(EndInvoiceCode2.Text) &&
                long.Parse(StartInvoiceCode2.Text) > long.Parse(EndInvoiceCode2.Text))
            {
                MessageBox.Show("开始发票号码大于结束发票号码!", "提示:", MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return;
            }

            string sql = "";
            if (mode.Equals(1))
            {
                sql = TransportSumSql;
            }
            else
            {
                sql = TransportDetailSql;
            }
            // Date bound on INVOICE_DATE, which for the detail base repeats the column of its
            // fixed lower bound.
            sql += string.Format(DateCondition, StartDate2.SelectedDate.Value.ToString("yyyy-MM-dd"), EndDate2.SelectedDate.Value.ToString("yyyy-MM-dd"));

            if (!string.IsNullOrEmpty(StartInvoiceCode2.Text) && !string.IsNullOrEmpty(EndInvoiceCode2.Text))
            {
                sql += string.Format(InvoiceCodeCondition, StartInvoiceCode2.Text, EndInvoiceCode2.Text);
            }

            if (!PosNegInvoiceComboBox2.Text.ToString().Equals("全部"))
            {
                if (PosNegInvoiceComboBox2.Text.ToString().Equals("正常"))
                {
                    sql += PositiveCondition;
                }
                else if (PosNegInvoiceComboBox2.Text.ToString().Equals("负数"))
                {
                    sql += NegativeCondition;
                }
            }
            if (!CancelInvoiceComboBox2.Text.ToString().Equals("全部"))
            {
                if (CancelInvoiceComboBox2.Text.ToString().Equals("未作废"))
                {
                    sql += NotCancelledCondition;
                }
                else if (CancelInvoiceComboBox2.Text.ToString().Equals("已作废"))
                {
                    sql += CancelledCondition;
                }
            }
            // Expense-item terms match LOCAL_GOODS_NAME.
            if (!ExpenseItemText.Text.ToString().Equals(KeywordTip))
            {
                string[] expenseItemSplit = ExpenseItemText.Text.Split(',');
                sql += " and ( ";
                for (int i = 0; i < expenseItemSplit.Length; i++)
                {
                    sql += string.Format("LOCAL_GOODS_NAME like '%{0}%' or ", InvoiceDBHelper.EscapeSql(expenseItemSplit[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }

            // RcvInvNameText terms match local_bill_payer_id, the same column that More_Click
            // lists.
            if (!RcvInvNameText.Text.ToString().Equals(KeywordTip))
            {
                string[] rcvInvNameSplit = RcvInvNameText.Text.Split(',');
                sql += " and ( ";
                for (int i = 0; i < rcvInvNameSplit.Length; i++)
                {
                    sql += string.Format("local_bill_payer_id like '%{0}%' or ", InvoiceDBHelper.EscapeSql(rcvInvNameSplit[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }
            // RcvNameText terms match local_payer_tax_registration_name, the column listed by
            // More3.
            if (!RcvNameText.Text.ToString().Equals(KeywordTip))
            {
                string[] rcvNameSplit = RcvNameText.Text.Split(',');
                sql += " and ( ";
                for (int i = 0; i < rcvNameSplit.Length; i++)
                {
                    sql += string.Format("local_payer_tax_registration_name like '%{0}%' or ", InvoiceDBHelper.EscapeSql(rcvNameSplit[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }

            // ShipperNameText terms match local_payee_tax_registration_id, the column listed by
            // More4.
            if (!ShipperNameText.Text.ToString().Equals(KeywordTip))
            {
                string[] shipperNameSplit = ShipperNameText.Text.Split(',');
                sql += " and ( ";
                for (int i = 0; i < shipperNameSplit.Length; i++)
                {
                    sql += string.Format("local_payee_tax_registration_id like '%{0}%' or ", InvoiceDBHelper.EscapeSql(shipperNameSplit[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }
            // Cargo terms match CARGO_INFO.
            if (!CargoInfoText.Text.ToString().Equals(KeywordTip))
            {
                string[] cargoInfoSplit = CargoInfoText.Text.Split(',');
                sql += " and ( ";
                for (int i = 0; i < cargoInfoSplit.Length; i++)
                {
                    sql += string.Format("CARGO_INFO like '%{0}%' or ", InvoiceDBHelper.EscapeSql(cargoInfoSplit[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }
            // Only the sums are grouped by save time; a detail query keeps every row.
            sql += mode.Equals(1) ? OrderSuffix : OrderText;

            DataTable da = SqliteHelper.query(sql, Co.GetSqliteDB());
            OperatorDataTable.FormatDisplayColumns(ref da);
            grid2.ItemsSource = da.DefaultView;
            // fptb keeps this table for tab 2's export handlers.
            fptb = da;
            OperatorDataTable.SetGridColumnStyles(ref grid2);
            if (da.Rows.Count.Equals(0))
            {
                MessageBox.Show("查询结果为空!", "提示:", MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }

        }

        /// <summary>
        /// Tab 3 sum; the next handler runs tab 3's detail query.
        /// </summary>
        private void RefreshStatisticsBtnOnClick3(object sender, RoutedEventArgs e)
        {
            RefreshStatistics3(1);
        }

        private void StartStatisticsBtnOnClick3(object sender, RoutedEventArgs e)
        {
            RefreshStatistics3(0);
        }

        /// <summary>
        /// Tab 3 query for the Chezai records. Besides the usual flags it reads IS_NEG, where the
        /// texts '红字' and '负数' mark a negative invoice, and it matches keywords against province,
        /// vehicle type, brand, certificate number and vehicle identification number. The result
        /// goes to grid3 and dztb.
        /// </summary>
        private void RefreshStatistics3(int mode)
        {
            DateTime? startTime = StartDate3.SelectedDate;
            if (!startTime.HasValue || !EndDate3.SelectedDate.HasValue || startTime > EndDate3.SelectedDate)
            {
                MessageBox.Show("开始日期大于结束日期", "提示:", MessageBoxButton.OK,
                     MessageBoxImage.Warning);
                return;
            }

            if (!string.IsNullOrEmpty(StartInvoiceCode3.Text) && !string.IsNullOrEmpty(EndInvoiceCode3.Text) &&
                long.Parse(StartInvoiceCode3.Text) > long.Parse(EndInvoiceCode3.Text))
            {
                MessageBox.Show("开始发票号码大于结束发票号码!", "提示:", MessageBoxButton.OK,
                     MessageBoxImage.Warning);
                return;
            }

            string sql = "";
            if (mode.Equals(1))
            {
                sql = ChezaiSumSql;
            }
            else
            {
                sql = ChezaiDetailSql;
            }
            sql += string.Format(DateCondition, StartDate3.SelectedDate.Value.ToString("yyyy-MM-dd"), EndDate3.SelectedDate.Value.ToString("yyyy-MM-dd"));

            if (!string.IsNullOrEmpty(StartInvoiceCode3.Text) && !string.IsNullOrEmpty(EndInvoiceCode3.Text))
            {
                // Like tab 1, the number range is on local_bill_no.
                sql += string.Format(" and local_bill_no >= '{0}' and local_bill_no <= '{1}'", StartInvoiceCode3.Text, EndInvoiceCode3.Text);
            }

            if (!PosNegInvoiceComboBox3.Text.ToString().Equals("全部"))
            {
                if (PosNegInvoiceComboBox3.Text.ToString().Equals("正常"))
                {
                    // Positive means IS_NEG is neither label, or is null or empty; the null test
                    // is needed because <> against null is not true.
                    sql += " and ((IS_NEG <> '红字' and IS_NEG <> '负数') or (IS_NEG is null or IS_NEG = ''))";
                }
                else if (PosNegInvoiceComboBox3.Text.ToString().Equals("负数"))
                {
                    sql += " and (IS_NEG = '红字' or IS_NEG = '负数' )";
                }
            }

            if (!CancelInvoiceComboBox3.Text.ToString().Equals("全部"))
            {
                if (CancelInvoiceComboBox3.Text.ToString().Equals("未作废"))
                {
                    // Requires both flags to differ from '1' and IS_NEG to be neither label, so a
                    // row with null in any of these three columns does not match.
                    sql += " and IS_CANCEL_INVOICE <> '1' and IS_NEGATIVE <> '1' and (IS_NEG <> '红字' and IS_NEG <> '负数')";
                }
                else if (CancelInvoiceComboBox3.Text.ToString().Equals("已作废"))
                {
                    // Cancelled here means any flag set, so negative invoices count as cancelled
                    // on this tab as well.
                    sql += " and (IS_CANCEL_INVOICE ='1' or IS_NEGATIVE = '1' or IS_NEG ='红字' or IS_NEG = '负数')";
                }
            }
            // PurchaseText terms match local_province; MorePurchase_Click lists the distinct
            // values of that column.
            if (!PurchaseText.Text.ToString().Equals(KeywordTip))
            {
                string[] purchaseTextSplit = PurchaseText.Text.Split(',');
                sql += " and ( ";
                for (int i = 0; i < purchaseTextSplit.Length; i++)
                {
                    sql += string.Format("local_province like '%{0}%' or ", InvoiceDBHelper.EscapeSql(purchaseTextSplit[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }
            // Vehicle-type terms match VEHICLE_TYPE with the same OR grouping.
            if (!VehicleTypeText.Text.ToString().Equals(KeywordTip))
            {
                string[] VehicleTypeSplit = VehicleTypeText.Text.Split(',');
                sql += " and ( ";
                for (int i = 0; i < VehicleTypeSplit.Length; i++)
                {
                    sql += string.Format("VEHICLE_TYPE like '%{0}%' or ", InvoiceDBHelper.EscapeSql(VehicleTypeSplit[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }
            // Brand terms match BRAND_TYPE.
            if (!BrandTypeText.Text.ToString().Equals(KeywordTip))
            {
                string[] BrandTypeSplit = BrandTypeText.Text.Split(',');
                sql += " and ( ";
                for (int i = 0; i < BrandTypeSplit.Length; i++)
                {
                    sql += string.Format("BRAND_TYPE like '%{0}%' or ", InvoiceDBHelper.EscapeSql(BrandTypeSplit[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }

            // Certificate terms match CERT_NUM.
            if (!CertNumText.Text.ToString().Equals(KeywordTip))
            {
                string[] CertNumSplit = CertNumText.Text.Split(',');
                sql += " and ( ";
                for (int i = 0; i < CertNumSplit.Length; i++)
                {
                    sql += string.Format("CERT_NUM like '%{0}%' or ", InvoiceDBHelper.EscapeSql(CertNumSplit[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }

            // Identification-number terms match VEHICLE_IDENTIFY_NUM.
            if (!VehicleIdentifyNumText.Text.ToString().Equals(KeywordTip))
            {
                string[] VehicleIdentifyNumSplit = VehicleIdentifyNumText.Text.Split(',');
                sql += " and ( ";
                for (int i = 0; i < VehicleIdentifyNumSplit.Length; i++)
                {
                    sql += string.Format("VEHICLE_IDENTIFY_NUM like '%{0}%' or ", InvoiceDBHelper.EscapeSql(VehicleIdentifyNumSplit[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += " ) ";
            }
            // Only the sums are grouped by save time; a detail query keeps every row.
            sql += mode.Equals(1) ? OrderSuffix : OrderText;

            DataTable da = SqliteHelper.query(sql, Co.GetSqliteDB());
            OperatorDataTable.FormatDisplayColumns(ref da);
            grid3.ItemsSource = da.DefaultView;
            // dztb keeps this table for tab 3's export handlers.
            dztb = da;
            OperatorDataTable.SetGridColumnStyles(ref grid3);
            if (da.Rows.Count.Equals(0))
            {
                MessageBox.Show("查询结果为空!", "提示:", MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }
        }


        /// <summary>
        /// 弹出查询窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void More1(object sender, RoutedEventArgs e)
        {

            // Each picker passes its own string ("1" to "6") to MainWindow and gives SelectWindow
            // the dialog, a distinct-values query and the column to list.
            MainWindow front = new MainWindow("1");
            Grid grid = front.GetGrid();
            SelectWindow select = new SelectWindow(front, "select distinct local_customer_name from lgty_invoice order by local_customer_name", "local_customer_name");
            grid.Children.Add(select);
            front.Width = 500;
            front.Height = 510;
            // ShowDialog blocks until the picker closes, so select.Result is read only after the
            // choice is made.
            front.ShowDialog();
            // A non-empty result replaces the box text. "0.00" is also non-empty and gets written
            // here, so the check below must follow it to restore the placeholder, which makes the
            // query skip this filter.
            if (!select.Result.Equals(""))
            {
                CustomerNameText.Text = select.Result;
            }
            if (select.Result.Equals("0.00"))
            {
                CustomerNameText.Text = KeywordTip;
            }
        }
        /// <summary>
        /// Picker for GoodsNameText, listing distinct LOCAL_GOODS_NAME values, with the same flow
        /// as More1.
        /// </summary>
        private void More2(object sender, RoutedEventArgs e)
        {
            MainWindow front = new MainWindow("2");
            Grid grid = front.GetGrid();
            SelectWindow select = new SelectWindow(front, "select distinct LOCAL_GOODS_NAME from lgty_invoice order by LOCAL_GOODS_NAME", "LOCAL_GOODS_NAME");
            grid.Children.Add(select);
            front.Width = 500;
            front.Height = 510;
            front.ShowDialog();
            if (!select.Result.Equals(""))
            {
                GoodsNameText.Text = select.Result;
            }
            if (select.Result.Equals("0.00"))
            {
                GoodsNameText.Text = KeywordTip;
            }
        }
        /// <summary>
        /// Picker for RcvInvNameText, listing distinct local_bill_payer_id values, the column that
        /// box filters on tab 2.
        /// </summary>
        private void More_Click(object sender, RoutedEventArgs e)
        {
            MainWindow front = new MainWindow("3");
            Grid grid = front.GetGrid();
            SelectWindow select = new SelectWindow(front, "select distinct local_bill_payer_id from lgty_invoice order by local_bill_payer_id", "local_bill_payer_id");
            grid.Children.Add(select);
            front.Width = 500;
            front.Height = 510;
            front.ShowDialog();
            if (!select.Result.Equals(""))
            {
                RcvInvNameText.Text = select.Result;
            }
            if (select.Result.Equals("0.00"))
            {
                RcvInvNameText.Text = KeywordTip;
            }
        }
        /// <summary>
        /// Picker for RcvNameText, listing distinct local_payer_tax_registration_name values.
        /// </summary>
        private void More3(object sender, RoutedEventArgs e)
        {
            MainWindow front = new MainWindow("4");
            Grid grid = front.GetGrid();
            SelectWindow select = new SelectWindow(front, "select distinct local_payer_tax_registration_name from lgty_invoice order by local_payer_tax_registration_name", "local_payer_tax_registration_name");
            grid.Children.Add(select);
            front.Width = 500;
            front.Height = 510;
            front.ShowDialog();
            if (!select.Result.Equals(""))
            {
                RcvNameText.Text = select.Result;
            }
            if (select.Result.Equals("0.00"))
            {
                RcvNameText.Text = KeywordTip;
            }
        }
        /// <summary>
        /// Picker for ShipperNameText, listing distinct local_payee_tax_registration_id values.
        /// </summary>
        private void More4(object sender, RoutedEventArgs e)
        {
            MainWindow front = new MainWindow("5");
            Grid grid = front.GetGrid();
            SelectWindow select = new SelectWindow(front, "select distinct local_payee_tax_registration_id from lgty_invoice order by local_payee_tax_registration_id", "local_payee_tax_registration_id");
            grid.Children.Add(select);
            front.Width = 500;
            front.Height = 510;
            front.ShowDialog();
            if (!select.Result.Equals(""))
            {
                ShipperNameText.Text = select.Result;
            }
            if (select.Result.Equals("0.00"))
            {
                ShipperNameText.Text = KeywordTip;
            }
        }

        /// <summary>
        /// Picker for PurchaseText, listing distinct local_province values for tab 3.
        /// </summary>
        private void MorePurchase_Click(object sender, RoutedEventArgs e)
        {
            MainWindow front = new MainWindow("6");
            Grid grid = front.GetGrid();
            SelectWindow select = new SelectWindow(front, "select distinct local_province from lgty_invoice order by local_province", "local_province");
            grid.Children.Add(select);
            front.Width = 500;
            front.Height = 510;
            front.ShowDialog();
            if (!select.Result.Equals(""))
            {
                PurchaseText.Text = select.Result;
            }
            if (select.Result.Equals("0.00"))
            {
                PurchaseText.Text = KeywordTip;
            }
        }

        /// <summary>
        /// Opens ExportExcelMenu below the export1 button instead of exporting directly.
        /// </summary>
        private void Export_Click(object sender, RoutedEventArgs e)
        {
            ExportExcelMenu.PlacementTarget = export1;
            ExportExcelMenu.Placement = PlacementMode.Bottom;
            ExportExcelMenu.IsOpen = true;
        }

        /// <summary>
        /// Normalises an invoice-number box when it loses focus. An empty box whose name starts
        /// with "Start" becomes "00000000"; other non-empty text is left-padded with zeros to eight
        /// characters, e.g. "123" becomes "00000123". Empty end boxes stay empty, which keeps the
        /// range filter off, and texts longer than eight characters are unchanged.
        /// </summary>
        private void DGIO_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;

            if (tb.Name.StartsWith("Start") && tb.Text.Equals(""))
            {
                tb.Text = "00000000";
            }
            else if (tb.Text.Length > 0)
            {
                tb.Text = tb.Text.PadLeft(8, '0');
            }
            
        }

        /// <summary>
        /// Selecting all text on focus lets a newly typed number replace the old one.
        /// </summary>
        private void DGIO_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                (sender as TextBox).SelectAll();
            }
        }

        /// <summary>
        /// The row header is the one-based row number. One digit gets a leading 0 and two spaces
        /// (row 5 → "05  "); two or three digits get a leading 0 and one space (12 → "012 ", 345 →
        /// "0345 "); four or more digits are shown as they are.
        /// </summary>
        private void IOGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            var i = e.Row.GetIndex() + 1;
            string str = i.ToString();
            switch (str.Length)
            {
                case 1:
                    e.Row.Header = "0" + str + "  ";
                    break;
                case 2:
                case 3:
                    e.Row.Header = "0" + str + " ";
                    break;
                default:
                    e.Row.Header = str;
                    break;
            }
        }

        /// <summary>
        /// Runs the sum query of the selected tab; the cases must follow the tab order of
        /// TabControl1. The refresh actions and tab selection also call it.
        /// </summary>
        private void BtnCheck_OnClick(object sender, RoutedEventArgs e)
        {
            iskey = true;
            switch (TabControl1.SelectedIndex)
            {
                case 0:
                    RefreshStatisticsBtnOnClick(sender, e);
                    break;
                case 1:
                    RefreshStatisticsBtnOnClick1(sender, e);
                    break;
                case 2:
                    RefreshStatisticsBtnOnClick2(sender, e);
                    break;
                case 3:
                    RefreshStatisticsBtnOnClick3(sender, e);
                    break;
            }
        }

        /// <summary>
        /// Runs the detail query of the selected tab, dispatched the same way.
        /// </summary>
        private void StartInvoiceBtn(object sender, RoutedEventArgs e)
        {
            switch (TabControl1.SelectedIndex)
            {
                case 0:
                    StartStatisticsBtnOnClick(sender, e);
                    break;
                case 1:
                    StartStatisticsBtnOnClick1(sender, e);
                    break;
                case 2:
                    StartStatisticsBtnOnClick2(sender, e);
                    break;
                case 3:
                    StartStatisticsBtnOnClick3(sender, e);
                    break;
            }
        }

        /// <summary>
        /// Exports the selected rows of the current tab's grid together with that tab's stored
        /// table, which is null until the tab has run a query.
        /// </summary>
        private void BtnExport_Click(object sender, RoutedEventArgs e)
        {
            switch (TabControl1.SelectedIndex)
            {
                case 0:
                    OperatorDataTable.ExportSelectedToExcel(dt, grid);
                    break;
                case 1:
                    OperatorDataTable.ExportSelectedToExcel(yjtb, grid1);
                    break;
                case 2:
                    OperatorDataTable.ExportSelectedToExcel(fptb, grid2);
                    break;
                case 3:
                    OperatorDataTable.ExportSelectedToExcel(dztb, grid3);
                    break;
            }
        }

        /// <summary>
        /// Exports the whole stored table of the current tab, whatever rows are selected.
        /// </summary>
        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            switch (TabControl1.SelectedIndex)
            {
                case 0:
                    OperatorDataTable.ExportAllToExcel(dt);
                    break;
                case 1:
                    OperatorDataTable.ExportAllToExcel(yjtb);
                    break;
                case 2:
                    OperatorDataTable.ExportAllToExcel(fptb);
                    break;
                case 3:
                    OperatorDataTable.ExportAllToExcel(dztb);
                    break;
            }
        }


        /// <summary>
        /// Lets main-row digits, number-pad digits and the key reported as Decimal reach the box;
        /// every other key is marked handled and is not typed.
        /// </summary>
        private void StartInvoiceCode_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) ||
                (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key.ToString().Equals("Decimal"))
                e.Handled = false;
            else
                e.Handled = true;
        }

        /// <summary>
        /// Keeps only digit characters. When the text does not parse as an int or contains '0', it
        /// is rebuilt from its digits, e.g. "12a3" becomes "123". Digit strings above int.MaxValue
        /// fail TryParse too, so they also go through the rebuild, which leaves them unchanged.
        /// </summary>
        private void TextBoxValueChange(object sender, TextChangedEventArgs e)
        {
            TextBox dateTime = sender as TextBox;
            int x = 0;
            if (!int.TryParse(dateTime.Text, out x) || dateTime.Text.Contains("0"))
            {
                string charString = "";
                foreach (var selectChar in dateTime.Text)
                {
                    if (selectChar >= '0' && selectChar <= '9')
                        charString += selectChar;
                }
                dateTime.Text = charString;
                // Moves the caret after the last digit so typing continues at the end of the
                // rebuilt text.
                dateTime.SelectionStart = dateTime.Text.Length;
            }

        }

        /// <summary>
        /// Opens RefreshDataMenu below the refresh button; the two refresh choices are handled
        /// below.
        /// </summary>
        private void btnRefreshInvoice_OnClick(object sender, RoutedEventArgs e)
        {
            RefreshDataMenu.PlacementTarget = btnRefreshInvoice;
            RefreshDataMenu.Placement = PlacementMode.Bottom;
            RefreshDataMenu.IsOpen = true;
        }

        /// <summary>
        /// Calls Co.Increment, then reruns the selected tab's sum query so the grid shows the
        /// current data.
        /// </summary>
        private void BtnIncrementRefresh_OnClick(object sender, RoutedEventArgs e)
        {
            Co.Increment();
            BtnCheck_OnClick(sender, e);
        }

        /// <summary>
        /// Calls Co.Complete, then reruns the selected tab's sum query.
        /// </summary>
        private void BtnAdvancedRefresh_OnClick(object sender, RoutedEventArgs e)
        {
            Co.Complete();
            BtnCheck_OnClick(sender, e);
        }

        /// <summary>
        /// On tab selection, reruns the selected tab's sum query only when Co.GetHWFPOrJDC returns
        /// "全部"; for any other value the grid keeps its previous result.
        /// </summary>
        private void TabItem_Selected(object sender, RoutedEventArgs e)
        {
            if (Co.GetHWFPOrJDC().Equals("全部"))
            {
                BtnCheck_OnClick(sender, e);
            }
        }
    }
}
