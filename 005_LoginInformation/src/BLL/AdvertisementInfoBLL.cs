/*
 * Reads one user's cached advertisements by passing the user id straight to a data-access object
 * created with each instance, adding no filtering of its own.
 */
using System.Collections.Generic;
using DRASATRA.Client.Page.DAL;
using DRASATRA.Client.Page.Model;

namespace LoginInformation.BLL
{
    /// <summary>
    /// 广告（006 的广告缓存）
    /// </summary>
    public class AdvertisementInfoBLL
    {
        private AdvertisementDAl advertisementDAl = new AdvertisementDAl();

        public List<AdvertisementInfo> GetAdvertisementInlist(string userId)
        {
            return advertisementDAl.GetAdvertisement(userId);
        }
    }
}
