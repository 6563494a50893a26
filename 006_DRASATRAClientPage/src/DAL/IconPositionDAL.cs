using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using DRASATRA.Client.Page.Common;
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
    }
}
