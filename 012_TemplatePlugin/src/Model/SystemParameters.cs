/*
 * Name/value row of System_Parameters with an int id. Value is kept as a string, so callers must
 * parse any number or flag it holds.
 */
namespace TemplatePlugin.Model
{
    //System_Parameters表结果 对应model（MicroTaxS）
    public class SystemParameters
    {
        private int _id;
        private string _name;
        private string _value;

        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
