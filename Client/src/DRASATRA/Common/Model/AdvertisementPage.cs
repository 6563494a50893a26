/*
 * Service DTO for a home-page advertisement entry, with a Sequence, a KeepTime, a CreateTime to
 * ExpireTime span and the jump targets Link and JumpObjId. Nothing here checks the span's order or
 * whether the entry has expired.
 */
using System;

namespace DRASATRA.Common.Model
{
    /// <summary>
    /// 首页广告页 (service DTO)
    /// </summary>
    public class AdvertisementPage
    {
        public int ServiceID { get; set; }
        public int ID { get; set; }
        public string Description { get; set; }
        public int Type { get; set; }
        public string URL { get; set; }
        public int Sequence { get; set; }
        public int KeepTime { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime ExpireTime { get; set; }
        public int Flag { get; set; }
        public string Link { get; set; }
        public int JumpObjId { get; set; }
    }
}
