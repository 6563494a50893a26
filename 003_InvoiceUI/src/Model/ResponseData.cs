/*
 * Wraps the list of per-invoice results; the empty constructor creates no list, so ReturnInfo is
 * null until assigned.
 */
using System.Collections.Generic;

namespace InvoiceUI.Model
{
     /// <summary>
     /// 接口响应数据结构体
     /// </summary>
    class ResponseData
    {
        /// <summary>
        /// 属性ReturnInfo
        /// </summary>
        private List<ReturnInfo> _returnInfo;

        public List<ReturnInfo> ReturnInfo
        {
            get { return _returnInfo; }
            set { _returnInfo = value; }
        }

        public ResponseData()
        {

        }
    }
}
