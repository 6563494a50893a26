using System.Collections.Generic;
using TemplatePlugin.DAL;
using TemplatePlugin.Model;

namespace TemplatePlugin.BLL
{
    /// <summary>
    /// 系统参数（MicroTaxS 的 System_Parameters 表）
    /// </summary>
    public class SystemParametersBLL
    {
        private SystemParametersDAL systemParametersDAL = new SystemParametersDAL();

        public List<SystemParameters> GetSystemParameters(string Name)
        {
            return systemParametersDAL.GetSystemParameters(Name);
        }
    }
}
