using System;
using System.Collections.Generic;

namespace Linker
{
    /// <summary>
    /// 接口返回统一格式类
    /// </summary>
    public class ReturnMessageModel
    {
        /// <summary>
        /// Untyped, so each call decides what shape the payload has and must cast or convert it.
        /// </summary>
        public object data { get; set; }
        public string token { get; set; }
        public string code { get; set; }
        /// <summary>
        /// 消息
        /// </summary>
        public string message { get; set; }
        /// <summary>
        /// Write-only on purpose: a deserializer that fills properties by setter sends the server's
        /// time straight to Linker.Instance.SetServerTime, and the value is not kept here.
        /// Linker.Instance must be ready before any reply is parsed.
        /// </summary>
        public DateTime time { set { Linker.Instance.SetServerTime(value); } }
    }
    /// <summary>
    /// 用户企业应用
    /// </summary>
    public class UserAppInfo
    {
        public UserAppInfo()
        {
            // Local time is only a default until the server's time is assigned.
            ServerTime = DateTime.Now;
            // Starts empty, never null, so callers can enumerate without a check.
            UserAppList = new List<AppInfo>();
        }
        /// <summary>
        /// 服务器时间
        /// </summary>
        public DateTime ServerTime { get; set; }
        /// <summary>
        /// 用户企业应用列表
        /// </summary>
        public List<AppInfo> UserAppList { get; set; }
    }

    /// <summary>
    /// 获取行政区划代码
    /// </summary>
    public class ZoneCodeModel
    {
        /// <summary>
        /// 省级代码
        /// </summary>
        public string pcode { get; set; }
        /// <summary>
        /// 省级名称
        /// </summary>
        public string pname { get; set; }
        /// <summary>
        /// 市级代码
        /// </summary>
        public string citycode { get; set; }
        /// <summary>
        /// 市级名称
        /// </summary>
        public string cityname { get; set; }
        /// <summary>
        /// 区级代码
        /// </summary>
        public string countycode { get; set; }
        /// <summary>
        /// 区级名称
        /// </summary>
        public string countyname { get; set; }
    }


}
