/*
 * A WPF user control that queries invoice records from a SQLite database, binds them to a grid,
 * totals three money columns and can export the results to Excel. btnQuery_Click checks the date
 * and code ranges, then builds one query string: a base clause chosen by
 * InvoiceHelper.IsExtendedMode, followed by optional fragments for the code range, two combo-box
 * filters and five comma-separated text filters. The result table is kept in a field, and the
 * export handlers read it from there. The refresh and migration handlers call an InvoiceHelper
 * step first and then rerun the same query. The invoice-code boxes accept only digits and are
 * left-padded to eight characters when they lose focus.
 */
using EncodedStrings;
using InvoiceCommon;
using Microsoft.Win32;
using DRASATRA.Client.Invoice.ExportFactory;
using System;
using System.CodeDom.Compiler;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using InvoiceToolsA.OperatorsDD;

namespace TicketSelect.Window
{
    /// <summary>
    /// 机动车发票统计
    /// </summary>
    public partial class InvoiceVehicleWindows : UserControl
    {
        /// <summary>
        /// 这是导出的数据
        /// </summary>
        private System.Data.DataTable dataTable;
        /// <summary>
        /// Set to true in btnQuery_Click once both range checks have passed.
        /// </summary>
        private bool isRefresh = false;
        /// <summary>
        /// InitializeComponent must run first, because the named controls used below are created by
        /// it.
        /// </summary>
        public InvoiceVehicleWindows()
        {
            this.InitializeComponent();

            // 在这里放置初始化时需要运行的任何Initialization代码
            this.btnRefreshInvoice.Background = (Brush)OperatorDataTable.CreateRefreshBrush();
            // The query reads StartDate/EndDate.SelectedDate, not these display texts.
            this.StartDate.Text = DateTime.Now.ToString(StringTable.Get(4404));
            this.EndDate.Text = DateTime.Today.ToLongDateString();
            // Both combos start at their second item; the query compares the combo text with table
            // strings, so this index decides which filter applies by default.
            this.PosNegInvoiceComboBox.SelectedIndex = 1;
            this.CancelInvoiceComboBox.SelectedIndex = 1;
        }

        /// <summary>
        /// Validates the inputs, builds and runs the query, binds the grid and writes the totals;
        /// the refresh and migration handlers also call it to reload with the current filters.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Both dates must be picked and the start must not be after the end; equal dates pass.
            if (!this.StartDate.SelectedDate.HasValue || !this.EndDate.SelectedDate.HasValue
                || this.StartDate.SelectedDate.Value > this.EndDate.SelectedDate.Value)
            {
                global::System.Windows.MessageBox.Show(StringTable.Get(4428), StringTable.Get(1324), global::System.Windows.MessageBoxButton.OK, global::System.Windows.MessageBoxImage.Exclamation);
                return;
            }
            // The codes are compared as numbers, not as text: "00000123" against "00000045" is 123
            // > 45, so the query is refused.
            if (long.Parse(StartInvoiceCode.Text) > long.Parse(EndInvoiceCode.Text))
            {
                global::System.Windows.MessageBox.Show(StringTable.Get(4462), StringTable.Get(1324), global::System.Windows.MessageBoxButton.OK, global::System.Windows.MessageBoxImage.Exclamation);
                return;
            }
            isRefresh = true;

            string qcxxEsql = "";
            // Both dates are formatted with the same pattern (644) and inserted as {0} and {1}
            // into whichever base clause the mode selects.
            if (InvoiceHelper.IsExtendedMode())
                qcxxEsql = string.Format(StringTable.Get(59142), this.StartDate.SelectedDate.Value.ToString(StringTable.Get(644)), this.EndDate.SelectedDate.Value.ToString(StringTable.Get(644)));
            else
                qcxxEsql = string.Format(StringTable.Get(60168), this.StartDate.SelectedDate.Value.ToString(StringTable.Get(644)), this.EndDate.SelectedDate.Value.ToString(StringTable.Get(644)));

            // The code range is added only when both boxes have text.
            if (!string.IsNullOrEmpty(StartInvoiceCode.Text) && !string.IsNullOrEmpty(EndInvoiceCode.Text))
                qcxxEsql += string.Format(StringTable.Get(11986), StartInvoiceCode.Text, EndInvoiceCode.Text);

