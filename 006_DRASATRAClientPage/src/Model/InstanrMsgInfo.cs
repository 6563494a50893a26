/*
 * Row types for the INSTANT_MSG cache; InstantMsg adds no members, so both carry the same columns,
 * with isRead an int flag and size held as a string.
 */
using System;

namespace DRASATRA.Client.Page.Model
{
    /// <summary>
    /// 即时信息（表 INSTANT_MSG），写入用
    /// </summary>
    public class InstanrMsgInfo
    {
        public int id { get; set; }
        public string UserId { get; set; }
        public int msgType { get; set; }
        public string sender { get; set; }
        public DateTime sendTime { get; set; }
        public int isRead { get; set; }
        public string content { get; set; }
        public string size { get; set; }
        public string richFileName { get; set; }
    }

    /// <summary>
    /// 即时信息（表 INSTANT_MSG），读出用
    /// </summary>
    public class InstantMsg : InstanrMsgInfo
    {
    }
}
