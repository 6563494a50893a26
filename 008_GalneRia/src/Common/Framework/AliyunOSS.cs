/*
 * Wraps an OSS client to upload, download and delete objects in one bucket. Errors inside the
 * transfer calls are rethrown as a AlritecException, and the same text is kept in m_strMsg.
 * Initialize must run before any transfer, because it builds the client from the stored
 * credentials and endpoint; SetBucket can later point calls at another bucket on that same client.
 * The file-path and byte-array uploads open a stream and pass it to the stream upload, which
 * hashes the content, builds metadata and rewinds before sending. Downloads likewise go through
 * the stream GetObject, whose result is either copied to a file or read into a byte array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;
using Aliyun.OpenServices.OpenStorageService;
using NLog;
using System.Security.Cryptography;

namespace GalneRia.Common.Framework
{
    /// <summary>
    /// Aliyun.OSS的C#迁移工具
    /// </summary>
    public sealed class AliyunOSS : IDisposable
    {
        /// <summary>
        /// The credentials and endpoint are read only by Initialize when it creates the client, so
        /// changing them later would not affect a client that already exists.
        /// </summary>
        private string m_accessId;
        private string m_accessKey;
        private string m_endpoint;
        /// <summary>
        /// 桶名
        /// </summary>
        private string m_bucket;
        /// <summary>
        /// OSSClient
        /// </summary>
        private OssClient m_ossClient;
        /// <summary>
        /// 访问异常信息
        /// </summary>
        private string m_strMsg;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AliyunOSS()
        {
            ConfigInit.StartInitialize();
            // Fields start as empty strings rather than null, and the client stays null until
            // Initialize runs.
            this.m_accessId = "";
            this.m_accessKey = "";
            this.m_endpoint = "";
            this.m_bucket = "";
            this.m_strMsg = "";
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Dispose(bool e)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Dispose(bool) has no body, so this releases nothing and does not dispose the OSS
            // client.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="accessId"></param>
        /// <param name="accessKey"></param>
        /// <param name="endpoint"></param>
        /// <param name="bucketName"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Initialize(string accessId, string accessKey, string endpoint, string bucketName)
        {
            this.m_accessId = accessId;
            this.m_accessKey = accessKey;
            this.m_endpoint = endpoint;
            // SetBucket only stores the name, so the bucket is not checked here; Initialize always
            // returns 0.
            this.SetBucket(bucketName);
            // The client is created only here; calling PutObject or GetObject before Initialize
            // hits a null client, which the general catch wraps in a AlritecException.
            this.m_ossClient = new OssClient(m_endpoint, m_accessId, m_accessKey);
            return 0;
        }
        /// <summary>
        /// 切换Bucket
        /// </summary>
        /// <param name="bucketName"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetBucket(string bucketName)
        {
            // Only the name changes; later Put, Get and Delete calls use it with the same client
            // and credentials.
            this.m_bucket = bucketName;
        }
        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="key"></param>
        /// <param name="uploadFile"></param>
        /// <param name="objMetadataArray"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PutObject(string key, string uploadFile, Dictionary<string, string> objMetadataArray = null)
        {
            // FileMode.Open throws if the file does not exist, and this happens before the try, so
            // that error is not wrapped in a AlritecException.
            using (FileStream fs = File.Open(uploadFile, FileMode.Open))
            {
                // The stream overload closes fs in its finally block, so the using statement then
                // disposes a stream that is already closed.
                PutObject(key, fs, objMetadataArray);
            }
        }
        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="key"></param>
        /// <param name="uploadFileArray"></param>
        /// <param name="objMetadataArray"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PutObject(string key, byte[] uploadFileArray, Dictionary<string, string> objMetadataArray = null)
        {
            // A null array makes this constructor throw outside any try, so that error is not
            // wrapped in a AlritecException.
            using (MemoryStream fs = new MemoryStream(uploadFileArray))
            {
                PutObject(key, fs, objMetadataArray);
            }
        }
        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="key">KEY</param>
        /// <param name="uploadFileArray">文件流</param>
        /// <param name="objMetadataArray">额外信息</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PutObject(string key, Stream uploadFileArray, Dictionary<string, string> objMetadataArray = null)
        {
            try
            {
                ObjectMetadata metadata = new ObjectMetadata();
                String eTag = "";
                // Computing the hash reads the stream from its current position to the end and
                // leaves Position there. That is why Position is reset to 0 before the upload.
                // Length and Position are both used, so the stream must be seekable.
                eTag = getMD5Hash(uploadFileArray);
                if (objMetadataArray != null) // 增加业务参数
                {
                    foreach (var item in objMetadataArray)
                    {
                        metadata.UserMetadata.Add(item.Key, item.Value);
                    }
                }
                metadata.CacheControl = "No-cache";
                // ContentLength is the stream's whole Length, which matches the rewind to position
                // 0 before sending.
                metadata.ContentLength = uploadFileArray.Length;
                metadata.ETag = eTag;
                // The content type is always image/jpeg, whatever the key or the bytes are.
                metadata.ContentType = "image/jpeg";
                uploadFileArray.Position = 0;
                // Backslashes in the key become forward slashes, so "photos\a\b.jpg" is stored as
                // "photos/a/b.jpg".
                this.m_ossClient.PutObject(this.m_bucket, key.Replace(@"\", "/"), uploadFileArray, metadata);
            }
            catch (OssException ex)
            {
                m_strMsg = string.Format("Put object failed. Error code: {0}; Error info: {1}. \nRequestID:{2}\tHostID:{3}",
                ex.ErrorCode, ex.Message, ex.RequestId, ex.HostId);
                // Every failure is rethrown as a AlritecException; the formatted text is also
                // kept in m_strMsg.
                throw new AlritecException(m_strMsg);
            }
            catch (Exception ex)
            {
                m_strMsg = string.Format("Put object failed, {0}", ex.Message);
                throw new AlritecException(m_strMsg);
            }
            finally
            {
                // The caller's stream is closed whether the upload succeeds or fails, so it cannot
                // be reused after this call.
                uploadFileArray.Close();
            }
        }
        /// <summary>
        /// 获取文件流
        /// </summary>
        /// <param name="key"></param>
        /// <param name="downloadFile"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetObject(string key, string downloadFile)
        {
            Stream fs;
            // The object is fetched before the local file is opened, so a failed fetch throws
            // without creating or truncating downloadFile.
            GetObject(key, out fs);
            // 创建文件输出流
            using (fs)
            using (FileStream fileStream = File.Open(downloadFile, FileMode.Create))
            {
                fs.CopyTo(fileStream);
                fileStream.Flush();
                fileStream.Close();
            }
        }
        /// <summary>
        /// 获取文件流
        /// </summary>
        /// <param name="key"></param>
        /// <param name="fileBuffer"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetObject(string key, out byte[] fileBuffer)
        {
            Stream fileStream;
            int result = GetObject(key, out fileStream);
            // StreamToBytes pulls the whole object into memory. result is always 0 here, because
            // the stream overload throws instead of returning a failure code.
            fileBuffer = StreamToBytes(fileStream);
            //关闭流
            fileStream.Close();
            return result;
        }
        /// <summary>
        /// 获取文件流
        /// </summary>
        /// <param name="key"></param>
        /// <param name="fileStream"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetObject(string key, out Stream fileStream)
        {
            try
            {
                // The object's Content stream is handed back unread and unclosed, and the caller
                // must close it.
                OssObject ossObject = this.m_ossClient.GetObject(this.m_bucket, key.Replace(@"\", "/"));
                fileStream = ossObject.Content;
                // Only 0 is ever returned. Every failure path throws, so fileStream is never left
                // unassigned on a path that returns.
                return 0;
            }
            catch (OssException ex)
            {
                m_strMsg = string.Format("Get object failed. Error code: {0}; Error info: {1}. \nRequestID:{2}\tHostID:{3}",
                 ex.ErrorCode, ex.Message, ex.RequestId, ex.HostId);
                throw new AlritecException(m_strMsg);
            }
            catch (Exception ex)
            {
                m_strMsg = string.Format("Get object failed, {0}", ex.Message);
                throw new AlritecException(m_strMsg);
            }
        }
        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="key"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int DeleteObject(string key)
        {
            try
            {
                // This returns 0 on success. Failures are formatted and wrapped the same way as in
                // the other methods.
                this.m_ossClient.DeleteObject(this.m_bucket, key.Replace(@"\", "/"));
                return 0;
            }
            catch (OssException ex)
            {
                m_strMsg = string.Format("Delete object failed. Error code: {0}; Error info: {1}. \nRequestID:{2}\tHostID:{3}",
                 ex.ErrorCode, ex.Message, ex.RequestId, ex.HostId);
                throw new AlritecException(m_strMsg);
            }
            catch (Exception ex)
            {
                m_strMsg = string.Format("Delete object failed, {0}", ex.Message);
                throw new AlritecException(m_strMsg);
            }
        }


        /// <summary>
        /// Stream 转成 BYTE[]
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] StreamToBytes(Stream stream)
        {
            // Reads one byte at a time until ReadByte returns -1. An empty stream yields an empty
            // array, and the bytes are copied twice, once into the list and once into the final
            // array.
            List<byte> bytes = new List<byte>();
            while (true)
            {
                int temp = stream.ReadByte();
                if (temp == -1)//已达到流末尾  
                {
                    break;
                }
                bytes.Add((byte)temp);
            }
            return bytes.ToArray();
        }

        /// <summary>
        /// 获取文件的MD5值
        /// </summary>
        /// <param name="fs"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getMD5Hash(Stream fs)
        {

            // The MD5 result is 16 bytes, each written as two uppercase hex digits, giving a
            // 32-character string; for example, byte 0x0F becomes "0F".
            using (MD5 md5 = MD5.Create())
            {
                byte[] hashBytes = md5.ComputeHash(fs);
                StringBuilder strb = new StringBuilder();
                foreach (byte b in hashBytes)
                {
                    strb.Append(b.ToString("X2"));
                }
                return strb.ToString();
            }
        }
    }
}
