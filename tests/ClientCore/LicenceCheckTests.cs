using System;
using System.IO;
using System.Linq;
using DRASATRA.Common.Model;
using DRASATRA.RegCodeClassLibrary;
using LinkerInvoice;
using Xunit;

namespace Tests.ClientCore
{
    // 004's tax-device licence check (LinkerInvoice) and the registration files it reads.
    public class LicenceCheckTests
    {
        [Fact]
        public void SetPlugin_without_device_keys_verifies_nothing()
        {
            var status = new LinkerInvoice.Invoice().SetPlugin();

            Assert.Empty(status);
        }

        [Fact]
        public void RegCodeClass_lists_and_parses_a_registration_file_as_003_writes_it()
        {
            string folder = Path.Combine(Path.GetTempPath(), "clientcore-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // 003 names a file <app code><tax code><machine number, 3 digits>.RFHX and writes the licence bytes into it
            string file = Path.Combine(folder, "SOFHZ1" + "91330100MA27XK1234" + "007" + ".RFHX");
            File.WriteAllText(file, "TaxCode=91330100MA27XK1234");
            File.WriteAllText(Path.Combine(folder, "SOFHZ191330100MA27XK1234007.RFHXbak"), "");

            var files = RegCodeClass.GetRFHXFilePathList(Directory.GetFiles(folder));
            RegisterCodeModel model = RegCodeClass.ParseRegisterFile(files.Single());

            Assert.Equal(file, files.Single());
            Assert.Equal("SOFHZ1", model.AppCode);
            Assert.Equal("91330100MA27XK1234", model.TaxCode);
            Assert.Equal(7, model.MachineNo);
        }
    }
}
