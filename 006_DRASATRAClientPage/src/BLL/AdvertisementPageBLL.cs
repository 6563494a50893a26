/*
 * Converts advertisement pages received from the server into AdvertisementPageInfo records for one
 * user and saves the full list in one data-layer call, returning false when anything throws.
 */
using System;
using DRASATRA.Client.Page.DAL;
using DRASATRA.Client.Page.Model;
using System.Collections.Generic;
using DRASATRA.Common.Model;
namespace DRASATRA.Client.Page.BLL
{
    /// <summary>
    /// 提供对广告页业务相关功能。  
    /// </summary>
 public   class AdvertisementPageBLL
    {
        private AdvertisementPageDAl advertisementPageDAl = new AdvertisementPageDAl();

        private bool AddAdvertisementPageInfo(string userId, List<AdvertisementPageInfo> AdvertisementInfoList)
        {
            return advertisementPageDAl.AddAdvertisementPageInfo(userId, AdvertisementInfoList);
        }

        /// <summary>
        /// 更新广告
        /// </summary>
        /// <param name="lstAdvertisement"></param>
        /// <returns></returns>
        public bool UpdateAdvertisementPage(string userId, List<AdvertisementPage> lstAdvertisementPage)
        {
            bool result = true;
            try
            {
                List<AdvertisementPageInfo> advinfolist = new List<AdvertisementPageInfo>();
                // A null or empty input skips the loop but still reaches the save below with an
                // empty list.
                if (lstAdvertisementPage != null && lstAdvertisementPage.Count > 0)
                {
                    foreach(AdvertisementPage item in lstAdvertisementPage)
                    {
                        // Field-by-field copy with the user id added; nothing is filtered or
                        // validated here.
                        advinfolist.Add(new AdvertisementPageInfo
                        {
                            serverId = item.ServiceID,
                            UserId = userId,
                            id = item.ID,
                            description = item.Description,
                            type = item.Type,
                            url = item.URL,
                            sequence = item.Sequence,
                            keepTime = item.KeepTime,
                            createTime = item.CreateTime,
                            expireTime = item.ExpireTime,
                            flag = item.Flag,
                            link = item.Link,
                            jumpObjId = item.JumpObjId
                        });
                    }       
                }
                // The result is whatever the data layer reports for the save.
                result = AddAdvertisementPageInfo(userId, advinfolist);
            }
            catch (Exception ex)
            {
                // Exceptions from mapping or saving are logged and reported as false instead of
                // propagating.
                LogHelper.ErrorLog(null,ex);
                result = false;
            }
            return result;
        }
    }
}
