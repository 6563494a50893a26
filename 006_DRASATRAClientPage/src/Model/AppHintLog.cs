/*
 * One per-user, per-channel row of the AppHintLog table, with isNew stored as an int flag.
 */
namespace DRASATRA.Client.Page.Model
{
    /// <summary>
    /// 频道红点提示（表 AppHintLog）
    /// </summary>
    public class AppHintLog
    {
        public string userId { get; set; }
        public int channelId { get; set; }
        public int isNew { get; set; }
    }
}