            //发票状态
            if (!CancelInvoiceComboBox.Text.ToString().Equals(StringTable.Get(6568)))
            {
                // The combo text is matched against fixed strings; a text equal to string 6568, or
                // matching neither branch, adds no fragment.
                if (CancelInvoiceComboBox.Text.ToString().Equals(StringTable.Get(6580)))
                    qcxxEsql += string.Format(StringTable.Get(12146));
                else if (CancelInvoiceComboBox.Text.ToString().Equals(StringTable.Get(6640)))
                    qcxxEsql += string.Format(StringTable.Get(12190));
            }
            //红蓝发票
            if (!PosNegInvoiceComboBox.Text.ToString().Equals(StringTable.Get(6454)))
            {
                if (PosNegInvoiceComboBox.Text.ToString().Equals(StringTable.Get(6462)))
                    qcxxEsql += string.Format(StringTable.Get(12064));
                else if (PosNegInvoiceComboBox.Text.ToString().Equals(StringTable.Get(6516)))
                    qcxxEsql += string.Format(StringTable.Get(12106));
            }
            //购货方识别号
            if (!PurchaseText.Text.ToString().Equals(StringTable.Get(1270)))
            {
                // Splits on commas, opens a group with 10716, adds one escaped fragment per item,
                // drops the last four characters of the string, then closes with 10800. "A,B"
                // gives two fragments, and "A,,B" gives three, because the empty item still
                // produces one.
                string[] PurchaseTextArray = PurchaseText.Text.Split(',');
                qcxxEsql += StringTable.Get(10716);
                for (int i = 0; i < PurchaseTextArray.Length; i++)
                {
                    qcxxEsql += string.Format(StringTable.Get(12234), InvoiceDBHelper.EscapeSql(PurchaseTextArray[i]));
                }
                qcxxEsql = qcxxEsql.Substring(0, qcxxEsql.Length - 4);
                qcxxEsql += StringTable.Get(10800);
            }
            // Same split, escape, trim and close steps as the purchaser filter, here with 12298 as
            // the unchanged text and 12310 as the item fragment.
            if (!VehicleTypeText.Text.ToString().Equals(StringTable.Get(12298)))
            {
                string[] VehicleTypeTextArray = VehicleTypeText.Text.Split(',');
                qcxxEsql += StringTable.Get(10716);
                for (int i = 0; i < VehicleTypeTextArray.Length; i++)
                {
                    qcxxEsql += string.Format(StringTable.Get(12310), InvoiceDBHelper.EscapeSql(VehicleTypeTextArray[i]));
                }
                qcxxEsql = qcxxEsql.Substring(0, qcxxEsql.Length - 4);
                qcxxEsql += StringTable.Get(10800);
            }
            if (!BrandTypeText.Text.ToString().Equals(StringTable.Get(12372)))
            {
                string[] BrandTypeTextArray = BrandTypeText.Text.Split(',');
                qcxxEsql += StringTable.Get(10716);
                for (int i = 0; i < BrandTypeTextArray.Length; i++)
                {
                    qcxxEsql += string.Format(StringTable.Get(12384), InvoiceDBHelper.EscapeSql(BrandTypeTextArray[i]));
                }
                qcxxEsql = qcxxEsql.Substring(0, qcxxEsql.Length - 4);
                qcxxEsql += StringTable.Get(10800);
            }
            //合格证
            if (!CertNumText.Text.ToString().Equals(StringTable.Get(12442)))
            {
                string[] CertNumTextArray = CertNumText.Text.Split(',');
                qcxxEsql += StringTable.Get(10716);
                for (int i = 0; i < CertNumTextArray.Length; i++)
                {
                    qcxxEsql += string.Format(StringTable.Get(12454), InvoiceDBHelper.EscapeSql(CertNumTextArray[i]));
                }
                qcxxEsql = qcxxEsql.Substring(0, qcxxEsql.Length - 4);
                qcxxEsql += StringTable.Get(10800);
            }

            //车辆识别号
            if (!VehicleIdentifyNumText.Text.ToString().Equals(StringTable.Get(12508)))
            {
                string[] VehicleIdentifyNumTextArray = VehicleIdentifyNumText.Text.Split(',');
                qcxxEsql += StringTable.Get(10716);
                for (int i = 0; i < VehicleIdentifyNumTextArray.Length; i++)
                {
                    qcxxEsql += string.Format(StringTable.Get(12524), InvoiceDBHelper.EscapeSql(VehicleIdentifyNumTextArray[i]));
                }
                qcxxEsql = qcxxEsql.Substring(0, qcxxEsql.Length - 4);
                qcxxEsql += StringTable.Get(10800);
            }

