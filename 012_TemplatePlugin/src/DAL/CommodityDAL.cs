/*
 * Reads, replaces and updates a user's commodity rows in MicroTaxU. Queries are built as SQL text,
 * with string values passed through SqlText.Escape and integers inserted as they are, and results
 * are mapped to Commodity lists. AddCommodity follows the same delete-then-insert batch as the
 * other DAL classes, and UpdateCommodityDate changes one row's trial flag and dates.
 */
using System.Collections.Generic;
using System.Linq;
using TemplatePlugin.Model;
using DBHelper;
using System.Data;
using TemplatePlugin.Common;

namespace TemplatePlugin.DAL
{
    public class CommodityDAL
    {
        /// <summary>
        /// Returns at most one of the user's commodities for the given material: the row whose id
        /// is commodityId when there is one, else another row of the material.
        /// </summary>
        public List<Commodity> GetMaterialidList(string userid,int commodityId, int materialid)
        {
            // The sort key id={2} is 1 on the matching row and 0 elsewhere, so descending order
            // puts it first; with commodityId 7 and rows 5 and 7 of the material, LIMIT 1 keeps
            // row 7, and with no row 7 it keeps whichever row comes first.
            string sql = string.Format(@"select  * from  Commodity where UserId ='{0}' and fk_material={1} order by id={2} desc LIMIT 1", 
                SqlText.Escape(userid), materialid, commodityId);
            DataTable dt = DataHelper.Instance.GetDataTable(sql, "MicroTaxU");
            return GalneRia.Common.Reflection<Commodity>.ConverToModel(dt).ToList<Commodity>();
        }
        /// <summary>
        /// Returns an empty list when the user has no commodity with that id.
        /// </summary>
        public List<Commodity> GetCommodityList(string userid,int commodityId)
        {
            string sql = string.Format(@"select * from  Commodity where UserId ='{0}' and id={1} ",
                SqlText.Escape(userid), commodityId);
            DataTable dt = DataHelper.Instance.GetDataTable(sql, "MicroTaxU");
            return GalneRia.Common.Reflection<Commodity>.ConverToModel(dt).ToList<Commodity>();
        }
        public List<Commodity> GetCommodityList(string userid)
        {
            string sql = string.Format(@"select * from  Commodity where UserId ='{0}'", SqlText.Escape(userid));
            DataTable dt = DataHelper.Instance.GetDataTable(sql, "MicroTaxU");
            return GalneRia.Common.Reflection<Commodity>.ConverToModel(dt).ToList<Commodity>();
        }
        public bool AddCommodity(string userid, List<Commodity> CommodityList)
        {
            List<string> Sqlite_Sql = new List<string>();
            string dsql = string.Format(@"Delete from  Commodity where UserId='{0}'", SqlText.Escape(userid));
            Sqlite_Sql.Add(dsql);

            foreach (var com in CommodityList)
            {
                // The 22 placeholders must line up with the 22 listed columns; numbers and flags
                // go in unquoted, strings are escaped and quoted, and both dates are written as
                // text in the yyyy-MM-dd HH:mm:ss form.
                string sql = string.Format(@"INSERT INTO Commodity ( 
              id ,UserId ,title,salePrice ,outline ,localVersion ,
              serverVersion ,sizeByte ,downloadCount ,rate ,isDownload ,registryLocation ,
              showIndex ,icon ,description ,isBuy ,isSupportTrial ,useOutStartDate ,useOutEndDate ,overdueDay ,
               type,fk_material ) VALUES
               ({0},'{1}','{2}',{3},'{4}','{5}','{6}',{7},{8},{9},{10},'{11}',{12},'{13}','{14}',{15},{16},'{17}','{18}',{19},{20},{21})",
                     com.id,SqlText.Escape(com.UserId),SqlText.Escape(com.title),com.salePrice,SqlText.Escape(com.outline),
                     SqlText.Escape(com.localVersion),SqlText.Escape(com.serverVersion),com.sizeByte,
                     com.downloadCount,com.rate,com.isDownload,SqlText.Escape(com.registryLocation),com.showIndex,
                     SqlText.Escape(com.icon),SqlText.Escape(com.description),
                     com.isBuy,com.isSupportTrial,com.useOutStartDate.ToString("yyyy-MM-dd HH:mm:ss"),
                     com.useOutEndDate.ToString("yyyy-MM-dd HH:mm:ss"),
                     com.overdueDay,com.type,com.fk_material
                );
                Sqlite_Sql.Add(sql);
            }
            int num = DataHelper.Instance.GetExecteQuery(Sqlite_Sql, "MicroTaxU");
            if (num >= 1)
                return true;
            else
                return false;

        }

        public bool UpdateCommodityDate(int id, string userid, string useOutStartDate,string useOutEndDate)
        {
            // Sets isSupportTrial to 0 along with the new dates; the date strings are stored
            // exactly as given, unlike AddCommodity, which formats DateTime values itself.
            string updateSql = string.Format(@"update Commodity set isSupportTrial =0,useOutStartDate = '{2}',useOutEndDate = '{3}' where id = {0} and UserId = '{1}' ",
                id, SqlText.Escape(userid), SqlText.Escape(useOutStartDate), SqlText.Escape(useOutEndDate));
            return DataHelper.Instance.Update(updateSql, "MicroTaxU");
        }
    }
}
