/*
 * Posts a comma-separated record to a local HTTP listener on a free port, then parses the reply
 * with the JSON form type the financing pages use and checks its result fields. The listener is
 * stopped in finally, so a failed assertion does not leave the port bound.
 */
using System.Net;
using System.Net.Sockets;
using PostDataToFinancialManagement;
using Stubs.Servers;
using Xunit;

namespace Tests.Desktop007
{
    // The post a financing item (objId 8000-9299) makes before its page opens, against the
    // servlet stand-in, and the answer read as the pages read it.
    public class FinancingPostTests
    {
        private static int FreePort()
        {
            // Port 0 lets the system pick a free loopback port; the probe is stopped at once so
            // the servlet can bind the number it returns.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void PostReturnsTheFormTheFinancingPageOpensWith()
        {
            int port = FreePort();
            HttpListener servlet = FinancingServlet.Start(port);
            try
            {
                string response = "", error = "";
                Assert.True(MicroTaxCommunicateWithFinancialManagement.CommunicateWithServeLet(
                    "http://127.0.0.1:" + port + "/servlet", "91350100M000100Y43,某公司,1,0,张三", ref response, ref error));
                var answer = TemplatePlugin.Common.Json.ParseFormByJson<JsonToObject_FinancialManagementToMicroTax>(response);
                Assert.Equal("1", answer.CS.JGBZ);
                Assert.Contains("%E5%BC%A0%E4%B8%89", answer.CS.JGXX);
            }
            finally
            {
                servlet.Stop();
            }
        }
    }
}
