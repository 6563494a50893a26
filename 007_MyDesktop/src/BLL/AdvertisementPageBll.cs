/*
 * Fetches advertisement page records for a user by passing the user id straight to
 * AdvertisementPageDal, adding no logic of its own.
 */
using System.Collections.Generic;
using MyDesktop.Common;
using MyDesktop.DAL;
namespace MyDesktop.BLL
{
    public class AdvertisementPageBll
    {
        AdvertisementPageDal advertisementPageDal = new AdvertisementPageDal();
        public List<AdvertisementPageInfo> GetAdvertisementPage(string userId)
        {
            return advertisementPageDal.GetAdvertisementPage(userId);
        }
    }
}
