namespace DRASATRA.Client.Page.Model
{
    /// <summary>
    /// 广告页缓存（表 AdvertisementPage）：007 的 MyDesktop.Common.AdvertisementPageInfo 加上 serverId。
    /// </summary>
    public class AdvertisementPageInfo : MyDesktop.Common.AdvertisementPageInfo
    {
        public int serverId { get; set; }
    }
}
