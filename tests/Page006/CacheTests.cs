using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using DBHelper;
using DRASATRA.Client.Page.BLL;
using DRASATRA.Client.Page.DAL;
using DRASATRA.Client.Page.Model;
using DRASATRA.Common.Model;
using Xunit;

namespace Tests.Page006
{
    /// <summary>
    /// Serves GET requests for files it was given on 127.0.0.1 (404 otherwise) and counts them.
    /// </summary>
    internal sealed class FileServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public int Requests;
        public readonly string Address;

        public FileServer()
        {
            System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Address + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch (Exception) { return; }
                    Interlocked.Increment(ref Requests);
                    byte[] body;
                    if (Files.TryGetValue(context.Request.Url.AbsolutePath, out body))
                    {
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    // 006's caches (BLL Update* then the read-back) on a temporary MicroTaxU.
    [Collection("DataHelper")]
    public class CacheTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "page006-" + Guid.NewGuid().ToString("N"));
        private readonly FileServer server = new FileServer();

        public CacheTests()
        {
            DataHelper.Instance.DataFolder = folder;
        }

        public void Dispose()
        {
            server.Dispose();
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        [Fact]
        public void Ads_are_stored_with_their_position_and_pictures_downloaded_once()
        {
            string picture = "/ad/" + Guid.NewGuid().ToString("N") + ".png";
            server.Files[picture] = new byte[] { 1, 2, 3 };
            AdvertisementBLL bll = new AdvertisementBLL();
            List<Advertisement> ads = new List<Advertisement>
            {
                new Advertisement { Id = 1, Type = 2, Text = "a", Picture = server.Address + picture, Position = 1, UpdateTime = new DateTime(2026, 1, 2) },
                new Advertisement { Id = 2, Type = 2, Text = "b", Picture = server.Address + "/ad/missing.png", Position = 2 },
                new Advertisement { Id = 3, Type = 1, Text = "text only", Position = 2 },
            };

            Assert.True(bll.UpdateAdvertisement("u1", ads));
            List<AdvertisementInfo> stored = new AdvertisementDAl().GetAdvertisement("u1");
            // the ad whose picture could not be downloaded is left out
            Assert.Equal(new[] { 1, 3 }, stored.Select(o => o.id).OrderBy(o => o));
            AdvertisementInfo first = stored.Single(o => o.id == 1);
            Assert.Equal(1, first.position);
            Assert.Equal(new DateTime(2026, 1, 2), first.updateTime);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(AppDomain.CurrentDomain.BaseDirectory + @"Resource\IMAGE\AD\" + first.picture));
            Assert.Single(bll.GetAdvertisement("u1", 1));

            // a new ad with the same picture finds it already downloaded
            int requests = server.Requests;
            ads[0].Id = 4;
            Assert.True(bll.UpdateAdvertisement("u1", ads.Take(1).ToList()));
            Assert.Equal(first.picture, new AdvertisementDAl().GetAdvertisement("u1").Single().picture);
            Assert.Equal(requests, server.Requests);
        }

        [Fact]
        public void Ad_pages_are_replaced_per_user()
        {
            AdvertisementPageBLL bll = new AdvertisementPageBLL();
            Assert.True(bll.UpdateAdvertisementPage("u1", new List<AdvertisementPage> { new AdvertisementPage { ID = 7, ServiceID = 3, URL = "http://x/p.png", KeepTime = 5, JumpObjId = 9 } }));
            Assert.True(bll.UpdateAdvertisementPage("u2", new List<AdvertisementPage> { new AdvertisementPage { ID = 8 } }));
            Assert.Equal(1, DataHelper.Instance.GetDataTable("select * from AdvertisementPage where UserId='u1' and serverId=3 and jumpObjId=9", "MicroTaxU").Rows.Count);
        }

        [Fact]
        public void Channels_get_icons_and_the_new_hint_when_the_server_has_more_icons()
        {
            DataHelper.Instance.Update("UPDATE System_Parameters SET Value=@address WHERE Name='AppDownloadAddress'", "MicroTaxS",
                new SQLiteParameter("@address", server.Address));
            string icon = Guid.NewGuid().ToString("N") + ".png";
            server.Files["/Resource/Pictures/channelicon/" + icon] = new byte[] { 9 };
            DataHelper.Instance.Update("INSERT INTO ICON_POSITION (userID, channelId, categoryID, objID, sequence, LabelIndex) VALUES ('u1', 5, 1, 100, 1, 0)", "MicroTaxU");
            List<BusinessChannel> channels = new List<BusinessChannel>
            {
                new BusinessChannel { Id = 5, Title = "企业服务", IconName = icon, IsVisible = true, Sequence = 2, TargetURL = "" },
                new BusinessChannel { Id = 1, Title = "桌面", IconName = icon, IsVisible = true, Sequence = 1 },
            };
            List<IconPosition> positions = new List<IconPosition> { new IconPosition { ChannelId = 5, ObjID = 100 }, new IconPosition { ChannelId = 5, ObjID = 101 } };

            ChannelBLL bll = new ChannelBLL();
            Assert.True(bll.UpdateChannel("u1", channels, positions));
            Assert.Equal(new[] { 1, 5 }, bll.GetChannel("u1").Select(o => o.id));
            Assert.True(bll.GetChannel("u1", "5").Single().isVisible);
            Assert.True(File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"Resource\ICONS\Channel\" + icon));
            AppHintLog hint = new AppHintLogBLL().GetAppHintLog("u1", 5).Single();
            Assert.Equal(1, hint.isNew);
            Assert.True(new AppHintLogBLL().updateAddAppHintLog("u1", 5));
            Assert.Equal(0, new AppHintLogBLL().GetAppHintLog("u1", 5).Single().isNew);
        }

        [Fact]
        public void A_failing_update_reports_false()
        {
            // no AppDownloadAddress in System_Parameters (a file older than its seeded row): the icon address cannot be built
            DataHelper.Instance.Update("DELETE FROM System_Parameters WHERE Name='AppDownloadAddress'", "MicroTaxS");
            Assert.False(new ChannelBLL().UpdateChannel("u1", new List<BusinessChannel> { new BusinessChannel { Id = 5, IconName = "a.png" } }, new List<IconPosition>()));
            Assert.Empty(new ChannelBLL().GetChannel("u1"));
        }

        [Fact]
        public void Contacts_are_grouped_by_business_type()
        {
            CustomerServiceBLL bll = new CustomerServiceBLL();
            Assert.True(bll.UpdateCustomerService("u1", new List<QQServiceModel>
            {
                new QQServiceModel { Type = "开票", CustomerServiceName = "甲", QQNumber = "1001" },
                new QQServiceModel { Type = "开票", CustomerServiceName = "乙", QQNumber = "1002" },
                new QQServiceModel { Type = null, CustomerServiceName = "丙", QQNumber = "1003" },
            }));
            Assert.Equal(3, bll.GetCustomerService("u1").Count);
            Assert.Equal(new[] { "客服人员", "开票" }, bll.GetCustomerServiceGroupby("u1").Select(o => o.BusinessType).OrderBy(o => o));
        }

        [Fact]
        public void App_store_categories_are_read_back()
        {
            AppstoreCategoryBLL bll = new AppstoreCategoryBLL();
            Assert.True(bll.AddAppstore("0", new List<Appstore> { new Appstore { userId = "0", id = 1, name = "财税", version = "1.0", updateTime = new DateTime(2026, 3, 4) } }));
            Appstore read = bll.GetAppstore().Single();
            Assert.Equal("财税", read.name);
            Assert.Equal(new DateTime(2026, 3, 4), read.updateTime);
        }

        [Fact]
        public void Short_messages_read_unread_and_mark_read()
        {
            InstantMsgDal dal = new InstantMsgDal();
            Assert.True(dal.AddInstanrMsgInfoList("u1", new List<InstanrMsgInfo>
            {
                new InstanrMsgInfo { id = 1, UserId = "u1", content = "旧", sendTime = new DateTime(2026, 1, 1), isRead = 0 },
                new InstanrMsgInfo { id = 2, UserId = "u1", content = "新", sendTime = new DateTime(2026, 2, 1), isRead = 0 },
                new InstanrMsgInfo { id = 3, UserId = "u1", content = "已读", sendTime = new DateTime(2026, 3, 1), isRead = 1 },
            }));
            Assert.Equal(new[] { 2, 1 }, dal.GetInstantMsgListNoRead("u1").Select(o => o.id));
            Assert.True(dal.UpdateInstantMsgIsRead("u1", 2));
            Assert.Equal(new[] { 1 }, dal.GetInstantMsgListNoRead("u1").Select(o => o.id));
            Assert.True(dal.UpdateInstantMsgIsRead("u1"));
            Assert.Empty(dal.GetInstantMsgListNoRead("u1"));
            Assert.Equal(3, dal.GetInstantMsgListByUid("u1").Count);
        }
    }
}