            // Appended after every optional filter, so it always ends the query.
            qcxxEsql += StringTable.Get(61144);

            //利用数据库查询语句得到发票信息
            DataTable dataTable = SqliteHelper.query(qcxxEsql, InvoiceHelper.GetDatabasePath());
            OperatorDataTable.FormatDisplayColumns(ref dataTable);
            // Receives the same mode flag that picked the base clause.
            OperatorDataTable.FormatTaxRateColumn(ref dataTable, 2, InvoiceHelper.IsExtendedMode());

            //绑定数据源
            this.jidongche.ItemsSource = dataTable.DefaultView;
            //用于导出
            this.dataTable = dataTable;
            OperatorDataTable.SetGridColumnStyles(ref jidongche);
            double TotalAMT = 0.0;
            double TotalTax = 0.0;
            double TotalAMTTax = 0.0;
            // A row adds to the totals only if all three columns parse. A DBNull value gives ""
            // from ToString and fails TryParse, so that whole row is left out of every total. For
            // example, 100, 13 and 113 add to the three sums, while 100, null and 113 add nothing.
            foreach (DataRow dr in dataTable.Rows)
            {
                double amt;
                double tax;
                double amtTax;
                if (double.TryParse(dr[StringTable.Get(796)].ToString(), out amt) && double.TryParse(dr[StringTable.Get(840)].ToString(), out tax)
                    && double.TryParse(dr[StringTable.Get(866)].ToString(), out amtTax))
                {
                    TotalAMT += amt;
                    TotalTax += tax;
                    TotalAMTTax += amtTax;
                }
            }
            // The count covers every row, including any row left out of the totals.
            txtTotalNum.Text = StringTable.Get(59004) + dataTable.Rows.Count;
            txtTotalAMT.Text = StringTable.Get(42666) + TotalAMT.ToString(StringTable.Get(788));
            txtTotalTax.Text = StringTable.Get(42684) + TotalTax.ToString(StringTable.Get(788));
            txtTotalAMTTax.Text = StringTable.Get(42702) + TotalAMTTax.ToString(StringTable.Get(788));
            //提示无数据
            if (dataTable.Rows.Count.Equals(0))
            {
                MessageBox.Show(StringTable.Get(42720), StringTable.Get(1324), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
        }

        private void PurchaseBtn_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the picker closes, and only then is selectWindow.Result
            // read.
            BaseForm.MainWindow mainWindow = new BaseForm.MainWindow(StringTable.Get(12600));
            Grid grid = mainWindow.GetGrid();
            SelectWindow selectWindow = new SelectWindow(mainWindow, StringTable.Get(61228), StringTable.Get(1270));
            grid.Children.Add(selectWindow);
            mainWindow.Width = 500;
            mainWindow.Height = 510;
            mainWindow.ShowDialog();
            // A non-empty result replaces the text; the special result 11182 resets it to 1270,
            // the value the query treats as having no purchaser filter.
            if (!selectWindow.Result.Equals(""))
            {
                PurchaseText.Text = selectWindow.Result;
            }
            if (selectWindow.Result.Equals(StringTable.Get(11182)))
            {
                PurchaseText.Text = StringTable.Get(1270);
            }
        }

        private void ExportSelectedToExcel_Click(object sender, RoutedEventArgs e)
        {
            // Uses the table from the last successful query, not a new read; the grid is passed so
            // its selection can be taken.
            DataTable dataTable = this.dataTable;
            var dataGrid = this.jidongche;
            OperatorDataTable.ExportSelectedToExcel(dataTable, dataGrid);
        }

        private void ExportAllToExcel_Click(object sender, RoutedEventArgs e)
        {
            DataTable dataTable = this.dataTable;
            // Exports the whole stored table from the last query.
            OperatorDataTable.ExportAllToExcel(dataTable);
        }

