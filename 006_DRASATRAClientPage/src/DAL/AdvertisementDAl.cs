/*
 * Reads and rewrites the local cache of ads for a user in the MicroTaxU database. The two reads
 * filter by user, and optionally by type, and map the rows to AdvertisementInfo. The write
 * replaces all of a user's rows at once by handing ExecuteSqlTran one delete plus one insert per
 * item.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using DRASATRA.Client.Page.Common;
using DRASATRA.Client.Page.Model;

namespace DRASATRA.Client.Page.DAL
{
    /// <summary>
    /// 广告DAL（表 AdvertisementInfo）
    /// </summary>
    public class AdvertisementDAl
    {
        public List<AdvertisementInfo> GetAdvertisement(string userId)
        {
            DataTable dt = DBHelper.DataHelper.Instance.GetDataTable("select * from AdvertisementInfo where UserId=@UserId", "MicroTaxU",
                new SQLiteParameter("@UserId", userId));
            return ReflectionClass<AdvertisementInfo>.ConverToModel(dt).ToList();
        }

        /// <summary>
        /// Same as the one-argument read, but it returns only rows whose type column equals type.
        /// </summary>
        public List<AdvertisementInfo> GetAdvertisement(string userId, int type)
        {
            DataTable dt = DBHelper.DataHelper.Instance.GetDataTable("select * from AdvertisementInfo where UserId=@UserId and type=@type", "MicroTaxU",
                new SQLiteParameter("@UserId", userId), new SQLiteParameter("@type", type));
            return ReflectionClass<AdvertisementInfo>.ConverToModel(dt).ToList();
        }

        /// <summary>
        /// 先删除该用户的广告再插入新列表（一个事务）
        /// </summary>
        public bool AddAdvertisementInfo(string userId, List<AdvertisementInfo> AdvertisementInfoList)
        {
            // 字典以SQL为键，语句末尾注释里的序号使每条语句互不相同
            Dictionary<string, SQLiteParameter[]> listSql = new Dictionary<string, SQLiteParameter[]>();
            // The delete is added before the inserts and matches on the userId argument, while
            // each insert writes the item's own UserId, so this call does not clear items that
            // carry another UserId.
            listSql.Add("Delete from AdvertisementInfo where UserId=@UserId", new SQLiteParameter[] { new SQLiteParameter("@UserId", userId) });
            for (int i = 0; i < AdvertisementInfoList.Count; i++)
            {
                AdvertisementInfo info = AdvertisementInfoList[i];
                string sql = string.Format(@"INSERT INTO AdvertisementInfo (UserId, id, description, link, text, picture, type, updateTime, position)
                                             VALUES (@UserId, @id, @description, @link, @text, @picture, @type, @updateTime, @position) /*{0}*/", i);
                listSql.Add(sql, new SQLiteParameter[] {
                    new SQLiteParameter("@UserId", info.UserId), new SQLiteParameter("@id", info.id),
                    new SQLiteParameter("@description", info.description), new SQLiteParameter("@link", info.link),
                    new SQLiteParameter("@text", info.text), new SQLiteParameter("@picture", info.picture),
                    new SQLiteParameter("@type", info.type), new SQLiteParameter("@updateTime", info.updateTime),
                    new SQLiteParameter("@position", info.position) });
            }
            DBHelper.DataHelper.Instance.ExecuteSqlTran(listSql, "MicroTaxU");
            // true is returned whenever ExecuteSqlTran comes back without throwing; its own result
            // is not looked at.
            return true;
        }
    }
}
