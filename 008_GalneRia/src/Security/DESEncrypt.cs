/*
 * Encrypts and decrypts strings with DES through one shared instance: EncryptString turns UTF-8
 * text into Base64 ciphertext, and DecryptString reverses it. Both use the same fixed key and IV
 * held in static fields, so the output of one call is valid input for the other.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace GalneRia.Security
{
    public class DESEncrypt
    {
        #region ======实例化对象======
        private static DESEncrypt instance = null;
        private static readonly object syncRoot = new Object();

        public static DESEncrypt Instance
        {
            get
            {
                lock (syncRoot)
                {
                    // The instance is created lazily under the lock, so concurrent first calls
                    // still yield a single shared object.
                    return instance ?? (instance = new DESEncrypt());
                }
            }
        }
        #endregion

        private SymmetricAlgorithm m_Algorithm;

        //默认密钥
        private static byte[] defaultKey = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
        //默认向量
        private static byte[] defaultIV = new byte[] { 0x08, 0x07, 0x06, 0x05, 0x04, 0x03, 0x02, 0x01 };

        private DESEncrypt()
        {
            // The provider keeps its defaults of CBC mode with PKCS7 padding, so the ciphertext
            // length is the input length rounded up to the next multiple of 8 bytes.
            m_Algorithm = new DESCryptoServiceProvider();
        }

        // Summary:
        //     加密数据
        // Parameters:
        //   value:被加密的数据
        // Returns:
        //     已加密的数据
        public string EncryptString(string value)
        {
            ICryptoTransform encryptor = m_Algorithm.CreateEncryptor(defaultKey, defaultIV);

            byte[] bytes = Encoding.UTF8.GetBytes(value);

            MemoryStream msEncrypt = new MemoryStream();
            CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);
            csEncrypt.Write(bytes, 0, bytes.Length);
            // FlushFinalBlock writes the padded last block. For a 5-byte input the stream then
            // holds 8 bytes, which become 12 Base64 characters.
            csEncrypt.FlushFinalBlock();
            csEncrypt.Close();

            byte[] data = msEncrypt.ToArray();

            return Convert.ToBase64String(data);
        }

        // Summary:
        //     解密数据
        // Parameters:
        //   value:被加密的信
        // Returns:
        //     已解密的数据
        public string DecryptString(string value)
        {
            ICryptoTransform decryptor = m_Algorithm.CreateDecryptor(defaultKey, defaultIV);

            // Convert.FromBase64String throws FormatException if the value is not valid Base64.
            byte[] bytes = Convert.FromBase64String(value);

            MemoryStream msDecrypt = new MemoryStream();
            CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Write);
            csDecrypt.Write(bytes, 0, bytes.Length);
            // The last block is decrypted here and its PKCS7 padding removed, so the result has
            // the original byte length.
            csDecrypt.FlushFinalBlock();
            csDecrypt.Close();

            // MemoryStream.ToArray still returns the contents after the CryptoStream has closed
            // the stream.
            return Encoding.UTF8.GetString(msDecrypt.ToArray());
        }
    }
}
