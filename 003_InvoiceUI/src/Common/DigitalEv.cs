/*
 * Builds and opens an envelope of three strings. The first is a fresh 8-byte DES key made for each
 * message, Base64-encoded and then passed through DESEncrypt.EncryptString. The second is the
 * UTF-8 body encrypted with that key. The third is the upper-case MD5 hex digest of the plain
 * text. Decrypt reverses the first two and compares the digest, so both ends must use the same
 * DESEncrypt setup.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace InvoiceUI.Common
{
    /// <summary>
    /// 授权服务报文的数字信封：每次随机生成会话密钥加密正文，会话密钥用约定密钥(DESEncrypt.EncryptString)
    /// 加密后作为key，正文的MD5作为签名。
    /// </summary>
    internal class DigitalEv
    {
        private static DigitalEv instance = new DigitalEv();
        public static DigitalEv Instance => instance;

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="plain">明文</param>
        /// <param name="key">加密后的会话密钥(Base64)</param>
        /// <param name="text">密文(Base64)</param>
        /// <param name="signature">明文MD5(十六进制)</param>
        public void Encrypt(string plain, out string key, out string text, out string signature)
        {
            // 8 bytes is the DES key size, and the same bytes are also passed as the IV.
            byte[] sessionKey = new byte[8];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(sessionKey);
            }
            // The key is Base64-encoded before DESEncrypt, and Decrypt undoes the two steps in the
            // opposite order.
            key = DESEncrypt.Instance.EncryptString(Convert.ToBase64String(sessionKey));
            text = Convert.ToBase64String(Transform(new DESCryptoServiceProvider().CreateEncryptor(sessionKey, sessionKey), Encoding.UTF8.GetBytes(plain)));
            signature = Sign(plain);
        }

        /// <summary>
        /// 解密；签名不符时抛出 CryptographicException
        /// </summary>
        public string Decrypt(string key, string text, string signature)
        {
            byte[] sessionKey = Convert.FromBase64String(DESEncrypt.Instance.DecryptString(key));
            string plain = Encoding.UTF8.GetString(Transform(new DESCryptoServiceProvider().CreateDecryptor(sessionKey, sessionKey), Convert.FromBase64String(text)));
            // The comparison ignores case, so a lower-case digest from the peer still matches the
            // upper-case one that Sign produces.
            if (!string.Equals(Sign(plain), signature, StringComparison.OrdinalIgnoreCase))
            {
                throw new CryptographicException("signature mismatch");
            }
            return plain;
        }

        private static byte[] Transform(ICryptoTransform transform, byte[] data)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // The CryptoStream has to be disposed before ms.ToArray so that the final padded
                // block is flushed into ms.
                using (CryptoStream cs = new CryptoStream(ms, transform, CryptoStreamMode.Write))
                {
                    cs.Write(data, 0, data.Length);
                }
                return ms.ToArray();
            }
        }

        private static string Sign(string plain)
        {
            using (MD5 md5 = MD5.Create())
            {
                // BitConverter produces "AB-CD-…", and removing the dashes leaves 32 upper-case
                // hex characters.
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(plain))).Replace("-", "");
            }
        }
    }
}
