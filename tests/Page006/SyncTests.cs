using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using DBHelper;
using DRASATRA.Client.Page.BLL;
using DRASATRA.Client.Page.DAL;
using DRASATRA.Client.Page.Model;
using Newtonsoft.Json.Linq;
using Stubs.Servers;
using Xunit;

namespace Tests.Page006
{
    // The sync that the host window's UpdateUserData runs, against the back-end stand-in.
    [Collection("Linker")]
    public class SyncTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "page006-sync-" + Guid.NewGuid().ToString("N"));
        private readonly Backend backend;
        private readonly Linker.Linker linker = Linker.Linker.Instance;

        public SyncTests()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            backend = Backend.Start(port);
            linker.ServiceAddress = "http://127.0.0.1:" + port + "/MicroTax";
            DataHelper.Instance.DataFolder = folder;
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
            backend.AddUser("1001", "alice", "secret", "91330100MA27XK", "测试公司", 7);
            backend.AddListItem("GetBusinessChannelByServiceId", "7", new JObject { { "Id", 1 }, { "Title", "桌面" }, { "IsVisible", true }, { "Sequence", 1 }, { "IconName", "desk.png" } });
            backend.AddListItem("GetBusinessChannelByServiceId", "7", new JObject { { "Id", 5 }, { "Title", "企业服务" }, { "IsVisible", true }, { "Sequence", 2 }, { "IconName", "svc.png" } });
            backend.AddListItem("GetIconPositionByServiceId", "7", new JObject { { "ChannelId", 5 }, { "ObjID", 100 } });
            backend.AddListItem("GetAdvertisementByServiceId", "7", new JObject { { "Id", 3 }, { "Type", 1 }, { "Text", "通知" }, { "Position", 2 } });
            backend.AddListItem("GetAdvertisement", "7", new JObject { { "ID", 8 }, { "ServiceID", 7 }, { "URL", "http://127.0.0.1/p.png" }, { "KeepTime", 5 } });
            backend.AddListItem("GetQQListByServiceID", "7", new JObject { { "Type", "开票" }, { "CustomerServiceName", "甲" }, { "QQNumber", "1001" } });
            backend.AddListItem("GetAllAppStoreCategory", "", new JObject { { "id", 1 }, { "name", "财税" } });
            backend.AddListItem("GetSystemInstantMsg", "alice", new JObject { { "id", 1 }, { "content", "已读过" }, { "sendTime", "2026-01-01T00:00:00" } });
            backend.AddListItem("GetSystemInstantMsg", "alice", new JObject { { "id", 2 }, { "content", "新消息" }, { "sendTime", "2026-02-01T00:00:00" } });
            DataHelper.Instance.Update("INSERT INTO System_Parameters (id, Name, Value) VALUES (1, 'AppDownloadAddress', 'http://127.0.0.1:9')", "MicroTaxS");
            DataHelper.Instance.Update("INSERT INTO INSTANT_MSG (id, UserId, content, isRead) VALUES (1, '1001', '已读过', 1)", "MicroTaxU");
            Assert.Equal(0, linker.Login("alice", "secret", "", ""));

            Assert.True(new UserDataBLL().UpdateUserData(linker.GetClientUserInfo()));

            Assert.Equal(new[] { "桌面", "企业服务" }, new ChannelBLL().GetChannel("1001").Select(o => o.title));
            Assert.Equal(2, new AdvertisementDAl().GetAdvertisement("1001").Single().position);
            Assert.Equal(1, DataHelper.Instance.GetDataTable("select * from AdvertisementPage where UserId='1001' and id=8", "MicroTaxU").Rows.Count);
            Assert.Equal("甲", new CustomerServiceBLL().GetCustomerService("1001").Single().Name);
            Assert.Equal("财税", new AppstoreCategoryBLL().GetAppstore().Single().name);
            Assert.Equal(new[] { 2 }, new InstantMsgDal().GetInstantMsgListNoRead("1001").Select(o => o.id));
        }
    }
}
