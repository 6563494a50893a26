/*
 * Holds one software registration record in a mutable object. Every property is a plain get/set
 * over a private field, with no checks and no change notification, so a caller that needs a view
 * refreshed after a change must do that itself. Besides the licence data, it carries per-row
 * display state: a selection flag, an import error message and a WPF Brush for the text colour.
 * One instance therefore holds both the record and how it is shown. Dates and times are kept as
 * strings and are never parsed or format-checked here, and the constructor is the only place that
 * sets defaults.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace InvoiceUI.Model
{
    /// <summary>
    /// 获取授权信息的响应报文RegisterInfo结构
    /// 用于软件注册
    /// </summary>
    class RegisterCode
    {
        /// <summary>
        /// 主键ID
        /// </summary>
        private Int32 _id;
        /// <summary>
        /// 用户名称
        /// </summary>
        private String _userName;
        /// <summary>
        /// 企业税号
        /// </summary>
        private String _taxCode;
        /// <summary>
        /// 应用类型码
        /// </summary>
        private String _appTypeCode;
        /// <summary>
        /// 应用类型码版本
        /// </summary>
        private String _appVer;
        /// <summary>
        /// 机器编码
        /// </summary>
        private Int32 _machineNo;
        /// <summary>
        /// 注册版本
        /// </summary>
        private String _registerVersion;
        /// <summary>
        /// 有效开始日期
        /// </summary>
        private String _validStartDate;
        /// <summary>
        /// 有效结束日期
        /// </summary>
        private String _validEndDate;
        /// <summary>
        /// 创建日期
        /// </summary>
        private String _createDate;
        /// <summary>
        /// 授权操作员ID
        /// </summary>
        private String _operatorID;
        /// <summary>
        /// 最后修改时间
        /// </summary>
        private String _modifyTime;
        /// <summary>
        /// PIN码
        /// </summary>
        private String _pinCode;
        /// <summary>
        /// 授权校验码
        /// </summary>
        private String _licenseCode;
        /// <summary>
        /// 授权文件名
        /// </summary>
        private String _licenseFileName;
        /// <summary>
        /// 授权书文件
        /// </summary>
        private String _licenseFile;
        /// <summary>
        /// 产品发布时间
        /// </summary>
        private String _releaseTime;
        /// <summary>
        /// 下载是否启用
        /// </summary>
        private Int32 _downloadEnabled;
        /// <summary>
        /// 是否已下载
        /// </summary>
        private Int32 _isDownloaded;
        /// <summary>
        /// 数据源
        /// </summary>
        private Int32 _dataSource;
        /// <summary>
        /// 信息上报时间
        /// </summary>
        private String _operationTime;
        /// <summary>
        /// 数据来源标识码
        /// </summary>
        private Int32 _tag;

        /// <summary>
        /// 系统授权码
        /// </summary>
        private String _appCode;

        /// <summary>
        /// 应用系统名称
        /// </summary>
        private String _appName;

        /// <summary>
        /// 状态
        /// </summary>
        private String _status;

        /// <summary>
        /// 是否选中
        /// </summary>
        private Boolean _isChecked;

        /// <summary>
        /// 导入错误信息
        /// </summary>
        private String _errorMsg;

        /// <summary>
        /// 前景色
        /// </summary>
        private Brush _foreground;

        /// <summary>
        /// 访问标识
        /// </summary>
        private String _orderNum;

        /// <summary>
        /// 授权书文件路径
        /// </summary>
        private String _regFilePath;

        /// <summary>
        /// 结束日期
        /// </summary>
        private String _endDate;

        /// <summary>
        /// The constructor does not set it, so it stays 0, unlike MachineNo, DownloadEnabled,
        /// IsDownloaded and DataSource, which start at -1.
        /// </summary>
        public Int32 ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public String UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        /// <summary>
        /// Any string is accepted; no length or format check is made.
        /// </summary>
        public String TaxCode
        {
            get { return _taxCode; }
            set { _taxCode = value; }
        }

        public String AppTypeCode
        {
            get { return _appTypeCode; }
            set { _appTypeCode = value; }
        }

        public String AppVer
        {
            get { return _appVer; }
            set { _appVer = value; }
        }

        /// <summary>
        /// Held as Int32 here but as Int16 in RequestData, so copying it there takes an explicit
        /// cast.
        /// </summary>
        public Int32 MachineNo
        {
            get { return _machineNo; }
            set { _machineNo = value; }
        }

        public String RegisterVersion
        {
            get { return _registerVersion; }
            set { _registerVersion = value; }
        }

        public String ValidStartDate
        {
            get { return _validStartDate; }
            set { _validStartDate = value; }
        }

        /// <summary>
        /// Separate from EndDate further down; setting either one leaves the other unchanged.
        /// </summary>
        public String ValidEndDate
        {
            get { return _validEndDate; }
            set { _validEndDate = value; }
        }

        public String CreateDate
        {
            get { return _createDate; }
            set { _createDate = value; }
        }

        public String OperatorID
        {
            get { return _operatorID; }
            set { _operatorID = value; }
        }

        public String ModifyTime
        {
            get { return _modifyTime; }
            set { _modifyTime = value; }
        }

        /// <summary>
        /// Kept as a plain string in memory, like every other field here.
        /// </summary>
        public String PinCode
        {
            get { return _pinCode; }
            set { _pinCode = value; }
        }

        public String LicenseCode
        {
            get { return _licenseCode; }
            set { _licenseCode = value; }
        }

        /// <summary>
        /// LicenseFileName, LicenseFile and RegFilePath are independent strings; nothing here keeps
        /// them consistent with one another.
        /// </summary>
        public String LicenseFileName
        {
            get { return _licenseFileName; }
            set { _licenseFileName = value; }
        }

        public String LicenseFile
        {
            get { return _licenseFile; }
            set { _licenseFile = value; }
        }

        public String ReleaseTime
        {
            get { return _releaseTime; }
            set { _releaseTime = value; }
        }

        /// <summary>
        /// Int32 rather than Boolean, like IsDownloaded; it starts at -1 and any integer is
        /// accepted.
        /// </summary>
        public Int32 DownloadEnabled
        {
            get { return _downloadEnabled; }
            set { _downloadEnabled = value; }
        }

        public Int32 IsDownloaded
        {
            get { return _isDownloaded; }
            set { _isDownloaded = value; }
        }

        public Int32 DataSource
        {
            get { return _dataSource; }
            set { _dataSource = value; }
        }

        /// <summary>
        /// The only string field the constructor leaves unset, so it is null rather than empty
        /// until assigned.
        /// </summary>
        public String OperationTime
        {
            get { return _operationTime; }
            set { _operationTime = value; }
        }

        /// <summary>
        /// Like ID, not set by the constructor, so it starts at 0.
        /// </summary>
        public Int32 Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public String AppCode
        {
            get { return _appCode; }
            set { _appCode = value; }
        }

        public String AppName
        {
            get { return _appName; }
            set { _appName = value; }
        }

        /// <summary>
        /// A free string; no fixed set of values is enforced here.
        /// </summary>
        public String Status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// Defaults to false, so a new record starts unselected.
        /// </summary>
        public Boolean IsChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; }
        }

        /// <summary>
        /// Starts as an empty string, so a test for no error on a fresh record has to treat empty
        /// as well as null.
        /// </summary>
        public String ErrorMsg
        {
            get { return _errorMsg; }
            set { _errorMsg = value; }
        }

        /// <summary>
        /// Null until a caller assigns a brush; no default colour is set here.
        /// </summary>
        public Brush Foreground
        {
            get { return _foreground; }
            set { _foreground = value; }
        }

        public String OrderNum
        {
            get { return _orderNum; }
            set { _orderNum = value; }
        }

        public String RegFilePath
        {
            get { return _regFilePath; }
            set { _regFilePath = value; }
        }

        public String EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }

        /// <summary>
        /// Sets every string field except OperationTime to an empty string, so most getters return
        /// "" rather than null on a fresh instance. It also sets MachineNo, DownloadEnabled,
        /// IsDownloaded and DataSource to -1. ID and Tag stay 0, IsChecked stays false, and
        /// Foreground and OperationTime stay null.
        /// </summary>
        public RegisterCode()
        {
            _userName = "";
            _taxCode = "";
            _appTypeCode = "";
            _appVer = "";
            _machineNo = -1;
            _registerVersion = "";
            _validStartDate = "";
            _validEndDate = "";
            _createDate = "";
            _operatorID = "";
            _modifyTime = "";
            _pinCode = "";
            _licenseCode = "";
            _licenseFileName = "";
            _licenseFile = "";
            _releaseTime = "";
            _downloadEnabled = -1;
            _isDownloaded = -1;
            _dataSource = -1;
            _appCode = "";
            _appName = "";
            _status = "";
            _errorMsg = "";
            _orderNum = "";
            _regFilePath = "";
            _endDate = "";
        }
    }
}
