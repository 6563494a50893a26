/*
 * Returns the TaxWebURL rows stored for one user in MicroTaxU, mapped to TaxWebURL objects, or an
 * empty list when the user has none.
 */
using System.Collections.Generic;
using System.Linq;
using TemplatePlugin.Model;
using DBHelper;
using System.Data;
using TemplatePlugin.Common;

namespace TemplatePlugin.DAL
{
    public class TaxWebURLDAl
    {

        public List<TaxWebURL> GetTaxWebURLList(string userid)
        {
            string sql = string.Format(@"select * from TaxWebURL where userID ='{0}' ", SqlText.Escape(userid));
            DataTable dt = DataHelper.Instance.GetDataTable(sql, "MicroTaxU");
            return GalneRia.Common.Reflection<TaxWebURL>.ConverToModel(dt).ToList<TaxWebURL>();
        }
    }
}
