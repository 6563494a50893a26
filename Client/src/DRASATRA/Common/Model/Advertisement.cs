/*
 * Service DTO for one advertisement. Type and Position are plain ints whose meanings are not
 * defined here, and UpdateTime defaults to DateTime.MinValue.
 */
using System;

namespace DRASATRA.Common.Model
{
    /// <summary>
    /// 广告 (service DTO)
    /// </summary>
    public class Advertisement
    {
        public int Id { get; set; }
        public int Type { get; set; }
        public string Text { get; set; }
        public string Picture { get; set; }
        public string Description { get; set; }
        public string Link { get; set; }
        public DateTime UpdateTime { get; set; }
        public int Position { get; set; }
    }
}
