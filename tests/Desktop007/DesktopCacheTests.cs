/*
 * Fills a new, temporary MicroTaxU through DataHelper with desktop tabs, app icons and icon
 * positions for two users ('0' and 'u1'), then reads them back through 007's DesktopCategoryBLL
 * and AdvertisementPageBll. The constructor creates the folder before pointing DataHelper at it,
 * and Dispose deletes it. The tests check that each read keeps only the asked user and channel and
 * returns rows in the expected order. The class joins the "DataHelper" collection, because it
 * moves the same static data folder as DataHelperTests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DBHelper;
using DRASATRA.Client.Page.DAL;
using DRASATRA.Client.Page.Model;
using MyDesktop.BLL;
using Xunit;

namespace Tests.Desktop007
{
    // The desktop channel's reads of the per-user cache (tabs, icons per tab, ad pages), through
    // 007's BLLs on a temporary MicroTaxU.
    [Collection("DataHelper")]
    public class DesktopCacheTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "desktop007-" + Guid.NewGuid().ToString("N"));
        private readonly DesktopCategoryBLL desktop = new DesktopCategoryBLL();

        public DesktopCacheTests()
        {
            Directory.CreateDirectory(folder);
            DataHelper.Instance.DataFolder = folder;
            // The rows include decoys: user '0' copies of a tab and an app, u1's tabs inserted out
            // of order, position rows with sequence 2 before sequence 1, and app 12 also placed in
            // channel 9. The expected results therefore show filtering by user and channel and
            // ordering by sequence.
            DataHelper.Instance.GetExecteQuery(new List<string>
            {
                "insert into DESKTOP_CATEGORY (userId, channelId, categoryID, category, sequence) values ('0', 1, 1, '常用', 1)",
                "insert into DESKTOP_CATEGORY (userId, channelId, categoryID, category, sequence) values ('u1', 1, 2, '财务', 2)",
                "insert into DESKTOP_CATEGORY (userId, channelId, categoryID, category, sequence) values ('u1', 1, 1, '常用', 1)",
                "insert into APP_OBJ (userId, objId, title, type, objLink, iconName, parameters, isMax) values ('u1', 10, '开票软件', 1, 'HKEY_LOCAL_MACHINE\\SOFTWARE\\kp.exe,{开票软件}', 'kp.png', '', 0)",
                "insert into APP_OBJ (userId, objId, title, type, objLink, iconName, parameters, isMax) values ('u1', 11, '申报', 2, '', 'web.png', null, 1)",
                "insert into APP_OBJ (userId, objId, title, type, objLink, iconName, parameters, isMax) values ('u1', 12, '融资', 2, 'http://a,http://b', 'rz.png', '', 0)",
                "insert into APP_OBJ (userId, objId, title, type, objLink, iconName, parameters, isMax) values ('0', 10, '开票软件', 1, 'x', 'kp.png', '', 0)",
                "insert into ICON_POSITION (userID, channelId, categoryID, objID, sequence) values ('u1', 1, 1, 11, 2)",
                "insert into ICON_POSITION (userID, channelId, categoryID, objID, sequence) values ('u1', 1, 1, 10, 1)",
                "insert into ICON_POSITION (userID, channelId, categoryID, objID, sequence) values ('u1', 1, 2, 12, 1)",
                "insert into ICON_POSITION (userID, channelId, categoryID, objID, sequence) values ('u1', 9, 1, 12, 1)"
            }, "MicroTaxU");
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void TabsAndIconsOfTheDesktopChannel()
        {
            // u1's tabs were inserted 财务 (sequence 2) before 常用 (sequence 1) but come back 常用, 财务.
            // User '0''s 常用 row adds no third entry.
            Assert.Equal(new[] { "常用", "财务" }, desktop.GetDesktopCategory(1, "u1").Select(c => c.Category));
            Assert.Equal(new[] { 1, 2 }, desktop.GetDesktopCategory(1, "u1").Select(c => c.CategoryID));
            // A user with no rows gets an empty list, not null.
            Assert.Empty(desktop.GetDesktopCategory(1, "u2"));

            // Channel 1, tab 1 of u1 holds app 11 (sequence 2) and app 10 (sequence 1), so the
            // order is 10, 11. App 12 is left out, because in channel 1 it sits in tab 2, and its
            // tab-1 row belongs to channel 9.
            var common = desktop.GetAppObjByUid("u1", 1, 1);
            Assert.Equal(new[] { 10, 11 }, common.Select(a => a.objId));
            // The tab name comes from DESKTOP_CATEGORY, since it is not stored on the app or
            // position rows.
            Assert.Equal("常用", common[0].category);
            Assert.Equal(1, common[0].type);
            // objLink is u1's own value, not the 'x' of user '0''s app 10.
            Assert.Equal("HKEY_LOCAL_MACHINE\\SOFTWARE\\kp.exe,{开票软件}", common[0].objLink);
            // App 11's parameters column is null in the table but reads back as an empty string.
            Assert.Equal("", common[1].parameters);
            Assert.Equal(1, common[1].IsMax);

            // Without a tab, every channel-1 app of u1 comes back once (10, 11, 12). App 12's
            // channel-9 position adds no second entry.
            Assert.Equal(new[] { 10, 11, 12 }, desktop.GetAppObjByUid("u1", 1).Select(a => a.objId));
        }

        [Fact]
        public void AdPagesWrittenBy006AreReadBackInOrder()
        {
            // The pages are written id 2 first. Id 1 carries the jump target 8001 and id 2 the
            // keep time 5, so the asserts below can tell the two apart after reading.
            new AdvertisementPageDAl().AddAdvertisementPageInfo("u1", new List<AdvertisementPageInfo>
            {
                new AdvertisementPageInfo { UserId = "u1", id = 2, type = 1, url = "http://127.0.0.1/b_316.png", sequence = 2, keepTime = 5, link = "http://127.0.0.1/b", createTime = new DateTime(2026, 1, 2), expireTime = new DateTime(2027, 1, 2) },
                new AdvertisementPageInfo { UserId = "u1", id = 1, type = 1, url = "http://127.0.0.1/a.html", sequence = 1, keepTime = 8, link = "", jumpObjId = 8001, createTime = new DateTime(2026, 1, 1), expireTime = new DateTime(2027, 1, 1) }
            });
            var pages = new AdvertisementPageBll().GetAdvertisementPage("u1");
            // The pages come back id 1 then id 2, which is also their sequence order, whatever
            // order they were written in.
            Assert.Equal(new[] { 1, 2 }, pages.Select(p => p.id));
            Assert.Equal(8001, pages[0].jumpObjId);
            Assert.Equal(5, pages[1].keepTime);
            Assert.Equal("http://127.0.0.1/b_316.png", pages[1].url);
            Assert.Equal(new DateTime(2027, 1, 2), pages[1].expireTime);
            // Pages stored for 'u1' are not returned for another user.
            Assert.Empty(new AdvertisementPageBll().GetAdvertisementPage("u2"));
        }
    }
}
