/*
 * Service DTO for a business channel. IsMax is an int while IsVisible is a bool, so callers
 * convert IsMax themselves, and Parameters stays one unparsed string.
 */
namespace DRASATRA.Common.Model
{
    /// <summary>
    /// 业务频道 (service DTO)
    /// </summary>
    public class BusinessChannel
    {
        public int Id { get; set; }
        public string IconName { get; set; }
        public int IsMax { get; set; }
        public string Title { get; set; }
        public bool IsVisible { get; set; }
        public int Sequence { get; set; }
        public int SidebarMode { get; set; }
        public string TargetURL { get; set; }
        public string Parameters { get; set; }
    }
}
