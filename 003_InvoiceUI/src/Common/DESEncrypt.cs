/*
 * Converts strings to Base64 DES ciphertext and back, treating the text as UTF-8. There are two
 * independent pairs: EncryptString/DecryptString use KEYArray with IVArray, while Encrypt/Decrypt
 * use key as both key and IV. Text must be decrypted with the same pair that encrypted it.
 * SocketBLL uses Encrypt/Decrypt for message Data, so the peer must use the same key and settings.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace InvoiceUI.Common
{
    /// <summary>
    /// DES加密解密
    /// </summary>
    class DESEncrypt
    {
        private static DESEncrypt instance;
        /// <summary>
        /// 加密解密密钥
        /// </summary>
        private static byte[] KEYArray;
        /// <summary>
        /// IV that goes with KEYArray in EncryptString and DecryptString.
        /// </summary>
        private static byte[] IVArray;
        /// <summary>
        /// Used as both key and IV by Encrypt and Decrypt.
        /// </summary>
        private static byte[] key;
        /// <summary>
        /// Created once; every call builds a new transform from it, using the provider's default
        /// CBC mode and PKCS7 padding.
        /// </summary>
        private SymmetricAlgorithm mCSP;

        /// <summary>
        /// 构造方法
        /// </summary>
        private DESEncrypt()
        {
            mCSP = new DESCryptoServiceProvider();
        }
        /// <summary>静态属性</summary>
        public static DESEncrypt Instance
        {
            get { return instance; }
        }
        /// <summary>
        /// 静态构造方法
        /// </summary>
        static DESEncrypt()
        {
            // The constructor does not read the arrays, and the static constructor finishes before
            // any method can run, so they are set before use.
            instance = new DESEncrypt();
            KEYArray = new byte[] { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 };
            IVArray = new byte[] { 0x12, 0x34, 0x56, 0x78, 0x9A, 0xBC, 0xDE, 0xF0 };
            key = new byte[] { 0x21, 0x43, 0x65, 0x87, 0xA9, 0xCB, 0xED, 0x0F };
        }
        /// <summary>
        /// Encrypto
        /// </summary>
        public string EncryptString(string value)
        {
            ICryptoTransform ct = mCSP.CreateEncryptor(KEYArray, IVArray);
            byte[] byt = Encoding.UTF8.GetBytes(value);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
            cs.Write(byt, 0, byt.Length);
            // FlushFinalBlock writes the padded last block; for example, 5 UTF-8 bytes become one
            // 8-byte block and 12 Base64 characters, and 10 bytes become 16 bytes and 24
            // characters.
            cs.FlushFinalBlock();
            cs.Close();
            byte[] resultByt = ms.ToArray();
            return System.Convert.ToBase64String(resultByt);
        }

        /// <summary>
        ///   Decrypto
        /// </summary>
        public string DecryptString(string value)
        {
            ICryptoTransform ct = mCSP.CreateDecryptor(KEYArray, IVArray);
            byte[] byt = System.Convert.FromBase64String(value);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
            cs.Write(byt, 0, byt.Length);
            // FlushFinalBlock removes the padding and throws CryptographicException when the key
            // or ciphertext does not match; input that is not Base64 has already thrown
            // FormatException.
            cs.FlushFinalBlock();
            cs.Close();
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        /// <summary>
        /// 加密串
        /// </summary>
        public string Encrypt(string value)
        {
            ICryptoTransform ct = mCSP.CreateEncryptor(key, key);
            byte[] byt = Encoding.UTF8.GetBytes(value);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
            cs.Write(byt, 0, byt.Length);
            cs.FlushFinalBlock();
            cs.Close();
            byte[] resultByt = ms.ToArray();
            //字节转Base64格式
            return System.Convert.ToBase64String(resultByt);
        }

        /// <summary>
        /// 解密串
        /// </summary>
        public string Decrypt(string value)
        {
            // Must receive output of Encrypt, not EncryptString, because the keys differ.
            ICryptoTransform ct = mCSP.CreateDecryptor(key, key);
            //base64格式转字节
            byte[] byt = System.Convert.FromBase64String(value);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
            cs.Write(byt, 0, byt.Length);
            cs.FlushFinalBlock();
            cs.Close();
            return Encoding.UTF8.GetString(ms.ToArray());
        }
    }
}
