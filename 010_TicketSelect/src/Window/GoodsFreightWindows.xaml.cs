/*
 * A query panel for freight invoice records. It reads the filter controls, builds one SQLite query
 * over Hztong joined to Yusuan and OilManage, binds the result to the grid and sums the amount,
 * tax and tax-inclusive columns. The name pickers write a chosen name into the name boxes, or the
 * markers 212/213/214, which the query treats as no filter. The number boxes are kept to digits
 * and padded to eight characters when they lose focus, which the voucher range check and filter
 * rely on. The refresh items and the export handlers reuse SelectButton_Click and the table dt
 * from the last query.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BaseForm;
using InvoiceToolsA.OperatorsDD;

namespace TicketSelect.Window
{
    /// <summary>
    /// GoodsFreightWindows.xaml 的交互逻辑
    /// </summary>
    public partial class GoodsFreightWindows : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Table from the most recent query, read by both export handlers; it stays null until
        /// SelectButton_Click has run once.
        /// </summary>
        private DataTable dt;
        private Boolean isQuery = false;

        public GoodsFreightWindows()
        {
            InitializeComponent();

            btnRefreshInvoice.Background = OperatorDataTable.CreateRefreshBrush();

            // Both pickers start on today, written as short and long date text in the current
            // culture, which the DatePicker parses into the SelectedDate that the query reads.
            this.StartDate.Text = DateTime.Now.ToString("d");
            this.EndDate.Text = DateTime.Today.ToLongDateString();

            this.PosNegInvoiceComboBox.SelectedIndex = 1;
            this.CancelInvoiceComboBox.SelectedIndex = 1;
        }

        private void RcvInvNameMore_Click(object sender, RoutedEventArgs e)
        {
            // Shows a modal list of distinct RcvInvName values from Hztong, and after ShowDialog
            // returns copies the picked value into the filter box.
            BaseForm.MainWindow w = new BaseForm.MainWindow("提货单位：发票");
            Grid g = w.GetGrid();
            SelectWindow sw = new SelectWindow(w, "select distinct RcvInvName from Hztong order by RcvInvName", "RcvInvName");
            g.Children.Add(sw);
            w.Width = 500;
            w.Height = 510;
            w.ShowDialog();
            if (!sw.Result.Equals(""))
            {
                this.RcvInvNameText.Text = sw.Result;
            }
            // This check runs after the copy above, so a result of exactly "0.00" is first written
            // and then replaced by the marker 212, which SelectButton_Click reads as no filter.
            if (sw.Result.Equals("0.00"))
                this.RcvInvNameText.Text = "212";
        }
        private void RcvNameMore_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as RcvInvNameMore_Click but over RcvName; a "0.00" result becomes the
            // marker 213.
            BaseForm.MainWindow w = new BaseForm.MainWindow("提货单位：收票");
            Grid g = w.GetGrid();
            SelectWindow sw = new SelectWindow(w, "select distinct RcvName from Hztong order by RcvName", "RcvName");
            g.Children.Add(sw);
            w.Width = 500;
            w.Height = 510;
            w.ShowDialog();
            if (!sw.Result.Equals(""))
            {
                this.RcvNameText.Text = sw.Result;
            }
            if (sw.Result.Equals("0.00"))
                this.RcvNameText.Text = "213";
        }
        private void ShipperNameMore_Click(object sender, RoutedEventArgs e)
        {
            // Same flow over ShipperName; a "0.00" result becomes the marker 214.
            BaseForm.MainWindow w = new BaseForm.MainWindow("提货单位：客户");
            Grid g = w.GetGrid();
            SelectWindow sw = new SelectWindow(w, "select distinct ShipperName from Hztong order by ShipperName", "ShipperName");
            g.Children.Add(sw);
            w.Width = 500;
            w.Height = 510;
            w.ShowDialog();
            if (!sw.Result.Equals(""))
            {
                this.ShipperNameText.Text = sw.Result;
            }
            if (sw.Result.Equals("0.00"))
                this.ShipperNameText.Text = "214";
        }

        private void SelectButton_Click(object sender, RoutedEventArgs e)
        {
            // A picker with no date stops the query with the same message as a start date after
            // the end date.
            if (!this.StartDate.SelectedDate.HasValue || !this.EndDate.SelectedDate.HasValue || this.StartDate.SelectedDate.Value > this.EndDate.SelectedDate.Value)
            {
                System.Windows.MessageBox.Show("开票日期起始日期不能大于截止日期", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // Both fields are kept to digits by the key and text handlers, and LostFocus refills
            // an empty box.
            if (long.Parse(this.StartInvoiceCode.Text) > long.Parse(this.EndInvoiceCode.Text))
            {
                System.Windows.MessageBox.Show("发票代码起始日期不能大于截止日期", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // From here on there is no further validation; every control is read as it stands and
            // appended to one SQL string.
            this.isQuery = true;

            string SQLStatement = "";
            if (DRASATRA.Client.Invoice.Utils.IsDetailMode())
            {
                // Both branches select the same columns and differ only in the date condition.
                // Here Date() drops the time part of AccountDate and is compared as text against
                // the yyyy-MM-dd bounds, inclusive at both ends. The Chinese aliases are looked up
                // by name further down when totals are computed.
                SQLStatement = String.Format("select OilManage.[Year],OilManage.[Month],(case OilManage.[Month] = 12 when 1 then OilManage.[Year] || '-' || substr(OilManage.[Month] || '00000',1,5) else OilManage.[Year] || '-' || OilManage.[Month] end ) as '开票月',Hztong.Code as '发票代码',Hztong.Voucher as '发票号码',Hztong.[QuantityInWords] as '大写金额',Hztong.[Quantity] as '小写金额',Hztong.DepotName as '仓库',OilManage.Name as '品名',Yusuan.BillNumber AS '单据编号',OrderNum as '订单号',(case LayOutType =0 when 1 then '案件' end ) as '排版方式',Hztong.AccountDate as '开票日期',Hztong.Tax as '增值税',Hztong.TaxPay as '价税合计',(case Hztong.PrintCount when 0 then '' else '是' end ) as '是否打印',Hztong.RcvInvName as '发票单位',Hztong.RcvName as '收货单位',Hztong.ShipperName as '客户单位',(case Hztong.IsCancel when 1 then '是' else '否' end ) as '是否作废' from Hztong inner join Yusuan on Yusuan.Id = Hztong.CostId inner join OilManage on OilManage.Code = Yusuan.KuWei where Date(Hztong.AccountDate) between '{0}' and '{1}' ", this.StartDate.SelectedDate.Value.ToString("yyyy-MM-dd"), this.EndDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            }
            else 
            {
                SQLStatement = String.Format("select OilManage.[Year],OilManage.[Month],(case OilManage.[Month] = 12 when 1 then OilManage.[Year] || '-' || substr(OilManage.[Month] || '00000',1,5) else OilManage.[Year] || '-' || OilManage.[Month] end ) as '开票月',Hztong.Code as '发票代码',Hztong.Voucher as '发票号码',Hztong.[QuantityInWords] as '大写金额',Hztong.[Quantity] as '小写金额',Hztong.DepotName as '仓库',OilManage.Name as '品名',Yusuan.BillNumber AS '单据编号',OrderNum as '订单号',(case LayOutType =0 when 1 then '案件' end ) as '排版方式',Hztong.AccountDate as '开票日期',Hztong.Tax as '增值税',Hztong.TaxPay as '价税合计',(case Hztong.PrintCount when 0 then '' else '是' end ) as '是否打印',Hztong.RcvInvName as '发票单位',Hztong.RcvName as '收货单位',Hztong.ShipperName as '客户单位',(case Hztong.IsCancel when 1 then '是' else '否' end ) as '是否作废' from Hztong inner join Yusuan on Yusuan.Id = Hztong.CostId inner join OilManage on OilManage.Code = Yusuan.KuWei where Date(Hztong.AccountDate) <= '{0}' ", this.StartDate.SelectedDate.Value.ToString("yyyy-MM-dd"), this.EndDate.SelectedDate.Value.ToString("yyyy-MM-dd"));

            }
            if (!string.IsNullOrEmpty(StartInvoiceCode.Text) && !string.IsNullOrEmpty(EndInvoiceCode.Text))
            {

                // Vouchers are compared as text, so the bounds only order like numbers because
                // TextBox_LostFocus pads both to the same eight-character width, for example 123
                // becomes 00000123.
                SQLStatement += String.Format(" AND Hztong.Voucher >= '{0}' AND Hztong.Voucher <= '{1}' ", EscapeSqlText(this.StartInvoiceCode.Text), EscapeSqlText(this.EndInvoiceCode.Text));
            }

            // 全部 adds nothing, 红发票 keeps negative quantities and 蓝发票 positive ones, so a row with
            // a quantity of zero is shown only under 全部. Any other text adds no condition.
            if (!this.PosNegInvoiceComboBox.Text.ToString().Equals("全部"))
            {
                if (this.PosNegInvoiceComboBox.Text.ToString().Equals("红发票"))
                {
                    SQLStatement += String.Format(" AND Quantity < 0 ");

                }
                else if (this.PosNegInvoiceComboBox.Text.ToString().Equals("蓝发票"))
                {
                    SQLStatement += String.Format(" AND Quantity > 0 ");
                }
            }

            // 已作废 and 未作废 map to IsCancel 1 and 0, and 全部 or any other text leaves cancellation
            // unfiltered.
            if (!this.CancelInvoiceComboBox.Text.ToString().Equals("全部"))
            {
                if (this.CancelInvoiceComboBox.Text.ToString().Equals("已作废"))
                {
                    SQLStatement += String.Format(" AND Hztong.IsCancel = 1 ");

                }
                else if (this.CancelInvoiceComboBox.Text.ToString().Equals("未作废"))
                {
                    SQLStatement += String.Format(" AND Hztong.IsCancel = 0 ");

                }
            }

            if (!this.ExpenseItemText.Text.ToString().Equals("全部"))
            {
                // Each comma piece is passed through NoRepeatString, quote-escaped and OR-ed, so
                // "A,B" gives " AND (OilManage.BrandId = 'A' or OilManage.BrandId = 'B')".
                string[] expenseItemList = ExpenseItemText.Text.Split(',');
                SQLStatement += @" AND (";
                for (int j = 0; j < expenseItemList.Length; j++)
                {
                    SQLStatement += String.Format(@"OilManage.BrandId = '{0}' or ", EscapeSqlText(DRASATRA.Client.Invoice.Utils.NoRepeatString(expenseItemList[j])));
                }
                // Drops the trailing " or " (four characters) left by the loop before the group is
                // closed.
                SQLStatement = SQLStatement.Substring(0, SQLStatement.Length - 4);
                SQLStatement += @")";
            }

            // "212", "213" and "214" act as the all-companies values for these boxes; the picker
            // handlers write them back when nothing is chosen, so any other text is taken as a comma
            // list of names.
            if (!this.RcvInvNameText.Text.ToString().Equals("212"))
            {
                // Same comma-list pattern as the expense items, here matching Hztong.RcvInvName.
                string[] RcvInvNameList = RcvInvNameText.Text.Split(',');
                SQLStatement += @" AND (";
                for (int j = 0; j < RcvInvNameList.Length; j++)
                {
                    SQLStatement += String.Format(@"Hztong.RcvInvName = '{0}' or ", EscapeSqlText(DRASATRA.Client.Invoice.Utils.NoRepeatString(RcvInvNameList[j])));
                }
                SQLStatement = SQLStatement.Substring(0, SQLStatement.Length - 4);
                SQLStatement += @")";
            }

            if (!this.RcvNameText.Text.ToString().Equals("213"))
            {
                // Comma list matched against Hztong.RcvName unless the box holds the marker 213.
                string[] RcvNameList = RcvNameText.Text.Split(',');
                SQLStatement += @" AND (";
                for (int j = 0; j < RcvNameList.Length; j++)
                {
                    SQLStatement += String.Format(@"Hztong.RcvName = '{0}' or ", EscapeSqlText(DRASATRA.Client.Invoice.Utils.NoRepeatString(RcvNameList[j])));
                }
                SQLStatement = SQLStatement.Substring(0, SQLStatement.Length - 4);
                SQLStatement += @")";
            }

            if (!this.ShipperNameText.Text.ToString().Equals("214"))
            {
                // Comma list matched against Hztong.ShipperName unless the box holds the marker
                // 214.
                string[] ShipperNameList = ShipperNameText.Text.Split(',');
                SQLStatement += @" AND (";
                for (int j = 0; j < ShipperNameList.Length; j++)
                {
                    SQLStatement += String.Format(@"Hztong.ShipperName = '{0}' or ", EscapeSqlText(DRASATRA.Client.Invoice.Utils.NoRepeatString(ShipperNameList[j])));
                }
                SQLStatement = SQLStatement.Substring(0, SQLStatement.Length - 4);
                SQLStatement += @")";
            }

            if (!this.CargoInfoText.Text.ToString().Equals("全部"))
            {
                // Comma list matched against Hztong.CargoInfo unless the box reads 全部.
                string[] CargoInfoList = CargoInfoText.Text.Split(',');
                SQLStatement += @" AND (";
                for (int j = 0; j < CargoInfoList.Length; j++)
                {
                    SQLStatement += String.Format(@"Hztong.CargoInfo = '{0}' or ", EscapeSqlText(DRASATRA.Client.Invoice.Utils.NoRepeatString(CargoInfoList[j])));
                }
                SQLStatement = SQLStatement.Substring(0, SQLStatement.Length - 4);
                SQLStatement += @")";
            }

            SQLStatement += @" order by OilManage.[Month];";

            // The result replaces dt before the formatting helpers run, so exports and totals both
            // see the formatted table.
            dt = SqliteHelper.query(SQLStatement, DRASATRA.Client.Invoice.Utils.GetConnectionString());
            OperatorDataTable.FormatDisplayColumns(ref dt);
            OperatorDataTable.FormatTaxRateColumn(ref dt, 1, DRASATRA.Client.Invoice.Utils.IsDetailMode());
            OperatorDataTable.HideColumns(ref dt, 1);
            huoyungrid.ItemsSource = dt.DefaultView;//绑定数据内容  

            OperatorDataTable.SetGridColumnStyles(ref huoyungrid);
            double TotalAMT = 0;
            double TotalTax = 0;
            double TotalAMTTax = 0;
            // A row is added only when all three columns parse, so a row with one empty or
            // non-numeric value adds nothing to any total. The column names must match the SQL
            // aliases, because the DataRow indexer throws for a missing column.
            foreach (DataRow r in dt.Rows)
            {
                double AMT = 0;
                double tax = 0;
                double TaxAMT = 0;
                if (double.TryParse(r["小写金额"].ToString(), out AMT) &&
                    double.TryParse(r["增值税"].ToString(), out tax) &&
                    double.TryParse(r["价税合计"].ToString(), out TaxAMT))
                {
                    TotalAMT += AMT;
                    TotalTax += tax;
                    TotalAMTTax += TaxAMT;
                }
            }

            txtTotalNum.Text = "总条数：" + dt.Rows.Count;
            // The "c" format uses the current culture's currency symbol and decimals.
            txtTotalAMT.Text = "总计金额：" + TotalAMT.ToString("c");
            txtTotalTax.Text = "总计税额：" + TotalTax.ToString("c");
            txtTotalAMTTax.Text = "总计价税：" + TotalAMTTax.ToString("c");

            if (dt.Rows.Count.Equals(0))
            {
                System.Windows.MessageBox.Show("查询不到相应结果", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

        }
        private static string EscapeSqlText(string value)
        {
            // Doubling each single quote keeps the value inside its quoted SQL literal, so O'Neil
            // becomes O''Neil; null is returned unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

        private void ExportSelected_Click(object sender, RoutedEventArgs e)
        {
            // Passes both the table and the grid so that only the rows selected in the grid are
            // exported.
            OperatorDataTable.ExportSelectedToExcel(dt, huoyungrid);
        }
        private void ExportAll_Click(object sender, RoutedEventArgs e)
        {
            OperatorDataTable.ExportAllToExcel(dt);
        }

        private void ExportToExcel_Click(object sender, RoutedEventArgs e)
        {
            // Opens the button's own context menu just below it, on a normal click rather than a
            // right-click.
            this.export.ContextMenu.PlacementTarget = this.export;
            this.export.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            this.export.ContextMenu.IsOpen = true;
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox rtext = sender as TextBox;
            // An empty Start box gets the lowest value back, and an empty End box the highest,
            // its start value.
            if (rtext.Name.StartsWith("Start") && rtext.Text.Equals(""))
            {
                rtext.Text = "00000000";
                return;
            }
            // Non-empty text is left-padded to eight characters, so 4521 becomes 00004521; longer
            // text is kept whole, not cut.
            rtext.Text = rtext.Text.Equals("") ? "99999999" : rtext.Text.PadLeft(8, '0');
        }

        private void TextGetFocus(object sender, RoutedEventArgs e)
        {
            // Selecting everything on focus lets the next keystroke replace a padded value such as
            // 00000000 instead of adding to it.
            if (sender is TextBox)
            {
                (sender as TextBox).SelectAll();
            }
        }


        private void DataView_RowIndex(object sender, DataGridRowEventArgs e)
        {
            // The header is the one-based row number, chosen by its digit count: row 1 shows
            // "00001  ", row 10 shows "0010  ", row 100 shows "00100  " and row 1000 shows "1000".
            switch ((e.Row.GetIndex() + 1).ToString().Length)
            {
                case 1:
                    e.Row.Header = "0000" + (e.Row.GetIndex() + 1) + "  ";
                    break;
                case 2:
                case 3:
                    e.Row.Header = "00" + (e.Row.GetIndex() + 1) + "  ";
                    break;
                default:
                    e.Row.Header = (e.Row.GetIndex() + 1).ToString();
                    break;
            }
        }

        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            //限制文本框只能输入数字（可粘贴进入） 
            if ((e.Key >= System.Windows.Input.Key.D0 && e.Key <= System.Windows.Input.Key.D9)
                    || (e.Key >= System.Windows.Input.Key.NumPad0 && e.Key <= System.Windows.Input.Key.NumPad9)
                    || e.Key.ToString() == "Decimal")
            {
                e.Handled = false;
                return;
            }
            // Every other key is swallowed. The Decimal key passes here, but
            // TextChanged_InputNumberOnly removes the point it types.
            e.Handled = true;
            return;
        }

        private void TextChanged_InputNumberOnly(object sender, TextChangedEventArgs e)
        {
            TextBox txtNum = sender as TextBox;
            int value = 0;
            // Text that int.TryParse accepts is kept as typed, and that includes a leading plus
            // sign or surrounding spaces; a minus sign is checked separately. For anything else
            // only ASCII digits survive, so a pasted 12.5 becomes 125.
            if (!int.TryParse(txtNum.Text, out value) || txtNum.Text.Contains("-"))
            { 
                string newText = "";
                foreach (char c in txtNum.Text)
                {
                    if (c >= '0' && c <= '9')
                    {
                        newText += c;
                    }
                }

                txtNum.Text = newText;
                // Assigning Text moves the caret to the start, so it is set back to the end for
                // further typing.
                txtNum.SelectionStart = txtNum.Text.Length;
            }
        }

        private void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            // Same bottom placement as the export menu; its items lead to the refresh handlers
            // below.
            this.btnRefreshInvoice.ContextMenu.PlacementTarget = this.btnRefreshInvoice;
            this.btnRefreshInvoice.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            this.btnRefreshInvoice.ContextMenu.IsOpen = true;
        }

        private void btnIncrementRefresh_Click(object sender, RoutedEventArgs e)
        {
            // After pulling new data the query reruns with the current filters. If the date or
            // voucher check fails, the data is still refreshed but the grid keeps its old rows.
            DRASATRA.Client.Invoice.Utils.GetIncrementData();
            SelectButton_Click(sender, e);
        }
        private void btnAdvancedRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Full reload, then the same rerun as the incremental refresh.
            DRASATRA.Client.Invoice.Utils.GetFullData();
            SelectButton_Click(sender, e);
        }

        private void btnOldDataMigration_Click(object sender, RoutedEventArgs e)
        {
            // The query reruns only when the permission check returns exactly "NO"; any other
            // answer leaves the grid as it is.
            if (DRASATRA.Client.Invoice.Utils.GetSystemDatePermission().Equals("NO"))
            {
                SelectButton_Click(sender, e);
            }
        }

    }
}
