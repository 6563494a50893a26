// Stand-in for the financing servlet that the desktop (007) and template (012) pages post the
// user's data to before opening a financing page. It binds to 127.0.0.1 on the port it is given.
// A POST body is the comma-joined user data; the answer is {"CS":{"JGBZ":..,"JGXX":..}}: JGBZ "1"
// with JGXX the form data the page is opened with (the fields, URL-escaped), or JGBZ "0" when the
// body has fewer than five fields or an empty first field.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Stubs.Servers
{
    public static class FinancingServlet
    {
        /// <summary>Servers.exe FinancingServlet [port]: serves until the process ends.</summary>
        public static int Run(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            Start(port);
            Console.WriteLine("financing servlet on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>Starts serving on 127.0.0.1:port in the background; Stop() the listener to end.</summary>
        public static HttpListener Start(int port)
        {
            return HttpStandIn.Serve(port, Answer);
        }

        private static void Answer(HttpListenerContext context)
        {
            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            string json;
            if (context.Request.HttpMethod != "POST")
            {
                context.Response.StatusCode = 405;
                json = "";
            }
            else
            {
                string[] fields = body.Split(',');
                bool ok = fields.Length >= 5 && fields[0].Length > 0;
                StringBuilder form = new StringBuilder();
                if (ok)
                {
                    for (int i = 0; i < fields.Length; i++)
                    {
                        form.Append(i == 0 ? "" : "&").Append("f").Append(i).Append("=").Append(Uri.EscapeDataString(fields[i]));
                    }
                }
                json = "{\"CS\":{\"JGBZ\":\"" + (ok ? "1" : "0") + "\",\"JGXX\":\"" + form + "\"}}";
            }
            byte[] bytes = Encoding.UTF8.GetBytes(json);
            context.Response.ContentType = "application/json; charset=UTF-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
