/*
 * Keeps one user's icon placements in ICON_POSITION. The read returns them as TemplatePlugin
 * IconPosition rows ordered by channel, category and sequence, and the write hands the server's
 * list to ReplaceUserRows.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using DRASATRA.Client.Page.Common;
using DRASATRA.Common.Model;
using IconPositionINI = TemplatePlugin.Model.IconPosition;

namespace DRASATRA.Client.Page.DAL
{
    /// <summary>
    /// 本地的频道图标位置（012 的表 ICON_POSITION）
    /// </summary>
    public class IconPositionDAL
    {
        public List<IconPositionINI> GetIconPositionList(string userId)
        {
            DataTable dt = DBHelper.DataHelper.Instance.GetDataTable("select * from ICON_POSITION where userID=@userID order by channelId,categoryID,sequence", "MicroTaxU",
                new SQLiteParameter("@userID", userId));
            return ReflectionClass<IconPositionINI>.ConverToModel(dt).ToList();
        }

        /// <summary>
        /// 先删除该用户的图标位置再插入服务端的（一个事务）
        /// </summary>
        public bool AddIconPosition(string userId, List<IconPosition> lstIconPosition)
        {
            // The five column names and the five values in each array must stay in the same order;
            // the Select runs only when ReplaceUserRows enumerates it.
            return DBHelper.DataHelper.Instance.ReplaceUserRows("ICON_POSITION", "userID", userId, new[] { "channelId", "categoryID", "objID", "sequence", "LabelIndex" },
                lstIconPosition.Select(o => new object[] { o.ChannelId, o.CategoryID, o.ObjID, o.Sequence, o.LabelIndex }), "MicroTaxU");
        }
    }
}
