/*
 * Reads System_Parameters rows from the MicroTaxS database, unlike the other DAL classes, which
 * use MicroTaxU, and maps them to SystemParameters objects.
 */
using System.Collections.Generic;
using System.Linq;
using TemplatePlugin.Model;
using DBHelper;
using System.Data;
using TemplatePlugin.Common;

namespace TemplatePlugin.DAL
{
    public class SystemParametersDAL
    {

        public List<SystemParameters> GetSystemParameters()
        {
            // This overload always asks for the row whose id is 100 and returns an empty list when
            // it is absent.
            string sql = string.Format(@"select * from System_Parameters where id=100");
            DataTable dt = DataHelper.Instance.GetDataTable(sql, "MicroTaxS");
            IList<SystemParameters> systemParametersList = GalneRia.Common.Reflection<SystemParameters>.ConverToModel(dt);
            return systemParametersList.ToList<SystemParameters>();
        }
        public List<SystemParameters> GetSystemParameters(string Name)
        {
            // Matches Name exactly after escaping, so more than one row can come back if names
            // repeat.
            string sql = string.Format(@"select * from System_Parameters where Name='{0}'", SqlText.Escape(Name));
            DataTable dt = DataHelper.Instance.GetDataTable(sql, "MicroTaxS");
            IList<SystemParameters> systemParametersList = GalneRia.Common.Reflection<SystemParameters>.ConverToModel(dt);
            return systemParametersList.ToList<SystemParameters>();
        }
    }
}
