using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BaseForm;
using DRASATRA.Common;
using InvoiceToolsA.OperatorsDD;

namespace TicketSelect.Window
{
    using Common = DRASATRA.Common.Common;
    using MainWindow = BaseForm.MainWindow;

    /// <summary>
    /// 货运发票查看
    /// </summary>
    public partial class InvoiceFreightWindows : UserControl
    {
        /// <summary>
        /// 查询结果集
        /// </summary>
        private System.Data.DataTable queryData;
        /// <summary>
        /// 未导入全局变量
        /// </summary>
        private bool unImport = false;

        public InvoiceFreightWindows()
        {
            Login.LogNow();
            InitializeComponent();
            btnRefreshInvoice.Background = OperatorDataTable.CreateRefreshBrush();
            // The default range runs from the first day of the current month to today.
            StartDate.Text = System.DateTime.Now.ToString("yyyy-MM-01");
            EndDate.Text = DateTime.Today.ToLongDateString();
            // Both filters start on index 1, the 正票 and 正常 choices, not on 全部.
            PosNegInvoiceComboBox.SelectedIndex = 1;
            CancelInvoiceComboBox.SelectedIndex = 1;
        }

        /// <summary>   
        /// 发票代码抬头查询
        /// </summary>   
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TicketingBtn_Click(object sender, RoutedEventArgs e)
        {
            MainWindow win = new MainWindow("开票单位选择");
            Grid grid = win.GetGrid();

            SelectWindow sw = new SelectWindow(win, "select distinct ZTMC from T_FP_FreightXX order by ZTMC", "ZTMC");
            grid.Children.Add(sw);
            win.Width = 500;
            win.Height = 510;
            win.ShowDialog();
            // An empty result means the dialog closed without a choice, so the text is left as it
            // was; the "0.00" result (nothing chosen) is first copied in and then replaced by the placeholder, which
            // the search treats as "no filter".
            if (!(sw.Result.Equals("")))
            {
                TicketingText.Text = (string)sw.Result;
            }
            if (sw.Result.Equals("0.00"))
            {
                TicketingText.Text = "开票单位选择";
            }
        }

        private void ConsigneeBtn_Click(object sender, RoutedEventArgs e)
        {
            MainWindow win = new MainWindow("收票单位选择");
            Grid grid = win.GetGrid();

            SelectWindow sw = new SelectWindow(win, "select distinct GFMC from T_FP_FreightXX order by GFMC", "GFMC");
            grid.Children.Add(sw);
            win.Width = 500;
            win.Height = 510;
            win.ShowDialog();
            if (!(sw.Result.Equals("")))
            {
                ConsigneeText.Text = (string)sw.Result;
            }
            if (sw.Result.Equals("0.00"))
            {
                ConsigneeText.Text = "收票单位选择";
            }
        }

        private void ConsignorBtn_Click(object sender, RoutedEventArgs e)
        {
            MainWindow win = new MainWindow("托运单位选择");
            Grid grid = win.GetGrid();

            SelectWindow sw = new SelectWindow(win, "select distinct XFMC from T_FP_FreightXX order by XFMC", "XFMC");
            grid.Children.Add(sw);
            win.Width = 500;
            win.Height = 510;
            win.ShowDialog();
            if (!(sw.Result.Equals("")))
            {
                ConsignorText.Text = (string)sw.Result;
            }
            if (sw.Result.Equals("0.00"))
            {
                ConsignorText.Text = "托运单位选择";
            }
        }

        private void CargoinformationBtn_Click(object sender, RoutedEventArgs e)
        {
            MainWindow win = new MainWindow("货物类型选择");
            Grid grid = win.GetGrid();

            SelectWindow sw = new SelectWindow(win, "select distinct MarkName from T_FP_FreightXX order by MarkName", "MarkName");
            grid.Children.Add(sw);
            win.Width = 500;
            win.Height = 510;
            win.ShowDialog();
            if (!(sw.Result.Equals("")))
            {
                CargoinformationText.Text = (string)sw.Result;
            }
            if (sw.Result.Equals("0.00"))
            {
                CargoinformationText.Text = "货物类型选择";
            }
        }

