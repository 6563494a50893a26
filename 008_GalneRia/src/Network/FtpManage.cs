/*
 * Wraps an Ftp component to connect to a server, move into a remote directory, download files, and
 * upload files or in-memory XML text. Connect records the address in Url, ChangDir records the
 * requested directory in Path, and Disconnect clears both. Each transfer opens on the component,
 * then calls a step method until it reports zero or fewer bytes. Connect and both upload methods
 * catch exceptions, store a message in LastError and return false; ChangDir stores a message and
 * rethrows; Download lets exceptions reach the caller. Dispose releases the component once,
 * guarded by a flag.
 */
using System;
using System.Text;
using System.IO;
using System.Data;
using System.Collections;
using System.Globalization;

namespace GalneRia.Network
{
    /// <summary>
    /// FTP管理后台服务层功能
    /// </summary>
    public class FtpManage : IDisposable
    {
        #region Construction
        /// <summary>
        /// FTP管理后台服务层功能构造函数
        /// </summary>
        public FtpManage()
        {
            //重新设置成员变量
            this.Reset();
        }

        /// <summary>
        /// 重新设置成员变量
        /// </summary>
        protected void Reset()
        {
            //设置内部变量
            m_ftpComponent = new Ftp();
            // Reset runs from the constructor, so every instance starts with a fresh component,
            // empty error, Url and Path, and the disposed flag cleared so Dispose will release
            // this component.
            m_lastError = string.Empty;
            m_url = string.Empty;
            m_path = string.Empty;
            m_isDisposed = false;
        }
        #endregion  // Construction

        #region IDispose Interface Function

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            //释放所有资源
            this.Dispose(true);
            //GC收集时，不调用析构函数
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 销毁和释放资源
        /// </summary>
        /// <param name="e">true为用户调用，false为系统调用</param>
        private  void Dispose(bool e)
        {
            //是否已销毁
            if (this.m_isDisposed == false)
            {
                //是否用户调用
                if (e == true)
                {
                    //释放FTP资源
                    m_ftpComponent.Dispose();
                }
            }
            //已销毁
            this.m_isDisposed = true;
        }
        #endregion  //IDisposeInterfaceFunction

        /// <summary>
        /// 连接FTP服务器
        /// </summary>
        /// <param name="address">FTP地址</param>
        /// <param name="userName">FTP用户</param>
        /// <param name="password">FTP密码</param>
        /// <returns>是否成功</returns>
        public bool Connect(string address,string userName,string password)
        {
            // Any exception from the component makes Connect return false, with the message,
            // address and stack trace formatted into LastError through a resource template; Url
            // keeps its previous value.
            try
            {
                //调用ftp进行连接
                m_ftpComponent.Connect(address, userName, password);
            }
            catch (Exception ex)
            {
                //内部变量赋值
                m_lastError = string.Format(CultureInfo.CurrentCulture, StringResources.GetString(7290) ,ex.Message,address,ex.StackTrace);
                return false;
            }

            //内部成员变量
            m_url = address;

            // Url is set only after the component connects without throwing.
            return true;
        }

