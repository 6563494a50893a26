using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using GalneRia.Network;
using Xunit;

namespace GalneRiaTests
{
    public class NetworkTests
    {
        static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Answers one request with "METHOD content-type body".
        /// </summary>
        static Task<string> EchoOnce(HttpListener listener)
        {
            return Task.Run(() =>
            {
                HttpListenerContext ctx = listener.GetContext();
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                byte[] answer = Encoding.UTF8.GetBytes(ctx.Request.HttpMethod + " " + ctx.Request.ContentType + " " + body);
                ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                ctx.Response.Close();
                return ctx.Request.Url.PathAndQuery;
            });
        }

        [Fact]
        public void HttpManageGetsAndPostsJson()
        {
            string prefix = "http://127.0.0.1:" + FreePort() + "/";
            using (HttpListener listener = new HttpListener())
            using (HttpManage http = new HttpManage())
            {
                listener.Prefixes.Add(prefix);
                listener.Start();
                string response;

                Task<string> get = EchoOnce(listener);
                http.PostMode = PostMode.Get;
                Assert.True(http.SendWebRequest(prefix + "GetHostAddress?id=1", out response), http.LastError);
                Assert.StartsWith("GET ", response);
                Assert.Equal("/GetHostAddress?id=1", get.Result);

                Task<string> post = EchoOnce(listener);
                http.PostMode = PostMode.Json;
                http.AddPostItem(Encoding.UTF8.GetBytes("{\"taxCode\":\"91\"}"));
                Assert.True(http.SendWebRequest(prefix + "accessWise/GetRegCode", out response), http.LastError);
                Assert.Equal("POST application/json;charset=UTF-8 {\"taxCode\":\"91\"}", response);
                post.Wait();
            }
        }

        [Fact]
        public void FtpManageCreatesFoldersUploadsAndDownloads()
        {
            string local = Path.Combine(Path.GetTempPath(), "galneria-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(local, new string('x', 20000));
            string dir = "galneria/" + Guid.NewGuid().ToString("N") + "/in";
            using (FtpManage ftp = new FtpManage())
            {
                Assert.False(ftp.Connect("127.0.0.1:2121", "enterprise", "wrong"));
                Assert.True(ftp.Connect("127.0.0.1:2121", "enterprise", "enterprise"), ftp.LastError);

                ftp.ChangDir(dir);
                Assert.Equal(dir, ftp.Path);
                Assert.True(ftp.Upload(local, true), ftp.LastError);
                Assert.True(ftp.UploadXml("<a>1</a>", "a.xml"), ftp.LastError);

                ftp.ChangDir(dir);
                string back = local + ".back";
                Assert.True(ftp.Download(Path.GetFileName(local), back, true));
                Assert.Equal(File.ReadAllText(local), File.ReadAllText(back));
                Assert.True(ftp.Download("a.xml", back, true));
                Assert.Equal("<a>1</a>", File.ReadAllText(back));
                Assert.False(ftp.Upload(local, false));
                ftp.Disconnect();
            }
        }
    }
}
