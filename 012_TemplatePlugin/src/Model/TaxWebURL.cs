namespace TemplatePlugin.Model
{
    //TaxWebURL表结果 对应model（DAL 只按 userID 查询）
    public class TaxWebURL
    {
        private string _userid;

        public string userID
        {
            get { return _userid; }
            set { _userid = value; }
        }
    }
}
