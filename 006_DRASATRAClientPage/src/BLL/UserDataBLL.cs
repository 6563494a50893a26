/*
 * Pulls one user's lists from the service through the Linker singleton, each call named by
 * operation with its arguments in a JObject, and hands every list to the matching local store. It
 * also builds the tag string that describes the user. UpdateUserData runs in a fixed order and
 * skips any list whose reply is null. Each store result is folded into one flag with &=, so a
 * failed write does not stop the later lists. Before the cache is overwritten, plugin versions and
 * message read flags are read from it and copied onto the new items.
 */
using System.Collections.Generic;
using System.Linq;
using DRASATRA.Client.Page.DAL;
using DRASATRA.Client.Page.Model;
using DRASATRA.Common.Model;
using Newtonsoft.Json.Linq;

namespace DRASATRA.Client.Page.BLL
{
    /// <summary>
    /// 用户数据同步（主窗口的 UpdateUserData）：从服务端取本用户的广告、广告页、频道与图标位置、桌面类别、
    /// 应用对象、客服、应用商店分类和短消息，交给各 BLL/DAL 写入本地缓存。服务端没有答复的列表不动本地缓存。
    /// </summary>
    public class UserDataBLL
    {
        private AdvertisementBLL advertisementBLL = new AdvertisementBLL();
        private AdvertisementPageBLL advertisementPageBLL = new AdvertisementPageBLL();
        private ChannelBLL channelBLL = new ChannelBLL();
        private CustomerServiceBLL customerServiceBLL = new CustomerServiceBLL();
        private AppstoreCategoryBLL appstoreCategoryBLL = new AppstoreCategoryBLL();
        private InstantMsgDal instantMsgDal = new InstantMsgDal();
        private IconPositionDAL iconPositionDAL = new IconPositionDAL();
        private MyDesktop.DAL.DesktopCategoryDAL desktopCategoryDAL = new MyDesktop.DAL.DesktopCategoryDAL();

        /// <summary>
        /// 用户信息串：各页面以 StringUtility.GetSpecifiedValue 按 &lt;键&gt;值&lt;/键&gt; 读取
        /// </summary>
        public string GetUserInfo(User user)
        {
            // CompanyName carries CompanyFullName. A null field formats as an empty tag pair, for
            // example <Email></Email>.
            return string.Format("<UserId>{0}</UserId><UserName>{1}</UserName><TaxCode>{2}</TaxCode><CompanyName>{3}</CompanyName><CompanyShortName>{4}</CompanyShortName><ServiceId>{5}</ServiceId><IstaxCard>{6}</IstaxCard>"
                + "<OldTaxCode>{7}</OldTaxCode><CountyCode>{8}</CountyCode><Email>{9}</Email><PhoneNumber>{10}</PhoneNumber><RealName>{11}</RealName><UserType>{12}</UserType>",
                user.id, user.UserName, user.TaxCode, user.CompanyFullName, user.CompanyShortName, user.ServiceId, user.IstaxCard,
                user.OldTaxCode, user.CountyCode, user.Email, user.PhoneNumber, user.RealName, user.UserType);
        }

