/*
 * Parses a date string under the current culture and rewrites it in the format string returned by
 * EncryptedStrings.Get(5464); any parse failure, null input included, gives an empty string.
 */
using System;
using System.Runtime.CompilerServices;

namespace GalneRia.Common.DataFormat
{
    /// <summary>
    /// 日期字符串格式化工具
    /// 提取标准化的日期时间
    /// </summary>
    public class DateTimeFormat
    {
        [MethodImpl(MethodImplOptions.NoInlining)]public static string Format(string src)
        {
            string retStr;
            
            try
            {
                retStr = DateTime.Parse(src).ToString(EncryptedStrings.Get(5464));
            }
            catch
            {
                retStr = string.Empty;
            }
            return retStr;
        }
    }
}
