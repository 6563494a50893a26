/*
 * Exercises EnvironmentBLL's authority check and several of Prepare's private steps. The private
 * steps are invoked by reflection on the shared EnvironmentBLL.Instance. Each test builds what its
 * step reads and removes it afterwards: an SQLite address file and a local HTTP server, registry
 * keys, a setup INI, an encrypted class database, or RFHX files. The steps take their inputs as
 * arguments, except the RFHX backup, which reads the singleton's currentSoftwarePath, so that test
 * sets the field directly instead of running Prepare.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using InvoiceUI.BLL;
using InvoiceUI.Common;
using InvoiceUI.Model;
using Microsoft.Win32;
using Stubs.Servers;
using Xunit;

namespace Tests.InvoiceUITests
{
    // EnvironmentBLL: the authority check against the (always refusing) authority stand-in, then the
    // steps of Prepare that run here, called as Prepare calls them.
    public class EnvironmentTests
    {
        /// <summary>
        /// Invokes a non-public instance method on the singleton; out parameters are written back
        /// into args, so callers keep the array and read args[1] or args[2] after the call.
        /// </summary>
        private static object Call(string method, params object[] args)
        {
            return typeof(EnvironmentBLL).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(EnvironmentBLL.Instance, args);
        }

        private static string TempDir()
        {
            // A new directory under the temp path whose name ends in a separator, so callers can
            // append file names by plain concatenation.
            string dir = Path.Combine(Path.GetTempPath(), "invoiceui-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void AuthorityCheckIsRefused()
        {
            // Binding to port 0 lets the OS choose a free port, and stopping the listener at once
            // frees it for the HTTP server started below.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Linker reads the service's base address from rpttools/addr0/addr.db
            string addr = AppDomain.CurrentDomain.BaseDirectory + "rpttools/addr0/addr.db";
            Directory.CreateDirectory(Path.GetDirectoryName(addr));
            // Removes any file left by an earlier run, so CREATE TABLE does not fail on an
            // existing table.
            File.Delete(addr);
            using (var db = new System.Data.SQLite.SQLiteConnection("Data Source=" + addr))
            {
                db.Open();
                var command = new System.Data.SQLite.SQLiteCommand("CREATE TABLE T_BASEINFO (ADDR TEXT); INSERT INTO T_BASEINFO VALUES (@addr)", db);
                command.Parameters.AddWithValue("@addr", "http://127.0.0.1:" + port);
                command.ExecuteNonQuery();
            }
            var seen = new BlockingCollection<string>();
            // The server passes each request it receives to seen.Add, so the test can check the
            // path and body that CheckAuthority sent.
            HttpListener server = AuthorityServer.Start(port, seen.Add);
            try
            {
                RequestData request = new RequestData { AuthCode = "A1B2", TaxCode = "110101000000001", MachineNo = 1 };
                Assert.False(EnvironmentBLL.Instance.CheckAuthority(request));
                string line;
                // Waits up to five seconds for the request; seeing it shows the false result came
                // from the server's refusal, not from a failed connection.
                Assert.True(seen.TryTake(out line, 5000));
                Assert.StartsWith("/accessWise/AuthorityCheck ", line);
                Assert.Contains("\"taxcode\":\"110101000000001\"", line);
                // A null request returns false as well.
                Assert.False(EnvironmentBLL.Instance.CheckAuthority(null));
            }
            finally
            {
                server.Stop();
                // Deletes the address file so later runs do not find a port that nothing serves
                // any more.
                File.Delete(addr);
            }
        }

        [Fact]
        public void SoftwarePathCopiesTheTaxpayersRegistryValues()
        {
            // Taxpayer settings sit under the company key plus the tax code, with one subkey per
            // machine number (here 7).
            string company = Catalog.CompanyInfoKey + "110101000000009";
            using (RegistryKey current = Registry.LocalMachine.CreateSubKey(company + @"\7"))
            {
                current.SetValue(string.Empty, "IES");
                // Each named value gets its own distinct text, so values copied into the software
                // key can be matched to their source.
                foreach (string name in new[] { Node.CompanyName, Node.MachineNo, Node.KeyNumber, Node.KeyfreeNumber })
                {
                    current.SetValue(name, name + "-7");
                }
                current.SetValue(Node.InstallPath, "/opt/ies/");
                current.SetValue(Node.CheckDeviceID, "2.0.523.20211225");
            }
            // The software key has to exist before GetSoftwarePath copies the taxpayer's values
            // into it.
            Registry.LocalMachine.CreateSubKey(Catalog.SoftwareKey).Close();
            try
            {
                // The third slot receives the out value: the install path on success, a message
                // otherwise.
                object[] args = { "110101000000009", (short)7, null };
                Assert.True((bool)Call("GetSoftwarePath", args));
                Assert.Equal("/opt/ies/", args[2]);
                using (RegistryKey software = Registry.LocalMachine.OpenSubKey(Catalog.SoftwareKey))
                {
                    Assert.Equal("CompanyName-7", software.GetValue(Node.CompanyName));
                    Assert.Equal("2.0.523.20211225", software.GetValue(Node.CheckDeviceID));
                }
                // Machine 8 has no subkey, so the call returns false and the out value holds a
                // not-installed message instead of a path.
                args = new object[] { "110101000000009", (short)8, null };
                Assert.False((bool)Call("GetSoftwarePath", args));
                Assert.Contains("尚未安装", (string)args[2]);
            }
            finally
            {
                // Deletes the whole taxpayer tree; passing false means no exception if it is
                // already gone.
                Registry.LocalMachine.DeleteSubKeyTree(company, false);
            }
        }

        [Fact]
        public void ComponentVersionIsReadFromSetupIni()
        {
            string dir = TempDir();
            File.WriteAllText(dir + SOFFile.InterfaceFile, "");
            // The INI repeats the [SOFluser] section, and the version expected is the Address of
            // the entry named SOFBilling, not that of the first section.
            File.WriteAllText(dir + SOFFile.SetupIni, "[SOFluser]\r\nName=Other\r\nAddress=1.0.0.1\r\nPath=x\r\nEnabled=1\r\n[SOFluser]\r\nName=SOFBilling\r\nAddress=2.0.523.20211226\r\nPath=y\r\nEnabled=1\r\n", Encoding.Default);
            object[] args = { dir, null };
            Assert.True((bool)Call("GetInterfaceVersion", args));
            Assert.Equal("2.0.523.20211226", args[1]);

            File.WriteAllText(dir + SOFFile.SetupIni, "[SOFluser]\r\nName=Other\r\nAddress=1.0.0.1\r\nPath=x\r\nEnabled=1\r\n", Encoding.Default);
            // With no SOFBilling entry, the call returns false and the out value holds a not-found
            // message.
            Assert.False((bool)Call("GetInterfaceVersion", args));
            Assert.Equal("没有找到版本信息", args[1]);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void CheckPropertyClassIsWrittenFromTheEncryptedClassTable()
        {
            string dir = TempDir();
            string columns = "IsLeaf, PClass, Class1No, Class1Name, Class2No, Class2Name, Class3No, Class3Name, Class4No, Class4Name, Class5No, Class5Name, Class6No, Class6Name, ClassName, AliasName, TaxRate";
            // Creates the class table in a database opened with a password; the first row has
            // IsLeaf '0000' and only PClass and Class1No filled, and the second is a full row.
            SQLiteHelper.Instance.SqlOperation("CREATE TABLE SOFP_PClass (" + columns + "); " +
                "INSERT INTO SOFP_PClass VALUES ('0000', '1', '101', '', '', '', '', '', '', '', '', '', '', '', '', '', ''); " +
                "INSERT INTO SOFP_PClass VALUES ('1', '101', '1010101', '谷物', '', '', '', '', '', '', '', '', '', '', '稻谷', '谷', '0.09')", dir + SOFFile.CheckPropertyClassDB, "opw");
            object[] args = { dir, null };
            Assert.True((bool)Call("GenerateCommodityCode", args));
            // The header is the third line; each table row follows as one pipe-separated line
            // ending in '|'.
            string[] lines = File.ReadAllLines(dir + SOFFile.CheckPropertyClass, Encoding.Default);
            Assert.Equal(ExcelHelper.Instance.HeaderRow, lines[2]);
            // IsLeaf is not written. The first row yields only PClass and Class1No, while the full
            // row yields every column from PClass to TaxRate, keeping its empty fields.
            Assert.Equal("1|101|", lines[3]);
            Assert.Equal("101|1010101|谷物|||||||||||稻谷|谷|0.09|", lines[4]);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void RfhxBackupHidesOnlyTheCheckedFilesAndRestoreBringsThemBack()
        {
            string dir = TempDir();
            // SM, HB and NX files are made; the expectations below show that only SM and HB get
            // hidden.
            foreach (string name in new[] { "SOFSM1101.RFHX", "SOFHB1101.RFHX", "SOFNX1101.RFHX" })
            {
                File.WriteAllText(dir + name, name);
            }
            // BackupRFHX works in the singleton's currentSoftwarePath, so the test points that
            // field at the temp directory.
            typeof(EnvironmentBLL).GetField("currentSoftwarePath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(EnvironmentBLL.Instance, dir);
            EnvironmentBLL.Instance.BackupRFHX();
            // Backup renames a file by appending "bak" to its name; ordinal sorting gives a fixed
            // order to compare against.
            Assert.Equal(new[] { "SOFHB1101.RFHXbak", "SOFNX1101.RFHX", "SOFSM1101.RFHXbak" }, Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(x => x, StringComparer.Ordinal));
            EnvironmentBLL.Instance.RestoreRFHX();
            Assert.Equal(new[] { "SOFHB1101.RFHX", "SOFNX1101.RFHX", "SOFSM1101.RFHX" }, Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(x => x, StringComparer.Ordinal));
            Directory.Delete(dir, true);
        }
    }
}
