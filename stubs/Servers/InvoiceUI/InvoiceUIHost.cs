// Stand-in for the local host program that drives InvoiceUI.exe over TCP (127.0.0.1, port 9778 by
// default). Messages are framed as InvoiceUI's RapidClient frames them: a 4-byte little-endian length,
// then the UTF-8 JSON. When InvoiceUI reports STATUS it answers {"Message":"STATUS"} and sends
// START_REQ whose Data is the request JSON it was given, DES-encrypted (key = IV = 21 43 65 87 A9 CB
// ED 0F, Base64). It prints every response, decrypted, and every CLOSED and RESEND, and answers the
// first CLOSED with OVER; like a host program it keeps the connection until InvoiceUI disconnects (a
// CLOSED after OVER gets no answer). The DES is InvoiceUI's own DESEncrypt (the scheme both ends share).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using InvoiceUI.Common;
using Newtonsoft.Json.Linq;

namespace Stubs.Servers
{
    public static class InvoiceUIHost
    {
        /// <summary>Servers.exe InvoiceUIHost request.json [port] [role]: serves one InvoiceUI until it disconnects.</summary>
        public static int Run(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Servers.exe InvoiceUIHost <request.json> [port] [role]");
                return 2;
            }
            int port = args.Length > 1 ? int.Parse(args[1]) : 9778;
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("InvoiceUI host on 127.0.0.1:" + port);
            using (TcpClient client = listener.AcceptTcpClient())
            {
                Serve(client, File.ReadAllText(args[0]), args.Length > 2 ? args[2] : "TAXPAYER", Console.WriteLine);
            }
            listener.Stop();
            return 0;
        }

        /// <summary>Listens on 127.0.0.1:port (0 = a free port) and serves each InvoiceUI that connects on its own thread.</summary>
        public static TcpListener Start(int port, string requestJson, string role, Action<string> print)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Thread thread = new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try
                    {
                        client = listener.AcceptTcpClient();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    new Thread(() => { using (client) Serve(client, requestJson, role, print); }) { IsBackground = true }.Start();
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return listener;
        }

        private static void Serve(TcpClient client, string requestJson, string role, Action<string> print)
        {
            NetworkStream stream = client.GetStream();
            bool overSent = false;
            try
            {
                while (true)
                {
                    byte[] length = ReadExactly(stream, 4);
                    if (length == null)
                    {
                        return;
                    }
                    JObject message = JObject.Parse(Encoding.UTF8.GetString(ReadExactly(stream, BitConverter.ToInt32(length, 0))));
                    string command = (string)message["Command"];
                    string requestId = (string)message["RequestId"];
                    if (command == "STATUS")
                    {
                        Send(stream, new JObject { ["RequestId"] = requestId, ["Code"] = 0, ["Message"] = "STATUS", ["Data"] = null });
                        Send(stream, new JObject { ["Role"] = role, ["RequestId"] = Guid.NewGuid().ToString(), ["Command"] = "START_REQ", ["Data"] = DESEncrypt.Instance.Encrypt(requestJson) });
                    }
                    else if (command != null)
                    {
                        print(command + " " + requestId + ((string)message["Data"] == null ? string.Empty : " " + (string)message["Data"]));
                        if (command == "CLOSED" && !overSent)
                        {
                            overSent = true;
                            Send(stream, new JObject { ["Role"] = role, ["RequestId"] = requestId, ["Command"] = "OVER", ["Data"] = null });
                        }
                    }
                    else
                    {
                        print("RESPONSE " + requestId + " " + DESEncrypt.Instance.Decrypt((string)message["Data"]));
                    }
                }
            }
            catch (Exception e)
            {
                print("ERROR " + e.Message);
            }
        }

        private static void Send(NetworkStream stream, JObject message)
        {
            byte[] data = Encoding.UTF8.GetBytes(message.ToString(Newtonsoft.Json.Formatting.None));
            stream.Write(BitConverter.GetBytes(data.Length), 0, 4);
            stream.Write(data, 0, data.Length);
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0)
                {
                    return null;
                }
                read += n;
            }
            return buffer;
        }
    }
}
