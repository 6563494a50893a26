/*
 * Tests InvoiceUI's socket messages against InvoiceUIHost running in the same process, and the DES
 * helper those messages use. RapidClient sends a STATUS request, and the host answers with a
 * STATUS response, then pushes START_REQ, whose Data is the DES-encrypted form of the request JSON
 * the host was given. Sending CLOSED ends the session, and the host answers with OVER. The
 * connection callback queues each message from the host into a blocking collection, and Next takes
 * them in arrival order.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using InvoiceUI.Common;
using InvoiceUI.Model;
using SocketUtils;
using Stubs.Servers;
using Xunit;

namespace Tests.InvoiceUITests
{
    // InvoiceUI's socket link (RapidClient with the message shapes SocketBLL sends and reads) against
    // the host stand-in started in-process.
    public class SocketTests
    {
        /// <summary>
        /// The line carries Amount 100 and TaxAmount 13 but no AmountWithTax; the decoded request
        /// is expected to report 113, so that total is derived rather than sent.
        /// </summary>
        private const string RequestJson = "{\"TaxCode\":\"110101000000001\",\"MachineNo\":3,\"OperationType\":\"开票\",\"InvoiceInfo\":[{\"ID\":\"A1\",\"Kind\":51,\"PriceKind\":0,\"InvoiceList\":[{\"GoodsName\":\"纸\",\"Amount\":100.0,\"TaxAmount\":13.0}]}]}";

        [Fact]
        public void StatusThenStartRequest()
        {
            var received = new BlockingCollection<byte[]>();
            // Port 0 lets the host take a free port, which the client reads back from
            // LocalEndpoint.
            TcpListener host = InvoiceUIHost.Start(0, RequestJson, "TAXPAYER", s => { });
            var client = new RapidClient(IPAddress.Parse("127.0.0.1"), ((IPEndPoint)host.LocalEndpoint).Port);
            try
            {
                // Only non-null buffers are queued; callbacks that carry no buffer are ignored.
                client.Connection((endPoint, buffer, e) => { if (buffer != null) received.Add(buffer); }, null);

                // SendStatusRequest
                client.Send(Encoding.UTF8.GetBytes(JsonHelper.Instance.Serialize(new Request { Role = "InvoiceUI", RequestId = "S1", Command = "STATUS" })), null);
                Response status = JsonHelper.Instance.Deserialize<Response>(Next(received));
                Assert.Equal("STATUS", status.Message);

                // ReceiveData: START_REQ carries the DES-encrypted request
                Request start = JsonHelper.Instance.Deserialize<Request>(Next(received));
                Assert.Equal("START_REQ", start.Command);
                RequestData data = JsonHelper.Instance.Deserialize<RequestData>(DESEncrypt.Instance.Decrypt(start.Data));
                Assert.Equal("110101000000001", data.TaxCode);
                Assert.Equal((short)3, data.MachineNo);
                Assert.Equal(113.0, data.InvoiceInfo[0].AmountWithTax);

                // the session ends: CLOSED is answered with OVER
                client.Send(Encoding.UTF8.GetBytes(JsonHelper.Instance.Serialize(new Request { Role = "InvoiceUI", RequestId = start.RequestId, Command = "CLOSED" })), null);
                Assert.Equal("OVER", JsonHelper.Instance.Deserialize<Request>(Next(received)).Command);
            }
            finally
            {
                // InvoiceUI disconnects (its process ends): the host keeps the connection until then
                ((TcpClient)typeof(RapidClient).GetField("tcpClient", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client)).Close();
                host.Stop();
            }
        }

        [Fact]
        public void ConnectionRefusedNamesTheServer()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Connects to a port that nothing listens on; the exception message is expected to
            // name the refused server.
            Exception e = Assert.ThrowsAny<Exception>(() => new RapidClient(IPAddress.Parse("127.0.0.1"), port).Connection((a, b, c) => { }, null));
            Assert.Contains(" Server refused on ", e.Message);
        }

        [Fact]
        public void DesPairsRoundTripWithTheirOwnKeys()
        {
            string text = "{\"税号\":\"110101000000001\"}";
            Assert.Equal(text, DESEncrypt.Instance.Decrypt(DESEncrypt.Instance.Encrypt(text)));
            Assert.Equal(text, DESEncrypt.Instance.DecryptString(DESEncrypt.Instance.EncryptString(text)));
            // The two pairs give different ciphertexts for the same text, so each decrypt works
            // only with its own encrypt.
            Assert.NotEqual(DESEncrypt.Instance.Encrypt(text), DESEncrypt.Instance.EncryptString(text));
        }

        private static string Next(BlockingCollection<byte[]> received)
        {
            byte[] buffer;
            // Waits up to ten seconds; on timeout the test fails with a message instead of
            // blocking forever.
            Assert.True(received.TryTake(out buffer, 10000), "no message from the host");
            return Encoding.UTF8.GetString(buffer);
        }
    }
}
