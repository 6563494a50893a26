/*
 * One cached ad row; the properties match the columns that AdvertisementDAl inserts, and type is
 * the value GetAdvertisement can filter on.
 */
using System;

namespace DRASATRA.Client.Page.Model
{
    /// <summary>
    /// 广告缓存（表 AdvertisementInfo）
    /// </summary>
    public class AdvertisementInfo
    {
        public string UserId { get; set; }
        public int id { get; set; }
        public string description { get; set; }
        public string link { get; set; }
        public string text { get; set; }
        public string picture { get; set; }
        public int type { get; set; }
        public DateTime updateTime { get; set; }
        public int position { get; set; }
    }
}
