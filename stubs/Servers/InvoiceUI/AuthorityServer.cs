// Stand-in for the authority and registration web service of 003_InvoiceUI (the base address in
// rpttools/addr0/addr.db, table T_BASEINFO, column ADDR). It binds to 127.0.0.1 on the port it is
// given. It is a licence service and always refuses:
// - POST .../accessWise/AuthorityCheck and .../AuthorityComponent: the body is an AuthorityMessage
//   {caller, key, text, signature} opened with InvoiceUI's DigitalEv; the answer, sealed the same way,
//   is {code "1001", message, data "false", time = the request's timestamp};
// - GET .../accessWise/GetRegCode?taxCode&encryptTaxCode&machineNumber: {code "403", message, data null};
//   the message says whether encryptTaxCode (DESEncrypt.EncryptString) matches taxCode.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using InvoiceUI.Common;
using Newtonsoft.Json.Linq;

namespace Stubs.Servers
{
    public static class AuthorityServer
    {
        /// <summary>Servers.exe AuthorityServer [port]: serves until the process ends.</summary>
        public static int Run(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 9777;
            Start(port, Console.WriteLine);
            Console.WriteLine("authority service on http://127.0.0.1:" + port + "/ (base address for addr.db)");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>Starts serving on 127.0.0.1:port in the background; each request is printed as "path plain-text".</summary>
        public static HttpListener Start(int port, Action<string> print)
        {
            return HttpStandIn.Serve(port, context =>
            {
                try
                {
                    Answer(context, print);
                }
                catch (Exception e)
                {
                    print("ERROR " + e.Message);
                    context.Response.StatusCode = 400;
                    context.Response.Close();
                }
            });
        }

        private static void Answer(HttpListenerContext context, Action<string> print)
        {
            string path = context.Request.Url.AbsolutePath;
            string answer;
            if (path.EndsWith("/GetRegCode"))
            {
                string taxCode = context.Request.QueryString["taxCode"];
                bool matches;
                try
                {
                    matches = DESEncrypt.Instance.DecryptString(context.Request.QueryString["encryptTaxCode"]) == taxCode;
                }
                catch (Exception)
                {
                    matches = false;
                }
                print(path + " " + taxCode + " " + context.Request.QueryString["machineNumber"]);
                answer = new JObject
                {
                    ["code"] = "403",
                    ["message"] = matches ? "纳税人" + taxCode + "未获授权，不能下载注册码" : "税号校验失败",
                    ["data"] = null,
                    ["time"] = DateTime.Now.ToString("yyyyMMddHHmmss")
                }.ToString();
            }
            else
            {
                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                JObject message = JObject.Parse(body);
                string plain = DigitalEv.Instance.Decrypt((string)message["key"], (string)message["text"], (string)message["signature"]);
                print(path + " " + plain);
                JObject request = JObject.Parse(plain);
                string info = new JObject
                {
                    ["code"] = "1001",
                    ["message"] = path.EndsWith("/AuthorityComponent") ? "未获授权，不能检测开票插件版本" : "纳税人" + (string)request["taxcode"] + "未获授权",
                    ["data"] = "false",
                    ["time"] = (string)request["timestamp"]
                }.ToString();
                string key, text, signature;
                DigitalEv.Instance.Encrypt(info, out key, out text, out signature);
                answer = new JObject { ["caller"] = "authority", ["key"] = key, ["text"] = text, ["signature"] = signature }.ToString();
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "application/json;charset=UTF-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
