// The listening loop that the HTTP stand-ins share: 127.0.0.1 on the port given, each request handed
// to the stand-in's answer on one background thread, until the listener is stopped.
using System;
using System.Net;
using System.Threading;

namespace Stubs.Servers
{
    internal static class HttpStandIn
    {
        public static HttpListener Serve(int port, Action<HttpListenerContext> answer)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Thread thread = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    answer(context);
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return listener;
        }
    }
}
