/*
 * Reads a commodity's pictures for one user in showIndex order and replaces all of the user's
 * pictures with a delete-then-insert batch in MicroTaxU.
 */
using System.Collections.Generic;
using System.Linq;
using TemplatePlugin.Model;
using DBHelper;
using System.Data;
using TemplatePlugin.Common;

namespace TemplatePlugin.DAL
{
    public class CommodityPicDAL
    {
        public List<CommodityPic> GetCommodityPicList(string userid, int commodityId)
        {
            // Ordering by showIndex lets callers display the list as returned; pictures sharing a
            // showIndex come back in no set order.
            string sql = string.Format(@"select * from  CommodityPic where UserId ='{0}' and CommodityId={1} order by showIndex", SqlText.Escape(userid),commodityId);
            DataTable dt = DataHelper.Instance.GetDataTable(sql, "MicroTaxU");
            return GalneRia.Common.Reflection<CommodityPic>.ConverToModel(dt).ToList<CommodityPic>();
        }
        public bool AddCommodityPic(string userid, List<CommodityPic> commodityPicList)
        {
            List<string> Sqlite_Sql = new List<string>();
            string dsql = string.Format(@"Delete from  CommodityPic where UserId='{0}'", SqlText.Escape(userid));
            Sqlite_Sql.Add(dsql);

            foreach (var cpc in commodityPicList)
            {
                // title and imageUrl are escaped and quoted, while id, CommodityId and showIndex
                // go in as bare numbers; AddCommodityPic returns true only when GetExecteQuery
                // returns 1 or more.
                string sql = string.Format(@"INSERT INTO CommodityPic ( id ,UserId ,CommodityId ,title ,imageUrl ,showIndex ) 
                        VALUES ({0},'{1}',{2},'{3}','{4}',{5})", cpc.id, SqlText.Escape(cpc.UserId), cpc.CommodityId,
                        SqlText.Escape(cpc.title), SqlText.Escape(cpc.imageUrl), cpc.showIndex);
                Sqlite_Sql.Add(sql);
            }
            int num = DataHelper.Instance.GetExecteQuery(Sqlite_Sql, "MicroTaxU");
            if (num >= 1)
                return true;
            else
                return false;

        }
    }
}
