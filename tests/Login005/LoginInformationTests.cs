/*
 * Tests the login panel's local data: notices, ads and system parameters in a cache database kept
 * in a fresh temp folder, and the INI and XML files the login form writes. The constructor gives
 * each test its own DataFolder on the shared DataHelper singleton. The class therefore sits in the
 * DataHelper collection, so it does not run in parallel with other classes that change that
 * folder. Notices are stored per user and keep their read flag across a resync, ads are read per
 * user by position, and a new cache already holds the register and information centre rows.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Xml;
using DRASATRA.Client.Page.DAL;
using DRASATRA.Client.Page.Model;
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
            // xUnit builds a new instance for each test, so each test starts on an empty cache in
            // its own folder.
            DBHelper.DataHelper.Instance.DataFolder = Path.Combine(Path.GetTempPath(), "login005-" + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void NoticesCountUnreadAndMarkOneOrAllRead()
        {
            var bll = new ImportantInformationBll();
            // Notice n is sent on day n at 08:00, so notice 3's SendTime can be checked after the
            // resync.
            Func<int, int, LoginInformation.Modle.NotificaTion> notice = (id, day) => new LoginInformation.Modle.NotificaTion { Id = id, Title = "通知" + id, SendTime = new DateTime(2024, 1, day, 8, 0, 0) };
            Assert.True(bll.UpdateNotificaTion("u1", new List<LoginInformation.Modle.NotificaTion> { notice(1, 1), notice(2, 2), notice(3, 3) }));
            Assert.True(bll.UpdateNotificaTion("u2", new List<LoginInformation.Modle.NotificaTion> { notice(4, 4) }));
            // Notice 3 is marked read before the same three notices are synced again.
            Assert.True(bll.UpdateNotificaTionIsRead("u1", 3));
            // A new sync from the service keeps what was read here.
            Assert.True(bll.UpdateNotificaTion("u1", new List<LoginInformation.Modle.NotificaTion> { notice(1, 1), notice(2, 2), notice(3, 3) }));

            List<LoginInformation.Modle.NotificaTion> list = bll.GetNotificaTionLiat("u1");
            Assert.Equal(3, list.Count);
            // Only notice 3 was read, so two of the three are still unread.
            Assert.Equal(2, list.Count(o => o.IsRead.Equals(0)));
            Assert.Equal(new DateTime(2024, 1, 3, 8, 0, 0), list.Single(o => o.Id == 3).SendTime);

            // Marking notice 1 read as well leaves notice 2 as the only unread one.
            Assert.True(bll.UpdateNotificaTionIsRead("u1", 1));
            Assert.Equal(new[] { 2 }, bll.GetNotificaTionLiat("u1").Where(o => o.IsRead == 0).Select(o => o.Id));
            // Without an id, all of u1's notices are marked read, while u2's notice stays unread.
            Assert.True(bll.UpdateNotificaTionIsRead("u1"));
            Assert.DoesNotContain(bll.GetNotificaTionLiat("u1"), o => o.IsRead == 0);
            Assert.Equal(0, bll.GetNotificaTionLiat("u2").Single().IsRead);
        }

        [Fact]
        public void AdsAreReadPerUserWithPositionsAndTheGeneralListUnderUser0()
        {
            var dal = new AdvertisementDAl();
            // User "0" holds the general list, with ads at positions 1 and 2; u1 has its own ad at
            // position 1 only.
            dal.AddAdvertisementInfo("0", new List<AdvertisementInfo> {
                new AdvertisementInfo { UserId = "0", id = 1, picture = "a.gif", position = 1 },
                new AdvertisementInfo { UserId = "0", id = 2, picture = "b.gif", position = 2 } });
            dal.AddAdvertisementInfo("u1", new List<AdvertisementInfo> {
                new AdvertisementInfo { UserId = "u1", id = 3, picture = "c.gif", position = 1 } });
            var bll = new AdvertisementInfoBLL();

            Assert.Equal(new[] { 3 }, bll.GetAdvertisementInlist("u1").Where(o => o.position == 1).Select(o => o.id));
            // u1 gets no position-2 ad, so the general list is not merged into a user's ads.
            Assert.DoesNotContain(bll.GetAdvertisementInlist("u1"), o => o.position == 2);
            Assert.Equal(new[] { 2 }, bll.GetAdvertisementInlist("0").Where(o => o.position == 2).Select(o => o.id));
            // A user with no stored ads gets an empty list.
            Assert.Empty(bll.GetAdvertisementInlist("u9"));
        }

        [Fact]
        public void RegisterAndInformationCentreRowsAreFoundOnANewCache()
        {
            // load() and the register button index the first row of each.
            var bll = new DRASATRA.Client.Page.BLL.SystemParametersBLL();
            // Exactly one row each, since load() and the register button use the first row of
            // each.
            Assert.Single(bll.GetSystemParameters("RegisterUrl"));
            Assert.Single(bll.GetSystemParameters("InformationCenter"));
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
            // A new temp directory holds both files, so each run starts without a saved login.
            string dir = Path.Combine(Path.GetTempPath(), "login005-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string ini = Path.Combine(dir, "SysConfig.ini");
            string xml = Path.Combine(dir, "UserInfoList.xml");
            File.WriteAllText(xml, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<UserInfoList />\r\n");

            // Two saves for the same name leave one XML entry holding the later password, and the
            // INI keeps the second call's values.
            LoginRecord.SaveAccountLogin(ini, xml, "alice", "ENC1", "", false, true);
            LoginRecord.SaveAccountLogin(ini, xml, "alice", "ENC2", "", true, true);
            // SaveLogin adds a second XML entry, listed after the account entry.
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
            // After a save with both flags false, the INI password is blank and auto-login is off.
            Assert.Equal("", INIHelper.Read("Password", "Value", ini));
            Assert.Equal("False", INIHelper.Read("IsAutoLogin", "Value", ini));
        }
    }
}
