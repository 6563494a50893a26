/*
 * Looks up system parameters by name through a data-access object created with each instance, and
 * returns that object's list unchanged with no filtering or caching.
 */
using System.Collections.Generic;
using TemplatePlugin.DAL;
using TemplatePlugin.Model;

namespace DRASATRA.Client.Page.BLL
{
    /// <summary>
    /// 提供系统参数（MicroTaxS 的 System_Parameters，查询在 012 的 SystemParametersDAL）。
    /// </summary>
    public class SystemParametersBLL
    {
        private SystemParametersDAL systemParametersDAL = new SystemParametersDAL();

        public List<SystemParameters> GetSystemParameters(string name)
        {
            return systemParametersDAL.GetSystemParameters(name);
        }
    }
}
