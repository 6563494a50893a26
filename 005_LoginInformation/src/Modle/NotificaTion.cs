/*
 * A row of the NOTIFICATION table; IsRead is 0 when unread, and the notice code treats any other
 * value as read.
 */
using System;

namespace LoginInformation.Modle
{
    /// <summary>
    /// 重要通知（表 NOTIFICATION）
    /// </summary>
    public class NotificaTion
    {
        public int Id { get; set; }
        public string UserId { get; set; }
        public string Title { get; set; }
        public int IsRead { get; set; }
        public DateTime SendTime { get; set; }
        public string size { get; set; }
        public string richFileName { get; set; }
    }
}
