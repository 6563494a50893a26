/*
 * Rates a password with three checks in order. A null or empty password is Illegal; one made of a
 * single repeated character is RepeatWords; one whose lowercase form is a key in a fixed table of
 * common passwords is WeakPassword. Anything else is Safe. The out parameter receives the message
 * shown for that level.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace DRASATRA.Client.Page.Common
{
    public class PassWordHelper
    {
        /// <summary>
        /// 判断密码等级
        /// </summary>
        /// <param name="password">密码</param>
        /// <param name="msg">消息提示</param>
        /// <returns>密码等级</returns>
        public static PasswordLevel JudgePasswordLevel(string password, out string msg)
        {
            if (string.IsNullOrEmpty(password))
            {
                msg = "密码不合法";
                return PasswordLevel.Illegal;
            }
            // Counts non-overlapping matches of the first character, escaped so that "." or "*"
            // match literally. The count equals the length only when every character is that one:
            // "aaaa" gives 4 matches for length 4 (RepeatWords), while "aaab" gives 3 for length
            // 4.
            if (Regex.Matches(password, Regex.Escape(password.ToCharArray()[0].ToString())).Count.Equals(password.Length))
            {
                msg = "密码安全级别过低，请更换密码";
                return PasswordLevel.RepeatWords;
            }
            // Lowercasing first means "Password" and "PASSWORD" both match the "password" entry.
            // Only whole-string matches count, so "password1" passes this check.
            if (dicWeakPassword.ContainsKey(password.ToLower()))
            {
                msg = "密码安全级别过低，请更换密码";
                return PasswordLevel.WeakPassword;
            }
            msg = "校验成功";
            return PasswordLevel.Safe;
        }

        public enum PasswordLevel : int
        {
            Safe = 0,//没问题
            Illegal = 1,//不合法
            RepeatWords = 2,//重复单词
            WeakPassword = 3,//弱口令
        }

        /// <summary>
        /// Used only through ContainsKey, so the values are never read. Keys must be lowercase
        /// because lookups use the lowercased password.
        /// </summary>
        static Dictionary<string, string> dicWeakPassword = new Dictionary<string, string>()
        {
            { "123456", "" },
            {"1234567", "" },
            { "12345678", "" },
            { "123456789", "" },
            { "1234567890", "" },
            { "654321", "" },
            { "7654321", "" },
            { "87654321", "" },
            { "987654321", "" },
            { "0987654321", "" },
            { "112233", "" },
            { "123123", "" },
            { "123321", "" },
            { "666666", "" },
            { "888888", "" },
            { "abcdef", "" },
            { "abcabc", "" },
            { "abc123", "" },
            { "a1b2c3", "" },
            { "aaa111", "" },
            { "123qwe", "" },
            { "qwerty", "" },
            { "qweasd", "" },
            { "admin", "" },
            { "password", "" },
            { "p@ssword", "" },
            { "passwd", "" },
            { "iloveyou", "" },
            { "5201314", "" },
            { "asdfghjkl", "" },
            { "monkey", "" },
            { "letmein", "" },
            { "trustno1", "" },
            { "dragon", "" },
            { "baseball", "" },
            { "master", "" },
            { "sunshine", "" },
            { "ashley", "" },
            { "bailey", "" },
            { "passw0rd", "" },
            { "shadow", "" },
            { "superman", "" },
            { "qazwsx", "" },
            { "michael", "" },
            { "football", "" }
        };

    }
}
