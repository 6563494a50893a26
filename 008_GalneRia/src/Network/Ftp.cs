using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace GalneRia.Network
{
    /// <summary>
    /// FTP组件 that FtpManage wraps: a connection to one FTP server with a current folder, and
    /// chunked transfers (Open... once, then Do... until it returns 0), over FtpWebRequest.
    /// </summary>
    public class Ftp : IDisposable
    {
        private const int ChunkSize = 8192;

        private Uri m_root;
        private NetworkCredential m_credential;
        private string m_currentDir = string.Empty;
        private bool m_isConnected;

        private Stream m_source;
        private Stream m_target;
        private FtpWebRequest m_request;
        private byte[] m_buffer = new byte[ChunkSize];

        /// <summary>
        /// 连接: address is "host[:port]" or "ftp://host[:port]/[folder]"; the login is checked
        /// by listing the root folder.
        /// </summary>
        public void Connect(string address, string userName, string password)
        {
            m_isConnected = false;
            string url = address.IndexOf("://", StringComparison.Ordinal) < 0 ? "ftp://" + address : address;
            m_root = new Uri(url.EndsWith("/", StringComparison.Ordinal) ? url : url + "/");
            m_credential = new NetworkCredential(userName, password);
            m_currentDir = string.Empty;
            using (FtpWebResponse response = (FtpWebResponse)CreateRequest(string.Empty, WebRequestMethods.Ftp.ListDirectory).GetResponse())
            {
            }
            m_isConnected = true;
        }

        public void Disconnect()
        {
            CloseTransfer();
            m_isConnected = false;
            m_currentDir = string.Empty;
        }

        public bool IsConnected
        {
            get { return m_isConnected; }
        }

        /// <summary>
        /// 回到根目录
        /// </summary>
        public void ChangRoot()
        {
            m_currentDir = string.Empty;
        }

        /// <summary>
        /// 进入当前目录下的子目录; the folder must exist.
        /// </summary>
        public void ChangeDir(string dir)
        {
            string path = m_currentDir + dir.Trim('/') + "/";
            using (FtpWebResponse response = (FtpWebResponse)CreateRequest(path, WebRequestMethods.Ftp.ListDirectory).GetResponse())
            {
            }
            m_currentDir = path;
        }

        /// <summary>
        /// 在当前目录下创建子目录
        /// </summary>
        public void MakeDir(string dir)
        {
            using (FtpWebResponse response = (FtpWebResponse)CreateRequest(m_currentDir + dir.Trim('/'), WebRequestMethods.Ftp.MakeDirectory).GetResponse())
            {
            }
        }

        /// <summary>
        /// 当前目录下的子目录名称
        /// </summary>
        public ArrayList ListDirectories()
        {
            ArrayList dirs = new ArrayList();
            using (FtpWebResponse response = (FtpWebResponse)CreateRequest(m_currentDir, WebRequestMethods.Ftp.ListDirectoryDetails).GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Unix listing: "drwxr-xr-x 2 owner group 4096 Dec 13 11:40 name";
                    // MS-DOS listing (IIS): "12-13-20  11:40AM       <DIR>          name"
                    Match dir = Regex.Match(line, @"^d\S*\s+\S+\s+\S+\s+\S+\s+\d+\s+\S+\s+\S+\s+\S+\s(?<name>.+)$|^\S+\s+\S+\s+<DIR>\s+(?<name>.+)$");
                    if (dir.Success)
                    {
                        dirs.Add(dir.Groups["name"].Value);
                    }
                }
            }
            return dirs;
        }

        /// <summary>
        /// 打开下载: sourcePath is relative to the current folder (or absolute from the root with
        /// a leading '/'); noOverwrite refuses an existing local targetPath.
        /// </summary>
        public void OpenDownload(string sourcePath, string targetPath, bool noOverwrite)
        {
            CloseTransfer();
            if (noOverwrite && File.Exists(targetPath))
            {
                throw new IOException("File already exists: " + targetPath);
            }
            FtpWebResponse response = (FtpWebResponse)CreateRequest(RemotePath(sourcePath), WebRequestMethods.Ftp.DownloadFile).GetResponse();
            m_source = response.GetResponseStream();
            m_target = new FileStream(targetPath, FileMode.Create, FileAccess.Write);
        }

        /// <summary>
        /// 下载一块数据; returns the bytes moved, 0 when the file is complete.
        /// </summary>
        public long DoDownload()
        {
            return DoTransfer(false);
        }

        /// <summary>
        /// 打开上传: the local file goes to the current folder under its own name; noOverwrite
        /// refuses a file that already exists there.
        /// </summary>
        public void OpenUpload(string filePath, bool noOverwrite)
        {
            CloseTransfer();
            string name = Path.GetFileName(filePath);
            if (noOverwrite && RemoteFileExists(name))
            {
                throw new IOException("File already exists: " + name);
            }
            FileStream file = File.OpenRead(filePath);
            OpenUploadStream(file, name);
        }

        public long DoUpload()
        {
            return DoTransfer(true);
        }

        /// <summary>
        /// 打开内存上传: the stream's content goes to the current folder as fileName.
        /// </summary>
        public void OpenStreamUpload(Stream stream, string fileName)
        {
            CloseTransfer();
            OpenUploadStream(stream, fileName);
        }

        public long DoMemoryUpload()
        {
            return DoTransfer(true);
        }

        public void Dispose()
        {
            Disconnect();
        }

        private void OpenUploadStream(Stream source, string name)
        {
            m_request = CreateRequest(RemotePath(name), WebRequestMethods.Ftp.UploadFile);
            m_source = source;
            m_target = m_request.GetRequestStream();
        }

        private long DoTransfer(bool upload)
        {
            if (m_source == null)
            {
                return 0;
            }
            int read = m_source.Read(m_buffer, 0, m_buffer.Length);
            if (read > 0)
            {
                m_target.Write(m_buffer, 0, read);
                return read;
            }
            // End of data: closing the upload stream and reading the reply completes the transfer.
            CloseTransfer();
            return 0;
        }

        private void CloseTransfer()
        {
            if (m_source != null)
            {
                m_source.Close();
                m_source = null;
            }
            if (m_target != null)
            {
                m_target.Close();
                m_target = null;
            }
            if (m_request != null)
            {
                FtpWebRequest request = m_request;
                m_request = null;
                using (request.GetResponse())
                {
                }
            }
        }

        private bool RemoteFileExists(string name)
        {
            // The folder is listed by name (NLST); SIZE is refused by some servers in ASCII mode.
            string path = RemotePath(name);
            int slash = path.LastIndexOf('/');
            string file = path.Substring(slash + 1);
            using (FtpWebResponse response = (FtpWebResponse)CreateRequest(path.Substring(0, slash + 1), WebRequestMethods.Ftp.ListDirectory).GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line == file || line.EndsWith("/" + file, StringComparison.Ordinal))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private string RemotePath(string path)
        {
            path = path.Replace('\\', '/');
            return path.StartsWith("/", StringComparison.Ordinal) ? path.TrimStart('/') : m_currentDir + path;
        }

        private FtpWebRequest CreateRequest(string path, string method)
        {
            if (m_root == null)
            {
                throw new InvalidOperationException("Not connected to an FTP server.");
            }
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(m_root, path));
            request.Method = method;
            request.Credentials = m_credential;
            request.UseBinary = true;
            request.UsePassive = true;
            request.KeepAlive = false;
            return request;
        }
    }
}
