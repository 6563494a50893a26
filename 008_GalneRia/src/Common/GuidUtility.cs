/*
 * Generates random GUID strings using a format specifier returned by ProtectionTool.DecryptKey.
 * The string is returned either whole or cut and repeated to a requested length.
 */
using System;

namespace GalneRia.Common
{
    public class GuidUtility
    {
        public static string CreateGuid()
        {
            return Guid.NewGuid().ToString(ProtectionTool.DecryptKey(ProtectionTool.KEY_DEFAULT_STRING_1));
        }

        public static string CreateGuid(int nLength)
        {
            // The requested length is clamped to the range 1 to 128 before use; for example, 0
            // becomes 1 and 200 becomes 128.
            int length = nLength;
            if (length < 1)
            {
                length = 1;
            }
            if (length > 128)
            {
                length = 128;
            }
            string guid = Guid.NewGuid().ToString(ProtectionTool.DecryptKey(ProtectionTool.KEY_DEFAULT_STRING_1));
            if(length<=32)
            {
                return guid.Substring(0, length);
            }
            // Longer results repeat the same GUID string instead of drawing new ones; for example,
            // a length of 70 gives guid + guid + the first 6 characters of guid.
            if(length<=64)
            {
                return guid + guid.Substring(0, length - 32);
            }
            if(length<=96)
            {
                return guid + guid + guid.Substring(0, length - 64);
            }
            return guid + guid + guid + guid.Substring(0, length - 96);
        }

        /// <summary>
        /// Object ids come straight from the parameterless CreateGuid, with no length control.
        /// </summary>
        public static string CreateOSSObjectId()
        {
            return GuidUtility.CreateGuid();
        }
    }
}
