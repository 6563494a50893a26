/*
 * Moves files to and from an FTP server and runs single FTP commands on it (delete, rename, make
 * directory, timestamp, size and two kinds of listing) through FtpWebRequest. The constructor
 * stores a host prefix, user name and password. Every instance method except DownloadFile builds
 * its URI as host + "/" + path and attaches those credentials. Each call puts a new request into
 * the shared ftpRequest field and may overwrite ftpResponse and ftpStream, so these fields
 * describe only the latest call. Most methods catch their exceptions and return "1", a value, the
 * exception text or null; the static GetFtpFileSize lets exceptions reach its caller.
 */
using System;
using System.Net;
using System.IO;

namespace DRASATRA.Client.Page.Common
{
    /// <summary>
    /// 类说明：文件传输类
    /// </summary>
    public class FTPHelper
    {
        private string host;
        private string user;
        private string pass;
        /// <summary>
        /// Shared by all instance methods and set back to null after a successful call; after an
        /// exception it still holds that call's request.
        /// </summary>
        FtpWebRequest ftpRequest = null;
        FtpWebResponse ftpResponse = null;
        Stream ftpStream = null;
        /// <summary>
        /// Chunk size in bytes for the copy loops in DownloadFile and UploadFile. A 5000-byte file
        /// is copied in reads of 2048, 2048 and 904 bytes, and a read of 0 then ends the loop.
        /// </summary>
        int bufferSize = 2048;

        public FTPHelper(string hostIP, string userName, string password)
        {
            this.host = hostIP;
            this.user = userName;
            this.pass = password;
        }

        /// <summary>
        /// Leaves host, user and pass null. That is enough for DownloadFile, which reads none of
        /// them, but the other instance methods would then build a URI that starts with "/".
        /// </summary>
        public FTPHelper()
        {

        }

        /// <summary>
        /// Copies remoteFile, taken as a complete URI, into localFile, which FileMode.Create
        /// creates or truncates. No credentials are set here, unlike the other instance methods.
        /// Returns "1" on success; otherwise it returns the exception text, so callers compare with
        /// "1" rather than test for an empty string.
        /// </summary>
        public string DownloadFile(string remoteFile, string localFile)
        {
            string result = "";
            try
            {
                ftpRequest = (FtpWebRequest)FtpWebRequest.Create(remoteFile);
                ftpRequest.Method = WebRequestMethods.Ftp.DownloadFile;
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                ftpStream = ftpResponse.GetResponseStream();
                FileStream localFileStream = new FileStream(localFile, FileMode.Create);
                byte[] byteBuffer = new byte[bufferSize];
                // Read returns 0 only at end of stream, so the loop copies exactly the bytes the
                // server sends. Write uses bytesRead rather than bufferSize, so the last short
                // chunk gets no padding.
                int bytesRead = ftpStream.Read(byteBuffer, 0, bufferSize);
                while (bytesRead > 0)
                {
                    localFileStream.Write(byteBuffer, 0, bytesRead);
                    bytesRead = ftpStream.Read(byteBuffer, 0, bufferSize);
                }
                localFileStream.Close();
                ftpStream.Close();
                ftpResponse.Close();
                ftpRequest = null;
                result = "1"; ;
            }
            catch (WebException ex)
            {

                // A WebException and any other exception are handled the same way: the full text
                // from ToString is returned.
                result = ex.ToString();
            }
            catch (Exception ex)
            {
                result = ex.ToString();
            }

            return result;
        }

        /// <summary>
        /// Sends localFile to host + "/" + remoteFile in binary, passive mode with the stored
        /// credentials. result starts at "0" to mark that nothing has failed. Any exception from
        /// building the request, opening either stream or closing them replaces it with that
        /// exception's text.
        /// </summary>
        public string UploadFile(string remoteFile, string localFile)
        {
            string result = "0";
            try
            {
                ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + remoteFile);
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.UploadFile;

                // The request stream is opened before the local file. If localFile does not exist,
                // FileMode.Open throws and the outer catch returns that text.
                ftpStream = ftpRequest.GetRequestStream();
                FileStream localFileStream = new FileStream(localFile, FileMode.Open);
                byte[] byteBuffer = new byte[bufferSize];
                int bytesRead = localFileStream.Read(byteBuffer, 0, bufferSize);
                try
                {
                    // Loops until the local file's Read returns 0 at end of file. Each chunk is
                    // written with its real length.
                    while (bytesRead != 0)
                    {
                        ftpStream.Write(byteBuffer, 0, bytesRead);
                        bytesRead = localFileStream.Read(byteBuffer, 0, bufferSize);
                    }
                }
                catch (Exception ex)
                {
                    result = ex.ToString();
                }
                localFileStream.Close();
                // Closing the request stream ends the data transfer to the server.
                ftpStream.Close();
                ftpRequest = null;

                // A write error the inner catch set is kept; only a clean write reports "1".
                if (result == "0") result = "1";
            }
            catch (Exception ex)
            {

                result = ex.ToString();
            }

