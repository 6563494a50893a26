/*
 * Defines the data shapes for a licence check and a class that fetches licence data for one user,
 * tax code, machine number and business code. RetInfo is the reply envelope: a return code, a
 * message and a JSON string in OBJ. AppRegInfo and UserAppInfo describe the user's registered
 * applications. The PluginsAvailableJudgement constructor only stores the result of
 * Linker.Linker.Instance.GetLicense in UI. The private helpers build an HTTP GET query, read the
 * response body and parse the nested JSON into PluginsRetInfo and UserRetInfo.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Reflection;

namespace LinkerInvoice
{
    //RetInfo retinfo 返回值
    //UserRetInfo 返回结果对象，如果验证通过则返回UserAppInfo对象，否则返回null
    [ObfuscationAttribute(Exclude = true, ApplyToMembers = true)]
    public class RetInfo
    {
        #region 公共属性
        /// <summary>
        /// 返回码
        /// </summary>
        public int RetCode { get; set; }
        /// <summary>
        /// 返回的详细信息
        /// </summary>
        public string RetMsg { get; set; }
        /// <summary>
        /// 返回的对象（Json格式）
        /// </summary>
        public string OBJ { get; set; }
        #endregion

        #region 构造函数
        /// <summary>
        /// Defaults are RetCode 0, a localized not-set message and an empty rather than null OBJ.
        /// </summary>
        public RetInfo()
        {
            RetCode = 0;
            RetMsg = Locale.Strings.Instance.GetString("RetMsg_NotSet");
            OBJ = "";
        }
        #endregion
    }

    
    /// <summary>
    /// 应用程序注册信息
    /// </summary>
    [ObfuscationAttribute(Exclude = false, ApplyToMembers = false)]
    public class AppRegInfo
    {

        #region 公共属性
        /// <summary>
        /// 注册账号
        /// </summary>
        public string UserID { get; set; }
        /// <summary>
        /// 填开单位税号
        /// </summary>
        public string TaxCode { get; set; }
        /// <summary>
        /// 加密锁机器号
        /// </summary>
        public int MachineNo { get; set; }
        /// <summary>
        /// 业务类型编码
        /// </summary>
        public string BizCode { get; set; }
        /// <summary>
        /// 产品生效开始日期
        /// </summary>
        public DateTime ValidStartDate { get; set; }
        /// <summary>
        /// 服务终止日期
        /// </summary>
        public DateTime ValidEndDate { get; set; }
        /// <summary>
        /// 有效期(天)
        /// </summary>
        public int LicenceDays { get; set; }
        /// <summary>
        /// 功能权限
        /// </summary>
        public string FunctionPermissions { get; set; }
        #endregion

        #region 构造函数
        public AppRegInfo()
        {

        }
        #endregion
    }

    /// <summary>
    /// 当前用户的应用程序信息列表
    /// </summary>
    [ObfuscationAttribute(Exclude = false, ApplyToMembers = false)]
    public class UserAppInfo
    {
        #region 公共属性
        /// <summary>
        /// 服务器当前时间
        /// </summary>
        public DateTime ServerTime { get; set; }
        /// <summary>
        /// 当前用户的应用程序信息列表
        /// </summary>
        public List<AppRegInfo> UserAppList { get; set; }
        #endregion

        #region 构造函数
        public UserAppInfo()
        {

        }
        #endregion
    }


    /// <summary>
    /// 插件可用性判断类，插件初始化时创建此类
    /// 在UI上使用UserRetInfo时需要判断PluginsRetInfo.RetCode==0才可以使用
    /// UserRetInfo.UserAppList[0].FunctionPermissions包含0,12 ---->表示如下权限（逗号分隔两个功能）
    ///0          读卡器开票
    ///12         卡口校验
    /// </summary>
    [ObfuscationAttribute(Exclude = false, ApplyToMembers = false)]
    public class PluginsAvailableJudgement
    {
        /// <summary>
        /// Holds whatever GetLicense returned, possibly null. It is a separate object from
        /// UserRetInfo, which only JsonTransform assigns.
        /// </summary>
        public Linker.UserAppInfo UI;

        #region 公共属性
        /// <summary>
        /// 访问授权服务器的返回值
        /// </summary>
        public RetInfo PluginsRetInfo { get; set; }
        /// <summary>
        /// 指定用户的授权信息，当PluginsRetInfo.RetCode==0的时候此结果才可用！
        /// </summary>
        public UserAppInfo UserRetInfo { get; set; }
        #endregion

        #region 构造函数
        /// <summary>
        /// Only UI is filled here, so PluginsRetInfo and UserRetInfo stay null after construction.
        /// </summary>
        public PluginsAvailableJudgement(string userId, string taxcode, int machineNo, string bizcode)
        {
            UI = GetLicense(userId,taxcode,machineNo,bizcode);
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 从授权数据库中获取用户验证信息
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="taxcode">税号</param>
        /// <param name="machineNo">机器码</param>
        /// <param name="bizcode">业务编码</param>
        /// <returns>用户授权数据</returns>
        private Linker.UserAppInfo GetLicense(string userId, string taxcode, int machineNo, string bizcode)
        {
            // A null result passes through unchanged, so any reader of UI has to handle null.
            Linker.UserAppInfo ret = Linker.Linker.Instance.GetLicense(userId, taxcode, machineNo, bizcode);
            if (ret == null)
            {
                return null;
            }
            return ret;
        }
        /// <summary>
        /// 注册程序验证信息
        /// </summary>
        /// <returns>授权验证信息</returns>
        private string GetUserApp(string userId, string taxcode, int machineNo, string bizcode)
        {
            // This empty default is what the caller gets back whenever any step below fails.
            string responseJson = string.Empty;
            string CheckURL = Globals.RegInfoCheckURL;
            // All four values go into a localized format string, and that format decides which of
            // them appear in the query and how.
            string Param = string.Format(Locale.Strings.Instance.GetString("Param_UserId_TaxCode"), userId, taxcode, machineNo, bizcode);
            // A second localized format joins the base check URL with the parameter string built
            // above.
            CheckURL = string.Format(Locale.Strings.Instance.GetString("Param_CheckURLInformation"), CheckURL, Param);
            try
            {
                //实例Web访问类
                HttpWebRequest RetWeb = (HttpWebRequest)WebRequest.Create(CheckURL);
                //设定请求方式
                RetWeb.Method = Locale.Strings.Instance.GetString("Param_HttpGetValue");
                //执行并发送数据
                HttpWebResponse WebResp = (HttpWebResponse)RetWeb.GetResponse();
                //设定读入流
                StreamReader Reader = new StreamReader(WebResp.GetResponseStream());
                // The whole body is read as one string, which JsonTransform expects to be the
                // RetInfo JSON.
                responseJson = Reader.ReadToEnd();
            }
            catch (Exception)
            {
                
            }
            // A network error, an HTTP error status or a stream failure all end here with an empty
            // string. The caller therefore cannot tell a failed request from an empty reply.
            return responseJson;
        }

        private void JsonTransform(string ResultJson)
        {
            // Empty input yields a fresh RetInfo with RetCode 404 and the default message, and it
            // leaves UserRetInfo untouched.
            if (ResultJson.Equals(string.Empty))
            {
                PluginsRetInfo = new RetInfo();
                PluginsRetInfo.RetCode = 404;
                return;
            }
            try
            {
                // Parsing happens in two stages: first the outer envelope, then its OBJ field,
                // which carries UserAppInfo as nested JSON text.
                PluginsRetInfo = TemplatePlugin.Common.Json.ParseFormByJson<RetInfo>(ResultJson);
                UserRetInfo = TemplatePlugin.Common.Json.ParseFormByJson<UserAppInfo>(PluginsRetInfo.OBJ);
            }
            catch (Exception)
            {
                // Any parse failure sets PluginsRetInfo to null, so it must be null-checked before
                // RetCode is read. UserRetInfo keeps whatever value it had before.
                PluginsRetInfo = null;
            }
        }

        private string GetRND(string webServiceUrl)
        {
            string responseXML = string.Empty;
            return responseXML;
        }

        private string GetSign(string rndResult)
        {
            string responseXML = string.Empty;
            return responseXML;
        }
        #endregion
    }

}
