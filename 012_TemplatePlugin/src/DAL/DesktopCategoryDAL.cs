/*
 * Reads and updates the APP_OBJ shortcut objects of a user in MicroTaxU. Most methods format SQL
 * text with SqlText.Escape for strings, while AddAppObj hands column names and value arrays to
 * DataHelper.ReplaceUserRows. Reads map rows to AppObj, joining Commodity for IsBuy or
 * ICON_POSITION for placement. Each update method returns DataHelper's result for a single
 * statement, except UpdateAppObjCommodityId, which runs one per entry.
 */
using System.Collections.Generic;
using System.Linq;
using TemplatePlugin.Model;
using DBHelper;
using System.Data;
using TemplatePlugin.Common;

namespace TemplatePlugin.DAL
{
    public class DesktopCategoryDAL
    {
        /// <summary>
        /// Changes objLink for a single object, identified by userId together with objid.
        /// </summary>
        public bool updateAppOBj(string objLink,string userId,string objid)
        {
            string updateSql = string.Format(@"UPDATE APP_OBJ SET objLink='{0}' where userId='{1}' and objId='{2}'", 
                SqlText.Escape(objLink), SqlText.Escape(userId), SqlText.Escape(objid));
            return DataHelper.Instance.Update(updateSql, "MicroTaxU");
        }
        /// <summary>
        /// 先删除该用户的快捷方式对象再插入服务端的（一个事务）
        /// </summary>
        public bool AddAppObj(string userId, List<AppObj> lstAppObj)
        {
            // The 18 column names and the 18 values built for each AppObj are matched by position,
            // so a new column must go at the same place in both lists; userId is passed separately
            // as the key column, and IsBuy is not stored.
            return DataHelper.Instance.ReplaceUserRows("APP_OBJ", "userId", userId, new[] { "objId", "title", "summary", "type", "objLink", "iconName", "parameters",
                "DLLFileName", "LabelIndex", "isMax", "DownloadAddress", "Authority", "level", "CommodityId", "fk_material", "PluginVersion", "LocalPluginVersion", "ClientMinVersion" },
                lstAppObj.Select(o => new object[] { o.ObjId, o.Title, o.Summary, o.Type, o.ObjLink, o.IconName, o.Parameters,
                    o.DLLFileName, o.LabelIndex, o.IsMax, o.DownloadAddress, o.Authority, o.Level, o.CommodityId, o.fk_material, o.PluginVersion, o.LocalPluginVersion, o.ClientMinVersion }), "MicroTaxU");
        }
        public List<AppObj> GetAppObjList(string userid)
        {
            // The left join keeps app objects without a matching commodity and adds only b.isBuy;
            // the join matches on id alone, without the user.
            string sql = string.Format(@"select  a.*,b.isBuy from APP_OBJ a left join Commodity b  on a.CommodityId=b.id where a.userId ='{0}' ", SqlText.Escape(userid));
            DataTable dt = DataHelper.Instance.GetDataTable(sql, "MicroTaxU");
            return GalneRia.Common.Reflection<AppObj>.ConverToModel(dt).ToList<AppObj>();
        }
        public bool UpdateAppObjLevel(string userid,int objId)
        {
            // Level 0 is the value the AppObj model describes as having permission.
            string updateSql = string.Format(@"update APP_OBJ set level =0 where userId='{0}' and objId={1}", SqlText.Escape(userid),objId);
            return DataHelper.Instance.Update(updateSql, "MicroTaxU");
        }
        /// <summary>
        /// The query starts from ICON_POSITION rows for the channel, but the WHERE test on c.userId
        /// drops positions with no APP_OBJ row; objIds in the 9000 to 9099 block are left out, and
        /// results come in channel, category and sequence order.
        /// </summary>
        public List<AppObj> GetAppObjByUidservice(string userId, int channelId)
        {
            //20170821修改SQL，右键工具栏删除的图标未显示,解决APPObj不在目前的这个类目下面时的查询报错
            string sql = string.Format(@"select  b.channelId, b.categoryID,c.* from ICON_POSITION b
                                                              left join APP_OBJ c on c.[objId]=b.objID
                               where b.channelId={0} and b.userID='{1}' and c.userId ='{2}' and   (c.objId < '9000' or c.objId>= '9100')    order by channelId,categoryID,sequence", channelId, SqlText.Escape(userId), SqlText.Escape(userId));
            DataTable dt = DataHelper.Instance.GetDataTable(sql, "MicroTaxU");
            IList<AppObj> appObjList = GalneRia.Common.Reflection<AppObj>.ConverToModel(dt);
            return appObjList.ToList<AppObj>();
        }
        
        public List<AppObj> GetAppObjByUidAndObjid(string userId, int objId)
        {
            string sql = string.Format(@"select * from APP_OBJ where userId='{0}' and objId='{1}'", 
                SqlText.Escape(userId), objId);
            DataTable dt = DataHelper.Instance.GetDataTable(sql, "MicroTaxU");
            IList<AppObj> appObjList = GalneRia.Common.Reflection<AppObj>.ConverToModel(dt);
            return appObjList.ToList<AppObj>();
        }

        /// <summary>
        /// There is no userId filter, so every user's rows with this objLink get the new
        /// LocalPluginVersion.
        /// </summary>
        public bool UpdateLocalPluginVersionByObjLink(string objLink, string localPluginVersion)
        {
            string sql = string.Format(@"UPDATE APP_OBJ SET LocalPluginVersion = '{0}' WHERE objLink = '{1}'",
                SqlText.Escape(localPluginVersion), SqlText.Escape(objLink));
            return DataHelper.Instance.Update(sql, "MicroTaxU");
        }
        /// <summary>
        /// 通过dll名称来更新版本号
        /// </summary>
        /// <param name="dllFileName"></param>
        /// <param name="localPluginVersion"></param>
        /// <returns></returns>
        public bool UpdateLocalPluginVersionbyDllFileName(string dllFileName, string localPluginVersion)
        {
            // As with the objLink variant, rows of all users with this DLLFileName are updated.
            string sql = string.Format(@"UPDATE APP_OBJ SET LocalPluginVersion = '{0}' WHERE DLLFileName = '{1}'",
                SqlText.Escape(localPluginVersion), SqlText.Escape(dllFileName));
            return DataHelper.Instance.Update(sql, "MicroTaxU");
        }
        /// <summary>
        /// 更新快捷方式对象对应的增值类型
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="dicNewCommodityId"></param>
        /// <returns></returns>
        public bool UpdateAppObjCommodityId(string userId,Dictionary<int,int>dicNewCommodityId)
        {
            // Each key is an objId and each value its new CommodityId; for {12: 5, 13: 6}, two
            // updates run. The loop stops at the first failed update and returns false, leaving
            // earlier ones applied; an empty dictionary returns true.
            foreach (KeyValuePair<int, int> entry in dicNewCommodityId)
            {
                string sql = string.Format(@"UPDATE APP_OBJ SET CommodityId = '{0}' WHERE userId = '{1}' AND objId = '{2}'",
                    entry.Value, SqlText.Escape(userId), entry.Key);
                bool isSuc = DataHelper.Instance.Update(sql, "MicroTaxU");
                if (!isSuc)
                {
                    return false;
                }
            }
            return true;
        }
         /// <summary>
        /// 更新SaaS租赁的APP权限
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="materialId"></param>
        /// <param name="authority"></param>
        /// <returns></returns>
        public bool UpdateSaaSAppAuthority(string userId, int materialId, string authority)
        {
            // Sets the same authority string on every object of the user tied to materialId.
            string sql = string.Format(@"UPDATE APP_OBJ SET Authority = '{0}' WHERE userId = '{1}' AND fk_material = '{2}'",
                SqlText.Escape(authority), SqlText.Escape(userId), materialId);
            return DataHelper.Instance.Update(sql, "MicroTaxU");
        }

    }
}
