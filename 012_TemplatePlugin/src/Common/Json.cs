/*
 * Converts objects to and from JSON text with DataContractJsonSerializer, using UTF-8 bytes in a
 * MemoryStream as the bridge. Both methods hide failures: serializing yields an empty string, and
 * parsing yields default(T) when anything throws.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization.Json;
using System.IO;

namespace TemplatePlugin.Common
{
    public class Json
    {
        /// <summary>
        /// 将对象转成Json字符串
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string GetJSON<T>(object obj)
        {
            string result = string.Empty;
            try
            {

                // The serializer is built for T, not for obj's runtime type, so obj must be
                // serializable as T; a mismatch throws and ends in the empty catch, which leaves
                // result empty.
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
                using (MemoryStream ms = new MemoryStream())
                {
                    serializer.WriteObject(ms, obj);
                    result = Encoding.UTF8.GetString(ms.ToArray());
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// 将Json字符串转成对象
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <returns></returns>
        public static T ParseFormByJson<T>(string jsonStr)
        {
            Object obj = Activator.CreateInstance<T>();
            try
            {
                using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonStr)))
                {
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));  
                    return (T)serializer.ReadObject(ms);
                }
            }
            catch (Exception)
            {
                // Malformed JSON, a null jsonStr (GetBytes throws inside the try) and a valid JSON
                // null all come back as default(T), which is null for reference types.
                return default(T);
            }
        }
    }
}
