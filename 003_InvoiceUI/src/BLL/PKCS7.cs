/*
 * Caches two certificates per process: the platform's public certificate, used to envelope
 * outgoing content, and the company's .pfx, used to open replies. CreateSig loads whichever one is
 * missing. Both stay cached until ReleaseDecryptSig or ReleaseSig clears them, so a changed path
 * or password takes effect only after a release. Encrypt and Decrypt read the cached reference
 * under the lock and then do the CMS work outside it.
 */
using System;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using InvoiceUI.Model;

namespace InvoiceUI.BLL
{
    /// <summary>
    /// PKCS#7数字信封：用平台证书(.cer)加密上传内容，用本企业私钥(.pfx)解密平台返回内容。
    /// 签名线程并行调用，证书的装载与释放加锁。
    /// </summary>
    internal class PKCS7
    {
        private static PKCS7 instance = new PKCS7();
        public static PKCS7 Instance => instance;

        private readonly object sync = new object();

        /// <summary>
        /// 平台证书（加密用）
        /// </summary>
        private X509Certificate2 encryptCert;

        /// <summary>
        /// 企业证书及私钥（解密用）
        /// </summary>
        private X509Certificate2 decryptCert;

        /// <summary>
        /// 装载平台证书与企业私钥
        /// </summary>
        public bool CreateSig(PlatformGlobalInfo globalInfo)
        {
            lock (sync)
            {
                try
                {
                    // Because of the null checks, a later call with different paths is ignored
                    // while a certificate is still cached.
                    if (encryptCert == null)
                    {
                        encryptCert = new X509Certificate2(globalInfo.PlatformCerFilePath);
                    }
                    if (decryptCert == null)
                    {
                        decryptCert = new X509Certificate2(globalInfo.PlatformPfxFilePath, globalInfo.PlatformPfxPassword, X509KeyStorageFlags.Exportable);
                    }
                    // Returns true only when the .pfx carries a private key. A certificate-only
                    // file returns false but stays cached.
                    return decryptCert.HasPrivateKey;
                }
                catch (Exception)
                {
                    // Any failure while loading drops both certificates, so the next call reads
                    // both files again.
                    encryptCert = null;
                    decryptCert = null;
                    return false;
                }
            }
        }

        public byte[] Encrypt(byte[] content)
        {
            X509Certificate2 cert;
            lock (sync)
            {
                // Only the reference is taken under the lock, so a release running at the same
                // time cannot change it during encryption.
                cert = encryptCert;
            }
            EnvelopedCms envelopedCms = new EnvelopedCms(new ContentInfo(content));
            // The recipient is identified by issuer and serial number, which the receiving side
            // matches against its own certificate.
            envelopedCms.Encrypt(new CmsRecipient(SubjectIdentifierType.IssuerAndSerialNumber, cert));
            return envelopedCms.Encode();
        }

        /// <summary>
        /// 解密；失败返回null
        /// </summary>
        public byte[] Decrypt(byte[] content)
        {
            X509Certificate2 cert;
            lock (sync)
            {
                cert = decryptCert;
            }
            try
            {
                EnvelopedCms envelopedCms = new EnvelopedCms();
                envelopedCms.Decode(content);
                // The collection supplies the private key that unwraps the content key. Any decode
                // or key-mismatch error ends in the null return.
                envelopedCms.Decrypt(new X509Certificate2Collection(cert));
                return envelopedCms.ContentInfo.Content;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 释放证书，下次签名时按新请求的证书重新装载
        /// </summary>
        public void ReleaseDecryptSig()
        {
            lock (sync)
            {
                decryptCert = null;
                encryptCert = null;
            }
        }

        /// <summary>
        /// 释放全部证书
        /// </summary>
        public void ReleaseSig()
        {
            // Both release methods clear the same two fields.
            ReleaseDecryptSig();
        }
    }
}
