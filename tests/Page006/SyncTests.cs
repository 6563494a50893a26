using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using DBHelper;
using DRASATRA.Client.Page.BLL;
using DRASATRA.Client.Page.DAL;
using DRASATRA.Client.Page.Model;
using MyDesktop.Model;
using Stubs.Servers;
using Xunit;

namespace Tests.Page006
{
    // The sync that the host window's UpdateUserData runs, on a fresh data folder, against the
    // back-end stand-in started from a data file.
    [Collection("Linker")]
    public class SyncTests : IDisposable
    {
        private const string Data = @"{
  ""accounts"": [ { ""id"": ""1001"", ""UserName"": ""alice"", ""Password"": ""secret"", ""TaxCode"": ""91330100MA27XK"", ""ServiceId"": 7 } ],
  ""lists"": {
    ""GetBusinessChannelByServiceId"": { ""7"": [ { ""Id"": 1, ""Title"": ""桌面"", ""IsVisible"": true, ""Sequence"": 1, ""IconName"": ""ICON"" },
                                            { ""Id"": 5, ""Title"": ""企业服务"", ""IsVisible"": true, ""Sequence"": 2, ""IconName"": ""ICON"" } ] },
    ""GetIconPositionByServiceId"": { ""7"": [ { ""ChannelId"": 5, ""CategoryID"": 2, ""ObjID"": 100, ""Sequence"": 1 } ] },
    ""GetDesktopIconCategoryByServiceId"": { ""7"": [ { ""ChannelId"": 5, ""CategoryID"": 2, ""Category"": ""财税"", ""Sequence"": 1 } ] },
    ""GetAppObjByServiceId"": { ""7"": [ { ""ObjId"": 100, ""Title"": ""发票查询"", ""Type"": 2, ""ObjLink"": ""http://127.0.0.1/q"", ""FK_Commodity"": 3 } ] },
    ""GetAdvertisementByServiceId"": { ""7"": [ { ""Id"": 3, ""Type"": 1, ""Text"": ""通知"", ""Position"": 2 } ] },
    ""GetAdvertisement"": { ""7"": [ { ""ID"": 8, ""ServiceID"": 7, ""URL"": ""http://127.0.0.1/p.png"", ""KeepTime"": 5 } ] },
    ""GetQQListByServiceID"": { ""7"": [ { ""Type"": ""开票"", ""CustomerServiceName"": ""甲"", ""QQNumber"": ""1001"" } ] },
    ""GetAllAppStoreCategory"": { """": [ { ""id"": 1, ""name"": ""财税"" } ] },
    ""GetSystemInstantMsg"": { ""alice"": [ { ""id"": 1, ""content"": ""已读过"", ""sendTime"": ""2026-01-01T00:00:00"" },
                                       { ""id"": 2, ""content"": ""新消息"", ""sendTime"": ""2026-02-01T00:00:00"" } ] }
  },
  ""files"": ""files""
}";
        private readonly string folder = Path.Combine(Path.GetTempPath(), "page006-sync-" + Guid.NewGuid().ToString("N"));
        private readonly string icon = Guid.NewGuid().ToString("N") + ".png";
        private readonly int port;
        private readonly Backend backend;
        private readonly Linker.Linker linker = Linker.Linker.Instance;

        public SyncTests()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string icons = Path.Combine(folder, "files", "Resource", "Pictures", "channelicon");
            Directory.CreateDirectory(icons);
            File.WriteAllBytes(Path.Combine(icons, icon), new byte[] { 9 });
            File.WriteAllText(Path.Combine(folder, "data.json"), Data.Replace("ICON", icon));
            backend = Backend.Start(port, Path.Combine(folder, "data.json"));
            linker.ServiceAddress = "http://127.0.0.1:" + port + "/MicroTax";
            DataHelper.Instance.DataFolder = Path.Combine(folder, "Data");
        }

        public void Dispose()
        {
            linker.Logout();
            backend.Stop();
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        [Fact]
        public void After_a_login_the_users_lists_reach_the_cache()
        {
            // the seeded download address, on the port this stand-in was given
            DataHelper.Instance.Update("UPDATE System_Parameters SET Value=replace(Value, ':8733/', @port) WHERE Name='AppDownloadAddress'", "MicroTaxS",
                new SQLiteParameter("@port", ":" + port + "/"));
            // what the client holds already: a message read here, a plug-in installed here
            DataHelper.Instance.Update("INSERT INTO INSTANT_MSG (id, UserId, content, isRead) VALUES (1, '1001', '已读过', 1)", "MicroTaxU");
            DataHelper.Instance.Update("INSERT INTO APP_OBJ (userId, objId, LocalPluginVersion) VALUES ('1001', 100, '1.2')", "MicroTaxU");
            Assert.Equal(0, linker.Login("alice", "secret", "", ""));

            Assert.True(new UserDataBLL().UpdateUserData(linker.GetClientUserInfo()));

            Assert.Equal(new[] { "桌面", "企业服务" }, new ChannelBLL().GetChannel("1001").Select(o => o.title));
            Assert.Equal(new byte[] { 9 }, File.ReadAllBytes(AppDomain.CurrentDomain.BaseDirectory + @"Resource\ICONS\Channel\" + icon));
            // the desktop channel's read of DESKTOP_CATEGORY, ICON_POSITION and APP_OBJ
            EmbeddedPlug app = new MyDesktop.DAL.DesktopCategoryDAL().GetAppObjByUid("1001", 5).Single();
            Assert.Equal(new[] { "财税", "发票查询" }, new[] { app.category, app.title });
            TemplatePlugin.Model.AppObj row = new TemplatePlugin.DAL.DesktopCategoryDAL().GetAppObjList("1001").Single();
            Assert.Equal(new object[] { 3, "1.2" }, new object[] { row.CommodityId, row.LocalPluginVersion });
            Assert.Equal(2, new AdvertisementDAl().GetAdvertisement("1001").Single().position);
            Assert.Equal(1, DataHelper.Instance.GetDataTable("select * from AdvertisementPage where UserId='1001' and id=8", "MicroTaxU").Rows.Count);
            Assert.Equal("甲", new CustomerServiceBLL().GetCustomerService("1001").Single().Name);
            Assert.Equal("财税", new AppstoreCategoryBLL().GetAppstore().Single().name);
            Assert.Equal(new[] { 2 }, new InstantMsgDal().GetInstantMsgListNoRead("1001").Select(o => o.id));
        }
    }
}
