using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using GalneRia.Network;
using Xunit;

namespace GalneRiaTests
{
    public class NetworkTests
    {
        /// <summary>
        /// Port 0 makes the system choose a free loopback port; stopping the probe frees it for the
        /// listener that takes the number.
        /// </summary>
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
            // GetContext blocks until one request arrives; the reply echoes method, content type
            // and request body, and the task's result is the requested path and query, so the
            // caller can check the URL.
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
                // A GET has no content type, so only the method and the following space are
                // checked.
                Assert.StartsWith("GET ", response);
                Assert.Equal("/GetHostAddress?id=1", get.Result);

                Task<string> post = EchoOnce(listener);
                http.PostMode = PostMode.Json;
                http.AddPostItem(Encoding.UTF8.GetBytes("{\"taxCode\":\"91\"}"));
                Assert.True(http.SendWebRequest(prefix + "accessWise/GetRegCode", out response), http.LastError);
                // JSON mode sends a POST whose content type carries the UTF-8 charset and whose
                // body is exactly the added bytes.
                Assert.Equal("POST application/json;charset=UTF-8 {\"taxCode\":\"91\"}", response);
                // Waiting lets the handler finish closing its response before the listener is
                // disposed.
                post.Wait();
            }
        }

        [Fact]
        public void HttpManagePostsFilesAsMultipartFormData()
        {
            string prefix = "http://127.0.0.1:" + FreePort() + "/";
            string dir = Path.Combine(Path.GetTempPath(), "galneria-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Bytes 0, CR LF and 255 check that a file goes into the multipart body unchanged, not
            // as text.
            File.WriteAllBytes(Path.Combine(dir, "a.xml"), new byte[] { 60, 0, 13, 10, 255 });
            // WriteAllText stores UTF-8 without a byte order mark, so the expected bytes are plain
            // Encoding.UTF8.GetBytes of the same text.
            File.WriteAllText(Path.Combine(dir, "b.txt"), "发票");
            using (HttpListener listener = new HttpListener())
            using (HttpManage http = new HttpManage { PostMode = PostMode.MultiForm })
            {
                listener.Prefixes.Add(prefix);
                listener.Start();
                // the server reads the body as multipart/form-data, by the boundary its content type names
                Task<MultipartMemoryStreamProvider> received = Task.Run(() =>
                {
                    HttpListenerContext ctx = listener.GetContext();
                    StreamContent body = new StreamContent(ctx.Request.InputStream);
                    body.Headers.ContentType = MediaTypeHeaderValue.Parse(ctx.Request.ContentType);
                    MultipartMemoryStreamProvider parts = body.ReadAsMultipartAsync().Result;
                    ctx.Response.Close();
                    return parts;
                });
                Assert.True(http.AddPostFile("invoice", Path.Combine(dir, "a.xml")), http.LastError);
                Assert.True(http.AddPostFile("note", Path.Combine(dir, "b.txt")), http.LastError);
                string response;
                Assert.True(http.SendWebRequest(prefix + "upload", out response), http.LastError);

                // Each part becomes its form name, file name and base64 content; the names keep
                // the quotes they have in the Content-Disposition header, and the parts must come
                // in AddPostFile order.
                var files = received.Result.Contents.Select(c => new[] { c.Headers.ContentDisposition.Name, c.Headers.ContentDisposition.FileName, Convert.ToBase64String(c.ReadAsByteArrayAsync().Result) });
                Assert.Equal(new[]
                {
                    new[] { "\"invoice\"", "\"a.xml\"", Convert.ToBase64String(new byte[] { 60, 0, 13, 10, 255 }) },
                    new[] { "\"note\"", "\"b.txt\"", Convert.ToBase64String(Encoding.UTF8.GetBytes("发票")) },
                }, files);
            }
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// An FTP server that lists a folder "in" in MS-DOS style (the default of IIS) wherever it is
        /// asked, and refuses to make a folder, as the folder exists.
        /// </summary>
        static void ServeDosListing(TcpListener server)
        {
            // AcceptTcpClient throws once the listener is stopped, which ends the loop and the
            // background task.
            while (true)
            {
                TcpClient client;
                try { client = server.AcceptTcpClient(); } catch (Exception) { return; }
                using (client)
                {
                    StreamReader reader = new StreamReader(client.GetStream(), Encoding.ASCII);
                    StreamWriter writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
                    TcpListener data = null;
                    writer.WriteLine("220 ready");
                    string line;
                    // A session ends on QUIT or when the client closes the connection, which makes
                    // ReadLine return null.
                    while ((line = reader.ReadLine()) != null && !line.StartsWith("QUIT"))
                    {
                        string command = line.Split(' ')[0];
                        if (command == "PASV")
                        {
                            data = new TcpListener(IPAddress.Loopback, 0);
                            data.Start();
                            int port = ((IPEndPoint)data.LocalEndpoint).Port;
                            // The port is sent as two bytes, high then low: port 50000 gives 195
                            // and 80, since 195 * 256 + 80 = 50000.
                            writer.WriteLine("227 Entering Passive Mode (127,0,0,1," + port / 256 + "," + port % 256 + ")");
                            continue;
                        }
                        if (command != "LIST" && command != "NLST")
                        {
                            // Every other command gets a fixed success reply, except MKD, which is
                            // refused as if the folder existed.
                            writer.WriteLine(command == "USER" ? "331 password" : command == "PASS" ? "230 in" : command == "PWD" ? "257 \"/\"" : command == "CWD" ? "250 ok" : command == "MKD" ? "550 exists" : "200 ok");
                            continue;
                        }
                        writer.WriteLine("150 listing");
                        using (TcpClient listing = data.AcceptTcpClient())
                        {
                            // LIST sends MS-DOS style lines, with <DIR> marking in as a folder and
                            // a size on the file line; NLST sends names only.
                            byte[] text = Encoding.ASCII.GetBytes(command == "LIST" ? "12-13-20  11:40AM       <DIR>          in\r\n12-13-20  11:41AM                  512 a.xml\r\n" : "in\r\na.xml\r\n");
                            listing.GetStream().Write(text, 0, text.Length);
                        }
                        // The data listener is stopped after each listing, so every listing needs
                        // its own PASV.
                        data.Stop();
                        writer.WriteLine("226 done");
                    }
                    writer.WriteLine("221 bye");
                }
            }
        }

        [Fact]
        public void FtpManageEntersAFolderListedInMsDosStyle()
        {
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            Task.Run(() => ServeDosListing(server));
            using (FtpManage ftp = new FtpManage())
            {
                Assert.True(ftp.Connect("127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port, "enterprise", "enterprise"), ftp.LastError);
                // With MKD refused, Path still has to end up as in, taken from the folder that the
                // listing shows.
                ftp.ChangDir("in");
                Assert.Equal("in", ftp.Path);
            }
            // Stopping the listener makes the server task's AcceptTcpClient throw, and the task
            // returns.
            server.Stop();
        }

        [Fact]
        public void FtpManageCreatesFoldersUploadsAndDownloads()
        {
            string local = Path.Combine(Path.GetTempPath(), "galneria-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(local, new string('x', 20000));
            // A fresh GUID in the path makes the nested folders new on each run, so ChangDir has
            // to create them.
            string dir = "galneria/" + Guid.NewGuid().ToString("N") + "/in";
            using (FtpManage ftp = new FtpManage())
            {
                // A wrong password makes Connect return false rather than throw.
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
                // The same file uploaded again with false as the second argument is expected to
                // fail, where the call with true above succeeded.
                Assert.False(ftp.Upload(local, false));
                ftp.Disconnect();
            }
            // A folder that cannot be made is reported, not left for an upload to the wrong place.
            using (FtpManage reader = new FtpManage())
            {
                Assert.True(reader.Connect("127.0.0.1:2121", "anonymous", "guest"), reader.LastError);
                // This account is expected to be unable to make the new folder, so ChangDir throws
                // and Path keeps its previous value.
                Assert.ThrowsAny<Exception>(() => reader.ChangDir(dir + "/new"));
                Assert.NotEqual(dir + "/new", reader.Path);
            }
        }
    }
}
