using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using DRASATRA.Common.Model;
using LoginInformation.BLL;
using LoginInformation.Common;
using Xunit;

namespace Login005
{
    /// <summary>
    /// The login panel's data (notices, messages, ads, local user) on a temporary MicroTaxU.
    /// </summary>
    [Collection("DataHelper")]
    public class LoginInformationCacheTests
    {
        public LoginInformationCacheTests()
        {
            DBHelper.DataHelper.Instance.DataFolder = Path.Combine(Path.GetTempPath(), "login005-" + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void LocalUserIsAddedThenUpdated()
        {
            var bll = new UserBll();
            Assert.Empty(bll.GetUserById("7"));
            bll.AddUser(new User { id = "7", UserName = "913100001234567890", CompanyFullName = "甲公司", ServiceId = 3, IstaxCard = 1 });
            bll.UpdateUser(new User { id = "7", UserName = "913100001234567890", CompanyFullName = "乙公司", ServiceId = 4, IstaxCard = 1 });

            User user = bll.GetUserById("7").Single();
            Assert.Equal("乙公司", user.CompanyFullName);
            Assert.Equal(4, user.ServiceId);
        }
    }

    /// <summary>
    /// config\sys\SysConfig.ini and config\user\UserInfoList.xml as the login form writes them and
    /// the panel's auto-login reads them.
    /// </summary>
    public class LoginFilesTests
    {
        [Fact]
        public void AccountLoginIsSavedForAutoLoginAndListedOnce()
        {
            string dir = Path.Combine(Path.GetTempPath(), "login005-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string ini = Path.Combine(dir, "SysConfig.ini");
            string xml = Path.Combine(dir, "UserInfoList.xml");
            File.WriteAllText(xml, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<UserInfoList />\r\n");

            LoginRecord.SaveAccountLogin(ini, xml, "alice", "ENC1", "", false, true);
            LoginRecord.SaveAccountLogin(ini, xml, "alice", "ENC2", "", true, true);
            LoginRecord.SaveLogin(xml, "9131(金税盘)", "P", "True", "True");

            Assert.Equal("True", INIHelper.Read("IsAutoLogin", "Value", ini));
            Assert.Equal("alice", INIHelper.Read("UserName", "Value", ini));
            Assert.Equal("ENC2", INIHelper.Read("Password", "Value", ini));
            XmlDocument doc = new XmlDocument();
            doc.Load(xml);
            Assert.Equal(new[] { "alice", "9131(金税盘)" }, doc.SelectNodes("//UserInfo/UserName").Cast<XmlNode>().Select(n => n.InnerText));
            Assert.Equal("ENC2", doc.SelectSingleNode("//UserInfo[UserName='alice']/UserPassword").InnerText);

            // Without "remember" nor auto-login no password is kept.
            LoginRecord.SaveAccountLogin(ini, xml, "bob", "ENC3", "", false, false);
            Assert.Equal("", INIHelper.Read("Password", "Value", ini));
            Assert.Equal("False", INIHelper.Read("IsAutoLogin", "Value", ini));
        }
    }
}
