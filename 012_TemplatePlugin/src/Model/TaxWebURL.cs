namespace TemplatePlugin.Model
{
    //TaxWebURL表结果 对应model（DAL 只按 userID 查询）
    public class TaxWebURL
    {
        private int _id;
        private string _userid;
        private string _name;
        private string _url;

        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string userID
        {
            get { return _userid; }
            set { _userid = value; }
        }
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string url
        {
            get { return _url; }
            set { _url = value; }
        }
    }
}
