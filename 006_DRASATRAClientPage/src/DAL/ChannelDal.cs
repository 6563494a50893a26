/*
 * Reads the local Channel cache in three ways: for all users, for one user, or for one user's
 * channel by id. It also rewrites one user's channels in a single batch, with rows mapped to
 * Channel by ReflectionClass and statements run against MicroTaxU.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using DRASATRA.Client.Page.Common;
using DRASATRA.Client.Page.Model;

namespace DRASATRA.Client.Page.DAL
{
    using Channel = DRASATRA.Client.Page.Model.Channel;
    /// <summary>
    /// 频道DAL（表 Channel），按 sequence 排序
    /// </summary>
    public class ChannelDal
    {
        /// <summary>
        /// Returns the rows of every user, not filtered by userId, in sequence order.
        /// </summary>
        public List<Channel> GetChannel()
        {
            DataTable dt = DBHelper.DataHelper.Instance.GetDataTable("select * from Channel order by sequence", "MicroTaxU");
            return ReflectionClass<Channel>.ConverToModel(dt).ToList();
        }

        /// <summary>
        /// MainWindow calls this and, on an empty result, calls it again with user "0" to get the
        /// default channels.
        /// </summary>
        public List<Channel> GetChannel(string userId)
        {
            DataTable dt = DBHelper.DataHelper.Instance.GetDataTable("select * from Channel where userId=@userId order by sequence", "MicroTaxU",
                new SQLiteParameter("@userId", userId));
            return ReflectionClass<Channel>.ConverToModel(dt).ToList();
        }

        /// <summary>
        /// There is no order by here, and every row of that user with that id is returned in the
        /// list.
        /// </summary>
        public List<Channel> GetChannel(string userId, string channelId)
        {
            DataTable dt = DBHelper.DataHelper.Instance.GetDataTable("select * from Channel where userId=@userId and id=@id", "MicroTaxU",
                new SQLiteParameter("@userId", userId), new SQLiteParameter("@id", channelId));
            return ReflectionClass<Channel>.ConverToModel(dt).ToList();
        }

        /// <summary>
        /// 先删除该用户的频道再插入新列表（一个事务）
        /// </summary>
        public bool AddChannel(string userId, List<Channel> ChannelList)
        {
            // 字典以SQL为键，语句末尾注释里的序号使每条语句互不相同
            Dictionary<string, SQLiteParameter[]> listSql = new Dictionary<string, SQLiteParameter[]>();
            // The delete is added before the inserts and matches on the userId argument, while
            // each insert writes info.userId, which need not be the same value.
            listSql.Add("Delete from Channel where userId=@userId", new SQLiteParameter[] { new SQLiteParameter("@userId", userId) });
            for (int i = 0; i < ChannelList.Count; i++)
            {
                Channel info = ChannelList[i];
                string sql = string.Format(@"INSERT INTO Channel (id, userId, iconName, isMax, title, isVisible, sequence, sidebarMode, targetURL, parameters, isNewest)
                                             VALUES (@id, @userId, @iconName, @isMax, @title, @isVisible, @sequence, @sidebarMode, @targetURL, @parameters, @isNewest) /*{0}*/", i);
                listSql.Add(sql, new SQLiteParameter[] {
                    new SQLiteParameter("@id", info.id), new SQLiteParameter("@userId", info.userId),
                    new SQLiteParameter("@iconName", info.iconName), new SQLiteParameter("@isMax", info.isMax),
                    new SQLiteParameter("@title", info.title), new SQLiteParameter("@isVisible", info.isVisible),
                    new SQLiteParameter("@sequence", info.sequence), new SQLiteParameter("@sidebarMode", info.sidebarMode),
                    new SQLiteParameter("@targetURL", info.targetURL), new SQLiteParameter("@parameters", info.parameters),
                    new SQLiteParameter("@isNewest", info.isNewest) });
            }
            DBHelper.DataHelper.Instance.ExecuteSqlTran(listSql, "MicroTaxU");
            // Returns true whenever ExecuteSqlTran returns without throwing.
            return true;
        }
    }
}
