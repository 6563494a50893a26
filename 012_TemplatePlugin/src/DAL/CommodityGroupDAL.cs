/*
 * Reads a user's commodity group links joined with the child commodity's title, price and trial
 * flag, and replaces all of the user's links with a delete-then-insert batch in MicroTaxU.
 */
using System.Collections.Generic;
using System.Linq;
using TemplatePlugin.Model;
using DBHelper;
using System.Data;
using TemplatePlugin.Common;

namespace TemplatePlugin.DAL
{
    public class commodityGroupDAL
    {
        public List<commodityGroup> GetCommodityGroupBycommodityIdAndUserid(string userid, int CommodityId,int material)
        {
            // Although the join is a left join, the WHERE test on b.fk_material drops links whose
            // child commodity is missing or belongs to another material; distinct removes
            // duplicate result rows.
            string sql = string.Format(@"select distinct a.*,b.title,b.salePrice,b.isSupportTrial from  commodityGroup a left join Commodity b on a.ChildrenCommodityId=b.id and a.userid=b.userid where a.UserId ='{0}' and a.CommodityId={1} and b.fk_material={2}", SqlText.Escape(userid), CommodityId,material);
            DataTable dt = DataHelper.Instance.GetDataTable(sql, "MicroTaxU");
            return GalneRia.Common.Reflection<commodityGroup>.ConverToModel(dt).ToList<commodityGroup>();
        }
        public bool AddcommodityGroup(string userid, List<commodityGroup> commodityGroupList)
        {
            List<string> Sqlite_Sql = new List<string>();
            string dsql = string.Format(@"Delete from  commodityGroup where UserId='{0}'", SqlText.Escape(userid));
            Sqlite_Sql.Add(dsql);

            foreach (var cg in commodityGroupList)
            {
                // Each link stores its own UserId, CommodityId and ChildrenCommodityId; the delete
                // above covers only rows whose UserId equals userid.
                string sql = string.Format(@"INSERT INTO commodityGroup ( id ,UserId ,CommodityId ,ChildrenCommodityId ) 
                 VALUES ({0},'{1}',{2},{3})", cg.id, SqlText.Escape(cg.UserId), cg.CommodityId, cg.ChildrenCommodityId);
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
