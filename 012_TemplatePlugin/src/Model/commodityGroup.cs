/*
 * Row model that ties a group commodity (CommodityId) to one child commodity (ChildrenCommodityId)
 * for a user. Each instance carries exactly one child id, so a group with several children needs
 * several instances that share CommodityId. All accessors are plain get/set with no validation.
 */
namespace TemplatePlugin.Model
{
    //commodityGroup表结果 对应model；title、salePrice、isSupportTrial 来自关联的子商品
    public class commodityGroup
    {
        private int _id;
        private string _userid;
        private int _commodityid;
        private int _childrencommodityid;
        private string _title;
        /// <summary>
        /// salePrice is a decimal, so prices keep exact decimal fractions instead of binary
        /// floating-point rounding.
        /// </summary>
        private decimal _saleprice;
        /// <summary>
        /// isSupportTrial is an int flag, not a bool, and reads as 0 when unset.
        /// </summary>
        private int _issupporttrial;

        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string UserId
        {
            get { return _userid; }
            set { _userid = value; }
        }
        public int CommodityId
        {
            get { return _commodityid; }
            set { _commodityid = value; }
        }
        public int ChildrenCommodityId
        {
            get { return _childrencommodityid; }
            set { _childrencommodityid = value; }
        }
        public string title
        {
            get { return _title; }
            set { _title = value; }
        }
        public decimal salePrice
        {
            get { return _saleprice; }
            set { _saleprice = value; }
        }
        public int isSupportTrial
        {
            get { return _issupporttrial; }
            set { _issupporttrial = value; }
        }
    }
}
