/*
 * Reads a user's PayBy rows and replaces them with a delete-then-insert batch in MicroTaxU,
 * mapping results to PayBy objects.
 */
using System.Collections.Generic;
using System.Linq;
using TemplatePlugin.Model;
using DBHelper;
using System.Data;
using TemplatePlugin.Common;

namespace TemplatePlugin.DAL
{
    public class PayByDAl
    {
        public List<PayBy> GetPayById(string userid)
        {
            string sql = string.Format(@"select * from  PayBy where UserId ='{0}'" , SqlText.Escape(userid));
            DataTable dt = DataHelper.Instance.GetDataTable(sql, "MicroTaxU");
            return GalneRia.Common.Reflection<PayBy>.ConverToModel(dt).ToList<PayBy>();
        }
        public bool AddPayBy(string userid, List<PayBy> payByList)
        {
            List<string> Sqlite_Sql = new List<string>();
            string dsql = string.Format(@"Delete from  PayBy where UserId='{0}'", SqlText.Escape(userid));
            Sqlite_Sql.Add(dsql);

            foreach (var pbl in payByList)
            {
                // title and payUrl are escaped and quoted, while id and Runtime are written
                // unquoted, so Runtime's formatted text goes into the SQL as it stands.
                string sql = string.Format(@"INSERT INTO PayBy ( id, UserId, title, payUrl, Runtime ) VALUES ({0},'{1}','{2}','{3}',{4})",
                    pbl.id, SqlText.Escape(pbl.UserId), SqlText.Escape(pbl.title), SqlText.Escape(pbl.payUrl), pbl.Runtime);
                Sqlite_Sql.Add(sql);
            }
            // Success means GetExecteQuery returned 1 or more for the whole batch, delete
            // included.
            int num = DataHelper.Instance.GetExecteQuery(Sqlite_Sql, "MicroTaxU");
            if (num >= 1)
                return true;
            else
                return false;

        }
    }
}
