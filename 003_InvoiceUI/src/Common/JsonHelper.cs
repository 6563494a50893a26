/*
 * An instance wrapper whose two methods pass straight through to the static JSON serializer. Null
 * or malformed input is handled however that serializer handles it.
 */
namespace InvoiceUI.Common
{
    /// <summary>
    /// Json与对象转换：实例形式，转给 GalneRia 的 JsonHelper（同名静态方法）。
    /// </summary>
    internal class JsonHelper
    {
        private static JsonHelper instance = new JsonHelper();
        public static JsonHelper Instance => instance;

        public string Serialize(object o)
        {
            return GalneRia.Common.Serialize.JsonHelper.Serialize(o);
        }

        public T Deserialize<T>(string s)
        {
            return GalneRia.Common.Serialize.JsonHelper.Deserialize<T>(s);
        }
    }
}
