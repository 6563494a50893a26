/*
 * Holds the result for one invoice in a reply, matched back to its request entry by ID. Every
 * property is a plain get/set, and the empty constructor leaves the strings null and Code at 0.
 */
using System;

namespace InvoiceUI.Model
{
    /// <summary>
    /// 响应发票明细结构体
    /// </summary>
    class ReturnInfo
    {
        /// <summary>
        /// 对应原请求消息InvoiceInfo节点下的ID，用于请求与响应一一对应
        /// </summary>
        private String _id;
        /// <summary>
        /// 返回处理的状态码
        /// </summary>
        private Int16 _code;
        /// <summary>
        /// 返回处理结果的消息提示说明。
        /// 如处理成功，返回本张或多张发票的概要信息即可，
        /// 具体发票信息可以另行获取。
        /// </summary>
        private String _message;
        /// <summary>
        /// 发票类型
        /// </summary>
        private String _typeCode;
        /// <summary>
        /// 发票号码
        /// </summary>
        private String _number;
        /// <summary>
        /// 发票开票日期
        /// </summary>
        private String _date;
        /// <summary>
        /// 发票详情
        /// </summary>
        private String _info;
        /// <summary>
        /// 发票PDF文件的Base64
        /// </summary>
        private String _invoiceFile;

        /// <summary>
        /// A string that whoever pairs results with requests compares against the request entry's
        /// ID; nothing here enforces uniqueness.
        /// </summary>
        public String ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public Int16 Code
        {
            get { return _code; }
            set { _code = value; }
        }

        public String Message
        {
            get { return _message; }
            set { _message = value; }
        }

        public String TypeCode
        {
            get { return _typeCode; }
            set { _typeCode = value; }
        }

        public String Number
        {
            get { return _number; }
            set { _number = value; }
        }

        /// <summary>
        /// A plain string, with no date parsing or format check.
        /// </summary>
        public String Date
        {
            get { return _date; }
            set { _date = value; }
        }

        public String Info
        {
            get { return _info; }
            set { _info = value; }
        }

        /// <summary>
        /// Kept as Base64 text; turning it into PDF bytes, for example with
        /// Convert.FromBase64String, is left to the caller.
        /// </summary>
        public String InvoiceFile
        {
            get { return _invoiceFile; }
            set { _invoiceFile = value; }
        }

        public ReturnInfo()
        {

        }
    }
}
