using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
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
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        // as the pages' Json.ParseFormByJson reads it
        private static JsonToObject_FinancialManagementToMicroTax Parse(string json)
        {
            var serializer = new DataContractJsonSerializer(typeof(JsonToObject_FinancialManagementToMicroTax));
            return (JsonToObject_FinancialManagementToMicroTax)serializer.ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(json)));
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
                var answer = Parse(response);
                Assert.Equal("1", answer.CS.JGBZ);
                Assert.Equal("f0=91350100M000100Y43&f1=%E6%9F%90%E5%85%AC%E5%8F%B8&f2=1&f3=0&f4=%E5%BC%A0%E4%B8%89", answer.CS.JGXX);

                Assert.True(MicroTaxCommunicateWithFinancialManagement.CommunicateWithServeLet(
                    "http://127.0.0.1:" + port + "/servlet", ",,1,0,", ref response, ref error));
                Assert.Equal("0", Parse(response).CS.JGBZ);
            }
            finally
            {
                servlet.Stop();
            }
        }

        [Fact]
        public void UnreachableServletReportsTheError()
        {
            string response = "", error = "";
            Assert.False(MicroTaxCommunicateWithFinancialManagement.CommunicateWithServeLet(
                "http://127.0.0.1:" + FreePort() + "/servlet", "a,b,c,d,e", ref response, ref error));
            Assert.NotEqual("", error);
            Assert.Equal("", response);
        }
    }
}
