/*
 * Holds the envelope of one interface call: caller role, request ID, command and payload. Each is
 * a plain get/set with no defaults, so all four are null until assigned, and because the payload
 * is a single string, any structured data has to be turned into text before it is stored here.
 */
using System;

namespace InvoiceUI.Model
{
    /// <summary>
    /// 接口请求消息结构体
    /// </summary>
    class Request
    {
        /// <summary>
        /// 命名规范: 企业为“TAXPAYER”、中介服务机构为
        /// “AGENCY”、服务平台为“PLATFORM”、测试为
        /// “TEST
        /// </summary>
        private String _role;
        /// <summary>
        /// 请求ID
        /// </summary>
        private String _requestId;
        /// <summary>
        /// 接口代码域名,不包括http://和参数
        /// </summary>
        private String _command;
        /// <summary>
        /// 接口请求数据部分
        /// </summary>
        private String _data;

        /// <summary>
        /// Any string is accepted; the role names listed on the field are not checked.
        /// </summary>
        public String Role
        {
            get { return _role; }
            set { _role = value; }
        }

        public String RequestId
        {
            get { return _requestId; }
            set { _requestId = value; }
        }

        public String Command
        {
            get { return _command; }
            set { _command = value; }
        }

        public String Data
        {
            get { return _data; }
            set { _data = value; }
        }

        public Request()
        {

        }
    }
}
