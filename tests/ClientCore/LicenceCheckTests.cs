using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using DRASATRA.Common.Model;
using DRASATRA.RegCodeClassLibrary;
using LinkerInvoice;
using Stubs.Servers;
using Xunit;

namespace Tests.ClientCore
{
    // 004's tax-device licence check (LinkerInvoice) and the registration files it reads.
    [Collection("Linker")]
    public class LicenceCheckTests
    {
        [Fact]
        public void SetPlugin_without_device_keys_verifies_nothing()
        {
            var status = new LinkerInvoice.Invoice().SetPlugin();

            Assert.All(status.Values, s => Assert.Equal(0, s));
        }

        [Fact]
        public void The_back_end_refuses_the_licence()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Backend backend = Backend.Start(port);
            try
            {
                Linker.Linker.Instance.ServiceAddress = "http://127.0.0.1:" + port + "/MicroTax";

                var judgement = new PluginsAvailableJudgement(string.Empty, "91330100MA27XK1234", 1, string.Empty);

                Assert.Null(judgement.UI);
                Assert.Equal("无授权", Linker.Linker.Instance.GetLastErrorMessage());
            }
            finally
            {
                backend.Stop();
            }
        }

        [Fact]
        public void RegCodeClass_lists_and_parses_a_registration_file_as_003_writes_it()
        {
            string folder = Path.Combine(Path.GetTempPath(), "clientcore-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // 003 names a file <app code><tax code><machine number, 3 digits>.RFHX and writes the licence bytes into it
            string file = Path.Combine(folder, "SOFHZ1" + "91330100MA27XK1234" + "007" + ".RFHX");
            File.WriteAllBytes(file, Convert.FromBase64String(Convert.ToBase64String(Encoding.UTF8.GetBytes("TaxCode=91330100MA27XK1234"))));
            File.WriteAllText(Path.Combine(folder, "SOFHZ191330100MA27XK1234007.RFHXbak"), "");

            var files = RegCodeClass.GetRFHXFilePathList(Directory.GetFiles(folder));
            RegisterCodeModel model = RegCodeClass.ParseRegisterFile(files.Single());

            Assert.Equal(file, files.Single());
            Assert.Equal("SOFHZ1", model.AppCode);
            Assert.Equal("91330100MA27XK1234", model.TaxCode);
            Assert.Equal(7, model.MachineNo);
            Assert.Equal(string.Empty, RegCodeClass.GetValueFromRegistry(@"SOFTWARE\NoSuchVendor\NoSuchKey", "Path"));
        }
    }
}
