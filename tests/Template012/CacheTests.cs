using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using DBHelper;
using DRASATRA.Common.Model.RelatedWithCommodity;
using TemplatePlugin.BLL;
using TemplatePlugin.DAL;
using TemplatePlugin.Model;
using Xunit;

namespace Tests.Template012
{
    // 012's cache writes and APP_OBJ updates on a temporary MicroTaxU.
    [Collection("DataHelper")]
    public class CacheTests : IDisposable
    {
        /// <summary>
        /// Each test gets a new class instance and so a new folder, which means every test starts
        /// without the cached rows of another.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "template012-" + Guid.NewGuid().ToString("N"));

        public CacheTests()
        {
            // DataHelper.Instance is shared, so the "DataHelper" collection keeps these tests from
            // running in parallel and switching DataFolder under each other.
            DataHelper.Instance.DataFolder = folder;
        }

        public void Dispose()
        {
            // DirectoryNotFoundException derives from IOException, so a folder that was never
            // created is ignored too, as is a file still in use; other errors still fail the test.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        /// <summary>
        /// The whole use period lies in 2030, and the price has a fraction, so a read can be
        /// compared exactly against the decimal value and the 23:59:59 second.
        /// </summary>
        private static Commodity Commodity(int id, string user, int material, int isBuy)
        {
            return new Commodity { id = id, UserId = user, title = "app" + id, salePrice = 12.5m, fk_material = material, isBuy = isBuy,
                useOutStartDate = new DateTime(2030, 1, 1), useOutEndDate = new DateTime(2030, 12, 31, 23, 59, 59) };
        }

        /// <summary>
        /// The dictionary is keyed by SQL text, so each call runs exactly one statement in its own
        /// transaction on MicroTaxU.
        /// </summary>
        private static void Insert(string sql, params SQLiteParameter[] parameters)
        {
            DataHelper.Instance.ExecuteSqlTran(new Dictionary<string, SQLiteParameter[]> { { sql, parameters } }, "MicroTaxU");
        }

        [Fact]
        public void CommodityWriteReplacesOnlyThatUsersRows()
        {
            CommodityDAL dal = new CommodityDAL();
            Assert.True(dal.AddCommodity("u1", new List<Commodity> { Commodity(1, "u1", 10, 0), Commodity(2, "u1", 20, 1) }));
            Assert.True(dal.AddCommodity("u2", new List<Commodity> { Commodity(3, "u2", 10, 0) }));
            // This second write for u1 must drop ids 1 and 2 and leave u2's id 3 alone.
            Assert.True(dal.AddCommodity("u1", new List<Commodity> { Commodity(4, "u1", 10, 1) }));

            Commodity row = dal.GetCommodityList("u1").Single();
            Assert.Equal(4, row.id);
            Assert.Equal(12.5m, row.salePrice);
            Assert.Equal(new DateTime(2030, 12, 31, 23, 59, 59), row.useOutEndDate);
            Assert.Equal(3, dal.GetCommodityList("u2").Single().id);
        }

        [Fact]
        public void MaterialLookupPrefersTheAppsOwnCommodity()
        {
            new CommodityDAL().AddCommodity("u1", new List<Commodity> { Commodity(1, "u1", 10, 0), Commodity(2, "u1", 10, 1), Commodity(3, "u1", 10, 0) });
            CommodityBLL bll = new CommodityBLL();
            // All three rows share material 10, so this returns commodity 2's own row rather than
            // the first row of the material.
            Assert.Equal(2, bll.GetMaterialidList("u1", 2, 10).Single().id);
            // An unknown commodity id still finds a row of the material, so its rules still apply.
            Assert.Single(bll.GetMaterialidList("u1", 99, 10));
            // No row has material 11, so nothing comes back.
            Assert.Empty(bll.GetMaterialidList("u1", 2, 11));
        }

        [Fact]
        public void OtherCacheWritesReplaceOnlyThatUsersRows()
        {
            PayByDAl payBy = new PayByDAl();
            payBy.AddPayBy("u1", new List<PayBy> { new PayBy { id = 1, UserId = "u1", title = "a", payUrl = "http://127.0.0.1/p", Runtime = 12 } });
            payBy.AddPayBy("u2", new List<PayBy> { new PayBy { id = 2, UserId = "u2", title = "b" } });
            // The apostrophe checks that a quote in the text survives the write.
            payBy.AddPayBy("u1", new List<PayBy> { new PayBy { id = 3, UserId = "u1", title = "it's" } });
            Assert.Equal("it's", payBy.GetPayById("u1").Single().title);
            Assert.Equal(2, payBy.GetPayById("u2").Single().id);

            CommodityPicDAL pics = new CommodityPicDAL();
            pics.AddCommodityPic("u1", new List<CommodityPic> { new CommodityPic { id = 1, UserId = "u1", CommodityId = 5, showIndex = 2 }, new CommodityPic { id = 2, UserId = "u1", CommodityId = 5, showIndex = 1 } });
            // Pictures come back ordered by showIndex: id 2 (index 1) before id 1 (index 2).
            Assert.Equal(new[] { 2, 1 }, pics.GetCommodityPicList("u1", 5).Select(p => p.id));

            new CommodityDAL().AddCommodity("u1", new List<Commodity> { Commodity(7, "u1", 30, 0) });
            commodityGroupDAL groups = new commodityGroupDAL();
            groups.AddcommodityGroup("u1", new List<commodityGroup> { new commodityGroup { id = 1, UserId = "u1", CommodityId = 5, ChildrenCommodityId = 7 } });
            // The title is read from child commodity 7 ("app" + id), and 30 is that child's
            // material.
            commodityGroup group = groups.GetCommodityGroupBycommodityIdAndUserid("u1", 5, 30).Single();
            Assert.Equal("app7", group.title);

            BuyContactInformationBLL contacts = new BuyContactInformationBLL();
            contacts.UpdateServiceContact("u1", new List<BuyContactInformationModel> { new BuyContactInformationModel { ID = 1, QQ = "1", Tel = "2" } });
            // The second update replaces the first contact, so the Tel of ID 1 is gone.
            contacts.UpdateServiceContact("u1", new List<BuyContactInformationModel> { new BuyContactInformationModel { ID = 2, QQ = "3" } });
            BuyContactInformation contact = contacts.GetBuyContactInformationById("u1").Single();
            Assert.Equal("3", contact.qq);
            // The model carries no user, so UserId comes from the argument.
            Assert.Equal("u1", contact.UserId);
        }

        [Fact]
        public void AppObjUpdates()
        {
            // Both users get objId 9150, so user-keyed updates can be checked against u2's
            // untouched row.
            const string sql = "INSERT INTO APP_OBJ (userId, objId, title, type, objLink, parameters, DLLFileName, level, CommodityId, fk_material) VALUES (@u, @o, @t, 2, '', NULL, @d, 1, 0, @m)";
            foreach (string user in new[] { "u1", "u2" })
            {
                Insert(sql, new SQLiteParameter("@u", user), new SQLiteParameter("@o", 9150), new SQLiteParameter("@t", "A"), new SQLiteParameter("@d", "a.dll"), new SQLiteParameter("@m", 30));
            }
            // Places u1's 9150 in channel 9100 for GetAppObjByUidservice.
            Insert("INSERT INTO ICON_POSITION (userID, channelId, categoryID, objID, sequence, LabelIndex) VALUES ('u1', 9100, 1, 9150, 1, 0)");
            // Commodity 7 is bought and shares material 30, so IsBuy reads 1 once CommodityId
            // points at it.
            new CommodityDAL().AddCommodity("u1", new List<Commodity> { Commodity(7, "u1", 30, 1) });

            DesktopCategoryBLL bll = new DesktopCategoryBLL();
            DesktopCategoryDAL dal = new DesktopCategoryDAL();
            Assert.True(bll.updateAppOBj("http://127.0.0.1/x", "u1", "9150"));
            Assert.True(bll.UpdateAppObjLevel("u1", 9150));
            Assert.True(dal.UpdateAppObjCommodityId("u1", new Dictionary<int, int> { { 9150, 7 } }));
            Assert.True(dal.UpdateSaaSAppAuthority("u1", 30, "Registered"));
            // This update is keyed by DLL file name only, so u2's row gets "2.0" too.
            Assert.True(bll.UpdateLocalPluginVersionbyDllFileName("a.dll", "2.0"));

            AppObj mine = bll.GetAppObjList("u1").Single();
            Assert.Equal("http://127.0.0.1/x", mine.ObjLink);
            Assert.Equal(0, mine.Level);
            Assert.Equal(7, mine.CommodityId);
            Assert.Equal(1, mine.IsBuy);
            Assert.Equal("Registered", mine.Authority);
            // A NULL parameters column reads as empty text, which the web-item path appends.
            Assert.Equal("", mine.Parameters);
            Assert.Equal(9150, bll.GetAppObjByUidservice("u1", 9100).Single().ObjId);

            AppObj other = bll.GetAppObjByUidAndObjid("u2", 9150).Single();
            Assert.Equal("", other.ObjLink);
            Assert.Equal(1, other.Level);
            Assert.Equal(0, other.IsBuy);
            Assert.Equal("2.0", other.LocalPluginVersion);
        }
    }
}
