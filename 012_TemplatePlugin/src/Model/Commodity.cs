/*
 * Holds one Commodity row for a user as get/set properties, plus two lists that carry its group
 * links and pictures. CommodityDAL writes the scalar properties, one per column, in AddCommodity
 * and reads them back through select *. The two lists are not among those columns and start out
 * null.
 */
using System;
using System.Collections.Generic;

namespace TemplatePlugin.Model
{
    //Commodity表结果 对应model
    public class Commodity
    {
        private int _id;
        private string _userid;
        private string _title;
        /// <summary>
        /// salePrice is decimal and is written unquoted, so its formatted text is what the database
        /// stores.
        /// </summary>
        private decimal _saleprice;
        private string _outline;
        private string _localversion;
        private string _serverversion;
        private int _sizebyte;
        private int _downloadcount;
        private int _rate;
        private int _isdownload;
        private string _registrylocation;
        private int _showindex;
        private string _icon;
        private string _description;
        /// <summary>
        /// isBuy is read through the APP_OBJ join in GetAppObjList to give each app object its
        /// IsBuy value.
        /// </summary>
        private int _isbuy;
        /// <summary>
        /// isSupportTrial is an int flag; UpdateCommodityDate sets it to 0 when it writes new
        /// use-out dates.
        /// </summary>
        private int _issupporttrial;
        /// <summary>
        /// Both use-out dates are written as text in yyyy-MM-dd HH:mm:ss form by AddCommodity,
        /// while UpdateCommodityDate stores caller-supplied strings.
        /// </summary>
        private DateTime _useoutstartdate;
        private DateTime _useoutenddate;
        private int _overdueday;
        private int _type;
        /// <summary>
        /// fk_material ties the commodity to a material; GetMaterialidList and the group query
        /// filter on it.
        /// </summary>
        private int _fk_material;

        /// <summary>
        /// These lists are filled separately if at all: the links are stored by commodityGroupDAL
        /// and the pictures by CommodityPicDAL, each in its own table.
        /// </summary>
        private List<commodityGroup> _commodityGroup;
        private List<CommodityPic> _commodityPic;

        /// <summary>
        /// id together with UserId picks out a row: UpdateCommodityDate and GetCommodityList filter
        /// on both.
        /// </summary>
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
        public string outline
        {
            get { return _outline; }
            set { _outline = value; }
        }
        public string localVersion
        {
            get { return _localversion; }
            set { _localversion = value; }
        }
        public string serverVersion
        {
            get { return _serverversion; }
            set { _serverversion = value; }
        }
        public int sizeByte
        {
            get { return _sizebyte; }
            set { _sizebyte = value; }
        }
        public int downloadCount
        {
            get { return _downloadcount; }
            set { _downloadcount = value; }
        }
        public int rate
        {
            get { return _rate; }
            set { _rate = value; }
        }
        public int isDownload
        {
            get { return _isdownload; }
            set { _isdownload = value; }
        }
        public string registryLocation
        {
            get { return _registrylocation; }
            set { _registrylocation = value; }
        }
        public int showIndex
        {
            get { return _showindex; }
            set { _showindex = value; }
        }
        public string icon
        {
            get { return _icon; }
            set { _icon = value; }
        }
        public string description
        {
            get { return _description; }
            set { _description = value; }
        }
        public int isBuy
        {
            get { return _isbuy; }
            set { _isbuy = value; }
        }
        public int isSupportTrial
        {
            get { return _issupporttrial; }
            set { _issupporttrial = value; }
        }
        public DateTime useOutStartDate
        {
            get { return _useoutstartdate; }
            set { _useoutstartdate = value; }
        }
        public DateTime useOutEndDate
        {
            get { return _useoutenddate; }
            set { _useoutenddate = value; }
        }
        public int overdueDay
        {
            get { return _overdueday; }
            set { _overdueday = value; }
        }
        public int type
        {
            get { return _type; }
            set { _type = value; }
        }
        public int fk_material
        {
            get { return _fk_material; }
            set { _fk_material = value; }
        }

        public List<commodityGroup> commodityGroup
        {
            get { return _commodityGroup; }
            set { _commodityGroup = value; }
        }
        public List<CommodityPic> commodityPic
        {
            get { return _commodityPic; }
            set { _commodityPic = value; }
        }
    }
}
