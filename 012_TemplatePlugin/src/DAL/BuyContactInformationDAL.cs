/*
 * Reads and replaces a user's purchase contact rows in the MicroTaxU database by formatting SQL
 * text, escaping string values with SqlText.Escape and mapping result tables to
 * BuyContactInformation objects.
 */
using System.Collections.Generic;
using System.Linq;
using TemplatePlugin.Model;
using DBHelper;
using System.Data;
using TemplatePlugin.Common;

namespace TemplatePlugin.DAL
{
    public class BuyContactInformationDAL
    {
        public List<BuyContactInformation> GetBuyContactInformationById(string userid)
        {
            string sql = string.Format(@"select * from  BuyContactInformation where UserId ='{0}'", SqlText.Escape(userid));
            DataTable dt = DataHelper.Instance.GetDataTable(sql, "MicroTaxU");
            return GalneRia.Common.Reflection<BuyContactInformation>.ConverToModel(dt).ToList<BuyContactInformation>();
        }
        public bool AddBuyContactInformation(string userid, List<BuyContactInformation> buyContactInformationList)
        {
            List<string> Sqlite_Sql = new List<string>();
            // The delete goes first in the statement list so the inserts that follow replace,
            // rather than add to, the user's existing rows; with an empty list only the delete
            // runs.
            string dsql = string.Format(@"Delete from  BuyContactInformation where UserId='{0}'", SqlText.Escape(userid));
            Sqlite_Sql.Add(dsql);

            foreach (var bci in buyContactInformationList)
            {
                // Each row's UserId comes from the item itself, not from userid, and id is written
                // unquoted as a number; a null string field formats as empty text between the
                // quotes.
                string sql = string.Format(@"INSERT INTO BuyContactInformation ( id ,UserId ,tel ,mobile ,address ,qq ,weChat ,
              email ,linkman ,otherWay ) VALUES ({0},'{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}')", bci.id,
                SqlText.Escape(bci.UserId)
                , SqlText.Escape(bci.tel), SqlText.Escape(bci.mobile), SqlText.Escape(bci.address), SqlText.Escape(bci.qq),
                SqlText.Escape(bci.weChat), SqlText.Escape(bci.email), SqlText.Escape(bci.linkman), SqlText.Escape(bci.otherWay));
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
