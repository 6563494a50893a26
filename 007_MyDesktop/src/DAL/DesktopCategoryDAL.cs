using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using DBHelper;
using TemplatePlugin.Model;
using MyDesktop.Model;
using DRASATRA.Common.Model;

namespace MyDesktop.DAL
{
    /// <summary>
    /// The desktop channel's reads of the per-user cache: its categories (DESKTOP_CATEGORY) and
    /// its apps (APP_OBJ placed in a category by ICON_POSITION). The APP_OBJ address update and
    /// the read by object id are 012's.
    /// </summary>
    public class DesktopCategoryDAL : TemplatePlugin.DAL.DesktopCategoryDAL
    {
        private const string AppSql = @"select c.objId, d.category, c.type, c.title, c.objLink, c.iconName, c.parameters, c.isMax
                from ICON_POSITION b inner join APP_OBJ c on c.objId = b.objID and c.userId = b.userID
                left join DESKTOP_CATEGORY d on d.categoryID = b.categoryID and d.channelId = b.channelId and d.userId = b.userID
                where b.userID = @userId and b.channelId = @channelId";

        public List<DesktopCategory> GetDesktopCategory(int channelId, string userId)
        {
            DataTable dt = DataHelper.Instance.GetDataTable(@"select categoryID, category from DESKTOP_CATEGORY
                where channelId = @channelId and userId = @userId order by sequence", "MicroTaxU",
                new SQLiteParameter("@channelId", channelId), new SQLiteParameter("@userId", userId));
            return dt.Rows.Cast<DataRow>().Select(row => new DesktopCategory
            {
                CategoryID = Convert.ToInt32(row["categoryID"]),
                Category = row["category"].ToString()
            }).ToList();
        }

        /// <summary>
        /// 先删除该用户的桌面类别再插入服务端的（一个事务）
        /// </summary>
        public bool AddDesktopCategory(string userId, List<DesktopIconCategory> lstCategory)
        {
            return DataHelper.Instance.ReplaceUserRows("DESKTOP_CATEGORY", "userId", userId, new[] { "channelId", "categoryID", "category", "sequence" },
                lstCategory.Select(o => new object[] { o.ChannelId, o.CategoryID, o.Category, o.Sequence }), "MicroTaxU");
        }

        /// <summary>The channel's built-in apps: those of user "0".</summary>
        public List<EmbeddedPlug> GetEmbeddedPlug(int channelId)
        {
            return GetAppObjByUid("0", channelId);
        }

        public List<EmbeddedPlug> GetAppObjByUid(string userId, int channelId)
        {
            return ReadApps(AppSql + " order by b.categoryID, b.sequence",
                new SQLiteParameter("@userId", userId), new SQLiteParameter("@channelId", channelId));
        }

        public List<EmbeddedPlug> GetAppObjByUid(string userId, int channelId, int categoryID)
        {
            return ReadApps(AppSql + " and b.categoryID = @categoryID order by b.sequence",
                new SQLiteParameter("@userId", userId), new SQLiteParameter("@channelId", channelId), new SQLiteParameter("@categoryID", categoryID));
        }

        /// <summary>
        /// The apps a signed-out user sees in a category. The cache holds for user "0" only the
        /// rows the server sent for the client's service, so serviceId selects nothing more here.
        /// </summary>
        public List<EmbeddedPlug> GetAppObjByUidAndserviceId(string userId, int channelId, int categoryID, int serviceId)
        {
            return GetAppObjByUid(userId, channelId, categoryID);
        }

        private static List<EmbeddedPlug> ReadApps(string sql, params SQLiteParameter[] parameters)
        {
            DataTable dt = DataHelper.Instance.GetDataTable(sql, "MicroTaxU", parameters);
            return dt.Rows.Cast<DataRow>().Select(row => new EmbeddedPlug
            {
                objId = Convert.ToInt32(row["objId"]),
                category = row["category"].ToString(),
                type = row["type"] == DBNull.Value ? 0 : Convert.ToInt32(row["type"]),
                title = row["title"].ToString(),
                objLink = row["objLink"].ToString(),
                iconName = row["iconName"].ToString(),
                parameters = row["parameters"].ToString(),
                IsMax = row["isMax"] == DBNull.Value ? 0 : Convert.ToInt32(row["isMax"])
            }).ToList();
        }
    }
}
