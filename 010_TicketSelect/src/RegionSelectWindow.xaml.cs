/*
 * Lets the user pick provinces or cities from check trees built from the rows of the fs table, and
 * returns the picks as a comma-separated code:name list. Two trees are built once under a shared
 * hidden root: one with provinces only, and one with provinces and their cities. The include-city
 * checkbox swaps which tree is shown, copying province check states by index. OK reads whichever
 * tree is shown, fills Result and closes the host window.
 */
using BaseForm;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using TreeViewItem = TicketSelect.Common.CheckTreeNode;

namespace TicketSelect
{
    /// <summary>
    /// RegionSelectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RegionSelectWindow : UserControl
    {
        private BaseForm.MainWindow MainForm;
        private string DefaultCodes;
        /// <summary>
        /// Hidden root that parents both trees. Only its two children are ever put into the view.
        /// </summary>
        private TreeViewItem TreeItemC = new TreeViewItem();
        private TreeViewItem TreeItem = new TreeViewItem();
        private TreeViewItem TreeItemT = new TreeViewItem();
        private StringBuilder ResultStrb = new StringBuilder();
        /// <summary>
        /// Rows are read when the control is created. A code divisible by 100 marks a province; any
        /// other code is a city.
        /// </summary>
        private DataTable TypeTab = SqliteHelper.query("select fsId,fsName from fs", RegionTree.DbSource.GetConnectionString());

        /// <summary>
        /// Empty unless OK has been clicked. OK with nothing checked gives "0" instead.
        /// </summary>
        public string Result
        {
            get
            {
                return this.ResultStrb.ToString();
            }
        }

        public RegionSelectWindow(BaseForm.MainWindow main, string areaCode)
        {
            if (main == null)
            {
                throw new ArgumentNullException("main");
            }
            InitializeComponent();
            this.MainForm = main;
            this.DefaultCodes = areaCode;
            this.InitAreaTree();
            this.InitAreaTree1();
            this.ResultStrb.Clear();
        }

        private void InitAreaTree()
        {
            this.TreeItem.text = "省";
            this.TreeItemC.children.Add(this.TreeItem);
            this.TreeItem.SetParent(this.TreeItemC);
            foreach (System.Data.DataRow row1 in this.TypeTab.Rows)
            {
                TreeViewItem child = new TreeViewItem();
                //若为省
                if (int.Parse(row1.ItemArray[0].ToString()) % 100 == 0)
                {
                    child.text = row1.ItemArray[1].ToString();
                    child.code = row1.ItemArray[0].ToString();

                    //设置决定被勾上的一些逻辑
                    if (this.DefaultCodes.Contains(child.code))
                    {
                        // Contains is a substring test on the whole areaCode string, so the code
                        // only has to appear somewhere in it.
                        child.IsChecked = new bool?(true);
                    }
                    this.TreeItem.children.Add(child);
                    child.SetParent(this.TreeItem);

                }
            }
        }

        /// <summary>
        /// Depends on row order: each city is added under the most recent province row read before
        /// it.
        /// </summary>
        private void InitAreaTree1()
        {
            this.TreeItemT.text = "省";
            this.TreeItemC.children.Add(this.TreeItemT);
            this.TreeItemT.SetParent(this.TreeItemC);
            // This local shadows the field. It tracks the current province and starts at the
            // province-only root.
            TreeViewItem TreeItemC = this.TreeItem;
            foreach (System.Data.DataRow row1 in this.TypeTab.Rows)
            {
                TreeViewItem child = new TreeViewItem();
                // Province nodes here are never prechecked from the defaults; only cities are.
                if (int.Parse(row1.ItemArray[0].ToString()) % 100 == 0)
                {
                    child.text = row1.ItemArray[1].ToString();
                    child.code = row1.ItemArray[0].ToString();
                    TreeItemC = child;
                    this.TreeItemT.children.Add(child);
                    child.SetParent(this.TreeItemT);
                }
                else
                {
                    child.text = row1.ItemArray[1].ToString();
                    child.code = row1.ItemArray[0].ToString();
                    if (this.DefaultCodes.Contains(child.code))
                    {
                        child.IsChecked = new bool?(true);
                    }
                    TreeItemC.children.Add(child);
                    child.SetParent(TreeItemC);
                }
            }
        }

        /// <summary>
        /// The province-only tree is shown first.
        /// </summary>
        private void RegionGrid_Loaded(object sender, EventArgs e)
        {
            this.AreaTreeView.Items.Clear();
            this.AreaTreeView.Items.Add(this.TreeItem);
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.ResultStrb.Clear();
            // Item 0 is TreeItem or TreeItemT, whichever the include-city checkbox last put into
            // the view, so the result depends on the shown tree.
            TreeViewItem root = (TreeViewItem)this.AreaTreeView.Items.GetItemAt(0);
            foreach (TreeViewItem province in root.children)
            {
                bool? isChecked = province.IsChecked;
                // A province in the indeterminate (null) state falls through to its cities.
                if (isChecked == true)
                {
                    // Each entry is written as code:name. A checked province stands in for all
                    // its cities.
                    this.ResultStrb.AppendFormat("{1}:{0},", province.text, province.code);
                }
                else if (province.children.Count > 0)
                {
                    // In the province-only tree, provinces have no children, so only checked
                    // provinces are reported there.
                    foreach (TreeViewItem city in province.children)
                    {
                        if (city.IsChecked.Value)
                        {
                            this.ResultStrb.AppendFormat("{1}:{0},", city.text, city.code);
                        }
                    }
                }
            }
            // Drops the trailing comma. For example, checked province 110000 and checked city
            // 130100 under an unchecked province give "110000:name,130100:name".
            if (this.ResultStrb.Length > 0)
            {
                this.ResultStrb.Remove(this.ResultStrb.Length - 1, 1);
            }
            else
            {
                this.ResultStrb.Append("0");
            }
            // Result is complete before the host window closes.
            this.MainForm.Close();
        }

        private void InCludeCityCheck_Click(object sender, RoutedEventArgs e)
        {
            this.AreaTreeView.Items.Clear();
            if (this.InCludeCityCheck.IsChecked.Value)
            {
                // Both trees come from the same rows with the same % 100 test, so province i
                // matches in each. Only root and province states are copied; city checks stay in
                // TreeItemT.
                this.TreeItemT.IsChecked = this.TreeItem.IsChecked;
                for (int i = 0; i < this.TreeItem.children.Count; i++)
                {
                    this.TreeItemT.children[i].IsChecked = this.TreeItem.children[i].IsChecked;
                }
                this.AreaTreeView.Items.Add(this.TreeItemT);
                return;
            }
            // Switching back copies the province states into the province-only tree before it is
            // shown.
            this.TreeItem.IsChecked = this.TreeItemT.IsChecked;
            for (int i = 0; i < this.TreeItem.children.Count; i++)
            {
                this.TreeItem.children[i].IsChecked = this.TreeItemT.children[i].IsChecked;
            }
            this.AreaTreeView.Items.Add(this.TreeItem);
        }

        /// <summary>
        /// Closes without touching ResultStrb, so Result keeps its current content.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.MainForm.Close();
        }
    }
}
