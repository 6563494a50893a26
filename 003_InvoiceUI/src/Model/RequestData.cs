/*
 * Holds the data part of an interface request: the taxpayer's identity and credentials, a second
 * set of platform credentials and file paths, and the list of invoices to process. It is the only
 * public class among these models. Every property is a plain get/set, and the empty constructor
 * leaves all strings and the list null and MachineNo at 0.
 */
using System;
using System.Collections.Generic;

namespace InvoiceUI.Model
{
     /// <summary>
     /// 接口请求数据结构体
     /// </summary>
    public class RequestData
    {
        /// <summary>
        /// base64加密过(请求数据+请求时间)后企业自定义授权密码
        /// </summary>
        private String _authCode;
        /// <summary>
        /// 企业税号
        /// </summary>
        private String _taxCode;
        /// <summary>
        /// 机器编号
        /// </summary>
        private Int16 _machineNo;
        /// <summary>
        /// 证书启用密码
        /// </summary>
        private String _certPassWord;
        /// <summary>
        /// 操作类型
        /// </summary>
        private String _operationType;
        /// <summary>
        /// 平台用户名称
        /// </summary>
        private String _platformUserName;
        /// <summary>
        /// 平台系统授权码
        /// </summary>
        private String _platformRegCode;
        /// <summary>
        /// 平台授权校验码
        /// </summary>
        private String _platformAuthCode;
        /// <summary>
        /// 平台证书路径
        /// </summary>
        private String _platformCerFilePath;
        /// <summary>
        /// 平台私钥路径
        /// </summary>
        private String _platformPfxFilePath;
        /// <summary>
        /// 平台密钥密码
        /// </summary>
        private String _platformPfxPassword;

        /// <summary>
        /// 属性InvoiceInfo
        /// </summary>
        private List<InvoiceInfo> _invoiceInfo;

        /// <summary>
        /// Stored exactly as given; any Base64 encoding is done by the caller before assignment.
        /// </summary>
        public String AuthCode
        {
            get { return _authCode; }
            set { _authCode = value; }
        }

        public String TaxCode
        {
            get { return _taxCode; }
            set { _taxCode = value; }
        }

        /// <summary>
        /// Int16, so values are limited to -32768 through 32767; a machine number taken from
        /// RegisterCode, which is Int32, must be cast down.
        /// </summary>
        public Int16 MachineNo
        {
            get { return _machineNo; }
            set { _machineNo = value; }
        }

        public String CertPassWord
        {
            get { return _certPassWord; }
            set { _certPassWord = value; }
        }

        public String OperationType
        {
            get { return _operationType; }
            set { _operationType = value; }
        }

        public String PlatformUserName
        {
            get { return _platformUserName; }
            set { _platformUserName = value; }
        }

        public String PlatformRegCode
        {
            get { return _platformRegCode; }
            set { _platformRegCode = value; }
        }

        public String PlatformAuthCode
        {
            get { return _platformAuthCode; }
            set { _platformAuthCode = value; }
        }

        /// <summary>
        /// The certificate and key paths are only stored; no file is opened or checked for
        /// existence here.
        /// </summary>
        public String PlatformCerFilePath
        {
            get { return _platformCerFilePath; }
            set { _platformCerFilePath = value; }
        }

        public String PlatformPfxFilePath
        {
            get { return _platformPfxFilePath; }
            set { _platformPfxFilePath = value; }
        }

        public String PlatformPfxPassword
        {
            get { return _platformPfxPassword; }
            set { _platformPfxPassword = value; }
        }

        /// <summary>
        /// Null until a caller assigns a list, so adding invoices to a fresh instance first needs a
        /// new List. The property shares its name with its element type, which C# allows.
        /// </summary>
        public List<InvoiceInfo> InvoiceInfo
        {
            get { return _invoiceInfo; }
            set { _invoiceInfo = value; }
        }

        public RequestData()
        {

        }
    }
}
