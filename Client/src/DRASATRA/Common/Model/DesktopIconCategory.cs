namespace DRASATRA.Common.Model
{
    /// <summary>
    /// 桌面图标类别 (service DTO of GetDesktopIconCategoryByServiceId; a row of DESKTOP_CATEGORY)
    /// </summary>
    public class DesktopIconCategory
    {
        public int ChannelId { get; set; }
        public int CategoryID { get; set; }
        public string Category { get; set; }
        public int Sequence { get; set; }
    }
}
