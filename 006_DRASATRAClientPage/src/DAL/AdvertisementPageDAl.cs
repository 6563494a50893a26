/*
 * Replaces all advertisement-page rows of one user. It builds one DELETE for that user followed by
 * one INSERT per item and passes the whole list to the data helper in one call. Text values go
 * through SqlValue and are placed inside quotes; numbers and the two dates are formatted directly
 * into the SQL.
 */
using DRASATRA.Client.Page.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRASATRA.Client.Page.DAL
{
    public class AdvertisementPageDAl
    {
        public bool AddAdvertisementPageInfo(string userId, List<AdvertisementPageInfo> AdvertisementInfoList)
        {
            List<string> listSql = new List<string>();
            // The delete is always added, so a null or empty list clears the user's rows and
            // inserts nothing.
            string Deletesql = string.Format("Delete from  AdvertisementPage where UserId='{0}'", SqlValue(userId));
            listSql.Add(Deletesql);
            if (AdvertisementInfoList != null && AdvertisementInfoList.Count > 0)
            {
                foreach (var _info in AdvertisementInfoList)
                {
                    string sql = string.Format(@"INSERT INTO AdvertisementPage ( UserId, description, type, url, sequence, keepTime, createTime, expireTime,
                                        flag, link, serverId, jumpObjId, id) VALUES ('{0}','{1}',{2},'{3}',{4},{5},'{6}','{7}',{8},'{9}',{10},{11},{12})",
                     SqlValue(_info.UserId), SqlValue(_info.description), _info.type, SqlValue(_info.url), _info.sequence, _info.keepTime,
                    _info.createTime.ToString("yyyy-MM-dd HH:mm:ss"), _info.expireTime.ToString("yyyy-MM-dd HH:mm:ss"),
                                        _info.flag, SqlValue(_info.link), _info.serverId, _info.jumpObjId, _info.id);
                    listSql.Add(sql);
                }
            }
            // All statements are handed over together, and a result of 1 or more from
            // GetExecteQuery is reported as success.
            var i = DBHelper.DataHelper.Instance.GetExecteQuery(listSql, "MicroTaxU");
            if (i >= 1)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// null becomes an empty string, so a null field is stored as '' rather than NULL. Single
        /// quotes are doubled, so it's becomes it''s and stays inside its literal.
        /// </summary>
        private static string SqlValue(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
    }
}
