/*
 * Extends the WPF TabItem into a record for one plugin tab, pairing the plugin's descriptive data
 * with references to the visual pieces that show its state. The serverData region holds ids,
 * names, type, address and parameters. The localData region holds install and update flags,
 * version strings and UI element references. Every member is a field with a pass-through getter
 * and setter, so there is no validation, change notification or derived value, and whatever code
 * fills the tab decides what each value means.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;

namespace ControlLibrary
{
    /// <summary>
    /// Because it derives from TabItem, an instance can go straight into a TabControl's items while
    /// carrying these fields.
    /// </summary>
    public class ButtonControl : TabItem
    {
        #region serverData
        private int objId;
       
        public int ObjId
        {
            get { return objId; }
            set { objId = value; }
        }

        private int channelId;
      
        public int ChannelId
        {
            get { return channelId; }
            set { channelId = value; }
        }

        private string pluginName;
        public string PluginName
        {
            get { return pluginName; }
            set { pluginName = value; }
        }

        private string summary;

        public string Summary
        {
            get { return summary; }
            set { summary = value; }
        }

        private string dLLFileName;

        public string DLLFileName
        {
            get { return dLLFileName; }
            set { dLLFileName = value; }
        }

        private int order;
        public int Order
        {
            get { return order; }
            set { order = value; }
        }

        private int pluginType;

        public int PluginType
        {
            get { return pluginType; }
            set { pluginType = value; }
        }

        private string address;

        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        private string signature;
       
        public string Signature
        {
            get { return signature; }
            set { signature = value; }
        }

        private bool isStartPage;

        public bool IsStartPage
        {
            get { return isStartPage; }
            set { isStartPage = value; }
        }

        private string parameters;

        public string Parameters
        {
            get { return parameters; }
            set { parameters = value; }
        }

        /// <summary>
        /// Held as an int rather than a bool, so any integer is accepted and callers must agree on
        /// what its values mean.
        /// </summary>
        private int isMax;

        public int IsMax
        {
            get { return isMax; }
            set { isMax = value; }
        }

        private bool isFormXML;

        public bool IsFormXML
        {
            get { return isFormXML; }
            set { isFormXML = value; }
        }
        #endregion

        #region localData

        /// <summary>
        /// Holds only a reference: the class never adds this ProgressBar, the point TextBlocks, the
        /// mask or the label Border to its own Content, so showing them depends on code outside
        /// this class.
        /// </summary>
        private ProgressBar _progressBar;
       
        public ProgressBar progressBar
        {
            get { return _progressBar; }
            set { _progressBar = value; }
        }

        private TextBlock redPoint;

        public TextBlock RedPoint
        {
            get { return redPoint; }
            set { redPoint = value; }
        }
        
        private TextBlock bluePoint;

        public TextBlock BluePoint
        {
            get { return bluePoint; }
            set { bluePoint = value; }
        }

        private TextBlock downloadProcessMask;

        public TextBlock DownloadProcessMask
        {
            get { return downloadProcessMask; }
            set { downloadProcessMask = value; }
        }

        private Border newLabel;

        public Border NewLabel
        {
            get { return newLabel; }
            set { newLabel = value; }
        }

        /// <summary>
        /// Left unset, a DateTime field defaults to DateTime.MinValue rather than null, so "never
        /// assigned" cannot be told apart from that minimum value.
        /// </summary>
        private DateTime useOutEndDate;

        public DateTime UseOutEndDate
        {
            get { return useOutEndDate; }
            set { useOutEndDate = value; }
        }

        private bool isInstalled;

        public bool IsInstalled
        {
            get { return isInstalled; }
            set { isInstalled = value; }
        }

        /// <summary>
        /// Like IsInstalled and NeedClientUpdate, this flag is only stored. Nothing here derives it
        /// from the version strings below, so it stays false until a caller sets it.
        /// </summary>
        private bool needUpdate;

        public bool NeedUpdate
        {
            get { return needUpdate; }
            set { needUpdate = value; }
        }

        private bool needClientUpdate;

        public bool NeedClientUpdate
        {
            get { return needClientUpdate; }
            set { needClientUpdate = value; }
        }


        private string downloadAddress;

        public string DownloadAddress
        {
            get { return downloadAddress; }
            set { downloadAddress = value; }
        }

        private string authority;

        public string Authority
        {
            get { return authority; }
            set { authority = value; }
        }

        /// <summary>
        /// Typed as object, so any value or null can be stored and readers must cast. The field is
        /// also public, so writes through it and through Popup reach the same storage.
        /// </summary>
        public object popup;

        public object Popup
        {
            get { return popup; }
            set { popup = value; }
        }

        private string iconPath;

        public string IconPath
        {
            get { return iconPath; }
            set { iconPath = value; }
        }

        /// <summary>
        /// Public like popup, so this field and CommodityId read and write the same value. It stays
        /// 0 until assigned.
        /// </summary>
        public int commodityId;

        public int CommodityId
        {
            get { return commodityId; }
            set { commodityId = value; }
        }

        private int _materialId;

        //插件包物料Id
        public int materialId
        {
            get { return _materialId; }
            set { _materialId = value; }
        }
       
        private string pluginVersion;
        /// <summary>
        /// 服务端插件版本号
        /// </summary>
        public string PluginVersion
        {
            get { return pluginVersion; }
            set { pluginVersion = value; }
        }

        /// <summary>
        /// This and PluginVersion are raw strings with no parsing, so null, empty or malformed
        /// versions are stored unchanged.
        /// </summary>
        private string localPluginVersion;
        /// <summary>
        /// 本地插件版本号
        /// </summary>
        public string LocalPluginVersion
        {
            get { return localPluginVersion; }
            set { localPluginVersion = value; }
        }

        /// <summary>
        /// Also a raw string; nothing in this class checks it against any version.
        /// </summary>
        private string clientMinVersion;
        /// <summary>
        /// 插件对应的开发者工具最低可用版本号
        /// </summary>
        public string ClientMinVersion
        {
            get { return clientMinVersion; }
            set { clientMinVersion = value; }
        }

        /// <summary>
        /// Matches MenuItemControl.CategoryName in name and type, but the two are independent
        /// fields and nothing here copies one to the other.
        /// </summary>
        private string categoryName;
        public string CategoryName
        {
            get { return categoryName; }
            set { categoryName = value; }
        }
       
        #endregion
    }
}
