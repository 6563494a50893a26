using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml;
using Microsoft.Win32;
using MyDesktop.Model;
using TemplatePlugin.Model;
using MyDesktop.BLL;


namespace MyDesktop
{
    /// <summary>
    /// AddControl.xaml 的交互逻辑
    /// </summary>
    public partial class AddControl : UserControl
    {
        /// <summary>
        /// Both parameterised constructors replace this with the hosting window, which OK and
        /// Cancel close.
        /// </summary>
        Window winctl = new Window();
        public bool isOk = false;
        /// <summary>
        /// Becomes PlugInType: "1" after choosing a file address, "2" after choosing a web address,
        /// and "0" if neither radio button fired.
        /// </summary>
        string PlugInTypeStr = "0";
        DesktopCategoryBLL desktopCategoryBLL = new DesktopCategoryBLL();

        private bool isformPlugin = false;
        private string _userId;
        private string _objId;
        /// <summary>
        /// This constructor leaves winctl as a new window that is never shown, and the category
        /// list unset.
        /// </summary>
        public AddControl()
        {
            InitializeComponent();
        }
        public AddControl(Window win, List<DesktopCategory> DesktopCategoryList, string categoryNamestr, string PluginName, string userId, string objId)
        {
            InitializeComponent();
            winctl = win;
            // Items are shown and matched by their Category property, so the category name passed
            // in preselects the entry with the same Category text.
            categoryName.SelectedValuePath = "Category";
            categoryName.DisplayMemberPath = "Category";
            categoryName.ItemsSource = DesktopCategoryList;
            categoryName.SelectedValue = categoryNamestr;

            plugInName.Text = PluginName;
            plugInName.IsEnabled = false;
            categoryName.IsEnabled = false;
            txtImage.IsEnabled = false;
            btnSelect_Copy.IsEnabled = false;
            // Routes the OK handler to the update path, which uses _userId and _objId.
            isformPlugin = true;
            _userId = userId;
            _objId = objId;
            txtboxaddress.Clear();
        }
        public AddControl(Window win, List<DesktopCategory> DesktopCategoryList, string categoryNamestr)
        {
            InitializeComponent();
            winctl = win;
            categoryName.SelectedValuePath = "Category";
            categoryName.DisplayMemberPath = "Category";
            categoryName.ItemsSource = DesktopCategoryList;
            categoryName.SelectedValue = categoryNamestr;
        }
        //网页地址
        private void urlAddress_Checked(object sender, RoutedEventArgs e)
        {
            address.Text = "网页地址：";
            // Prefills the scheme so the user only types the rest of the address.
            txtboxaddress.Text = "http://";
            btnSelect.Visibility = Visibility.Hidden;
            PlugInTypeStr = "2";
        }
        //文件地址
        private void fileAddress_Checked(object sender, RoutedEventArgs e)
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
        //确定
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (isformPlugin)
            {
                // The emptiness check uses the untrimmed text, while the value sent to the update
                // is trimmed.
                if (string.IsNullOrEmpty(txtboxaddress.Text))
                {
                    MessageBox.Show("请输入地址!");
                    return;
                }
                bool isSuccess = desktopCategoryBLL.updateAppOBj(txtboxaddress.Text.Trim(), _userId, _objId);
                // On false, the window stays open with no message and isOk stays false.
                if (isSuccess)
                {
                    isOk = true;
                    MessageBox.Show("添加成功!");
                    winctl.Close();
                }
            }
            else
            {
                if (string.IsNullOrEmpty(plugInName.Text))
                {
                    MessageBox.Show("请输入名称");
                    return;
                }
                string path = AppDomain.CurrentDomain.BaseDirectory + "config\\user\\PlugInList.xml";
                XmlDocument doc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities referenced by
                // the file.
                doc.XmlResolver = null;
                doc.Load(path);
                //查找名称是否重复
                XmlNodeList PlugInName = doc.SelectNodes("//PlugInName");
                if (PlugInName != null)
                    foreach (XmlNode item in PlugInName)
                    {
                        // Stored names keep line breaks as literal \r and \n escapes. These are
                        // turned into real characters before comparing with the trimmed input, so
                        // a stored "发票采集\n定制版" matches the same name containing a real line break.
                        if (item.InnerText.Replace(@"\r", "\r").Replace(@"\n", "\n").Equals(plugInName.Text.Trim()))
                        {
                            MessageBox.Show("该名称已经存在");
                            return;
                        }
                    }

                XmlElement xe = doc.DocumentElement; //获取xml根节点
                XmlNode node = doc.CreateNode(XmlNodeType.Element, "PlugIn", "");
                XmlNode nodePlugInType = doc.CreateNode(XmlNodeType.Element, "PlugInType", "");
                XmlNode nodePlugInName = doc.CreateNode(XmlNodeType.Element, "PlugInName", "");
                XmlNode nodePlugInAddress = doc.CreateNode(XmlNodeType.Element, "PlugInAddress", "");
                XmlNode nodePlugInImage = doc.CreateNode(XmlNodeType.Element, "PlugInImage", "");
                XmlNode nodePlugInCategory = doc.CreateNode(XmlNodeType.Element, "Category", "");
                nodePlugInType.InnerText = PlugInTypeStr;
                // The name is saved untrimmed, although the duplicate check compared the trimmed
                // text.
                nodePlugInName.InnerText = plugInName.Text;
                nodePlugInAddress.InnerText = txtboxaddress.Text;
                // A category must be selected; with none, SelectedItem is null and reading
                // Category throws.
                DesktopCategory selectDesktopCategory = (DesktopCategory)categoryName.SelectedItem;
                nodePlugInCategory.InnerText = selectDesktopCategory.Category;
                nodePlugInImage.InnerText = txtImage.Text;
                // Child elements are appended in a fixed order: type, name, address, image,
                // category.
                node.AppendChild(nodePlugInType);
                node.AppendChild(nodePlugInName);
                node.AppendChild(nodePlugInAddress);
                node.AppendChild(nodePlugInImage);
                node.AppendChild(nodePlugInCategory);
                xe.AppendChild(node);
                // Writes the whole document back to the same file; this path does not set isOk.
                doc.Save(path);
                winctl.Close();
            }
        }

        //选择文件
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openfile = new OpenFileDialog();
            openfile.Title = "选择文件";
            // FilterIndex is 1-based, so the executable filter is selected first; RestoreDirectory
            // puts the process's current directory back after the dialog closes.
            openfile.Filter = "应用程序 (*.exe)|*.exe|所有 (*.*)|*.*";
            openfile.FileName = string.Empty;
            openfile.FilterIndex = 1;
            openfile.RestoreDirectory = true;
            if (openfile.ShowDialog() == true)
            {
                string strPath = openfile.FileName;
                txtboxaddress.Text = strPath;
            }
        }

        private void btnSelect_Copy_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openfile = new OpenFileDialog();
            openfile.Title = "选择图片";
            // One filter covers all five image extensions; the chosen path goes into txtImage,
            // which custom mode saves as PlugInImage.
            openfile.Filter = "(*.jpg,*.png,*.jpeg,*.bmp,*.gif)|*.jpg;*.png;*.jpeg;*.bmp;*.gif";
            openfile.FileName = string.Empty;
            openfile.FilterIndex = 1;
            openfile.RestoreDirectory = true;
            if (openfile.ShowDialog() == true)
            {
                string strPath = openfile.FileName;
                txtImage.Text = strPath;
            }
        }
    }
}
