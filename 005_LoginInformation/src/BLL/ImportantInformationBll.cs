/*
 * Reads, marks read and replaces one user's important-notice rows in the NOTIFICATION table of the
 * MicroTaxU database, and passes channel lookups through to a channel data-access object. The
 * query methods bind the user id as a parameter rather than building it into the SQL text.
 * UpdateNotificaTion relies on GetNotificaTionLiat: it reads the local rows first, so that read
 * flags survive the delete-and-insert replacement.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using DRASATRA.Client.Page.Common;
using DRASATRA.Client.Page.DAL;
using LoginInformation.Modle;
using Channel = DRASATRA.Client.Page.Model.Channel;

namespace LoginInformation.BLL
{
    /// <summary>
    /// 重要通知（MicroTaxU 的 NOTIFICATION）与信息中心的频道标题
    /// </summary>
    public class ImportantInformationBll
    {
        private ChannelDal channelDal = new ChannelDal();

        public List<NotificaTion> GetNotificaTionLiat(string userId)
        {
            // Selects every column so the reflection helper can fill each matching NotificaTion
            // property by name.
            DataTable dt = DBHelper.DataHelper.Instance.GetDataTable("select * from NOTIFICATION where UserId=@UserId", "MicroTaxU",
                new SQLiteParameter("@UserId", userId));
            return ReflectionClass<NotificaTion>.ConverToModel(dt).ToList();
        }

        /// <summary>
        /// 该用户的通知全部标为已读
        /// </summary>
        public bool UpdateNotificaTionIsRead(string userId)
        {
            return DBHelper.DataHelper.Instance.Update("update NOTIFICATION set IsRead=1 where UserId=@UserId", "MicroTaxU",
                new SQLiteParameter("@UserId", userId));
        }

        /// <summary>
        /// 一条通知标为已读
        /// </summary>
        public bool UpdateNotificaTionIsRead(string userId, int id)
        {
            return DBHelper.DataHelper.Instance.Update("update NOTIFICATION set IsRead=1 where UserId=@UserId and Id=@Id", "MicroTaxU",
                new SQLiteParameter("@UserId", userId), new SQLiteParameter("@Id", id));
        }

        /// <summary>
        /// 服务端的通知存入缓存（先删后插，一个事务）；已读标记沿用本地的
        /// </summary>
        public bool UpdateNotificaTion(string userId, List<NotificaTion> notices)
        {
            // Collects the ids read locally before ReplaceUserRows deletes the rows; any non-zero
            // IsRead counts as read.
            List<int> read = GetNotificaTionLiat(userId).Where(o => o.IsRead != 0).Select(o => o.Id).ToList();
            // The column list and each object array must stay in the same order. A notice read
            // locally is stored with 1; one not read locally keeps the server's value. For
            // example, local id 7 with IsRead=2 and a server copy of 7 with IsRead=0 is stored as
            // 1.
            return DBHelper.DataHelper.Instance.ReplaceUserRows("NOTIFICATION", "UserId", userId, new[] { "Id", "Title", "IsRead", "SendTime", "size", "richFileName" },
                notices.Select(n => new object[] { n.Id, n.Title, read.Contains(n.Id) ? 1 : n.IsRead, n.SendTime, n.size, n.richFileName }), "MicroTaxU");
        }

        public List<Channel> GetChannel(string userId, string channelId)
        {
            return channelDal.GetChannel(userId, channelId);
        }
    }
}
