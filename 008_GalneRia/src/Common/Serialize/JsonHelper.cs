/*
 * Thin wrappers over Newtonsoft.Json that turn objects into JSON strings and back.
 */
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace GalneRia.Common.Serialize
{
    /// <summary>
    /// Json与对象转换工具类
    /// </summary>
    public class JsonHelper
    {

        /// <summary>
        ///  将对象转换成Json字符串
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Serialize(object o)
        {
            // Uses default settings, so properties whose value is null are still written to the
            // JSON.
            return  JsonConvert.SerializeObject(o);
        }

        /// <summary>
        ///  将Json字符串转换为对象
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Deserialize<T>(string s)
        {
            JsonSerializerSettings setting = new JsonSerializerSettings();
            // With Ignore, JSON nulls are skipped, so the matching members keep the values the
            // object was constructed with.
            setting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
            return JsonConvert.DeserializeObject<T>(s, setting);
        }

    }
}
