/*
 * Holds one BuyContactInformation row as plain get/set properties over private fields, with
 * property names that match the table's columns.
 */
namespace TemplatePlugin.Model
{
    //BuyContactInformation表结果 对应model
    public class BuyContactInformation
    {
        private int _id;
        private string _userid;
        private string _tel;
        private string _mobile;
        private string _address;
        private string _qq;
        private string _wechat;
        private string _email;
        private string _linkman;
        private string _otherway;

        /// <summary>
        /// id is inserted as a bare number by AddBuyContactInformation, which takes it from this
        /// property.
        /// </summary>
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// UserId is the column each read and delete filters on; AddBuyContactInformation writes
        /// this value, not its userid argument, into inserted rows.
        /// </summary>
        public string UserId
        {
            get { return _userid; }
            set { _userid = value; }
        }
        /// <summary>
        /// The string contact fields are escaped and quoted on insert; a null value is stored as
        /// empty text.
        /// </summary>
        public string tel
        {
            get { return _tel; }
            set { _tel = value; }
        }
        public string mobile
        {
            get { return _mobile; }
            set { _mobile = value; }
        }
        public string address
        {
            get { return _address; }
            set { _address = value; }
        }
        public string qq
        {
            get { return _qq; }
            set { _qq = value; }
        }
        public string weChat
        {
            get { return _wechat; }
            set { _wechat = value; }
        }
        public string email
        {
            get { return _email; }
            set { _email = value; }
        }
        public string linkman
        {
            get { return _linkman; }
            set { _linkman = value; }
        }
        public string otherWay
        {
            get { return _otherway; }
            set { _otherway = value; }
        }
            
    }
}
