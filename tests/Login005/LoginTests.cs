using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using DRASATRA.Client.Page.BLL;
using GalneRia.Common;
using LoginInformation.Common;
using SELVONO.InvoiceSystem.GoldTax;
using Stubs.Servers;
using Xunit;

namespace Login005
{
    /// <summary>
    /// The login panel's automatic logins, as it calls them, against the back-end stand-in.
    /// </summary>
    [Collection("Linker")]
    public class AutoLoginTests : IDisposable
    {
        private readonly Backend backend;
        private readonly Linker.Linker linker = Linker.Linker.Instance;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "login005-" + Guid.NewGuid().ToString("N"));

        public AutoLoginTests()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            backend = Backend.Start(port);
            backend.AddUser("1001", "alice", "secret", "91330100MA27XK", "测试公司", 7);
            linker.ServiceAddress = "http://127.0.0.1:" + port + "/MicroTax";
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("GOLDTAXDISK_FILE", null);
            linker.Logout();
            backend.Stop();
        }

        [Fact]
        public void DiskLoginIsFirstThenSetPasswordLetsTheTaxCodeLogInAsAccount()
        {
            string setting = Path.Combine(dir, "GoldTaxDisk.txt");
            Environment.SetEnvironmentVariable("GOLDTAXDISK_FILE", setting);
            File.WriteAllLines(setting, new[] { "TaxCode=913201000000000001", "CompanyName=乙公司", "MachineNO=2", "DiskNO=499000000001", "OldTaxCode=320100000000001", "RegionZone=3201" });
            GoldTaxDisk tax = new GoldTaxDisk();
            Assert.True(tax.GetInfo());

            Assert.Equal(100, linker.LoginTax(tax.TaxCode, tax.MachineNO.ToString(), tax.CompanyName, tax.RegionZone, tax.OldTaxCode, tax.DiskNO));
            string userName = linker.GetClientUserInfo().UserName;
            // UpdataPwd: a reset with no old password while the disk user is signed in.
            Assert.Equal(0, linker.ResetPassword(userName, "", "Kp7#mz2q"));
            linker.Logout();

            Assert.Equal(0, linker.LoginTax(tax.TaxCode, tax.MachineNO.ToString(), tax.CompanyName, tax.RegionZone, tax.OldTaxCode, tax.DiskNO));
            // LoginTax stores the user's password as given (SysConfig.ini, UserInfoList.xml, USERS): the form AutoLogin decrypts
            Assert.Equal("Kp7#mz2q", linker.GetDecryptedPassword(linker.GetClientUserInfo().Password));
            // the host's user info carries the disk's old tax code and region for the pages
            string userInfo = new UserDataBLL().GetUserInfo(linker.GetClientUserInfo());
            Assert.Equal(new[] { "320100000000001", "3201" }, new[] { StringUtility.GetSpecifiedValue(userInfo, "OldTaxCode"), StringUtility.GetSpecifiedValue(userInfo, "CountyCode") });
            linker.Logout();
            Assert.Equal(0, linker.Login(tax.TaxCode, "Kp7#mz2q", "", ""));
        }

        [Fact]
        public void SavedAccountIsReplayedWithTheDecryptedPassword()
        {
            string ini = Path.Combine(dir, "SysConfig.ini");
            string xml = Path.Combine(dir, "UserInfoList.xml");
            File.WriteAllText(xml, "<UserInfoList />");
            LoginRecord.SaveAccountLogin(ini, xml, "alice", linker.GetEncryptedPassword("secret"), "", true, true);

            // AutoLogin: IsAutoLogin, then the stored password decrypted just before the login.
            Assert.Equal("True", INIHelper.Read("IsAutoLogin", "Value", ini));
            string pwd = linker.GetDecryptedPassword(INIHelper.Read("Password", "Value", ini));
            int result = linker.Login(INIHelper.Read("UserName", "Value", ini), pwd, INIHelper.Read("LoginType", "Value", ini), "");

            Assert.Equal(0, result);
        }
    }
}
