/*
 * Owns one CommodityPicDAL instance for commodity pictures and has no public members.
 */
using TemplatePlugin.DAL;

namespace TemplatePlugin.BLL
{
    /// <summary>
    /// 商品图片，调用 CommodityPicDAL
    /// </summary>
    public class CommodityPicBLL
    {
        private CommodityPicDAL commodityPicDAL = new CommodityPicDAL();
    }
}
