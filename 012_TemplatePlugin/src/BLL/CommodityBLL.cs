/*
 * Decides, for a desktop button tied to a commodity, whether that commodity may be used now and
 * what state the button shows. Rows come from CommodityDAL through GetMaterialidList.
 * UpdateCommodityStatus reads the first row to set the button's NEW label and UseOutEndDate.
 * CommodityCanUse compares a row's use window with the server time. GetCommodityParam formats the
 * button's stored end date into the plug-in parameter string, so it shows whatever
 * UpdateCommodityStatus last wrote.
 */
namespace TemplatePlugin.BLL
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using TemplatePlugin.DAL;
    using TemplatePlugin.Model;

    /// <summary>
    /// 商品（增值服务）的购买、试用、到期状态。时间一律取服务器时间。
    /// </summary>
    public class CommodityBLL
    {
        private CommodityDAL commodityDAL = new CommodityDAL();

        /// <summary>
        /// 用户某物料对应的商品，commodityId 对应的那一条排在最前
        /// </summary>
        public List<Commodity> GetMaterialidList(string userId, int commodityId, int materialId)
        {
            return commodityDAL.GetMaterialidList(userId, commodityId, materialId);
        }

        /// <summary>
        /// 商品当前是否可用：已购买或已开通试用（isSupportTrial=0），且服务器时间在使用起止时间之内
        /// </summary>
        public bool CommodityCanUse(Commodity commodity)
        {
            // The use window is checked against the server's time, not the local clock.
            DateTime serverTime = Linker.Linker.Instance.ServerTime;
            if (commodity.isBuy == 0 && commodity.isSupportTrial == 1)
            {//未购买，也未开始试用
                return false;
            }
            // The start is inclusive and the end exclusive, so a commodity whose end equals the
            // server time is already unusable.
            return commodity.useOutStartDate <= serverTime && serverTime < commodity.useOutEndDate;
        }

        /// <summary>
        /// 是否金税工具（开票软件），金税工具不受到期限制
        /// </summary>
        public bool CheckInvoiceToolsExist(ControlLibrary.ButtonControl buttonInfo)
        {
            return (buttonInfo.Address != null && buttonInfo.Address.Contains("{开票软件}")) || buttonInfo.PluginName == "极速开票";
        }

        /// <summary>
        /// 更新按钮的商品状态：未购买的商品显示NEW标签（点击时走试用/购买流程），已购买的走使用期流程；并记下使用结束时间
        /// </summary>
        public ControlLibrary.ButtonControl UpdateCommodityStatus(ControlLibrary.ButtonControl buttonInfo, string userId, string taxCode, DateTime serverTime)
        {
            List<Commodity> commodities = this.GetMaterialidList(userId, buttonInfo.commodityId, buttonInfo.materialId);
            // Only the first row counts. An empty list gives notBought false, so the NEW label is
            // hidden and UseOutEndDate becomes DateTime.MinValue.
            bool notBought = commodities.Count > 0 && commodities[0].isBuy == 0;
            buttonInfo.UseOutEndDate = commodities.Count > 0 ? commodities[0].useOutEndDate : DateTime.MinValue;
            buttonInfo.NewLabel.Visibility = notBought ? Visibility.Visible : Visibility.Collapsed;
            return buttonInfo;
        }

        /// <summary>
        /// 传给插件的商品参数（第5个参数），格式同用户信息：key=value,key=value
        /// </summary>
        public object GetCommodityParam(ControlLibrary.ButtonControl buttonInfo)
        {
            // If UpdateCommodityStatus never ran for this button, UseOutEndDate prints as whatever
            // the button holds by default.
            return "CommodityId=" + buttonInfo.commodityId + ",MaterialId=" + buttonInfo.materialId
                + ",UseOutEndDate=" + buttonInfo.UseOutEndDate.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
