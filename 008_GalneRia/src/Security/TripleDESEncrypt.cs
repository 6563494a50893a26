/*
 * Wraps one TripleDESCryptoServiceProvider to create random keys and IVs and to encrypt or decrypt
 * byte blocks, with string overloads that carry keys and cipher text as Base64 and plain text
 * through Encoding.Default. Every Encrypt and Decrypt call rewrites the shared algorithm's key
 * size, key, IV, mode and padding before making a transform, so settings left by key generation do
 * not carry into them. With ECB mode and no padding, data must come in whole 8-byte blocks, which
 * the argument checks enforce. Dispose releases the provider.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace GalneRia.Security
{
    /// <summary>
    /// 3DES加密算法实现类
    /// </summary>
    public class TripleDESEncrypt : IDisposable
    {
        /// <summary>
        /// 算法实体对象
        /// </summary>
        private SymmetricAlgorithm algorithm;

        #region 构造函数
        /// <summary>
        /// 创建类的实例对象
        /// 并设置默认值
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public TripleDESEncrypt()
        {
            this.algorithm = new TripleDESCryptoServiceProvider();
        }
        #endregion

        #region Key
        //=====================================
        /// <summary>
        /// 随机生成字节类型的密钥信息
        /// </summary>
        /// <param name="keySize">密钥长度(可以被8整除)</param>
        /// <returns>密钥</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]public byte[] GenerateBytesKey(int keySize = 192)
        {
            // Triple DES accepts only 128- or 192-bit keys, so a multiple of 8 such as 64 still
            // passes this check and then fails with a CryptographicException when KeySize is set.
            if (keySize % 8 != 0)
            {
                throw new ArgumentException(EncryptedStrings.Get(5198));
            }

            algorithm.KeySize = keySize;
            // The default of 192 bits gives a 24-byte key, which GenerateStringKey turns into 32
            // Base64 characters.
            algorithm.GenerateKey();

            return algorithm.Key;
        }

        /// <summary>
        /// 随机生成字符串类型的密钥信息(Base64CODE)
        /// </summary>
        /// <param name="keySize">密钥长度(可以被8整除)</param>
        /// <returns>密钥(Base64Code)</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]public string GenerateStringKey(int keySize = 192)
        {
            return Convert.ToBase64String(GenerateBytesKey(keySize));
        }
        //=====================================
        #endregion

        #region IV
        //=====================================
        /// <summary>
        /// 随机生成字节类型的初始化信息(长度固定64)
        /// </summary>
        /// <returns>初始化向量</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]public byte[] GenerateBytesIV()
        {
            // Triple DES works on 64-bit blocks, so the IV is 8 bytes and its Base64 form from
            // GenerateStringIV is 12 characters.
            algorithm.GenerateIV();

            return algorithm.IV;
        }

        /// <summary>
        /// 随机生成字符串类型的初始化信息(Base64CODE)
        /// </summary>
        /// <returns>初始化向量(Base64Code)</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]public string GenerateStringIV()
        {
            return Convert.ToBase64String(GenerateBytesIV());
        }
        //=====================================
        #endregion

        #region 字节数组加密
        /// <summary>
        /// 执行字节数组加密操作
        /// </summary>
        /// <param name="values">待加密数据</param>
        /// <param name="keys">密钥</param>
        /// <param name="count">参与加密的字节数</param>
        /// <returns>加密后的数据</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]public byte[] Encrypt(byte[] values, byte[] keys, int count)
        {
            if((keys == null) || (values == null))
            {
                throw new ArgumentNullException(EncryptedStrings.Get(5224));
            }

            // Key length in bytes times 8 becomes KeySize below, so only 16- or 24-byte keys get
            // past the provider; a 24-byte key, for example, sets KeySize to 192.
            if(keys.Length % 8 != 0)
            {
                throw new ArgumentException(EncryptedStrings.Get(5286));
            }
            // With PaddingMode.None the transform takes only whole 8-byte blocks, so count must be
            // a multiple of 8, and values must hold at least count bytes or TransformFinalBlock
            // throws.
            if(count % 8 != 0)
            {
                throw new ArgumentException(EncryptedStrings.Get(5312));
            }

            #region 参数初始化
            algorithm.KeySize = keys.Length * 8;
            algorithm.Key = keys;
            // In ECB mode the IV takes no part in the transform, so the same key and input give
            // the same output on every call.
            algorithm.IV = GenerateBytesIV();//初始化信息
            algorithm.Mode = CipherMode.ECB;
            algorithm.Padding = PaddingMode.None;
            byte[] retStr;
            #endregion
            //执行加密
            using (ICryptoTransform cryptoTransform = algorithm.CreateEncryptor())
            {							    
                // Only the first count bytes of values are encrypted; 20 input bytes with count 16
                // yield 16 cipher bytes, and the last 4 are ignored.
                retStr = cryptoTransform.TransformFinalBlock(values, 0, count);
            }
            return retStr;
        }

        /// <summary>
        /// 执行字符串加密操作
        /// </summary>
        /// <param name="values">待加密数据</param>
        /// <param name="keys">密钥(Base64Code)</param>
        /// <param name="count">参与加密的字节数</param>
        /// <returns>加密后的数据(Base64Code)</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]public string Encrypt(string values, string keys, int count)
        {
            #region 参数处理
            
            // count refers to bytes after Encoding.Default conversion, not to characters; eight
            // ASCII characters make 8 bytes, one block, and the 8 cipher bytes become 12 Base64
            // characters.
            byte[] value = Encrypt(Encoding.Default.GetBytes(values), Convert.FromBase64String(keys), count);
            return Convert.ToBase64String(value);
            #endregion
        }
        #endregion

        #region 字节数组解密
        /// <summary>
        /// 执行字节数组解密操作
        /// </summary>
        /// <param name="values">待解密数据</param>
        /// <param name="keys">密钥</param>
        /// <param name="count">参与解密的字节数</param>
        /// <returns>解密后的数据</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]public byte[] Decrypt(byte[] values, byte[] keys, int count)
        {
            if ((values == null) || (keys == null))
            {
                throw new ArgumentNullException(EncryptedStrings.Get(5342));
            }
            if (values.Length % 8 != 0)
            {
                throw new ArgumentException(EncryptedStrings.Get(5404));
            }
            // A count below the data length must itself be a multiple of 8, and a count above it
            // is cut to the full length; with 24 input bytes, count 16 decrypts two blocks, 12
            // throws, and 40 becomes 24.
            if (count < values.Length && count % 8 != 0)
            {
                throw new ArgumentException(EncryptedStrings.Get(5434));
            }
            if (count > values.Length)
            {
                count = values.Length;
            }

            #region 参数初始化
            algorithm.KeySize = keys.Length * 8;
            algorithm.Key = keys;
            algorithm.IV = GenerateBytesIV();
            algorithm.Mode = CipherMode.ECB;
            algorithm.Padding = PaddingMode.None;
            byte[] retStr;
            #endregion
            //执行解密
            using (ICryptoTransform cryptoTransform = algorithm.CreateDecryptor())
            {							    
                retStr = cryptoTransform.TransformFinalBlock(values, 0, count);
            }
            return retStr;
        }

        /// <summary>
        /// 执行字符串解密操作
        /// </summary>
        /// <param name="values">待解密数据(Base64Code)</param>
        /// <param name="keys">密钥(Base64Code)</param>
        /// <param name="count">参与解密的字节数</param>
        /// <returns>解密后的字符串</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]public string Decrypt(string values, string keys, int count)
        {
            byte[] value = Decrypt(Convert.FromBase64String(values), Convert.FromBase64String(keys), count);
            // No padding is stripped, so any filler bytes added before encryption come back as
            // characters in the string.
            return Encoding.Default.GetString(value);
        }
        #endregion

        #region Dispose
        /// <summary>
        /// 释放资源
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public void Dispose()
        {
            // Releases the provider created in the constructor.
            algorithm.Dispose();
        }
        #endregion
    }
}
