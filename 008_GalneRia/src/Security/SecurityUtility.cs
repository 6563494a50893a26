/*
 * Reversibly scrambles a string. SetPassword writes its UTF-8 bytes as decimal numbers, each
 * followed by '-', then LastSetString inserts a random hex digit at each offset in iOffset that
 * fits the growing string. GetPassword undoes this: LastGetString removes those positions, and the
 * remaining numbers are parsed back into bytes. Both directions walk the same iOffset table in
 * ascending order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GalneRia.Security
{
    public class SecurityUtility
    {
        // 偏移位置数组
        private static int[] iOffset = new int[] { 0, 1, 3, 5, 7, 8, 10, 12, 13, 15, 18, 20, 24, 29, 32, 33, 34, 39, 40, 45, 49, 51, 52, 55, 56, 59, 61, 63, 64, 65, 69, 70, 73, 79, 81, 89, 91, 92, 99, 102, 103, 106, 108, 110, 121, 128, 130, 145, 158, 165, 177, 181, 185, 191, 201, 203, 205, 210, 221, 233, 241, 255, 257, 269, 278, 280, 296, 301, 319, 328, 330, 346, 350, 378, 389, 397, 419, 420, 432, 441, 452, 461, 478, 481, 498 };

        /// <summary>
        /// 采用另外的方式加密-偏移再插入随机字符
        /// 只需要在aa-aa的-中插入或者删除字符就可以了
        /// </summary>
        /// <param name="input">偏移后的密文</param>
        /// <returns>插入随机字符后密文</returns>
        public static string LastSetString(string input)
        {
            // 插入随机字符
            for (int i = 0; i < iOffset.Length; i++)
            {
                // 产生停唯一字符
                string randomchar = GetRandomChar();
                // Offsets refer to the string as it grows, so each insert shifts later text right
                // but leaves earlier inserted characters in place. An offset equal to the length
                // appends. Example: "65-98-" (6 chars) gets inserts at 0, 1, 3, 5, 7, 8, 10, 12,
                // 13 and 15, ending at 16 chars. Offset 18 and every later one is skipped.
                if (input.Length >= iOffset[i])
                {
                    input = input.Insert(iOffset[i], randomchar);
                }
            }

            return input;
        }

        private static string GetRandomChar()
        {
            string newchar = string.Empty;
            do
            {
                string guid = Guid.NewGuid().ToString();
                // 产生随机数
                Random rnd = new Random();
                // 随机抽取
                int iRandom = int.Parse(rnd.Next(0, 14).ToString(System.Globalization.CultureInfo.CurrentCulture), System.Globalization.CultureInfo.CurrentCulture);
                // The index falls within the first 14 characters of the GUID text, which are
                // lowercase hex digits plus hyphens at positions 8 and 13. The loop retries on a
                // hyphen, so the result is always a hex digit and never the separator.
                newchar = guid.Substring(iRandom, 1);
            } while (newchar.IndexOf("-", StringComparison.CurrentCulture) != -1);
            return newchar;
        }

        /// <summary>
        /// 解密的时候，直接移除掉即可
        /// </summary>
        /// <param name="input">插入随机字符后密文</param>
        /// <returns>还原之前密文</returns>
        public static string LastGetString(string input)
        {
            // 对目标字符串 依次移偏移出位置的字符
            for (int i = 0; i < iOffset.Length; i++)
            {
                // Each earlier removal shifted the text left by one, so the character inserted at
                // iOffset[i] now sits at iOffset[i] - i, and Length + i is the scrambled length.
                // In the 16-char example, i = 9 removes index 6, and i = 10 fails because 16 > 18
                // is false, leaving "65-98-".
                if (input.Length + i > iOffset[i])
                {
                    input = input.Remove(iOffset[i] - i, 1);
                }
            }

            return input;
        }

        /// <summary>
        /// 将密码加密
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string SetPassword(string input)
        {
            byte[] ilbyte = System.Text.Encoding.UTF8.GetBytes(input);
            string returns = CovertCharCode(ilbyte);

            returns = LastSetString(returns);

            return returns;
        }

        /// <summary>
        /// Example: bytes 65 and 98 give "65-98-". An empty buffer gives an empty string.
        /// </summary>
        public static string CovertCharCode(byte[] buffer)
        {
            StringBuilder ivalue = new StringBuilder();
            string svalue = string.Empty;
            string oresult = null;
            for (int i = 0; i < buffer.Length; i++)
            {
                svalue = buffer[i].ToString(System.Globalization.CultureInfo.CurrentCulture) + "-";
                ivalue.Append(svalue);
            }
            oresult = ivalue.ToString();

            return oresult;
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string GetPassword(string input)
        {
            int ilength = 0;

            string returns = string.Empty;

            // 将偏移过的字符串位置恢复
            input = LastGetString(input);

            // With no '-', for example on empty input, the byte array stays empty and an empty
            // string is returned.
            if (input.IndexOf("-", StringComparison.CurrentCulture) != -1)
            {
                char[] oDelimiter = new char[] { Convert.ToChar("-", System.Globalization.CultureInfo.CurrentCulture) };
                string[] oResult = input.Split(oDelimiter);

                foreach (string ch in oResult)
                {
                    // The trailing '-' leaves an empty last segment, which is skipped here and in
                    // the parse loop below.
                    if (ch.Length > 0) ilength++;
                }
            }

            byte[] ilbyte = new byte[ilength];
            {
                int iIndex = 0;
                if (input.IndexOf("-", StringComparison.CurrentCulture) != -1)
                {
                    char[] oDelimiter = new char[] { Convert.ToChar("-", System.Globalization.CultureInfo.CurrentCulture) };
                    string[] oResult = input.Split(oDelimiter);
                    foreach (string ch in oResult)
                    {
                        if (ch.Length > 0)
                        {
                            // Byte.Parse throws if a segment is not a number from 0 to 255, so
                            // input whose inserted digits were not removed at the right positions
                            // fails here.
                            ilbyte[iIndex] = Byte.Parse(ch, System.Globalization.CultureInfo.CurrentCulture);
                            iIndex++;
                        }
                    }
                }
            }
            // Decoding the recovered bytes as UTF-8 mirrors the encoding step in SetPassword.
            returns = System.Text.Encoding.UTF8.GetString(ilbyte);

            return returns;
        }
    }
}
