/*
 * Service DTO placing one icon: its channel, category and object ids, its sequence and label
 * index.
 */
namespace DRASATRA.Common.Model
{
    /// <summary>
    /// 图标位置 (service DTO)
    /// </summary>
    public class IconPosition
    {
        public int ChannelId { get; set; }
        public int CategoryID { get; set; }
        public int ObjID { get; set; }
        public int Sequence { get; set; }
        public int LabelIndex { get; set; }
    }
}
