/*
 * Offers the distinct values of one column, loaded from a SQLite query, in a source grid, and lets
 * the user move them to and from a selected grid by button or mouse handlers. The constructor
 * checks and stores the query, window_load runs it once, and deal_search reruns it with a filter
 * spliced in before the order by clause. Dt_1 backs the source grid and Dt_2 the selected grid,
 * and every move and comparison reads column 0 of each. deal_ok joins the selected values into
 * Result and closes the host window, while cancel closes it without touching Result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data.SQLite;
using BaseForm;

namespace TicketSelect
{
    /// <summary>
    /// SelectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectWindow : UserControl
    {
        /// <summary>
        /// Source rows; each query replaces this table, so its column names come from the query
        /// result.
        /// </summary>
        private DataTable Dt_1;
        /// <summary>
        /// Picked values in a single column; this table persists across searches.
        /// </summary>
        private DataTable Dt_2;
        private string _sqlStr;
        /// <summary>
        /// Column name with a trailing space; the search handler splices it into SQL text, and the
        /// selected grid's header strips spaces from it.
        /// </summary>
        private string _fieldName;
        private StringBuilder _resultBuilder;
        private BaseForm.MainWindow _main;

        public SelectWindow(BaseForm.MainWindow _main, string _sql, string _columnName)
        {
            Dt_1 = new DataTable();
            Dt_2 = new DataTable();
            _sqlStr = "";
            _fieldName = "";
            _resultBuilder = new StringBuilder();
            if (_main == null)
            {
                throw new ArgumentNullException("传入的主窗体为空。");
            }
            if (string.IsNullOrEmpty(_sql))
            {
                throw new ArgumentNullException("传入的SQL语句为空。");
            }
            string sqllower = _sql.ToLower();
            // The checks are plain substring tests on the lowercased text, so "select distinct
            // name from t order by name" passes; deal_search later needs "order by" present to
            // find where to insert its filter.
            if (!sqllower.Contains("distinct") || !sqllower.Contains("order by"))
            {
                throw new ArgumentException("传入的SQL语句必须包含distinct关键字和order by子句。");
            }
            InitializeComponent();
            // The stored query is the lowercased text, and both loading and searching run it.
            _sqlStr = sqllower;
            // Example: "name" becomes "name ", so a precise search builds " where name  = 'x' ".
            _fieldName = _columnName + " ";
            this._main = _main;
            _resultBuilder.Clear();
        }

        private void deal_right_to_left(object _o, RoutedEventArgs e)
        {
            int selectCount = SrcGrid.SelectedItems.Count;
            if (selectCount < 1)
            {
                MessageBox.Show("请先选中要向左移动的项。");
                return;
            }
            // Selected items are copied into an array first, because removing a row from the table
            // changes the grid's view and its selection.
            DataRowView[] _arrRows = new DataRowView[selectCount];
            for (int i = 0; i < selectCount; i++)
            {
                _arrRows[i] = SrcGrid.SelectedItems[i] as DataRowView;
            }
            foreach (DataRowView r in _arrRows)
            {
                // Only column 0 is carried over, and the new row is appended at the end of the
                // selected table rather than in query order.
                Dt_2.Rows.Add(new object[] { r.Row[0] });
                Dt_1.Rows.Remove(r.Row);
            }
        }

        private void deal_left_to_right(object _o, RoutedEventArgs e)
        {
            int selectCount = DestGrid.SelectedItems.Count;
            if (selectCount < 1)
            {
                MessageBox.Show("请先选中要向右移动的项。");
                return;
            }
            DataRowView[] _arrRows = new DataRowView[selectCount];
            for (int i = 0; i < selectCount; i++)
            {
                _arrRows[i] = DestGrid.SelectedItems[i] as DataRowView;
            }
            foreach (DataRowView r in _arrRows)
            {
                // Returned values are appended at the end of the source table, so the order by
                // sequence only comes back after the next search.
                Dt_1.Rows.Add(new object[] { r.Row[0] });
                Dt_2.Rows.Remove(r.Row);
            }
        }

        private void deal_ok(object _o, RoutedEventArgs e)
        {
            // With nothing selected, Result becomes "0.00".
            if (Dt_2.Rows.Count == 0)
            {
                _resultBuilder.Append("0.00");
                (_main as System.Windows.Window).Close();
                return;
            }
            for (int i = 0; i < Dt_2.Rows.Count; i++)
            {
                _resultBuilder.Append(Dt_2.Rows[i].ItemArray[0].ToString());
                _resultBuilder.Append(",");
            }
            // Drops the trailing comma: picks "a" and "b" give "a,b," and then "a,b".
            _resultBuilder.Remove(_resultBuilder.Length - 1, 1);
            (_main as System.Windows.Window).Close();
        }

        private void deal_cancel(object _o, RoutedEventArgs e)
        {
            (_main as System.Windows.Window).Close();
        }

        private void window_load(object _o, RoutedEventArgs e)
        {
            Dt_1.Columns.Add(_fieldName);
            // The query result becomes the source table; rows whose first value is blank after
            // trimming are removed, walking from the end so RemoveAt doesn't shift rows not yet
            // visited.
            Dt_1 = SqliteHelper.query(_sqlStr, SqliteHelper.getCurrentConn());
            for (int i = Dt_1.Rows.Count - 1; i >= 0; i--)
            {
                if (Dt_1.Rows[i][0].ToString().Trim().Equals(""))
                {
                    Dt_1.Rows.RemoveAt(i);
                }
            }
            SrcGrid.ItemsSource = Dt_1.DefaultView;
            // For a field "name " the header reads "已选 name".
            Dt_2.Columns.Add("已选 " + _fieldName.Replace(" ", ""));
            DestGrid.ItemsSource = Dt_2.DefaultView;
        }

        public string Result
        {
            get { return _resultBuilder.ToString(); }
        }

        private void deal_search(object _o, RoutedEventArgs e)
        {
            // With an empty search box, s stays "" and the full query reruns, bringing back every
            // value not already picked.
            string s = "";
            if (!string.IsNullOrEmpty(SearchText.Text.Trim()))
            {
                // Single quotes are doubled so the text stays inside the SQL string literal.
                string searchValue = SearchText.Text.Trim().Replace("'", "''");
                if (PreciseSearchMode.IsChecked.Value)
                {
                    // The "where" test is a substring match on the whole query, and it decides
                    // whether the filter is joined with "and" or starts a new where clause.
                    if (_sqlStr.ToLower().Contains("where"))
                    {
                        s = string.Format(" and {0} = '{1}' ", _fieldName, searchValue);
                    }
                    else
                    {
                        s = string.Format(" where {0} = '{1}' ", _fieldName, searchValue);
                    }
                }
                else
                {
                    if (_sqlStr.ToLower().Contains("where"))
                    {
                        // Fuzzy mode matches anywhere in the value: "ab" becomes like '%ab%'.
                        s = string.Format(" and {0} like '%{1}%' ", _fieldName, searchValue);
                    }
                    else
                    {
                        s = string.Format(" where {0} like '%{1}%' ", _fieldName, searchValue);
                    }
                }
            }
            // The search condition goes before the order by clause.
            s = _sqlStr.Insert(_sqlStr.LastIndexOf("order by"), s + " ");
            DataTable found = SqliteHelper.query(s, SqliteHelper.getCurrentConn());
            // A null table signals a failed query; the previous grid contents and their table
            // stay in place.
            if (found == null)
            {
                MessageBox.Show("查询过程中出现错误，请检查输入数据是否有效。");
                return;
            }
            Dt_1 = found;
            // Values already in Dt_2 are removed by string comparison so picked items don't
            // reappear; iterating backwards keeps the removals from skipping rows.
            for (int i = Dt_1.Rows.Count - 1; i >= 0; i--)
            {
                foreach (DataRow row in Dt_2.Rows)
                {
                    if (Dt_1.Rows[i][0].ToString().Equals(row[0].ToString()))
                    {
                        Dt_1.Rows.RemoveAt(i);
                        break;
                    }
                }
            }
            for (int i = Dt_1.Rows.Count - 1; i >= 0; i--)
            {
                if (Dt_1.Rows[i][0].ToString().Trim().Equals(""))
                {
                    Dt_1.Rows.RemoveAt(i);
                }
            }
            SrcGrid.ItemsSource = Dt_1.DefaultView;
        }

        private void src_select(object _o, MouseButtonEventArgs n)
        {
            DataGrid d = _o as DataGrid;
            // Clicks at or above Y=12, or below 12 plus RowHeight (truncated to int) times the
            // item count, are ignored; with RowHeight 20 and 5 items the band ends at 112.
            int stY = 12;
            int endY = 12 + (int)d.RowHeight * d.Items.Count;
            Point pos = n.GetPosition(d);
            if (pos.Y <= stY || n.GetPosition(d).Y > endY || d.SelectedItems.Count < 1)
            {
                return;
            }
            deal_right_to_left(_o, n);
        }

        private void dest_select(object _o, MouseButtonEventArgs n)
        {
            // Same band check as src_select, but a valid click moves the selected rows back to the
            // source grid.
            DataGrid d = _o as DataGrid;
            int stY = 12;
            int endY = 12 + (int)d.RowHeight * d.Items.Count;
            Point pos = n.GetPosition(d);
            if (pos.Y <= stY || n.GetPosition(d).Y > endY || d.SelectedItems.Count < 1)
            {
                return;
            }
            deal_left_to_right(_o, n);
        }
    }
}
