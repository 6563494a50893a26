/*
 * A dialog body that lets the user attach a web or local-file address to a fixed application slot
 * of a template, and writes it through DesktopCategoryBLL.updateAppOBj together with the user and
 * template IDs. The parameterised constructor pre-fills and locks the category, name and image
 * fields, so only the address can be edited. The radio-button handlers switch between web-address
 * and file-address modes. The hosting Window is held so the confirm and cancel handlers can close
 * it, and the caller then reads isOk.
 */
namespace TemplatePlugin
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using Microsoft.Win32;
    using TemplatePlugin.Model;
    using System.ServiceModel;

    public partial class AddControl : UserControl
    {
        /// <summary>
        /// Read by the caller once the host window closes. It becomes true only after updateAppOBj
        /// reports success, and stays false on cancel or on a failed save.
        /// </summary>
        public bool isOk = false;
        /// <summary>
        /// The host window this control sits in. The parameterised constructor replaces it with the
        /// caller's window, so the close calls in the button handlers act on that window.
        /// </summary>
        Window winctl = new Window();
        bool isformPlugin = false;
        /// <summary>
        /// Set to "2" in web mode and "1" in file mode by the radio handlers. The confirm handler
        /// sends only the address to updateAppOBj.
        /// </summary>
        string PlugInTypeStr = "0";      //插件类型
        /// <summary>
        /// Stored by the parameterised constructor and passed as-is to updateAppOBj when the user
        /// confirms.
        /// </summary>
        private string _userId;
        private string _objId;
         BLL.DesktopCategoryBLL desktopCategoryBLL = new BLL.DesktopCategoryBLL();
        public AddControl()
        {
            InitializeComponent();
        }

        /// <summary>
        ///添加应用
        /// </summary>
        /// <param name="win">窗体</param>
         /// <param name="desktopCategoryData">按钮分类数据</param>
        /// <param name="categoryNamestr">按钮分类名称</param>
        /// <param name="PluginName">插件名称</param>
        /// <param name="userId">UserID</param>
        /// <param name="objId">模板ID</param>
        public AddControl(Window win, List<DesktopCategory> desktopCategoryData, string categoryNamestr, string PluginName, string userId, string objId)
        {
            InitializeComponent();
            winctl = win;
            // Copies the caller's list first, so the extra entry added next does not change the
            // caller's collection.
            desktopCategoryData = new List<DesktopCategory>(desktopCategoryData);
            // Appends an extra entry with the literal category text shown. It lets the combo hold
            // that value even when the caller's data has no such category.
            desktopCategoryData.Add(new DesktopCategory() { Category = "全部" });
            wenjian.IsEnabled = false;
            categoryName.SelectedValuePath = "Category";
            categoryName.DisplayMemberPath = "Category";
            categoryName.ItemsSource = desktopCategoryData;
            // Selection matches on the Category property, set through SelectedValuePath above. If
            // categoryNamestr is in no entry, nothing is selected.
            categoryName.SelectedValue = categoryNamestr;

            txtboxaddress.Clear();
            // Category, name, image and image-picker controls are all disabled. In this mode the
            // dialog only assigns an address to an existing slot.
            categoryName.IsEnabled = false;
            plugInName.Text = PluginName;
            plugInName.IsEnabled = false;
            categoryName.IsEnabled = false;
            txtImage.IsEnabled = false;
            btnSelect_Copy.IsEnabled = false;

            isformPlugin = true;
            _userId = userId;
            _objId = objId;
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            // Picks the web-address option as the starting mode each time the grid loads.
            urlAddress.IsChecked = true;
        }

        //网络地址
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            address.Text = "网页地址：";
            // Seeds the box with a scheme prefix. Because of this the empty-address check on
            // confirm does not fire in web mode unless the user clears it.
            txtboxaddress.Text = "http://";
            btnSelect.Visibility = Visibility.Hidden;
            PlugInTypeStr = "2";
        }
        //文件地址
        private void RadioButton_Checked_1(object sender, RoutedEventArgs e)
        {
            address.Text = "文件地址：";
            btnSelect.Visibility = Visibility.Visible;
            txtboxaddress.Text = "";
            PlugInTypeStr = "1";
        }
        //取消
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            isOk = false;
            winctl.Close();
        }

        //确定添加
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // The empty check runs on the untrimmed text, while the value saved below is trimmed.
            if (string.IsNullOrEmpty(txtboxaddress.Text))
            {
                MessageBox.Show("请输入地址!");
                return;
            }

            // When this returns false, the window stays open and no message is shown.
            bool isOK = desktopCategoryBLL.updateAppOBj(txtboxaddress.Text.Trim(), _userId, _objId);
            if (isOK)
            {
                isOk = true;
                MessageBox.Show("添加成功!");
                winctl.Close();
            }
        }

        //选择本地应用
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "选择文件";
            openFileDialog.Filter = "应用程序 (*.exe)|*.exe|所有 (*.*)|*.*";
            openFileDialog.FileName = string.Empty;
            openFileDialog.FilterIndex = 1;
            openFileDialog.RestoreDirectory = true;
            // ShowDialog returns a nullable bool. GetValueOrDefault treats a null result the same
            // as a cancelled dialog.
            if (openFileDialog.ShowDialog().GetValueOrDefault())
            {
                string str = openFileDialog.FileName;
                txtboxaddress.Text = str;
            }
        }
        //选择图片
        private void btnSelect_Copy_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "选择图片";
            openFileDialog.Filter = "(*.jpg,*.gif,*.bmp,*.png,*.jpeg)|*.JPG;*.GIF;*.BMP;*.PNG;*.JPEG|All files(*.*)|*.*";
            openFileDialog.FileName = string.Empty;
            openFileDialog.FilterIndex = 1;
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog().GetValueOrDefault())
            {
                string str = openFileDialog.FileName;
                txtImage.Text = str;
            }
        }
    }
}
