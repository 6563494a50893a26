/*
 * Owns one commodityGroupDAL instance for commodity groups and has no public members.
 */
using TemplatePlugin.DAL;

namespace TemplatePlugin.BLL
{
    /// <summary>
    /// 商品组合，调用 commodityGroupDAL
    /// </summary>
    public class commodityGroupBLL
    {
        private commodityGroupDAL commodityGroupDAL = new commodityGroupDAL();
    }
}
