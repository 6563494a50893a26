// Stand-in for the client's back-end service behind Linker.Linker (004). It binds to 127.0.0.1 on
// the port it is given and answers POST /<prefix>/<operation> with a JSON body of named arguments,
// replying {code, message, token, data, time} (code "0" is success) from the accounts and the lists
// (app objects, and what the client caches after a login) that it holds, and GET /Download/<path>
// with the file <path> of its download folder. Accounts, lists and folder come from its callers or a
// JSON data file (backend.sample.json). Licence answers always refuse, and every SaaS app counts as
// unpaid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using GalneRia.Security;
using Newtonsoft.Json.Linq;

namespace Stubs.Servers
{
    public class Backend
    {
        private class Account
        {
            public JObject User;
            public string Password;
        }

        private HttpListener listener;
        private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
        // The app objects and the lists the client caches after a login, per operation and per the key it is asked by
        // (its serviceId / serviceID, or receiverName; "" for lists bound to neither).
        private readonly Dictionary<string, List<JObject>> lists = new Dictionary<string, List<JObject>>();
        // The folder whose files GET /Download/<path> serves.
        private string files;

        /// <summary>Servers.exe Backend [port] [data.json]: serves until the process ends.</summary>
        public static int Run(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8733;
            Start(port, args.Length > 1 ? args[1] : null);
            Console.WriteLine("back-end service on http://127.0.0.1:" + port + "/MicroTax, downloads on http://127.0.0.1:" + port + "/Download");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>Starts serving on 127.0.0.1:port in the background, with what a data file holds.</summary>
        public static Backend Start(int port, string dataFile = null)
        {
            Backend backend = new Backend();
            if (dataFile != null)
            {
                backend.Load(dataFile);
            }
            backend.listener = HttpStandIn.Serve(port, backend.Answer);
            return backend;
        }

        /// <summary>
        /// Takes a JSON data file: "accounts" (users as Login answers them, each with its "Password"),
        /// "lists" (operation, then key, then the items) and "files" (the download folder, relative to
        /// the data file).
        /// </summary>
        private void Load(string dataFile)
        {
            JObject data = JObject.Parse(File.ReadAllText(dataFile));
            lock (accounts)
            {
                foreach (JObject user in data["accounts"] ?? new JArray())
                {
                    Account account = new Account { Password = (string)user["Password"] ?? string.Empty, User = user };
                    user.Remove("Password");
                    accounts[(string)user["UserName"]] = account;
                }
                foreach (JProperty operation in ((JObject)data["lists"] ?? new JObject()).Properties())
                {
                    foreach (JProperty key in ((JObject)operation.Value).Properties())
                    {
                        foreach (JObject item in key.Value)
                        {
                            AddListItem(operation.Name, key.Name, item);
                        }
                    }
                }
            }
            if (data["files"] != null)
            {
                files = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataFile)), (string)data["files"]);
            }
        }

        public void Stop()
        {
            listener.Close();
        }

        /// <summary>Adds an account that Login accepts.</summary>
        public void AddUser(string id, string userName, string password, string taxCode, string companyName, int serviceId)
        {
            lock (accounts)
            {
                accounts[userName] = new Account { Password = password, User = NewUser(id, userName, taxCode, companyName, serviceId) };
            }
        }

        /// <summary>Adds an item to the list that an operation answers for a key (see lists).</summary>
        public void AddListItem(string operation, string key, JObject item)
        {
            lock (accounts)
            {
                List<JObject> list;
                if (!lists.TryGetValue(operation + "|" + key, out list))
                {
                    lists[operation + "|" + key] = list = new List<JObject>();
                }
                list.Add(item);
            }
        }

        private static JObject NewUser(string id, string userName, string taxCode, string companyName, int serviceId)
        {
            return new JObject
            {
                { "id", id }, { "UserName", userName }, { "TaxCode", taxCode }, { "CompanyShortName", companyName },
                { "CompanyFullName", companyName }, { "ServiceCompany", companyName }, { "ServiceId", serviceId }, { "IstaxCard", 0 }
            };
        }

        private void Answer(HttpListenerContext context)
        {
            if (context.Request.HttpMethod == "GET")
            {
                Download(context);
                return;
            }
            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            JObject reply;
            try
            {
                string operation = context.Request.Url.Segments[context.Request.Url.Segments.Length - 1];
                lock (accounts)
                {
                    reply = Answer(operation, JObject.Parse(body));
                }
            }
            catch (Exception ex)
            {
                reply = Fail(ex.Message);
            }
            reply["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            byte[] bytes = Encoding.UTF8.GetBytes(reply.ToString());
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>GET /Download/&lt;path&gt;: the file &lt;path&gt; of the download folder, or 404.</summary>
        private void Download(HttpListenerContext context)
        {
            const string prefix = "/Download/";
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
            string file = files != null && path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)
                ? Path.Combine(files, path.Substring(prefix.Length)) : null;
            if (file != null && File.Exists(file))
            {
                byte[] bytes = File.ReadAllBytes(file);
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
            context.Response.Close();
        }

        private JObject Answer(string operation, JObject args)
        {
            string token = (string)args["token"];
            string signedIn;
            tokens.TryGetValue(token ?? string.Empty, out signedIn);
            switch (operation)
            {
                case "Login":
                    {
                        Account account;
                        if (!accounts.TryGetValue((string)args["userName"] ?? string.Empty, out account) || account.Password != (string)args["password"])
                        {
                            return Fail("用户名或密码错误");
                        }
                        return SignIn(account, "0");
                    }
                case "LoginByTax":
                    {
                        string taxNo = (string)args["taxNo"];
                        Account account;
                        if (accounts.TryGetValue(taxNo ?? string.Empty, out account))
                        {
                            return SignIn(account, "0");
                        }
                        // A device seen for the first time gets an account named by its tax code.
                        account = new Account { Password = string.Empty, User = NewUser(Guid.NewGuid().ToString("N"), taxNo, taxNo, (string)args["companyName"], 0) };
                        account.User["IstaxCard"] = 1;
                        accounts[taxNo] = account;
                        return SignIn(account, "100");
                    }
                case "Logout":
                    tokens.Remove(token ?? string.Empty);
                    return Ok(null);
                case "ModifyPassword":
                    {
                        Account account;
                        string userName = (string)args["userName"] ?? string.Empty;
                        if (!accounts.TryGetValue(userName, out account))
                        {
                            return Fail("用户不存在");
                        }
                        if (!userName.Equals(signedIn, StringComparison.OrdinalIgnoreCase) && account.Password != (string)args["oldPassword"])
                        {
                            return Fail("原密码错误");
                        }
                        account.Password = (string)args["newPassword"];
                        return Ok(null);
                    }
                case "GetAppToken":
                    if (signedIn == null)
                    {
                        return Fail("未登录");
                    }
                    return Ok(Guid.NewGuid().ToString("N"));
                case "CheckSaaSReady":
                    if (signedIn == null)
                    {
                        return Fail("未登录");
                    }
                    return Fail("未购买");
                case "GetLicense":
                    return Fail("无授权");
                case "GetAppObjByServiceId":
                case "GetDesktopIconCategoryByServiceId":
                case "GetAdvertisementByServiceId":
                case "GetAdvertisement":
                case "GetBusinessChannelByServiceId":
                case "GetIconPositionByServiceId":
                case "GetQQListByServiceID":
                case "GetAllAppStoreCategory":
                case "GetSystemInstantMsg":
                case "GetNotifications":
                    {
                        List<JObject> list;
                        string key = (string)(args["serviceId"] ?? args["serviceID"] ?? args["receiverName"]) ?? string.Empty;
                        return Ok(lists.TryGetValue(operation + "|" + key, out list) ? new JArray(list) : new JArray());
                    }
                default:
                    return Fail("unknown operation " + operation);
            }
        }

        private JObject SignIn(Account account, string code)
        {
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = (string)account.User["UserName"];
            JObject user = (JObject)account.User.DeepClone();
            // The form the client stores and decrypts for its next login, never the clear password.
            user["Password"] = DESEncrypt.Instance.EncryptString(account.Password);
            return new JObject { { "code", code }, { "message", "" }, { "token", token }, { "data", user } };
        }

        private static JObject Ok(JToken data)
        {
            return new JObject { { "code", "0" }, { "message", "" }, { "data", data } };
        }

        private static JObject Fail(string message)
        {
            return new JObject { { "code", "1" }, { "message", message } };
        }
    }
}
