/*
 * Row model of the CommodityPic table: a titled image URL tied to a commodity id for one user,
 * with a showIndex. The properties are plain get/set over private fields with no validation. They
 * keep the table's mixed casing, with id, title, imageUrl and showIndex beside UserId and
 * CommodityId.
 */
namespace TemplatePlugin.Model
{
    //CommodityPic表结果 对应model
    public class CommodityPic
    {
        private int _id;
        private string _userid;
        private int _commodityid;
        private string _title;
        private string _imageurl;
        private int _showindex;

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
        public string title
        {
            get { return _title; }
            set { _title = value; }
        }
        public string imageUrl
        {
            get { return _imageurl; }
            set { _imageurl = value; }
        }
        public int showIndex
        {
            get { return _showindex; }
            set { _showindex = value; }
        }
    }
}
