/*
 * Business layer over BuyContactInformationDAL for the contact details a user left when buying. It
 * reads records by user ID. UpdateServiceContact maps service-contact models into
 * BuyContactInformation entities stamped with the given user ID, then persists them through the
 * private add method.
 */
using System.Collections.Generic;
using TemplatePlugin.DAL;
using TemplatePlugin.Model;
using DRASATRA.Common.Model;
using DRASATRA.Common.Model.RelatedWithCommodity;

namespace TemplatePlugin.BLL
{
    public class BuyContactInformationBLL
    {
        /// <summary>
        /// One DAL instance per BLL instance, shared by the read and write methods.
        /// </summary>
        private BuyContactInformationDAL buyContactInformationDAL = new BuyContactInformationDAL();
        /// <summary>
        /// 根据UserID获取用户购时的联系信息
        /// </summary>
        /// <param name="userid">用户Id</param>
        /// <returns>获取所有购时的联系信息记录</returns>
        public List<BuyContactInformation> GetBuyContactInformationById(string userid)
        {
            return buyContactInformationDAL.GetBuyContactInformationById(userid);
        }

        /// <summary>
        /// 添加用户购时的联系信息
        /// </summary>
        /// <param name="userid">用户Id</param>
        /// <param name="buyContactInformationList">用户购时的联系信息</param>
        /// <returns>成功/失败</returns>
        private bool AddBuyContactInformation(string userid, List<BuyContactInformation> buyContactInformationList)
        {
            return buyContactInformationDAL.AddBuyContactInformation(userid, buyContactInformationList);
        }

        /// <summary>
        /// 更新服务联系人
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="lstServiceContact">服务联系人</param>
        /// <returns></returns>
        public bool UpdateServiceContact(string userId, List<BuyContactInformationModel> lstServiceContact)
        {
            // A null input list skips the write entirely and still reports success.
            bool ret = true;
            List<BuyContactInformation> lstContact = new List<BuyContactInformation>();
            if (lstServiceContact != null)
            {
                foreach (var contact in lstServiceContact)
                {
                    // Each model is copied field by field. UserId comes from the parameter, not
                    // from the model.
                    lstContact.Add(new BuyContactInformation
                    {
                        id = contact.ID,
                        UserId = userId,
                        address = contact.Address,
                        email = contact.Email,
                        linkman = contact.LinkMan,
                        mobile = contact.Mobile,
                        otherWay = contact.OtherWay,
                        qq = contact.QQ,
                        tel = contact.Tel,
                        weChat = contact.WeChat
                    });
                }
                // A non-null empty list still reaches the DAL, with no records to add.
                ret = this.AddBuyContactInformation(userId, lstContact);
            }
            return ret;
        }
    }
}