        /// <summary>
        /// Returns false when a list the service sent could not be stored; a user with no id (not
        /// logged in) is user "0".
        /// </summary>
        public bool UpdateUserData(User user)
        {
            Linker.Linker linker = Linker.Linker.Instance;
            string userId = string.IsNullOrEmpty(user.id) ? "0" : user.id;
            // Starts true, so the method returns true when every reply is null.
            bool result = true;

            // The service is asked for at most 10 advertisements for the user's service id.
            List<Advertisement> advertisements = linker.GetData<List<Advertisement>>("GetAdvertisementByServiceId", new JObject { { "serviceId", user.ServiceId }, { "adCount", 10 } });
            if (advertisements != null)
            {
                result &= advertisementBLL.UpdateAdvertisement(userId, advertisements);
            }
            // DateTime.MinValue is sent as the send time here and in the message and notice calls
            // below.
            List<AdvertisementPage> advertisementPages = linker.GetData<List<AdvertisementPage>>("GetAdvertisement", new JObject { { "serviceId", user.ServiceId }, { "sendTime", System.DateTime.MinValue } });
            if (advertisementPages != null)
            {
                result &= advertisementPageBLL.UpdateAdvertisementPage(userId, advertisementPages);
            }
            List<BusinessChannel> channels = linker.GetData<List<BusinessChannel>>("GetBusinessChannelByServiceId", new JObject { { "serviceId", user.ServiceId } });
            // Fetched before the channel write because UpdateChannel takes the positions too. If
            // this reply is null, channels are compared against an empty list and the icon write
            // below is skipped.
            List<IconPosition> iconPositions = linker.GetData<List<IconPosition>>("GetIconPositionByServiceId", new JObject { { "serviceId", user.ServiceId } });
            if (channels != null)
            {
                result &= channelBLL.UpdateChannel(userId, channels, iconPositions ?? new List<IconPosition>());
            }
            // 桌面与应用频道的类别、图标位置和应用对象（图标位置在频道比较之后写入；本地插件版本沿用本地的）
            List<DesktopIconCategory> categories = linker.GetData<List<DesktopIconCategory>>("GetDesktopIconCategoryByServiceId", new JObject { { "serviceId", user.ServiceId } });
            if (categories != null)
            {
                result &= desktopCategoryDAL.AddDesktopCategory(userId, categories);
            }
            if (iconPositions != null)
            {
                result &= iconPositionDAL.AddIconPosition(userId, iconPositions);
            }
            List<TemplatePlugin.Model.AppObj> appObjs = linker.GetData<List<TemplatePlugin.Model.AppObj>>("GetAppObjByServiceId", new JObject { { "serviceId", user.ServiceId } });
            if (appObjs != null)
            {
                List<TemplatePlugin.Model.AppObj> before = desktopCategoryDAL.GetAppObjList(userId);
                // Each new object takes the LocalPluginVersion of the cached object with the same
                // ObjId; an ObjId not in the cache gets the default value. For example, cached
                // ObjId 5 with version "1.2" keeps "1.2".
                appObjs.ForEach(o => o.LocalPluginVersion = before.Where(b => b.ObjId == o.ObjId).Select(b => b.LocalPluginVersion).FirstOrDefault());
                result &= desktopCategoryDAL.AddAppObj(userId, appObjs);
            }
            // ServiceId is sent as a string, matching that operation's string parameter.
            List<QQServiceModel> contacts = linker.GetData<List<QQServiceModel>>("GetQQListByServiceID", new JObject { { "serviceID", user.ServiceId.ToString() } });
            if (contacts != null)
            {
                result &= customerServiceBLL.UpdateCustomerService(userId, contacts);
            }
            // 应用商店分类不分用户，存在用户"0"下（GetAppstore 从那里读）
            List<Appstore> appstores = linker.GetData<List<Appstore>>("GetAllAppStoreCategory", new JObject());
            if (appstores != null)
            {
                // Every category is stamped with user "0" before it is stored.
                appstores.ForEach(o => o.userId = "0");
                result &= appstoreCategoryBLL.AddAppstore("0", appstores);
            }
            // 短消息：已读标记沿用本地的
            List<InstanrMsgInfo> messages = linker.GetData<List<InstanrMsgInfo>>("GetSystemInstantMsg", new JObject { { "sendTime", System.DateTime.MinValue }, { "receiverName", user.UserName ?? string.Empty } });
            if (messages != null)
            {
                List<InstantMsg> before = instantMsgDal.GetInstantMsgListByUid(userId);
                foreach (InstanrMsgInfo message in messages)
                {
                    // Messages are stored under the resolved id, so they go to "0" when nobody is
                    // logged in.
                    message.UserId = userId;
                    // A message id found in the cache keeps its local flag; a new id gets the
                    // default. For example, cached id 3 with isRead 1 stays 1, and a new id 9 gets
                    // 0.
                    message.isRead = before.Where(o => o.id == message.id).Select(o => o.isRead).FirstOrDefault();
                }
                result &= instantMsgDal.AddInstanrMsgInfoList(userId, messages);
            }
            // 重要通知（005 的登录面板）
            List<LoginInformation.Modle.NotificaTion> notices = linker.GetData<List<LoginInformation.Modle.NotificaTion>>("GetNotifications", new JObject { { "sendTime", System.DateTime.MinValue }, { "receiverName", user.UserName ?? string.Empty }, { "serviceId", user.ServiceId } });
            if (notices != null)
            {
                // A new ImportantInformationBll rereads the local notices so their read flags are
                // kept.
                result &= new LoginInformation.BLL.ImportantInformationBll().UpdateNotificaTion(userId, notices);
            }
            // False if any store that was attempted returned false; lists skipped on a null reply
            // do not affect the result.
            return result;
        }
    }
}
