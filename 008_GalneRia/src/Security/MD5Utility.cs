/*
 * Computes the MD5 hash of a string and returns it as lowercase or uppercase hexadecimal text. The
 * public overloads hash the string's bytes. HMD5 turns each hash byte into two hex characters, and
 * rMD5 maps a single 4-bit value to its character.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace GalneRia.Security
{
    public class MD5Utility
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetMD5String(string sourceText)
        {
            // With no case given, the output is lowercase.
            return GetMD5String(sourceText, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetMD5String(string sourceText, bool ifBigCase)
        {
            if (sourceText == null)
            {
                return null;
            }
            // A null input returns null rather than a hash. Encoding.Default depends on the
            // system's code page, so the same non-ASCII text can produce different hashes on
            // different machines.
            return HMD5(new MD5CryptoServiceProvider().ComputeHash(Encoding.Default.GetBytes(sourceText)), ifBigCase);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string HMD5(byte[] data, bool ifBigCase)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // The 16-byte MD5 digest yields a 32-character string, high nibble first: byte 0xAB
            // becomes "ab", or "AB" when ifBigCase is true.
            for (int i = 0; i < data.Length; i++)
            {
                stringBuilder.Append(rMD5(data[i] >> 4 & 15, ifBigCase));
                stringBuilder.Append(rMD5(data[i] & 15, ifBigCase));
            }
            return stringBuilder.ToString();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static char rMD5(int code, bool ifBigCase)
        {
            char result;
            // The mask keeps the switch within 0 to 15. Values 10 to 15 map to letters whose case
            // follows ifBigCase.
            switch (code & 15)
            {
                case 10:
                    result = (ifBigCase ? 'A' : 'a');
                    break;
                case 11:
                    result = (ifBigCase ? 'B' : 'b');
                    break;
                case 12:
                    result = (ifBigCase ? 'C' : 'c');
                    break;
                case 13:
                    result = (ifBigCase ? 'D' : 'd');
                    break;
                case 14:
                    result = (ifBigCase ? 'E' : 'e');
                    break;
                case 15:
                    result = (ifBigCase ? 'F' : 'f');
                    break;
                default:
                    // Values 0 to 9 become their single digit: 7 formats as "7", which parses back
                    // to the character '7'.
                    result = char.Parse(code.ToString(System.Globalization.CultureInfo.CurrentCulture));
                    break;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MD5Utility()
        {
            RuntimeSupport.Bootstrap.Initialize();
        }
    }
}
