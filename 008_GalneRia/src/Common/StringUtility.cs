/*
 * Static helpers for strings with no shared state. They parse numbers and dates under a fixed
 * zh-cn culture, falling back to a default instead of throwing, and split paths on '/'. They also
 * check IPv4 addresses and ranges, read and edit query-string parameters, encode and decode URL
 * path segments, and pull element text out of XML with a regex. The -1 default of Int32Parse is
 * how IsIPAddress and CheckIPRange detect a non-numeric section. UrlEncode and UrlDecode work as a
 * pair: the '+' to %2B rewrite in one is undone by the other.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace GalneRia.Common
{
    /// <summary>
    /// 字符串处理工具类
    /// </summary>
    public class StringUtility
    {
        /// <summary>
        /// 格式转换成Int64类型
        /// </summary>
        /// <param name="input">被转换的字符串</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns>出转换成Int64类型的值</returns>
        public static long Int64Parse(string input, long defaultValue)
        {
            // The default is loaded first, so any caught parse failure leaves it as the return
            // value.
            long result = defaultValue;

            try
            {
                // The fixed zh-cn culture makes the result independent of the thread's culture.
                // Null input, malformed text such as "12a", and values beyond Int64 all raise
                // exceptions that are swallowed.
                result = Int64.Parse(input, new CultureInfo("zh-cn", false));
            }
            catch (ArgumentNullException)
            {

            }
            catch (FormatException)
            {

            }
            catch (OverflowException)
            {

            }
            if (result.Equals(null))
            {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// 格式转换成Int64类型
        /// </summary>
        /// <param name="input">被转换的字符串</param>
        /// <returns>返回转换成Int64类型的值</returns>
        public static long Int64Parse(string input)
        {
            // A failure yields 0 here, which cannot be told apart from a successfully parsed "0".
            return Int64Parse(input, 0);
        }

        /// <summary>
        /// 格式转换成整型
        /// </summary>
        /// <param name="input">被转换的字符串</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns>返回转换成整型的值</returns>
        public static int Int32Parse(string input, int defaultValue)
        {
            int result = defaultValue;

            try
            {
                // This follows the Int64Parse pattern: null, malformed or out-of-range text leaves
                // the default in place.
                result = Int32.Parse(input, new CultureInfo("zh-cn", false));
            }
            catch (ArgumentNullException)
            {
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {                
            }
            if (result.Equals(null))
            {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// 格式转换成整型
        /// </summary>
        /// <param name="input">被转换的字符串</param>
        /// <returns>返回转换成整型的值</returns>
        public static int Int32Parse(string input)
        {
            // -1 lies outside every valid IPv4 octet, which is how IsIPAddress and CheckIPRange
            // spot a non-numeric part.
            return Int32Parse(input, -1);
        }

        /// <summary>
        /// 格式转换成浮点型
        /// </summary>
        /// <param name="input">被转换的字符串</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns>返回转换成浮点型的值</returns>
        public static float SingleParse(string input, float defaultValue)
        {
            float result = defaultValue; 

            try
            {
                // Under zh-cn, "." is the decimal separator, so "1.5" parses to 1.5.
                result = Single.Parse(input, new CultureInfo("zh-cn", false));
            }
            catch (ArgumentNullException)
            {
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }
            if (result.Equals(null))
            {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// 格式转换成浮点型
        /// </summary>
        /// <param name="input">被转换的字符串</param>
        /// <returns>返回转换成浮点型的值</returns>
        public static float SingleParse(string input)
        {
            return SingleParse(input, 0.0f);
        }

        /// <summary>
        /// 格式转换成浮点型
        /// </summary>
        /// <param name="input">被转换的字符串</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns>被转换的字符串</returns>
        public static decimal DecimalParse(string input, decimal defaultValue)
        {
            decimal result = defaultValue;

            try
            {
                // decimal.Parse also accepts group separators under this culture, so "1,234.5"
                // yields 1234.5 rather than the default.
                result = decimal.Parse(input, new CultureInfo("zh-cn", false));
            }
            catch (ArgumentNullException)
            {
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }
            if (result.Equals(null))
            {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// 将浮点转换格式转换成浮点型
        /// </summary>
        /// <param name="input">被转换的字符串</param>
        /// <returns>返回转换后的浮点型</returns>
        public static decimal DecimalParse(string input)
        {
            return DecimalParse(input, 0);
        }

        /// <summary>
        /// 格式转换成日期型
        /// </summary>
        /// <param name="input">被转换的字符串</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns>返回转换成浮点型的值</returns>
        public static DateTime DateTimeParse(string input, DateTime defaultValue)
        {
            DateTime result = defaultValue;

            try
            {
                // Null or empty input skips parsing and returns the default directly.
                if (!string.IsNullOrEmpty(input))
                {
                    result = DateTime.Parse(input, new CultureInfo("zh-cn", false));

                    // A parsed value of 1900-01-01 00:00:00 counts as an empty date and is
                    // replaced by the default. Any other second of that day is kept.
                    if (result.Year == 1900 && result.Month == 1 && result.Day == 1 &&
                        result.Hour == 0 && result.Minute == 0 && result.Second == 0)
                    {
                        result = defaultValue;
                    }

                }                
            }
            catch (ArgumentNullException)
            {

            }
            catch (FormatException)
            {
            }
            if (result.Equals(null))
            {
                result = defaultValue;
            }
            return result;

        }

        /// <summary>
        /// 格式转换成日期型
        /// </summary>
        /// <param name="input">被转换的字符串</param>
        /// <returns>返回转换成浮点型的值</returns>
        public static DateTime DateTimeParse(string input)
        {
            // DateTime.Now is read on each call, so a failed parse returns the current local time.
            return DateTimeParse(input, System.DateTime.Now);
        }

        /// <summary>
        /// 字符串截取
        /// </summary>
        /// <param name="input">输入字符</param>
        /// <param name="length">长度</param>
        /// <param name="autoTruncation">自动截断</param>
        /// <returns>True:成功；false:失败</returns>
        public static bool Truncation(ref string input, int length, bool autoTruncation)
        {
            // input must not be null, because its Length is read.
            string par = input; 
            bool result = true;

            // A string exactly at the limit counts as fitting. For example, "abcdef" with length 4
            // becomes "abcd" and returns true when autoTruncation is set; otherwise it stays
            // unchanged and false is returned.
            if (par.Length > length)
            {
                if (autoTruncation)
                {
                    input = par.Substring(0, length);
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// 格式化文件名称
        /// </summary>
        /// <param name="name">原始文件名称</param>
        /// <returns>规范化后的文件名称</returns>
        public static string FormatFileName(string name)
        {
            string newName = string.Empty;
            int charIndex = -1;
            // Characters in this list are dropped, not replaced. The forward slash appears twice,
            // which has no extra effect.
            string illegalChar = "\\/:*?\"<>/|\'";
            for (int i = 0; i < name.Length; i++)
            {
                charIndex = illegalChar.IndexOf(name[i]);
                if (charIndex < 0)
                {
                    // For example, "a:b?.txt" becomes "ab.txt", and a name made only of listed
                    // characters becomes "".
                    newName = newName + name[i];
                }
            }
            return newName;
        }

        /// <summary>
        /// 格式化时间
        /// </summary>
        /// <param name="date">时间参数</param>
        /// <returns>格式化后的字符串</returns>
        public static string FormatDate(DateTime date)
        {
            // HH gives a 24-hour clock, so 2:05:09 PM prints as 14:05:09 after the date part.
            return date.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("zh-cn", false));
        }

        /// <summary>
        /// 根据文件地址获取文件名称
        /// </summary>
        /// <param name="address">文件路径</param>
        /// <returns>文件名</returns>
        public static string GetFileNameByAddress(string address)
        {
            string fileName = string.Empty;
            // Only '/' is a separator. "a/b/c.txt" gives "c.txt", while a name with no slash and a
            // path ending in a slash both give "".
            int index = address.LastIndexOf('/');
            if (index >= 0)
            {
                fileName = address.Substring(index + 1, address.Length - index - 1);
            }
            return fileName;
        }

        /// <summary>
        /// 根据文件列表获取文件路径
        /// </summary>
        /// <param name="address">文件路径</param>
        /// <returns>文件列表路径</returns>
        public static string GetFilePathByAddress(string address)
        {
            string fileName = string.Empty;
            // This mirrors GetFileNameByAddress: "a/b/c.txt" gives "a/b", and a path without '/'
            // gives "".
            int index = address.LastIndexOf('/');
            if (index >= 0)
            {
                fileName = address.Substring(0, index);
            }
            return fileName;
        }

        /// <summary>
        /// 判断字符串是否是ip地址
        /// </summary>
        /// <param name="ip">ip地址</param>
        /// <returns>True:是ip地址；false:不是ip地址</returns>
        public static bool IsIPAddress(string ip)
        {
            bool result = true;
            int value = -1;

            try
            {
                // A valid address must split into exactly four dot-separated parts, so "1.2.3" and
                // "1.2.3.4.5" fail here.
                string[] ipSection = ip.Split('.');
                if (ipSection.Length != 4)
                {
                    return false;
                }

                foreach (string item in ipSection)
                {
                    // Int32Parse already catches parse errors and returns -1. An empty or
                    // non-numeric part, as in "1..3.4", therefore fails the range check below
                    // instead of reaching the catch blocks.
                    value = Int32Parse(item);

                    if (value > 255 || value < 0)
                    {
                        result = false;
                        break;
                    }
                }
            }
            catch (ArgumentNullException)
            {
                result = false;
            }
            catch (FormatException)
            {
                result = false;
            }
            catch (OverflowException)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 检查当前IP地址是否在起始IP地址内
        /// </summary>
        /// <param name="startIP">起始IP地址</param>
        /// <param name="endIP">结束IP地址</param>
        /// <param name="currentIP">当前IP地址</param>
        /// <returns>True:成功；false:失败</returns>
        public static bool CheckIPRange(string startIP, string endIP, string currentIP)
        {
            bool result = true;
            int section = -1;

            try
            {
                // The inputs are not validated first. Fewer than four parts throws
                // IndexOutOfRangeException, which the catch below rethrows unchanged.
                string[] startIPSection = startIP.Split('.');
                string[] endIPSection = endIP.Split('.');
                string[] currentIPSection = currentIP.Split('.');
                long startValue = 0;
                long endValue = 0;
                long currentValue = 0;
                for (int i = 0; i < 4; ++i)
                {
                    section = Int32Parse(startIPSection[i]);
                    startValue = startValue + section * (long)Math.Pow(256, 3 - i);
                }
                for (int i = 0; i < 4; ++i)
                {
                    section = Int32Parse(endIPSection[i]);
                    endValue = endValue + section * (long)Math.Pow(256, 3 - i);
                }
                for (int i = 0; i < 4; ++i)
                {
                    section = Int32Parse(currentIPSection[i]);
                    currentValue = currentValue + section * (long)Math.Pow(256, 3 - i);
                }

                // Both ends are inclusive, so an address equal to startIP or endIP is in range. If
                // startIP is numerically above endIP, nothing matches.
                if (currentValue >= startValue && currentValue <= endValue)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            catch
            {
                throw;
            }
            return result;
        }

        /// <summary>
        /// 拆分URL中的带=的字符串
        /// </summary>
        /// <param name="address">调用地址</param>
        /// <param name="encode">编码方式</param>
        /// <param name="hashOut">返回参数列表</param>
        /// <returns>True:成功；false:失败</returns>
        public static bool SplitRequestParameter(string address, Encoding encode, Hashtable hashOut)
        {
            bool result = false;
            string key = string.Empty;
            string value = string.Empty;

            // The table is cleared before parsing, so after an exception it holds only the pairs
            // added up to that point.
            hashOut.Clear();

            try
            {
                if (!String.IsNullOrEmpty(address))
                {
                    string[] items = address.Split('&');

                    foreach (string item in items)
                    {
                        // Only the text between the first and second '=' is kept: "a=b=c" stores
                        // "b" under "a", and a bare "flag" stores "".
                        string[] search = item.Split('=');
                        key = search[0];
                        if (!string.IsNullOrEmpty(key))
                        {
                            // Keys are lower-cased and only their first occurrence is kept, so
                            // "ID=1&id=2" stores "1" under "id".
                            key = key.ToLower(new CultureInfo("zh-CN", false));
                            if (!hashOut.Contains(key))
                            {
                                if (search.Length > 1)
                                {
                                    // Values are URL-decoded with the caller's encoding, while
                                    // keys are stored undecoded.
                                    value = HttpUtility.UrlDecode(search[1], encode);
                                }
                                else
                                {
                                    value = string.Empty;
                                }
                                hashOut.Add(key, value);                           
                            }
                        }
                    }
                }

                result = true;

            }
            catch
            {
                result = false;
                // result is set but the exception is rethrown, so the method either returns true
                // or throws. An empty address returns true with an empty table.
                throw;
            }
            return result;
        }

        public static string GetUrlParamerValue(string strUrl, string paraName)
        {
            // The name is escaped, and the lookbehind takes it only at the start, after "?" or
            // after "&", so "id" does not match inside "userid=5".
            string matchA = string.Format(CultureInfo.CurrentCulture, "(?<=(?:^|[?&]){0}=)([^&]*)", Regex.Escape(paraName));
            // Matching ignores case here, unlike SetUrlParamerValue. "?a=1&id=7" with "id" gives
            // "7", and when nothing matches Groups[1] is empty, so "" is returned.
            Regex reg = new Regex(matchA, RegexOptions.IgnoreCase);
            Match mc = reg.Match(strUrl);
            return mc.Groups[1].ToString();
        }

        /// <summary>
        /// 修改url中某参数的值
        /// </summary>
        /// <param name="strUrl">URL地址</param>
        /// <param name="paraName">参数名称</param>
        /// <param name="value">参数东</param>
        /// <returns>合成后的URL地址</returns>
        public static string SetUrlParamerValue(string strUrl, string paraName, string value)
        {
            // 组织动态的正则表达式
            string matchA = string.Format(CultureInfo.CurrentCulture, "(?<=(?:^|[?&]){0}=)([^&]*)", Regex.Escape(paraName));
            // Without IgnoreCase, a differently cased name does not match, so a new pair is
            // appended instead of the existing one being changed.
            Regex reg = new Regex(matchA);
            // Neither the name nor the value is URL-encoded before being added.
            string newValue = string.Format("{0}={1}", paraName, value);
            // When the name is found, value serves as a Regex.Replace replacement pattern, so '$'
            // sequences in it are substituted rather than copied.
            if (!reg.IsMatch(strUrl))
            {
                if (!string.IsNullOrEmpty(strUrl))
                {
                    // A missing parameter is appended after "&" even when the URL has no "?":
                    // "p.aspx" with "y" and "2" gives "p.aspx&y=2", and an empty URL becomes just
                    // "y=2".
                    strUrl += "&";
                }
                strUrl += newValue;
                return strUrl;
            }
            else
            {
                // The regex only captures the value, so only the value is replaced; every match is
                // replaced.
                return reg.Replace(strUrl, value);
            }

        }

        /// <summary>
        /// 拆分URL中的带=的字符串
        /// </summary>
        /// <param name="address">调用地址</param>
        /// <param name="hashOut">返回参数列表</param>
        /// <returns>True:成功；false:失败</returns>
        public static bool SplitRequestParameterGB2312(string address, Hashtable hashOut)
        {
            // Code page 936 is the Simplified Chinese GBK page, so percent-escapes are decoded as
            // bytes in that encoding.
            return SplitRequestParameter(address, Encoding.GetEncoding(936), hashOut);
        }

        /// <summary>
        /// 编码URL
        /// </summary>
        /// <param name="parameter">错误参数</param>
        /// <param name="encode">字符编码格式</param>
        /// <returns>编码后的URL地址</returns>
        public static string UrlEncode(string parameter, Encoding encode)
        {
            string str = parameter;
            string urlEncode = string.Empty;
            // The address needs a '/' after the host. Otherwise the second IndexOf returns -1 and
            // the Substring below throws.
            int index = str.IndexOf("http://", StringComparison.CurrentCulture);
            // Searching from index+7 skips "http://" and finds the slash that ends the host.
            index = str.IndexOf('/', index + 7);
            // The scheme and host are kept as they are, and each path segment is encoded
            // separately so the '/' separators survive.
            urlEncode = str.Substring(0, index);
            str = str.Substring(index + 1, str.Length - index - 1);
            string[] parameters = str.Split('/');
            foreach (string par in parameters)
            {
                string value = par;
                value = HttpUtility.UrlEncode(par, encode);
                // HttpUtility.UrlEncode turns a space into '+' and a literal '+' into "%2b", so
                // this rewrite makes "a b" into "a%2Bb". UrlDecode reverses it.
                value = value.Replace("+", "%2B");
                urlEncode = string.Format(CultureInfo.CurrentCulture, "{0}/{1}", urlEncode, value);
            }
            return urlEncode;
        }

        /// <summary>
        /// 编码URL
        /// </summary>
        /// <param name="address">错误参数</param>
        /// <returns>编码后的URL地址</returns>
        public static string UrlEncode(string address)
        {
            // UTF-8 is used when no encoding is given.
            return UrlEncode(address, Encoding.UTF8);
        }

        /// <summary>
        /// 解码URL
        /// </summary>
        /// <param name="parameter">参数编码</param>
        /// <param name="encode">字符编码格式</param>
        /// <returns>解码后的参数</returns>
        public static string UrlDecode(string parameter, Encoding encode)
        {
            string str = parameter;
            string urlDecode = string.Empty;
            int index = str.IndexOf("http://", StringComparison.CurrentCulture);
            index = str.IndexOf('/', index + 2);
            urlDecode = str.Substring(0, index);
            str = str.Substring(index + 1, str.Length - index - 1);
            string[] parameters = str.Split('/');
            foreach (string par in parameters)
            {
                string value = par;
                // "%2B" is turned back into '+' first, so UrlDecode then makes it a space, undoing
                // UrlEncode. A lowercase "%2b" is left for UrlDecode to turn into a literal '+'.
                value = par.Replace("%2B", "+");
                value = HttpUtility.UrlDecode(value, encode);
                urlDecode = string.Format(CultureInfo.CurrentCulture, "{0}/{1}", urlDecode, value);
            }
            return urlDecode;
        }

        /// <summary>
        /// 获取xml中指定的值
        /// </summary>
        /// <param name="source">xml源码</param>
        /// <param name="keyName">节点名称</param>
        /// <returns>获取指定节点的值</returns>
        public static string GetSpecifiedValue(string source, string keyName)
        {
            // keyName goes into the pattern unescaped, so regex characters in it act as syntax.
            // '.' does not cross line breaks and .+? needs at least one character, so the first
            // non-empty single-line body is returned, e.g. "<n>5</n>" gives "5". A tag carrying
            // attributes does not match, and "" is returned when nothing matches.
            string regularExpress = string.Format("(?<=<{0}>).+?(?=</{0}>)", keyName);
            string result = System.Text.RegularExpressions.Regex.Match(source, regularExpress).Value;
            return result;
        }

        /// <summary>
        /// 是否是数字
        /// </summary>
        public static bool IsNumber(string number)
        {
            // Char.IsNumber accepts any Unicode numeric character, such as fullwidth digits or
            // '½', not only 0-9. An empty string returns true, and a null one throws.
            int count = number.Length;
            bool result = true;
            for (int i = 0; i < count; i++)
            {
                if (!Char.IsNumber(number[i]))
                {
                    result = false;
                    break;
                }
            }
            return result;
        }
    }
}