        private void export_Click(object sender, RoutedEventArgs e)
        {
            //设置菜单打开的位置
            this.ExportExcelMenu.PlacementTarget = export;
            //设置菜单的打开方式
            this.ExportExcelMenu.Placement = PlacementMode.Bottom;
            //将本菜单开关控制开启
            this.ExportExcelMenu.IsOpen = true;
        }
        //强制补全
        private void InvoiceCode_LostFocus(object sender, RoutedEventArgs e)
        {
            //判断触发事件的控件名字前缀，并且判断输入框内容是否为空
            TextBox textBox = sender as TextBox;
            // An empty box whose name starts with prefix 12734 gets the default 12744 and skips
            // padding. Any other text is padded with zeros to 8 characters: "123" becomes
            // "00000123", an empty box with another name becomes "00000000", and text of 8 or more
            // characters is left unchanged.
            if (textBox.Name.StartsWith(StringTable.Get(12734))
                && textBox.Text.Equals(""))
            {
                //LostFocus的时候如果文本框为空，则写入默认值
                textBox.Text = StringTable.Get(12744);
                return;
            }
            //调用PadLeft方法补全为8位
            textBox.Text = textBox.Text.PadLeft(8, '0');
        }

        /// <summary>
        /// Selecting all on focus means the next typed digits replace the old code.
        /// </summary>
        private void InvoiceCode_GotFocus(object sender, RoutedEventArgs e)
        {
            //sender首先是object，但是设计特性应为TextBox，所以需要转型
            if (sender is TextBox)
            {
                (sender as TextBox).SelectAll();
            }

        }
        //为datagrid绑定自增序列
        private void jidongche_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers count from 1, so row index 41 shows 42.
            int index = e.Row.GetIndex();
            int number = index + 1;
            string text = number.ToString();
            // The wrapping depends on digit count: one digit uses 12764 and 12772, two or three
            // digits use 12782 on both sides, and four or more digits are shown bare.
            switch (text.Length)
            {
                case 1:
                    e.Row.Header = StringTable.Get(12764) + text + StringTable.Get(12772);
                    break;

                case 2:
                case 3:
                    e.Row.Header = StringTable.Get(12782) + text + StringTable.Get(12782);
                    break;
                case 4:
                default:
                    e.Row.Header = text;
                    break;
            }
        }
        //屏蔽字符
        private void InvoiceCode_KeyDown(object sender, KeyEventArgs e)
        {
            //限制输入只能是数字
            //大键盘D0到D9 为34到43
            //小键盘D0到D9 为74到83
            if ((e.Key >= Key.D0 && e.Key <= Key.D9)
                || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
                 || e.Key.ToString().Equals(StringTable.Get(12788)))
            {
                // Leaving Handled false lets the key through to the box; setting it true below
                // blocks every other key.
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }
        //判断文本框输入是否为数字，避免截取时出现格式转换的问题
        private void InvoiceCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            // KeyDown does not see pasted text, so this handler removes non-digits after any
            // change, for example "12a3" becomes "123". Text that int.TryParse accepts, such as
            // one with a leading sign, is kept unless it contains string 12782.
            TextBox textBox = sender as TextBox;
            int num = 0;
            //不能解析成整数，或包含指定字符时，只保留数字
            if (!int.TryParse(textBox.Text, out num) || textBox.Text.Contains(StringTable.Get(12782)))
            {
                string text = "";
                foreach (char c in textBox.Text)
                {
                    if (c >= '0' && c <= '9')
                    {
                        text += c;
                    }
                }
                textBox.Text = text;
                // Assigning Text moves the caret, so it is put back at the end to continue typing.
                textBox.SelectionStart = textBox.Text.Length;
            }
        }

        private void btnRefreshInvoice_Click(object sender, RoutedEventArgs e)
        {
            // Opens the refresh menu just below its button.
            this.RefreshDataMenu.PlacementTarget = btnRefreshInvoice;
            this.RefreshDataMenu.Placement = PlacementMode.Bottom;
            this.RefreshDataMenu.IsOpen = true;
        }

        private void btnAdvancedRefresh_Click(object sender, RoutedEventArgs e)
        {
            // The preparation runs before the query's range checks, so it takes effect even if
            // btnQuery_Click then stops on an invalid range.
            InvoiceHelper.PrepareAdvancedRefresh();
            btnQuery_Click(sender, e);
        }

        private void btnIncrementRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Same order as the advanced refresh: the helper step runs first, then the query with
            // the current filters.
            InvoiceHelper.PrepareIncrementRefresh();
            btnQuery_Click(sender, e);
        }

        private void btnOldDataMigration_Click(object sender, RoutedEventArgs e)
        {
            // The grid is reloaded only when the migration returns string 12798; any other return
            // value leaves the shown data unchanged.
            if (InvoiceHelper.MigrateOldData().Equals(StringTable.Get(12798)))
            {
                btnQuery_Click(sender, e);
            }
        }
    }
}
