using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Tests.ClientCore
{
    // 004's tax-device licence check (LinkerInvoice) on a connected device with a registration file.
    public class LicenceCheckTests
    {
        [Fact]
        public void SetPlugin_refuses_a_device_whose_registration_file_is_not_genuine()
        {
            // The registry paths and value names come from the hidden table (every id ""): the device
            // codes are the subkeys of HKLM itself, and a device's folder, tax code and machine number
            // are all its key's default value, so the folder is named by the machine number, here "7"
            // in the current folder, holding a file of tax code "7" and machine 007 as 003 names them.
            // The check matches the file, then asks for the checker by its CLSID (hidden too) and fails.
            string folder = Path.Combine(Path.GetTempPath(), "clientcore-" + Guid.NewGuid().ToString("N"));
            string file = Path.Combine(folder, "7", "SOFHZ1" + "7" + "007" + ".RFHX");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "TaxCode=7");
            string disk = Path.Combine(folder, "GoldTaxDisk.txt");
            File.WriteAllLines(disk, new[] { "TaxCode=913201000000000001", "MachineNO=7", "DiskNO=499000000001" });
            using (RegistryKey device = Registry.LocalMachine.CreateSubKey("499000000001"))
            {
                device.SetValue("", "7");
            }
            string current = Environment.CurrentDirectory;
            try
            {
                Environment.SetEnvironmentVariable("GOLDTAXDISK_FILE", disk);
                Environment.CurrentDirectory = folder;

                var status = new LinkerInvoice.Invoice().SetPlugin();

                Assert.Equal(new Dictionary<string, int> { { "499000000001", 0 } }, status);
                Assert.True(File.Exists(file));
            }
            finally
            {
                Environment.CurrentDirectory = current;
                Environment.SetEnvironmentVariable("GOLDTAXDISK_FILE", null);
                Registry.LocalMachine.DeleteSubKeyTree("499000000001", false);
                Directory.Delete(folder, true);
            }
        }
    }
}
