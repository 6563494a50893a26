/*
 * Holds the common envelope of an interface reply: request ID, result code, message and a data
 * string. All are null or 0 until set, and the data stays unparsed text here.
 */
using System;

namespace InvoiceUI.Model
{
     /// <summary>
     /// 接口响应公共结构体
     /// </summary>
    class Response
    {
        /// <summary>
        /// 请求ID
        /// </summary>
        private String _requestId;
        /// <summary>
        /// 响应码
        /// </summary>
        private Int16 _code;
        /// <summary>
        /// 响应消息
        /// </summary>
        private String _message;
        /// <summary>
        /// Json结构，详见各接口响应结构
        /// </summary>
        private String _data;

        public String RequestId
        {
            get { return _requestId; }
            set { _requestId = value; }
        }

        /// <summary>
        /// Int16, so a code outside -32768 through 32767 cannot be stored.
        /// </summary>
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

        public String Data
        {
            get { return _data; }
            set { _data = value; }
        }

        public Response()
        {

        }
    }
}