        private void SearchInfo_Click(object sender, RoutedEventArgs e)
        {
            // A picker with no date stops the search with the same message, as SelectedDate.Value
            // is read below.
            if (!StartDate.SelectedDate.HasValue || !EndDate.SelectedDate.HasValue || StartDate.SelectedDate > EndDate.SelectedDate)
            {
                MessageBox.Show("开始日期不能大于结束日期", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            long startCode, endCode;
            if (long.TryParse(StartInvoiceCode.Text, out startCode) && long.TryParse(EndInvoiceCode.Text, out endCode) && startCode > endCode)
            {
                MessageBox.Show("起始发票号码不能大于截止发票号码", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            unImport = true;
            string Sql = "";
            // In the non-flat module each invoice must also have a matching row in T_JW_FREIGHTEXT
            // on date, number and code, so invoices without that row are left out.
            if (Common.IsFlatMoudle())
                Sql = string.Format(@" SELECT  KPRQ,FPHM,FPDM,ZTMC,GFMC,GFYHZH,GFDZDH,XFMC,YHZH,XFDZDH,HJJE,SE,JSHJ,SLTYPE,MarkName,(CASE WHEN STATUS = '失效' THEN '废票' ELSE '正常' END) AS STATUS,MarkCode,PosNeg,BZ,SLTYPE FROM [T_FP_FreightXX] WHERE  ( KPRQ>='{0}' AND  KPRQ<='{1}' ) ", StartDate.SelectedDate.Value.ToString("yyyyMMdd"), EndDate.SelectedDate.Value.ToString("yyyyMMdd"));
            else
                Sql = string.Format(@" SELECT A.KPRQ,A.FPHM,A.FPDM,ZTMC,GFMC,GFYHZH,GFDZDH,XFMC,XFYHZH,XFDZDH,HJJE,SE,JSHJ,A.SLTYPE,MarkName,(CASE WHEN STATUS = '失效' THEN '废票' ELSE '正常' END) AS STATUS,MarkCode,PosNeg,BZ,A.SLTYPE FROM [T_FP_FreightXX] AS A
			JOIN [T_JW_FREIGHTEXT] AS B ON    ( A.KPRQ = B.KPRQ  AND  A.FPHM = B.FPHM  AND  A.FPDM = B.FPDM )    WHERE  ( A.KPRQ>='{0}' AND  A.KPRQ<='{1}' ) ", StartDate.SelectedDate.Value.ToString("yyyyMMdd"), EndDate.SelectedDate.Value.ToString("yyyyMMdd"));

            //传入开始发票号码
            if (!string.IsNullOrEmpty(StartInvoiceCode.Text) && !string.IsNullOrEmpty(EndInvoiceCode.Text))
            {
                // The range filter applies only when both boxes are filled, and FPHM is compared
                // as text, so both ends must be padded to eight digits to order correctly; for
                // example "00000123" sorts below "00001000", while "123" would sort above "1000".
                // In the non-flat module FPHM is in both joined tables, so it is taken from A.
                Sql += string.Format(" AND ( {2}FPHM >= '{0}' AND {2}FPHM <= '{1}' ) ", InvoiceDBHelper.EscapeSql(StartInvoiceCode.Text), InvoiceDBHelper.EscapeSql(EndInvoiceCode.Text), Common.IsFlatMoudle() ? "" : "A.");
            }

            //传入发票状态
            if (!CancelInvoiceComboBox.Text.ToString().Equals("全部"))
            {
                if (CancelInvoiceComboBox.Text.ToString().Equals("正常"))
                {
                    // The STATUS alias is '废票'/'正常', but this WHERE condition tests the stored
                    // value '失效'.
                    Sql += string.Format(" AND  NOT ( STATUS = '失效')", new object[0]);
                }
                else if (CancelInvoiceComboBox.Text.ToString().Equals("废票"))
                {
                    Sql += string.Format(" AND  ( STATUS = '失效')", new object[0]);
                }

            }

            if (!PosNegInvoiceComboBox.Text.ToString().Equals("全部"))
            {
                if (PosNegInvoiceComboBox.Text.ToString().Equals("正票"))
                {
                    Sql += string.Format(" AND  ( PosNeg = '蓝票')", new object[0]);
                }
                else if (PosNegInvoiceComboBox.Text.ToString().Equals("负票"))
                {
                    Sql += string.Format(" AND  ( PosNeg = '红票')", new object[0]);
                }
            }

            //传入开票单位
            if (!TicketingText.Text.ToString().Equals("开票单位选择"))
            {
                // The picker returns several names joined by commas, and each one becomes its own
                // equality test.
                string[] Ticketing = (TicketingText.Text).Split(',');
                Sql += " AND  (";
                for (int i = 0; i < Ticketing.Length; i++)
                {
                    Sql += string.Format(" ZTMC = '{0}' OR  ", InvoiceDBHelper.EscapeSql(Ticketing[i]));
                }
                // Each name adds " OR  " (four characters), so cutting the last four leaves a
                // closed list of alternatives; for example "a,b" becomes " ZTMC = 'a' OR   ZTMC =
                // 'b'".
                Sql = Sql.Substring(0, Sql.Length - 4);
                Sql += " )";
            }

            //传入收票单位
            if (!ConsigneeText.Text.ToString().Equals("收票单位选择"))
            {
                string[] Consignee = (ConsigneeText.Text).Split(',');
                Sql += " AND  (";
                for (int i = 0; i < Consignee.Length; i++)
                {
                    Sql += string.Format(" GFMC = '{0}' OR  ", InvoiceDBHelper.EscapeSql(Consignee[i]));
                }
                Sql = Sql.Substring(0, Sql.Length - 4);
                Sql += " )";
            }

            //传入托运单位
            if (!ConsignorText.Text.ToString().Equals("托运单位选择"))
            {
                string[] Consignor = (ConsignorText.Text).Split(',');
                Sql += " AND  (";
                for (int i = 0; i < Consignor.Length; i++)
                {
                    Sql += string.Format(" XFMC = '{0}' OR  ", InvoiceDBHelper.EscapeSql(Consignor[i]));
                }
                Sql = Sql.Substring(0, Sql.Length - 4);
                Sql += " )";
            }

            //传入货物类型
            if (!CargoinformationText.Text.ToString().Equals("货物类型选择"))
            {
                string[] Cargoinformation = (CargoinformationText.Text).Split(',');
                Sql += " AND  (";
                for (int i = 0; i < Cargoinformation.Length; i++)
                {
                    Sql += string.Format(" MarkName = '{0}' OR  ", InvoiceDBHelper.EscapeSql(Cargoinformation[i]));
                }
                Sql = Sql.Substring(0, Sql.Length - 4);
                Sql += " )";
            }

            //传入备注信息
            if (!RemarkText.Text.Trim().Equals(""))
            {
                Sql += string.Format(" AND   ( BZ LIKE '%{0}%' ) ", InvoiceDBHelper.EscapeSql(RemarkText.Text.Trim()));
            }

            Sql += " ORDER BY FPHM,KPRQ ";

            // The filters are spliced into the SQL text, so every user-entered value above passes
            // through InvoiceDBHelper.EscapeSql first; the date bounds are formatted as yyyyMMdd strings,
            // so KPRQ comparisons are string comparisons and rely on the same fixed-width format.
            queryData = SqliteHelper.query(Sql, Common.GetDataBasePath());
            // The totals loop below reads the amount columns HJJE, SE and JSHJ from this table.
            OperatorDataTable.FormatDisplayColumns(ref queryData);
            OperatorDataTable.FormatTaxRateColumn(ref queryData, 1, Common.IsFlatMoudle());

            huoyun.ItemsSource = queryData.DefaultView;
            OperatorDataTable.SetGridColumnStyles(ref huoyun);
            double totalNum = 0.0;
            double totalAmt = 0.0;
            double totalTax = 0.0;
            foreach (System.Data.DataRow p in queryData.Rows)
            {
                double total, tmpAmt, tmpTax;
                total = tmpAmt = tmpTax = 0.0;
                // A row counts toward the sums only if all three values parse; if any one fails,
                // the row adds nothing to any of the three totals, yet it is still counted in the
                // row total below.
                if (double.TryParse(p["HJJE"].ToString(), out tmpAmt) &&
                    double.TryParse(p["SE"].ToString(), out tmpTax) &&
                    double.TryParse(p["JSHJ"].ToString(), out total))
                {
                    // totalNum holds HJJE (合计金额), totalAmt SE (合计税额) and totalTax JSHJ (价税合计); the labels
                    // below follow those contents, not the variable names.
                    totalNum += tmpAmt;
                    totalAmt += tmpTax;
                    totalTax += total;
                }
            }
            txtTotalNum.Text = "总计：" + queryData.Rows.Count;
            txtTotalAMT.Text = "    金额：" + totalNum.ToString("0.00");
            txtTotalTax.Text = "    税额：" + totalAmt.ToString("0.00");
            txtTotalAMTTax.Text = "    价税合计：" + totalTax.ToString("0.00");
            // The summary is still updated for an empty result, so the status bar shows zeros
            // before the message appears.
            if (queryData.Rows.Count.Equals(0))
            {
                MessageBox.Show("查询数据为空", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

        }

        /// <summary>
        /// 导出选中    
        /// Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportSelectedToExcel_OnClick(object sender, RoutedEventArgs e)
        {
            OperatorDataTable.ExportSelectedToExcel(queryData, huoyun);
        }
        /// <summary>
        /// 导出选全部    
        /// Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param> 
        private void ExportAllToExcel_OnClick(object sender, RoutedEventArgs e)
        {
            OperatorDataTable.ExportAllToExcel(queryData);
        }
        /// <summary>
        /// 导出    
        /// Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnExport_OnClick(object sender, RoutedEventArgs e)
        {
            // A left click opens the export menu under the button; without this it would open only
            // on a right click.
            ExportExcelMenu.PlacementTarget = export;
            ExportExcelMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            ExportExcelMenu.IsOpen = true;
        }

        private void InvoiceCode_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;

            if (tb.Name.StartsWith("StartInvoiceCode") && tb.Text.Equals(""))
            {
                tb.Text = "00000000";
                return;
            }
            // Eight-digit padding keeps the text comparison on FPHM in step with numeric order; an
            // empty start box becomes "00000000" so the lower bound takes in every number, and an
            // empty end box stays empty, so there is no upper bound.
            if (tb.Text.Length > 0)
                tb.Text = tb.Text.PadLeft(8, '0');
        }
        //编辑框中内容选中
        private void InvoiceCode_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
                (sender as TextBox).SelectAll();

        }

        private void huoyun_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so one is added; numbers of up to three digits are shown
            // with a leading zero and a trailing space, so row 5 shows "05 " and row 123 shows
            // "0123 ", while 1000 and above appear unchanged.
            int rowIndex = e.Row.GetIndex() + 1;
            string str = rowIndex.ToString();
            switch (str.Length)
            {
                case 1:
                    e.Row.Header = "0" + str + " ";
                    break;
                case 2:
                    e.Row.Header = "0" + str + " ";
                    break;
                case 3:
                    e.Row.Header = "0" + str + " ";
                    break;
                default:
                    e.Row.Header = str;
                    break;
            }
        }

        private void KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only the top-row digits, keypad digits and Backspace reach the box; every other key,
            // Tab and the arrow keys included, is swallowed here.
            if ((e.Key >= System.Windows.Input.Key.D0 && e.Key <= System.Windows.Input.Key.D9) ||
                (e.Key >= System.Windows.Input.Key.NumPad0 && e.Key <= System.Windows.Input.Key.NumPad9) ||
                e.Key.ToString() == "Back")
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// 发票代码文本框，限制只能输入数字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox box = sender as TextBox;
            int i = 0;
            // Any text that is not a plain int, or that contains "00", is rebuilt from its digits
            // only, which also strips pasted non-digit characters; the caret then moves to the
            // end, because resetting Text would otherwise leave it at the start.
            if (!int.TryParse(box.Text, out i) || box.Text.Contains("00"))
            {
                string tt = "";
                foreach (char c in box.Text)
                {
                    if (c <= '9' && c >= '0')
                    {
                        tt += c;
                    }
                }
                box.Text = tt;
                box.SelectionStart = box.Text.Length;
            }
        }


        /// <summary>
        /// 刷新数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefreshInvoice_Click(object sender, RoutedEventArgs e)
        {
            // The refresh menu is opened on a left click in the same way.
            RefreshDataMenu.PlacementTarget = btnRefreshInvoice;
            RefreshDataMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            RefreshDataMenu.IsOpen = true;
        }

        /// <summary>
        /// 开具数据刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdvancedRefresh_Click(object sender, RoutedEventArgs e)
        {
            Common.RefreshAdvancedData();
            // The query reruns after the refresh so the grid shows the new data; it uses the
            // filters as they are now.
            SearchInfo_Click(sender, e);
        }

        /// <summary>
        /// 增量刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnIncrementRefresh_Click(object sender, RoutedEventArgs e)
        {
            Common.RefreshIncrementData();
            SearchInfo_Click(sender, e);
        }

        private void btnOldDataMigration_Click(object sender, RoutedEventArgs e)
        {
            // The grid is requeried only when the conversion reports "ToV2".
            if (Common.ToV2().Equals("ToV2"))//数据转化结束
            {
                SearchInfo_Click(sender, e);
            }
        }
    }
}
