/*
 * Writes an object to an XML file and reads one back, using XmlSerializer for the type given as T.
 */
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using System.IO;

namespace GalneRia.Common.Serialize
{
    public class XmlHelper
    {
        /// <summary>
        /// 序列化对象T为xml，保存到xmlFile文件
        /// </summary>
        /// <typeparam name="T">要序列化的类型</typeparam>
        /// <param name="t">要序列化的对象</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Serialize<T>(T t, string xmlFile)
        {
            // StreamWriter creates the file or overwrites an existing one. The using block
            // disposes the writer, which flushes the written XML and also runs if serialization
            // throws.
            using (StreamWriter writer = new StreamWriter(xmlFile))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(writer, t);
            }
        }

        /// <summary>
        /// 反序列化xml文件为对象T
        /// </summary>
        /// <typeparam name="T">要反序列化的类型</typeparam>
        /// <param name="xmlFile">要反序列化的xml文件</param>
        /// <returns>对象T</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Deserialize<T>(string s, string xmlFile) where T : class
        {
            using (StreamReader reader = new StreamReader(xmlFile))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                // The as cast returns null instead of throwing when the result is not a T, which
                // is why T is restricted to reference types.
                T t = serializer.Deserialize(reader) as T;
                return t;
            }
        }

    }
}
