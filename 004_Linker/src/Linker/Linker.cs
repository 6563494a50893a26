using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using DRASATRA.Common.Model;
using GalneRia.Security;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Linker
{
    /// <summary>
    /// 服务连接器: the client's single front to its back-end service. Each call posts its
    /// arguments as a JSON object to &lt;ServiceAddress&gt;/&lt;operation&gt; and reads the reply as a
    /// ReturnMessageModel (code "0" is success; the reply's time sets ServerTime).
    /// </summary>
    public class Linker
    {
        private static readonly Linker instance = new Linker();
        private string serviceAddress;
        private string token = string.Empty;
        private User user;
        private string lastErrorMessage = string.Empty;
        private TimeSpan serverTimeOffset = TimeSpan.Zero;

        public static Linker Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 服务地址: the appSettings key "LinkerServiceAddress".
        /// </summary>
        public string ServiceAddress
        {
            get
            {
                if (string.IsNullOrEmpty(serviceAddress))
                {
                    serviceAddress = ConfigurationManager.AppSettings["LinkerServiceAddress"];
                }
                return serviceAddress;
            }
            set { serviceAddress = value; }
        }

        /// <summary>
        /// 服务器时间: the local clock moved by the offset of the last server time received.
        /// </summary>
        public DateTime ServerTime
        {
            get { return DateTime.Now + serverTimeOffset; }
        }

        public void SetServerTime(DateTime time)
        {
            serverTimeOffset = time - DateTime.Now;
        }

        /// <summary>
        /// 商品购买页地址: the appSettings key "CommodityBuyAddress".
        /// </summary>
        public string CommodityBuyAddress
        {
            get { return ConfigurationManager.AppSettings["CommodityBuyAddress"]; }
        }

        /// <summary>
        /// 本机MAC地址
        /// </summary>
        public string LocalMACAddress
        {
            get
            {
                NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n =>
                    n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length > 0);
                if (nic == null)
                {
                    return string.Empty;
                }
                return string.Join("-", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
            }
        }

        public string GetToken()
        {
            return token;
        }

        public string GetLastErrorMessage()
        {
            return lastErrorMessage;
        }

        public User GetClientUserInfo()
        {
            return user;
        }

        public string GetClientUserName()
        {
            return user == null ? string.Empty : user.UserName;
        }

        /// <summary>
        /// 账号登录, 0 成功
        /// </summary>
        public int Login(string userName, string password, string loginType, string param)
        {
            ReturnMessageModel reply = Call("Login", new JObject { { "userName", userName }, { "password", password }, { "loginType", loginType }, { "param", param } });
            return SignIn(reply);
        }

        /// <summary>
        /// 金税盘登录, 0 成功, 100 首次登录成功
        /// </summary>
        public int LoginTax(string taxCode, string machineNo, string companyName, string zoneCode, string oldTaxCode, string diskNo)
        {
            ReturnMessageModel reply = Call("LoginByTax", new JObject { { "taxNo", taxCode }, { "machineNo", machineNo }, { "companyName", companyName }, { "zoneCode", zoneCode }, { "oldTaxCode", oldTaxCode }, { "diskNo", diskNo } });
            int code = SignIn(reply);
            if (code == 0 || code == 100)
            {
                // the disk's old tax code and region stay with the signed-in user (the pages read them from the user info)
                user.OldTaxCode = oldTaxCode;
                user.CountyCode = zoneCode;
            }
            return code;
        }

        public void Logout()
        {
            if (!string.IsNullOrEmpty(token))
            {
                Call("Logout", new JObject { { "token", token } });
            }
            token = string.Empty;
            user = null;
        }

        /// <summary>
        /// 修改密码, 0 成功
        /// </summary>
        public int ResetPassword(string userName, string oldPassword, string newPassword)
        {
            ReturnMessageModel reply = Call("ModifyPassword", new JObject { { "token", token }, { "userName", userName }, { "oldPassword", oldPassword }, { "newPassword", newPassword } });
            return Code(reply);
        }

        /// <summary>
        /// 应用令牌, or "" when the service gives none
        /// </summary>
        public string GetAppToken(int objId)
        {
            ReturnMessageModel reply = Call("GetAppToken", new JObject { { "token", token }, { "objId", objId } });
            return Code(reply) == 0 && reply.data != null ? reply.data.ToString() : string.Empty;
        }

        /// <summary>
        /// SaaS应用是否已开通, 0 开通
        /// </summary>
        public int CheckSaaSReady(int materialId)
        {
            ReturnMessageModel reply = Call("CheckSaaSReady", new JObject { { "token", token }, { "materialId", materialId } });
            return Code(reply);
        }

        /// <summary>
        /// 服务端的数据: the data of the reply to an operation called with the token and the given
        /// arguments (the lists the client caches after a login), or default when it fails
        /// </summary>
        public T GetData<T>(string operation, JObject args)
        {
            args["token"] = token;
            ReturnMessageModel reply = Call(operation, args);
            return Code(reply) == 0 ? Data<T>(reply) : default(T);
        }

        /// <summary>
        /// 服务端的应用对象, or null
        /// </summary>
        public List<AppObj> GetAppObj()
        {
            ReturnMessageModel reply = Call("GetAppObjByServiceId", new JObject { { "token", token }, { "serviceId", user == null ? 0 : user.ServiceId } });
            return Code(reply) == 0 ? Data<List<AppObj>>(reply) : null;
        }

        /// <summary>
        /// 授权信息, or null when the service refuses
        /// </summary>
        public UserAppInfo GetLicense(string userId, string taxCode, int machineNo, string bizCode)
        {
            ReturnMessageModel reply = Call("GetLicense", new JObject { { "userId", userId }, { "taxCode", taxCode }, { "machineNo", machineNo }, { "bizCode", bizCode } });
            return Code(reply) == 0 ? Data<UserAppInfo>(reply) : null;
        }

        public string GetEncryptedPassword(string password)
        {
            return DESEncrypt.Instance.EncryptString(password);
        }

        public string GetDecryptedPassword(string password)
        {
            return DESEncrypt.Instance.DecryptString(password);
        }

        private int SignIn(ReturnMessageModel reply)
        {
            int code = Code(reply);
            if (code == 0 || code == 100)
            {
                token = reply.token ?? string.Empty;
                user = Data<User>(reply);
            }
            return code;
        }

        /// <summary>
        /// The reply's code as a number (-1 when there is no reply or it is not a number); the
        /// message of a failed reply becomes the last error message.
        /// </summary>
        private int Code(ReturnMessageModel reply)
        {
            int code;
            if (reply == null || !int.TryParse(reply.code, out code))
            {
                return -1;
            }
            lastErrorMessage = code == 0 ? string.Empty : reply.message ?? string.Empty;
            return code;
        }

        private static T Data<T>(ReturnMessageModel reply)
        {
            return reply.data == null ? default(T) : JToken.FromObject(reply.data).ToObject<T>();
        }

        private ReturnMessageModel Call(string operation, JObject args)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ServiceAddress.TrimEnd('/') + "/" + operation);
                request.Method = "POST";
                request.ContentType = "application/json; charset=utf-8";
                byte[] body = Encoding.UTF8.GetBytes(args.ToString(Formatting.None));
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    return JsonConvert.DeserializeObject<ReturnMessageModel>(reader.ReadToEnd());
                }
            }
            catch (Exception ex)
            {
                lastErrorMessage = ex.Message;
                LogHelper.ErrorLog(operation, ex);
                return null;
            }
        }
    }
}
