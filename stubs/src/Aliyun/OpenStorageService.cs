// Stand-in for the old Aliyun OSS .NET SDK (Aliyun.OpenServices.dll 1.x, namespace
// Aliyun.OpenServices.OpenStorageService), which no package registry serves. Only the members
// GalneRia's AliyunOSS calls are here. Instead of the OSS service, a bucket is a folder on this
// machine: the endpoint, when it is a local folder or a file:// URI, is the root; otherwise the
// root is <temp>/oss/<endpoint host>. Objects are files under <root>/<bucket>/<key>.
using System;
using System.Collections.Generic;
using System.IO;

namespace Aliyun.OpenServices.OpenStorageService
{
    public class OssClient
    {
        private readonly string root;

        /// <summary>
        /// accessId and accessKey are ignored in this stub, so a wrong or empty key never fails
        /// here; the real client signs every request to the service with them.
        /// </summary>
        public OssClient(string endpoint, string accessId, string accessKey)
        {
            Uri uri;
            if (Uri.TryCreate(endpoint, UriKind.Absolute, out uri) && !uri.IsFile)
            {
                root = Path.Combine(Path.GetTempPath(), "oss", uri.Host);
            }
            else
            {
                root = uri != null ? uri.LocalPath : endpoint;
            }
        }

        public void PutObject(string bucketName, string key, Stream content, ObjectMetadata metadata)
        {
            string file = ObjectPath(bucketName, key);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (FileStream fs = File.Create(file))
            {
                content.CopyTo(fs);
                if (metadata != null && metadata.ContentLength != fs.Length)
                {
                    fs.Close();
                    File.Delete(file);
                    throw new OssException("IncompleteBody", "The content length does not match the body sent.");
                }
            }
        }

        public OssObject GetObject(string bucketName, string key)
        {
            string file = ObjectPath(bucketName, key);
            if (!File.Exists(file))
            {
                throw new OssException("NoSuchKey", "The specified key does not exist.");
            }
            return new OssObject { Content = new MemoryStream(File.ReadAllBytes(file)) };
        }

        public void DeleteObject(string bucketName, string key)
        {
            File.Delete(ObjectPath(bucketName, key));
        }

        private string ObjectPath(string bucketName, string key)
        {
            string bucket = Path.Combine(root, bucketName);
            if (!Directory.Exists(bucket))
            {
                throw new OssException("NoSuchBucket", "The specified bucket does not exist.");
            }
            return Path.Combine(bucket, key.Replace('/', Path.DirectorySeparatorChar));
        }
    }

    public class ObjectMetadata
    {
        public ObjectMetadata()
        {
            UserMetadata = new Dictionary<string, string>();
        }

        public IDictionary<string, string> UserMetadata { get; private set; }
        public string CacheControl { get; set; }
        public long ContentLength { get; set; }
        public string ETag { get; set; }
        public string ContentType { get; set; }
    }

    public class OssObject
    {
        public Stream Content { get; internal set; }
    }

    public class OssException : Exception
    {
        public OssException(string errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
            // RequestId and HostId are made up locally in this stub, while the real exception
            // carries the values the service sent back.
            RequestId = Guid.NewGuid().ToString("N").ToUpperInvariant();
            HostId = Environment.MachineName;
        }

        public string ErrorCode { get; private set; }
        public string RequestId { get; private set; }
        public string HostId { get; private set; }
    }
}