            return result;
        }

        /// <summary>
        /// Sends a delete for host + "/" + deleteFile. GetResponse throws a WebException when the
        /// server answers with an error status, so reaching the next line means the command was
        /// accepted and "1" is returned.
        /// </summary>
        public string Delete(string deleteFile)
        {
            string result = "0";
            try
            {
                ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + deleteFile);
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.DeleteFile;
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                ftpResponse.Close();
                ftpRequest = null;

                result = "1"; ;
            }
            catch (Exception ex)
            {

                result = ex.ToString();
            }

            return result;
        }
        /// <summary>
        /// Renames host + "/" + currentFileNameAndPath. newFileName goes into RenameTo unchanged,
        /// without the host prefix that the source path gets. Returns "1" or the exception text.
        /// </summary>
        public string Rename(string currentFileNameAndPath, string newFileName)
        {
            string result = "0";
            try
            {
                ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + currentFileNameAndPath);
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.Rename;
                ftpRequest.RenameTo = newFileName;
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                ftpResponse.Close();
                ftpRequest = null;
                result = "1"; ;
            }
            catch (Exception ex)
            {

                result = ex.ToString();
            }
            return result;
        }

        /// <summary>
        /// Creates one directory at host + "/" + newDirectory. Returns "1" if the server accepts
        /// it; if it refuses, GetResponse throws and the exception text is returned.
        /// </summary>
        public string CreateDirectory(string newDirectory)
        {
            string result = "0";
            try
            {
                ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + newDirectory);
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.MakeDirectory;
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                ftpResponse.Close();
                ftpRequest = null;
                result = "1"; ;
            }
            catch (Exception ex)
            {

                result = ex.ToString();
            }
            return result;
        }

        /// <summary>
        /// Returns the file's timestamp, which comes in the response's LastModified, as
        /// "yyyy-MM-dd HH:mm:ss", or the exception text on failure.
        /// </summary>
        public string GetFileCreatedDateTime(string fileName)
        {
            string result = "";
            try
            {
                ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + fileName);
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.GetDateTimestamp;
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                ftpStream = ftpResponse.GetResponseStream();
                StreamReader ftpReader = new StreamReader(ftpStream);
                // The custom format uses the 24-hour clock (HH), so 2 p.m. appears as 14, and the
                // fields are zero-padded.
                string fileInfo = ftpResponse.LastModified.ToString("yyyy-MM-dd HH:mm:ss");
                try
                {
                    // The body is read and thrown away only so the stream is drained before it is
                    // closed.
                    ftpReader.ReadToEnd();
                }
                catch (Exception ex)
                {
                    result = ex.ToString();
                }
                ftpReader.Close();
                ftpStream.Close();
                ftpResponse.Close();
                ftpRequest = null;
                // The timestamp is in the response, so an error reading the (empty) body does not
                // lose it.
                result = fileInfo;
            }
            catch (Exception ex)
            {
                result = ex.ToString();
            }
            return result;
        }

        /// <summary>
        /// Returns the size in bytes, which comes in the response's ContentLength, not the body,
        /// or the exception text on failure.
        /// </summary>
        public string GetFileSize(string fileName)
        {
            string result = "";
            try
            {
                ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + fileName);
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.GetFileSize;
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                ftpStream = ftpResponse.GetResponseStream();
                StreamReader ftpReader = new StreamReader(ftpStream);
                // The size is taken from the response before the body is drained and turned into
                // plain decimal text, so a 2048-byte file gives "2048".
                string fileInfo = ftpResponse.ContentLength.ToString();
                try
                {
                    // ReadToEnd consumes the whole body, and Peek then returns -1. So the loop
                    // runs once when there is a body and not at all when it is empty.
                    while (ftpReader.Peek() != -1)
                    {
                        ftpReader.ReadToEnd();
                    }
                }
                catch (Exception ex)
                {
                    result = ex.ToString();
                }
                ftpReader.Close();
                ftpStream.Close();
                ftpResponse.Close();
                ftpRequest = null;
                // Replaces any body-read error text from the catch above, because the size is
                // already known.
                result = fileInfo;
            }
            catch (Exception ex)
            {
                result = ex.ToString();
            }
            return result;
        }

        /// <summary>
        /// Lists the entry names of host + "/" + directory with the ListDirectory method, one array
        /// element per line the server sends. Returns null when the request or the read fails.
        /// </summary>
        public string[] DirectoryListSimple(string directory)
        {
            try
            {
                ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + directory);
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.ListDirectory;
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                ftpStream = ftpResponse.GetResponseStream();
                StreamReader ftpReader = new StreamReader(ftpStream);
                // Starts as null; += treats a null string as empty, so the lines a and b build
                // "a|b|".
                string directoryRaw = null;
                bool readFailed = false;
                try
                {
                    while (ftpReader.Peek() != -1)
                    {
                        directoryRaw += ftpReader.ReadLine() + "|";
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                    readFailed = true;
                }
                ftpReader.Close();
                ftpStream.Close();
                ftpResponse.Close();
                ftpRequest = null;
                // A listing cut off by an error is not returned as if it were whole.
                if (readFailed)
                {
                    return null;
                }
                try
                {
                    // Every line adds a trailing "|", so Split leaves an empty last element:
                    // "a|b|" gives { "a", "b", "" }. For a listing with no lines, directoryRaw is
                    // still null, so Split throws and the catch below logs it.
                    string[] directoryList = directoryRaw.Split("|".ToCharArray());
                    return directoryList;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }
            catch (Exception ex)
            {
                // A failed request or login gives null, not the empty listing { "" }.
                Console.WriteLine(ex.ToString());
                return null;
            }
            // Reached only when the split above throws, that is, for an empty listing. The caller
            // then gets one empty name instead of null.
            string[] downloadFiles = { "" };
            return downloadFiles;
        }

        /// <summary>
        /// Works like DirectoryListSimple but sends ListDirectoryDetails. Each element is therefore
        /// a whole listing line as the server formats it, with attributes, rather than just a name.
        /// </summary>
        public string[] DirectoryListDetailed(string directory)
        {
            try
            {
                ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + directory);
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                ftpStream = ftpResponse.GetResponseStream();
                StreamReader ftpReader = new StreamReader(ftpStream);
                string directoryRaw = null;
                bool readFailed = false;
                try
                {
                    while (ftpReader.Peek() != -1)
                    {
                        directoryRaw += ftpReader.ReadLine() + "|";
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                    readFailed = true;
                }
                ftpReader.Close();
                ftpStream.Close();
                ftpResponse.Close();
                ftpRequest = null;
                // A listing cut off by an error is not returned as if it were whole.
                if (readFailed)
                {
                    return null;
                }
                try
                {
                    // As in the simple listing, the trailing "|" leaves an empty final element. An
                    // empty listing leads to { "" } below.
                    string[] directoryList = directoryRaw.Split("|".ToCharArray());
                    return directoryList;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }
            catch (Exception ex)
            {
                // A failed request or login gives null, not the empty listing { "" }.
                Console.WriteLine(ex.ToString());
                return null;
            }
            string[] downloadFiles = { "" };
            return downloadFiles;
        }

        /// <summary>
        /// Size query on a full URI string that does not use the instance fields. Unlike
        /// GetFileSize, it returns a long and lets exceptions from new Uri, GetResponse or the cast
        /// reach the caller.
        /// </summary>
        public static long GetFtpFileSize(string uri)
        {
            //根据uri创建FtpWebRequest对象 
            FtpWebRequest ftpWebRequest = (FtpWebRequest)FtpWebRequest.Create(new Uri(uri));

            //指定执行什么命令
            ftpWebRequest.Proxy = null;
            ftpWebRequest.Credentials = new NetworkCredential("", "");
            ftpWebRequest.Method = WebRequestMethods.Ftp.GetFileSize;

            FtpWebResponse response = (FtpWebResponse)ftpWebRequest.GetResponse();
            long contentLength = response.ContentLength;
            // The length has already been copied into contentLength, so the response can be closed
            // before returning.
            response.Close();
            return contentLength;
        }
    }
}
