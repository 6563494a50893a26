/*
 * Row model of the PayBy table: a per-user titled payment URL with an int Runtime. The properties
 * only copy to and from private fields. Strings default to null and ints to 0 until set.
 */
namespace TemplatePlugin.Model
{
    //PayBy表结果 对应model
    public class PayBy
    {
        private int _id;
        private string _userid;
        private string _title;
        private string _payurl;
        private int _runtime;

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
        public string payUrl
        {
            get { return _payurl; }
            set { _payurl = value; }
        }
        public int Runtime
        {
            get { return _runtime; }
            set { _runtime = value; }
        }
    }
}
