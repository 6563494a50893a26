/*
 * Plain data record for one advertisement page entry, as returned by AdvertisementPageDal. Each
 * public property reads and writes its own private backing field, with no validation or
 * conversion. Unset numbers stay 0 and unset strings stay null.
 */
using System;

namespace MyDesktop.Common
{
    public class AdvertisementPageInfo
    {
        
        private string _userid;
        private int _id;
        private string _description;
        private int _type;
        private string _url;
        private int _sequence;
        private int _keeptime;
        /// <summary>
        /// An unset DateTime field holds DateTime.MinValue rather than null, so a missing create or
        /// expire time cannot be detected with a null check.
        /// </summary>
        private DateTime _createtime;
        private DateTime _expiretime;
        private int _flag;
        private string _link;
        /// <summary>
        /// Like the other int fields, this reads 0 when the data layer never assigns it.
        /// </summary>
        private int _jumpObjId;

        /// <summary>
        /// Property names mix casing (UserId, id, keepTime), so any binding or mapping must use
        /// them exactly as written.
        /// </summary>
        public string UserId
        {
            set { _userid = value; }
            get { return _userid; }
        }
        public int id
        {
            set { _id = value; }
            get { return _id; }
        }
        public string description
        {
            set { _description = value; }
            get { return _description; }
        }
        public int type
        {
            set { _type = value; }
            get { return _type; }
        }
        public string url
        {
            set { _url = value; }
            get { return _url; }
        }
        public int sequence
        {
            set { _sequence = value; }
            get { return _sequence; }
        }
        public int keepTime
        {
            set { _keeptime = value; }
            get { return _keeptime; }
        }
        public DateTime createTime
        {
            set { _createtime = value; }
            get { return _createtime; }
        }
        public DateTime expireTime
        {
            set { _expiretime = value; }
            get { return _expiretime; }
        }
        public int flag
        {
            set { _flag = value; }
            get { return _flag; }
        }
        public string link
        {
            set { _link = value; }
            get { return _link; }
        }
        public int jumpObjId
        {
            set { _jumpObjId = value; }
            get { return _jumpObjId; }
        }
    }
}
