/*
 * Lets the user filter invoice goods rows by date range, invoice code range, sign, cancellation
 * state, invoice type, customer, goods name, goods type and remark, then runs the assembled SQL
 * text against the configured SQLite file and shows the rows with totals. The two query handlers
 * build the statement the same way from label-supplied fragments; they differ in which fragments
 * they pick and in the refresh flag they set. The refresh menu items change a configuration switch
 * and then route into the second handler. The last result table is kept so the export menu items
 * can hand it to the Excel helpers, while the invoice code boxes share handlers that hold them to
 * digits and pad them when focus leaves.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Data;
using BaseForm;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using DRASATRA.client.Invoice.ExportInterfaces;
using InvoiceToolsA.OperatorsDD;

namespace TicketSelect.Window
{
    using MainWindow = BaseForm.MainWindow;

    /// <summary>
    /// GoodsVatWindows.xaml 的交互逻辑
    /// </summary>
    public partial class GoodsVatWindows : UserControl
    {
        public GoodsVatWindows()
        {
            // Application setup runs before InitializeComponent, so it is in place before the XAML
            // controls are created and before the label lookups below are used.
            Init.ExecAppInit();
            InitializeComponent();
            btnRefreshInvoice.Background = OperatorDataTable.CreateRefreshBrush();
            // The start picker gets the current moment formatted with the label-supplied pattern,
            // and the end picker gets today's long date string; both handlers later read
            // SelectedDate, not this text.
            StartDate.Text = DateTime.Now.ToString(getCN.GetLable.establishLable(4404));
            EndDate.Text = DateTime.Today.ToLongDateString();
            // Index 1 is selected in both combo boxes, so a fresh control starts on the second
            // item rather than on the one the query handlers treat as "no filter".
            PosNegInvoiceComboBox.SelectedIndex = 1;
            CancelInvoiceComboBox.SelectedIndex = 1;
        }
        /// <summary>
        /// Both query handlers set this to true before building their statement.
        /// </summary>
        private bool HasHideAllInvoice { get; set; }

        /// <summary>
        /// Holds the table from the most recent query so the export handlers work on the same rows
        /// the grid shows; it stays null until a query has run.
        /// </summary>
        DataTable dt_saveInvoice;
        /// <summary>
        /// 增量刷新或高级刷新标志
        /// 0为高级刷新，1为增量刷新
        /// </summary>
        private short IncrementRefreshFlag;
        /// <summary>
        /// Opens a modal picker sized 500 by 510 for customer names and copies its Result into the
        /// customer box once the dialog closes.
        /// </summary>
        private void CustomerNameMore_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mainWindow = new MainWindow(getCN.GetLable.establishLable(11000));
            Grid g = mainWindow.GetGrid();

            SelectWindow select = new SelectWindow(mainWindow, getCN.GetLable.establishLable(11016), getCN.GetLable.establishLable(1282));
            g.Children.Add(select);
            mainWindow.Width = 500;
            mainWindow.Height = 510;
            mainWindow.ShowDialog();
            // An empty Result leaves the box untouched, so cancelling the picker keeps the
            // previous filter.
            if (!select.Result.Equals(""))
            {
                CustomerNameText.Text = select.Result;
            }
            // This check runs after the copy above, so when Result equals the label for key 11182
            // it overrides that copy and restores the box to the default text that the query
            // handlers treat as "no customer filter".
            if (select.Result.Equals(getCN.GetLable.establishLable(11182)))
            {
                CustomerNameText.Text = getCN.GetLable.establishLable(1282);
            }
        }

        /// <summary>
        /// Same flow as the customer picker, but for goods names; the 11182 result resets the box
        /// to the default goods-name text.
        /// </summary>
        private void GoodsNameMore_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mainWindow = new MainWindow(getCN.GetLable.establishLable(11188));
            Grid g = mainWindow.GetGrid();

            SelectWindow select = new SelectWindow(mainWindow, getCN.GetLable.establishLable(11204), getCN.GetLable.establishLable(1258));
            g.Children.Add(select);
            mainWindow.Width = 500;
            mainWindow.Height = 510;
            mainWindow.ShowDialog();
            if (!select.Result.Equals(""))
            {
                GoodsNameText.Text = select.Result;
            }
            if (select.Result.Equals(getCN.GetLable.establishLable(11182)))
            {
                GoodsNameText.Text = getCN.GetLable.establishLable(1258);
            }
        }

        /// <summary>
        /// Validates the inputs, appends one SQL fragment per active filter to a base statement,
        /// runs it, binds the result to the grid and fills the four total boxes.
        /// </summary>
        private void selectExport_Click(object sender, RoutedEventArgs e)
        {
            // A picker with no date, or a start after the end, stops the query with the range
            // message.
            if (!StartDate.SelectedDate.HasValue || !EndDate.SelectedDate.HasValue || StartDate.SelectedDate > EndDate.SelectedDate)
            {
                MessageBox.Show(getCN.GetLable.establishLable(4428), getCN.GetLable.establishLable(1324), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            // The code range is compared numerically, so "00000123" and "123" count as equal; a
            // start code above the end code shows the range message and stops.
            if (long.Parse(StartInvoiceCode.Text) > long.Parse(EndInvoiceCode.Text))
            {
                MessageBox.Show(getCN.GetLable.establishLable(4462), getCN.GetLable.establishLable(1324), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            this.HasHideAllInvoice = true;
            IncrementRefreshFlag = 1;
            string sql = "";
            // The configuration switch picks between two base statements; each takes the start and
            // end dates as placeholders 0 and 1, formatted with the label-supplied pattern.
            if (ConfigData.BalanceFormalInvoice())
            {
                sql = String.Format(getCN.GetLable.establishLable(42856),
                     StartDate.SelectedDate.Value.ToString(getCN.GetLable.establishLable(644)),
                    EndDate.SelectedDate.Value.ToString(getCN.GetLable.establishLable(644)));
            }
            else
            {
                sql = String.Format(getCN.GetLable.establishLable(45238),
                   StartDate.SelectedDate.Value.ToString(getCN.GetLable.establishLable(644)),
                   EndDate.SelectedDate.Value.ToString(getCN.GetLable.establishLable(644)));
                
            }
            // The code range fragment is added only when both boxes hold text; one filled box
            // alone adds no code filter.
            if (!(string.IsNullOrEmpty(StartInvoiceCode.Text)) && !(string.IsNullOrEmpty(EndInvoiceCode.Text)))
            {
                sql += String.Format(getCN.GetLable.establishLable(47490),
                 StartInvoiceCode.Text,
                 EndInvoiceCode.Text);
            }
            // The label 6454 selection adds nothing; only the two other recognised texts add a
            // fragment, and any other text is ignored.
            if (!PosNegInvoiceComboBox.Text.ToString().Equals(getCN.GetLable.establishLable(6454)))
            {
                if (PosNegInvoiceComboBox.Text.ToString().Equals(getCN.GetLable.establishLable(6462)))
                {
                    sql += String.Format(getCN.GetLable.establishLable(47600));
                }
                else if (PosNegInvoiceComboBox.Text.ToString().Equals(getCN.GetLable.establishLable(6516)))
                {
                    sql += String.Format(getCN.GetLable.establishLable(47666));
                }
            }
            // Works like the sign filter above: label 6568 means no filter, and two other texts
            // each add their own fragment.
            if (!CancelInvoiceComboBox.Text.ToString().Equals(getCN.GetLable.establishLable(6568)))
            {
                if (CancelInvoiceComboBox.Text.ToString().Equals(getCN.GetLable.establishLable(6580)))
                {
                    sql += String.Format(getCN.GetLable.establishLable(47730));
                }
                else if (CancelInvoiceComboBox.Text.ToString().Equals(getCN.GetLable.establishLable(6640)))
                {
                    sql += String.Format(getCN.GetLable.establishLable(47798));
                }
            }
            // The text is trimmed before it is matched against the four known invoice type labels;
            // an unmatched type adds no fragment.
            if (InvoiceTypeComboBox.Text != getCN.GetLable.establishLable(10430))
            {
                if (InvoiceTypeComboBox.Text.Trim().Equals(getCN.GetLable.establishLable(414)))
                {
                    sql += getCN.GetLable.establishLable(47866);
                }
                else if (InvoiceTypeComboBox.Text.Trim().Equals(getCN.GetLable.establishLable(432)))
                {
                    sql += getCN.GetLable.establishLable(47940);
                }
                else if (InvoiceTypeComboBox.Text.Trim().Equals(getCN.GetLable.establishLable(488)))
                {
                    sql += getCN.GetLable.establishLable(48014);
                }
                else if (InvoiceTypeComboBox.Text.Trim().Equals(getCN.GetLable.establishLable(506)))
                {
                    sql += getCN.GetLable.establishLable(48088);
                }
            }

            // Anything other than the default label is read as a comma-separated list, with each
            // name escaped and wrapped in the per-item format between an opening fragment and a
            // closing fragment.
            if (!CustomerNameText.Text.ToString().Equals(getCN.GetLable.establishLable(1282)))
            {
                string[] arrCN = CustomerNameText.Text.Split(',');
                sql += getCN.GetLable.establishLable(10716);
                for (int i = 0; i < arrCN.Length; i++)
                {
                    sql += String.Format(getCN.GetLable.establishLable(48162), InvoiceDBHelper.EscapeSql(arrCN[i]));
                }
                // Removes the last four characters of the text, which only trims cleanly if the
                // per-item format ends with exactly four characters of joiner after each name.
                sql = sql.Substring(0, sql.Length - 4);
                sql += getCN.GetLable.establishLable(10800);
            }
            // Same list pattern as the customer filter, using the goods-name item format.
            if (!GoodsNameText.Text.ToString().Equals(getCN.GetLable.establishLable(1258)))
            {
                string[] arrGN = GoodsNameText.Text.Split(',');
                sql += getCN.GetLable.establishLable(10716);
                for (int i = 0; i < arrGN.Length; i++)
                {
                    sql += String.Format(getCN.GetLable.establishLable(48250), InvoiceDBHelper.EscapeSql(arrGN[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += getCN.GetLable.establishLable(10800);
            }
            // Same list pattern for goods types; the "no filter" text here is the label for key
            // 10868.
            if (!GoodsTypeText.Text.ToString().Equals(getCN.GetLable.establishLable(10868)))
            {
                string[] arrGT = GoodsTypeText.Text.Split(',');
                sql += getCN.GetLable.establishLable(10716);
                for (int i = 0; i < arrGT.Length; i++)
                {
                    sql += String.Format(getCN.GetLable.establishLable(48340), InvoiceDBHelper.EscapeSql(arrGT[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += getCN.GetLable.establishLable(10800);
            }
            // The remark is trimmed both for the comparison and for the value that is escaped into
            // the fragment.
            if (!RemarkText.Text.Trim().Equals(getCN.GetLable.establishLable(1304)))
            {
                sql += String.Format(getCN.GetLable.establishLable(48430),
                 InvoiceDBHelper.EscapeSql(RemarkText.Text.Trim()));
            }
            // The closing fragment is appended last, after every filter, so anything it adds
            // applies to the whole filtered statement.
            sql += getCN.GetLable.establishLable(48508);

            // The query reads the SQLite file path from configuration on each run, so a changed
            // path takes effect on the next query.
            DataTable dt = SqliteHelper.query(sql, ConfigData.SQLitePath);

            // Column formatting, tax rate formatting and column hiding are applied to the table
            // before it is bound, so the grid builds its columns from the prepared table.
            OperatorDataTable.FormatDisplayColumns(ref dt);
            OperatorDataTable.FormatTaxRateColumn(ref dt, 0, ConfigData.BalanceFormalInvoice());
            OperatorDataTable.HideColumns(ref dt, 0);
            shangpingrid.ItemsSource = dt.DefaultView;
            // Saved here so the export menu items use exactly this table.
            dt_saveInvoice = dt;

            OperatorDataTable.SetGridColumnStyles(ref shangpingrid);
            // The three totals are plain sums over the rows, formatted afterwards with the
            // label-supplied numeric pattern.
            Double TotalInvoiceAmount = 0, TotalAmount=0,TaxAmount=0;
            foreach (DataRow dr in dt.Rows)
            {
                Double invoiceAmount = 0, amount = 0, taxAmount=0;
                // A row adds to the totals only when all three columns parse. For example, rows
                // (100, 13, 113) and (50, blank, 50) give totals of 100, 13 and 113, because the
                // second row is skipped entirely.
                if (Double.TryParse(dr[getCN.GetLable.establishLable(770)].ToString(), out invoiceAmount) && Double.TryParse(dr[getCN.GetLable.establishLable(822)].ToString(), out taxAmount) && Double.TryParse(dr[getCN.GetLable.establishLable(866)].ToString(), out amount))
                {
                    TotalInvoiceAmount += invoiceAmount;
                    TotalAmount += amount;
                    TaxAmount += taxAmount;
                }
            }

            // The count uses every returned row, including rows whose amounts did not parse and
            // were left out of the sums.
            txtTotalNum.Text = getCN.GetLable.establishLable(42648) + dt.Rows.Count;
            txtTotalAMT.Text = getCN.GetLable.establishLable(42666) + TotalInvoiceAmount.ToString(getCN.GetLable.establishLable(788));
            txtTotalTax.Text = getCN.GetLable.establishLable(42684)+TaxAmount.ToString(getCN.GetLable.establishLable(788));
            txtTotalAMTTax.Text = getCN.GetLable.establishLable(42702)+TotalAmount.ToString(getCN.GetLable.establishLable(788));


            // An empty result still updates the grid and the zeroed totals before the message is
            // shown.
            if (dt.Rows.Count.Equals(0))
            {
                MessageBox.Show(getCN.GetLable.establishLable(42720), getCN.GetLable.establishLable(1324), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Follows the same steps as selectExport_Click, but uses its own base statements, invoice
        /// type fragments, code range fragment, goods fragments and closing fragment; it is also
        /// the target of the refresh menu items.
        /// </summary>
        private void selectInvalidExport_Click(object sender, RoutedEventArgs e)
        {
            if (!StartDate.SelectedDate.HasValue || !EndDate.SelectedDate.HasValue || StartDate.SelectedDate > EndDate.SelectedDate)
            {
                MessageBox.Show(getCN.GetLable.establishLable(4428), getCN.GetLable.establishLable(1324), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            if (long.Parse(StartInvoiceCode.Text) > long.Parse(EndInvoiceCode.Text))
            {
                MessageBox.Show(getCN.GetLable.establishLable(4462), getCN.GetLable.establishLable(1324), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            this.HasHideAllInvoice = true;
            // Set to 0 here, while the other query handler sets 1.
            IncrementRefreshFlag = 0;
            string sql = "";
            if (ConfigData.BalanceFormalInvoice())
            {
                sql = String.Format(getCN.GetLable.establishLable(48656),
                        StartDate.SelectedDate.Value.ToString(getCN.GetLable.establishLable(644)),
                        EndDate.SelectedDate.Value.ToString(getCN.GetLable.establishLable(644)));
            }
            else
            {
                sql = String.Format(getCN.GetLable.establishLable(51416),
                    StartDate.SelectedDate.Value.ToString(getCN.GetLable.establishLable(644)),
                    EndDate.SelectedDate.Value.ToString(getCN.GetLable.establishLable(644)));
                
            }
            // In this statement the invoice type fragments come before the code range fragment,
            // which is the reverse of the order used in selectExport_Click.
            if (InvoiceTypeComboBox.Text != getCN.GetLable.establishLable(10430))
            {
                if (InvoiceTypeComboBox.Text.Trim().Equals(getCN.GetLable.establishLable(414)))
                {
                    sql += getCN.GetLable.establishLable(54028);
                }
                else if (InvoiceTypeComboBox.Text.Trim().Equals(getCN.GetLable.establishLable(432)))
                {
                    sql += getCN.GetLable.establishLable(54120);
                }
                else if (InvoiceTypeComboBox.Text.Trim().Equals(getCN.GetLable.establishLable(488)))
                {
                    sql += getCN.GetLable.establishLable(54212);
                }
                else if (InvoiceTypeComboBox.Text.Trim().Equals(getCN.GetLable.establishLable(506)))
                {
                    sql += getCN.GetLable.establishLable(54304);
                }
            }
            if (!(string.IsNullOrEmpty(StartInvoiceCode.Text)) && !(string.IsNullOrEmpty(EndInvoiceCode.Text)))
            {
                sql += String.Format(getCN.GetLable.establishLable(54396),
                 StartInvoiceCode.Text,
                 EndInvoiceCode.Text);
            }
            if (!PosNegInvoiceComboBox.Text.ToString().Equals(getCN.GetLable.establishLable(6454)))
            {
                if (PosNegInvoiceComboBox.Text.ToString().Equals(getCN.GetLable.establishLable(6462)))
                {
                    sql += String.Format(getCN.GetLable.establishLable(47600));
                }
                else if (PosNegInvoiceComboBox.Text.ToString().Equals(getCN.GetLable.establishLable(6516)))
                {
                    sql += String.Format(getCN.GetLable.establishLable(47666));
                }
            }

            if (!CancelInvoiceComboBox.Text.ToString().Equals(getCN.GetLable.establishLable(6568)))
            {
                if (CancelInvoiceComboBox.Text.ToString().Equals(getCN.GetLable.establishLable(6580)))
                {
                    sql += String.Format(getCN.GetLable.establishLable(47730));
                }
                else if (CancelInvoiceComboBox.Text.ToString().Equals(getCN.GetLable.establishLable(6640)))
                {
                    sql += String.Format(getCN.GetLable.establishLable(47798));
                }
            }
            if (!CustomerNameText.Text.ToString().Equals(getCN.GetLable.establishLable(1282)))
            {
                string[] arrCN = CustomerNameText.Text.Split(',');
                sql += getCN.GetLable.establishLable(10716);
                for (int i = 0; i < arrCN.Length; i++)
                {
                    sql += String.Format(getCN.GetLable.establishLable(48162), InvoiceDBHelper.EscapeSql(arrCN[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += getCN.GetLable.establishLable(10800);
            }
            if (!GoodsNameText.Text.ToString().Equals(getCN.GetLable.establishLable(1258)))
            {
                string[] arrGN = GoodsNameText.Text.Split(',');
                sql += getCN.GetLable.establishLable(10716);
                for (int i = 0; i < arrGN.Length; i++)
                {
                    // The goods-name and goods-type item formats differ from the other handler,
                    // but the four-character trim below applies to them just the same.
                    sql += String.Format(getCN.GetLable.establishLable(54498), InvoiceDBHelper.EscapeSql(arrGN[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += getCN.GetLable.establishLable(10800);
            }
            if (!GoodsTypeText.Text.ToString().Equals(getCN.GetLable.establishLable(10868)))
            {
                string[] arrGT = GoodsTypeText.Text.Split(',');
                sql += getCN.GetLable.establishLable(10716);
                for (int i = 0; i < arrGT.Length; i++)
                {
                    sql += String.Format(getCN.GetLable.establishLable(54606), InvoiceDBHelper.EscapeSql(arrGT[i]));
                }
                sql = sql.Substring(0, sql.Length - 4);
                sql += getCN.GetLable.establishLable(10800);
            }
            if (!RemarkText.Text.Trim().Equals(getCN.GetLable.establishLable(1304)))
            {
                sql += String.Format(getCN.GetLable.establishLable(48430),
                 InvoiceDBHelper.EscapeSql(RemarkText.Text.Trim()));
            }

            // This closing fragment is specific to this handler.
            sql += getCN.GetLable.establishLable(54714);

            DataTable dt = SqliteHelper.query(sql, ConfigData.SQLitePath);

            OperatorDataTable.FormatDisplayColumns(ref dt);
            OperatorDataTable.FormatTaxRateColumn(ref dt, 0, ConfigData.BalanceFormalInvoice());
            OperatorDataTable.HideColumns(ref dt, 0);
            shangpingrid.ItemsSource = dt.DefaultView;
            dt_saveInvoice = dt;

            OperatorDataTable.SetGridColumnStyles(ref shangpingrid);
            Double TotalInvoiceAmount = 0, TotalAmount = 0, TaxAmount = 0;
            foreach (DataRow dr in dt.Rows)
            {
                Double invoiceAmount = 0, amount = 0, taxAmount = 0;
                if (Double.TryParse(dr[getCN.GetLable.establishLable(770)].ToString(), out invoiceAmount) && Double.TryParse(dr[getCN.GetLable.establishLable(822)].ToString(), out taxAmount) && Double.TryParse(dr[getCN.GetLable.establishLable(866)].ToString(), out amount))
                {
                    TotalInvoiceAmount += invoiceAmount;
                    TotalAmount += amount;
                    TaxAmount += taxAmount;
                }
            }

            txtTotalNum.Text = getCN.GetLable.establishLable(42648) + dt.Rows.Count;
            txtTotalAMT.Text = getCN.GetLable.establishLable(42666) + TotalInvoiceAmount.ToString(getCN.GetLable.establishLable(788));
            txtTotalTax.Text = getCN.GetLable.establishLable(42684) + TaxAmount.ToString(getCN.GetLable.establishLable(788));
            txtTotalAMTTax.Text = getCN.GetLable.establishLable(42702) + TotalAmount.ToString(getCN.GetLable.establishLable(788));


            if (dt.Rows.Count.Equals(0))
            {
                MessageBox.Show(getCN.GetLable.establishLable(42720), getCN.GetLable.establishLable(1324), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Passes the saved table together with the grid, so the helper can use the grid's selected
        /// rows.
        /// </summary>
        private void ExportSelectedToExcel_Click(object sender, RoutedEventArgs e)
        {
            OperatorDataTable.ExportSelectedToExcel(dt_saveInvoice, shangpingrid);
        }

        /// <summary>
        /// Exports the whole saved table, not just the rows currently selected in the grid.
        /// </summary>
        private void ExportAllToExcel_Click(object sender, RoutedEventArgs e)
        {
            OperatorDataTable.ExportAllToExcel(dt_saveInvoice);
        }

        /// <summary>
        /// Opens the export context menu directly below the export button, so its two items are
        /// reached from a left click.
        /// </summary>
        private void export_Click(object sender, RoutedEventArgs e)
        {
            ExportExcelMenu.PlacementTarget = this.export;
            ExportExcelMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            ExportExcelMenu.IsOpen = true;
        }

        /// <summary>
        /// 编辑发票代码时，触发事件
        /// 若发票代码不为空则补充前置0
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">事件</param>
        private void InvoiceCode_LostFocus(object sender, RoutedEventArgs e)
        {
            // The cast assumes the handler is attached only to TextBoxes.
            TextBox txtBox = sender as TextBox;
            // A box whose name starts with the label for key 12734 and is left empty gets the
            // label for key 12744 instead of being padded.
            if (txtBox.Name.StartsWith(getCN.GetLable.establishLable(12734)) && txtBox.Text.Equals(""))
            {
                txtBox.Text = getCN.GetLable.establishLable(12744);
            }
            else
            {
                // Pads to eight characters with leading zeros, so "123" becomes "00000123" and any
                // other empty box becomes "00000000"; text of eight or more characters stays as it
                // is.
                txtBox.Text = txtBox.Text.PadLeft(8, '0');
            }

        }

        /// <summary>
        /// 获取焦点时，触发全选事件
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">事件</param>
        private void InvoiceCode_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting all the text on focus lets typing replace the whole code.
            if(sender is TextBox)
            {
                (sender as TextBox).SelectAll();
            }
        }

        /// <summary>
        /// 若键盘为字母，不产生反应text值为空
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">事件</param>
        private void InvoiceCode_KeyDown(object sender, KeyEventArgs e)
        {
            // Top-row digits, keypad digits and the one key whose name matches the label for key
            // 12788 are passed through; every other key is marked handled and produces no input.
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key.ToString().Equals(getCN.GetLable.establishLable(12788))))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 对编辑后的字符串重新验证，仅允许数字
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">事件</param>
        private void InvoiceCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            int ints;
            // Key filtering does not catch pasted text, so any text that fails an int parse, or
            // that contains the label text for key 12782, is rebuilt from its ASCII digits alone;
            // for example, "12a3" becomes "123".
            if (!int.TryParse(txtBox.Text, out ints) || txtBox.Text.Contains(getCN.GetLable.establishLable(12782)))
            {
                string str = "";
                foreach (Char i in txtBox.Text)
                {
                    if (i >= '0' && i <= '9')
                    {
                        str = str + i;
                    }
                }
                txtBox.Text = str;
                // Rewriting Text moves the caret, so it is placed back at the end to let typing
                // continue.
                txtBox.SelectionStart = txtBox.Text.Length;
            }
        }

        /// <summary>
        /// 点击统一刷新按钮触发菜单
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">事件</param>
        private void btnRefreshInvoice_Click(object sender, RoutedEventArgs e)
        {
            // Opens the refresh menu below the button; the menu items carry out the actual
            // refresh.
            this.RefreshDataMenu.PlacementTarget = this.btnRefreshInvoice;
            this.RefreshDataMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            this.RefreshDataMenu.IsOpen = true;
        }

       /// <summary>
        /// 选择增量刷新选项或者默认刷新
       /// </summary>
       /// <param name="sender">发送者</param>
       /// <param name="e">事件</param>
        private void btnIncrementRefresh_Click(object sender, RoutedEventArgs e)
        {
            // The configuration switch is turned on before the query, so the query runs with
            // incremental refresh enabled.
            ConfigData.EnableIncrementalRefeshInvoiceData();
            selectInvalidExport_Click(sender, e);
        }

        /// <summary>
        /// 点击高级增量刷新选项
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">事件</param>
        private void btnAdvancedRefresh_Click(object sender, RoutedEventArgs e)
        {
            // The configuration switch is turned off before the query runs with the same filters.
            ConfigData.DisableIncrementalRefeshInvoiceData();
            selectInvalidExport_Click(sender, e);
        }

        private void btnOldDataMigration_Click(object sender, RoutedEventArgs e)
        {
            // The query runs only when the stored incremental setting equals the label for key
            // 12798; otherwise the click does nothing.
            if (ConfigData.ReadIsIncrementalRefeshInvoiceData().Equals(getCN.GetLable.establishLable(12798)))
            {
                selectInvalidExport_Click(sender, e);
            }
        }  

        /// <summary> 
        /// 新增加一个列，显示行号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            string str;
            // GetIndex is zero-based, so the first row shows 1; the header is recomputed each time
            // the grid loads a row.
            int rowNumber = e.Row.GetIndex() + 1;
            str = rowNumber.ToString();
            // The label text added around the number depends on its digit count: for example, row
            // 7 gets the 12764 and 12772 texts, row 42 or 420 gets the 12782 text on both sides,
            // and row 1000 shows the bare number.
            switch (str.Length)
            {
                case 1:
                    e.Row.Header = getCN.GetLable.establishLable(12764) + str + getCN.GetLable.establishLable(12772);
                    break;
                case 2:
                case 3:
                    e.Row.Header = getCN.GetLable.establishLable(12782) + str + getCN.GetLable.establishLable(12782);
                    break;
                default:
                    e.Row.Header = str;
                    break;
            }
        }
    }
}
