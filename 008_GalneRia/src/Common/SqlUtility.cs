/*
 * Prepares text for embedding in SQL string literals and turns a boolean into the integer 0 or 1.
 */
using System;

namespace GalneRia.Common
{
    /// <summary>
    /// 数据库工具类
    /// </summary>
    public class SqlUtility
    {
        /// <summary>
        /// 防止SQL注入
        /// </summary>
        /// <param name="input">输入字符</param>
        /// <returns>过滤后字符串</returns>
        public static string SqlParse(string input)
        {
            // Null and empty input both give "", so callers never get null back.
            if (string.IsNullOrEmpty(input))
            {
                return "";
            }

            string par = input;
            // Quotes are doubled before "--" is removed, so "a'b--c" becomes "a''bc".
            par = par.Replace(@"'", "''");
            return par.Replace(@"--", "");
        }

        /// <summary>
        /// BOOL转成SQLBOOL
        /// </summary>
        public static int BoolToSqlBool(bool value)
        {
            // false gives 0 and true gives 1.
            if (!value)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
    }
}