        /// <summary>
        /// 断开与FTP服务器的连接
        /// </summary>
        /// <returns>是否成功</returns>
        public bool Disconnect()
        {
            //断开FTP服务器的连接 
            m_ftpComponent.Disconnect();
            //内部变量赋值
            m_path = string.Empty;
            // Clearing Path and Url keeps stale server details from showing after a disconnect;
            // the method returns true unless the component's Disconnect throws.
            m_url = string.Empty;
            return true;
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="sourcePath">源文件路径</param>
        /// <param name="targetPath">目录文件路径</param>
        /// <param name="replace">是否覆盖</param>
        /// <returns>是否成功</returns>
        public bool Download(string sourcePath, string targetPath, bool replace)
        {
            //打开文件下载
            m_ftpComponent.OpenDownload(sourcePath, targetPath, !replace);

            //数据字节的总数
            Int64 readbytes = 0;

            // replace is passed inverted to OpenDownload. Each DoDownload call moves one chunk,
            // and a positive count just continues through the empty branch; zero or a negative
            // count ends the loop. Exceptions are not caught here, so a true result only means the
            // loop finished.
            do
            {
                //下载数据
                readbytes = m_ftpComponent.DoDownload();
                //检测数据是否下载完毕
                if (readbytes > 0)
                {
                    ;
                }
                else
                {
                    break;
                }
            }
            while (true);

            return true;
        }

        /// <summary>
        /// 上传Xml
        /// </summary>
        /// <param name="content">Xml字符串</param>
        /// <param name="fileName">服务器文件名称</param>
        /// <returns>是否成功</returns>
        public bool UploadXml(string content, string fileName)
        {
            try
            {
                // GetBytes adds no byte order mark, so the upload carries exactly the encoded
                // text; for example "<a/>" becomes 4 bytes. The stream is read-only over that
                // array.
                byte[] array = Encoding.UTF8.GetBytes(content);
                MemoryStream memory = new MemoryStream(array, false);
                m_ftpComponent.OpenStreamUpload(memory, fileName);
                Int64 writebytes = 0;
                do
                {
                    // Each DoMemoryUpload call sends the next part of the stream; zero or fewer
                    // bytes ends the loop.
                    writebytes = m_ftpComponent.DoMemoryUpload();
                    if (writebytes > 0)
                    {
                        ;
                    }
                    else
                    {
                        break;
                    }
                }
                while (true);
            }
            catch (Exception ex)
            {
                // Only the exception message is kept here, unlike Connect, which also records the
                // address and stack trace.
                m_lastError = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="replace">是否覆盖</param>
        /// <returns>是否成功</returns>
        public bool Upload(string filePath, bool replace)
        {
            // Same open-then-step pattern as Download, with replace inverted for OpenUpload, but
            // failures are caught, stored in LastError and turned into false.
            try
            {
                //打开文件上传
                m_ftpComponent.OpenUpload(filePath, !replace);
                //数据字节的总数
                Int64 writebytes = 0;
                do
                {
                    //上传数据
                    writebytes = m_ftpComponent.DoUpload();
                    //检测是否上传成功
                    if (writebytes > 0)
                    {
                        ;
                    }
                    else
                    {
                        break;
                    }
                }
                while (true);

               
            }
            catch (Exception ex)
            {
				m_lastError = ex.Message;
				return false;
            }
            return true;
        }

        /// <summary>
        /// 与服务器是否已连接
        /// </summary>
        public bool IsConnected
        {
            // The value is read from the component each time, not derived from Url.
            get
            {
                //获取FTP连接值
                return m_ftpComponent.IsConnected;
            }
        }

        /// <summary>
        /// 设置上传下载目录
        /// </summary>
        /// <param name="virtualDir">虚拟目录</param>
        public void ChangDir(string virtualDir)
        {
            //将目录变量的当前设置为根目录
            m_ftpComponent.ChangRoot();
            
            //临时变量
            string path = virtualDir;

            // Holds the last listing entry examined, so the catch block can name it in the error
            // message.
            string subdir = string.Empty;

            try
            {
                //检测Path是否有值
                if (string.IsNullOrEmpty(virtualDir))
                {
                    // A null or empty path leaves the component at its root and returns before
                    // Path is assigned, so Path keeps its previous value.
                    return;
                }
                //检测路径前面是否有路径符号
                if (virtualDir.Substring(0, 1) != StringResources.GetString(950) )
                {
                    virtualDir = virtualDir.Insert(0, StringResources.GetString(950) );
                }
                // Splitting on '/' yields empty entries for leading or doubled separators; for
                // example "x//y" gives "x", "", "y". The check below skips the empty ones.
                string[] subdirs = virtualDir.Split('/');

                for (Int32 i = 0; i < subdirs.Length; i++)
                {
                    if (!string.IsNullOrEmpty(subdirs[i]))
                    {
                        //获取子目录
                        ArrayList dirArray = m_ftpComponent.ListDirectories();
                        //检测目录是否存在
                        bool flag = false;
                        // The directory listing is fetched again for each segment because the
                        // component has moved one level deeper since the last fetch.
                        for (Int32 n = 0; n < dirArray.Count; n++)
                        {
                            subdir = (string)dirArray[n];
                            string tempString=string.Empty;
                           
                            // Entries shorter than the segment are skipped, which keeps the
                            // Substring start index from going negative.
                            if (subdir.Length >=subdirs[i].Length)
                            {
                                // An entry matches when its trailing characters, as many as the
                                // segment has, equal the segment ignoring case after trimming. For
                                // example, for segment "logs" (4 chars), the entry "dir Logs" ends
                                // in "Logs" and matches.
                                tempString = subdir.Substring(subdir.Length - subdirs[i].Length);

                                
                                if (string.Compare(subdirs[i], tempString.Trim(),true,CultureInfo.CurrentCulture) == 0)
                                {
                                    flag = true;
                                    break;
                                }                                
                            }                           
                        }
                        // When no entry matched, the segment is created first, so the ChangeDir
                        // below always targets a directory that has just been listed or made.
                        if (!flag)
                        {
                            //创建子目录
                            m_ftpComponent.MakeDir(subdirs[i]);
                        }
                        //当前子目录
                        m_ftpComponent.ChangeDir(subdirs[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                // The last examined entry and the exception message go into LastError, then the
                // exception is rethrown unchanged; Path is not updated on this path.
                m_lastError =string.Format(CultureInfo.CurrentCulture, StringResources.GetString(7334) ,subdir,ex.Message);
                throw;
            }
            //内部变量赋值
            m_path = path;
        }

        #region Property

        /// <summary>
        /// FTP最近错误信息
        /// </summary>
        public string LastError
        {
            get
            {
                return m_lastError;
            }
            set
            {
                m_lastError = value;
            }
        }

        /// <summary>
        /// FTP的URI地址
        /// </summary>
        public string Url
        {
            get
            {
                return m_url;
            }
            // Assigning Url or Path only changes the stored string; the component is not
            // reconnected or moved.
            set
            {
                m_url = value;
            }
        }

        /// <summary>
        /// FTP的路径地址
        /// </summary>
        public string Path
        {
            get
            {
                return m_path;
            }
            set
            {
                m_path = value;
            }
        }
        #endregion  //Property

        #region Variable

        /// <summary>
        /// 是否已销毁
        /// </summary>
        private bool m_isDisposed;

        /// <summary>
        /// FTP控件实例
        /// </summary>
        private Ftp m_ftpComponent;

        /// <summary>
        /// 内部成员对象:最后一个错误信息
        /// </summary>
        private string m_lastError;

        /// <summary>
        /// 内部成员对象:FTP的地址路径
        /// </summary>
        private string m_url;

        /// <summary>
        /// 内部成员对象:FTP的路径
        /// </summary>
        private string m_path;
        #endregion  //Variable
    }
}
