/*
 * Service DTO holding the ways to reach someone about a purchase, keyed by ID: phone, mobile,
 * address, QQ, WeChat, email, contact person and a free-text other way.
 */
namespace DRASATRA.Common.Model.RelatedWithCommodity
{
    /// <summary>
    /// 购买联系信息 (service DTO)
    /// </summary>
    public class BuyContactInformationModel
    {
        public int ID { get; set; }
        public string Tel { get; set; }
        public string Mobile { get; set; }
        public string Address { get; set; }
        public string QQ { get; set; }
        public string WeChat { get; set; }
        public string Email { get; set; }
        public string LinkMan { get; set; }
        public string OtherWay { get; set; }
    }
}
