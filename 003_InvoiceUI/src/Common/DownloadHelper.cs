/*
 * Downloads a remote file over HTTP into a local path through one shared instance. HttpDownload
 * first asks FileExists, which sends a GET and accepts only a positive Content-Length. An existing
 * local file is reported as success at once. Otherwise it creates the file, copies the response in
 * 512-byte chunks until the byte count reaches Content-Length or 20 reads have come back empty,
 * and deletes the file again when the copy did not finish.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace InvoiceUI.Common
{
    class DownloadHelper
     {
         /// <summary>
         /// Created once when the type is first used and exposed through Instance; the public
         /// constructor does not stop other instances from being made.
         /// </summary>
         static DownloadHelper instance = new DownloadHelper();
         public static DownloadHelper Instance => instance;
 
         private string host;
 
         private string user;
 
         private string pass;
 
         private FtpWebRequest ftpRequest;
 
         private FtpWebResponse ftpResponse;
 
         private Stream ftpStream;
 
         private int bufferSize = 2048;

         //定义下载状态事件
         public delegate void DownloadEvent(double pos);
 
         public DownloadHelper()
         {
 
         }
 
         /// <summary>
         /// 判断远程文件是否存在
         /// </summary>
         /// <param name="remoteFile">远程文件地址</param>
         private bool FileExists(String remoteFile)
         {
             // A GET response with a positive Content-Length means the file exists; a zero or
             // unknown (-1) length, or any exception such as a 404 or network error, yields false.
             try
             {
                 //创建一个http请求
                 HttpWebRequest request = (HttpWebRequest)WebRequest.Create(remoteFile);
                 //强制请求为http以防返回FTPWebReqeust类
                 HttpWebResponse response = (HttpWebResponse)request.GetResponse();
 
                 long fileSize = response.ContentLength; //得到文件大小
                 if (fileSize > 0)
                 {
                     response.Close();
                     return true;
                 }
                 else
                 {
                     response.Close();
                     return false;
                 }
 
             }
             catch
             {
                 return false;
             }
         }
 
         /// <summary>
         /// 通过http协议下载文件
         /// </summary>
         /// <param name="localFile">本地文件地址</param>
         /// <param name="remoteFile">远程文件地址</param>
         /// <returns></returns>
         public bool HttpDownload(String localFile, String remoteFile)
         {
             //检测远程文件是否存在
             if (!FileExists(remoteFile))
             {
                 return false;
             }
             //设置参数
             HttpWebRequest request = null;
             //发送请求并获取相应回应数据
             Stream responseStream = null;
             FileStream fs = null;
             bool done = false;
             // An existing local file counts as already downloaded and is reported as success
             // without being read or compared.
             if (File.Exists(localFile)){
                 try{
                     return true;
                 }catch (System.Exception e){
                     System.Console.WriteLine(e.Message);
                     System.Console.WriteLine(e.StackTrace);
                     throw e;
                 }
             }else{
                 //实例化本地流对象
                 try
                 {
                     //创建一个http请求
                     request = (HttpWebRequest)WebRequest.Create(remoteFile);
                     // CreateNew throws if the file appeared in the meantime; fs then stays null,
                     // so the finally block cannot delete a file this call did not create.
                     fs = new FileStream(localFile, FileMode.CreateNew);
                     //设置开始读取位置
                     request.AddRange((int)fs.Length);//设置Range值，断点下载
                     responseStream = request.GetResponse().GetResponseStream();
                     //读取文件
                     byte[] buffer = new byte[512];
                     long fileSize = 0;
                     long readSize = 0;
                     int tryNum = 0;
                     
                     int size = 0;
                     //断点续传所需代码
                     fileSize = request.GetResponse().ContentLength;
                     //获取Http流响应大小
                     size = responseStream.Read(buffer, 0, buffer.Length);
 
                     //读取并写入本地流
                     while (readSize < fileSize && tryNum < 20)
                     {
                         // Each pass writes the chunk read before it, so for a 1000-byte file the
                         // chunks 512 and 488 bring readSize to 1000 and end the loop.
                         readSize += size;
                         fs.Write(buffer, 0, size);
                         // Percentage done, e.g. 512 of 1000 bytes gives 51.2.
                         double process = readSize * 100.00 / fileSize;
                         size = responseStream.Read(buffer, 0, buffer.Length);
                         // Empty reads are counted over the whole download and never reset; after
                         // 20 of them, about four seconds of 200 ms pauses, the loop stops.
                         if (size == 0)
                         {
                             Thread.Sleep(200);
                             tryNum++;
                         }
                     }
                     // Giving up here leaves done false, so the finally block removes the partial
                     // file.
                     if (tryNum >= 20)
                     {
                         //未正常下载完成
                         return false;
                     }
                     done = true;
                 }
                 catch (System.Exception e)
                 {
                     // Any failure in creating, requesting or reading yields false rather than an
                     // exception, and the finally block still closes both streams.
                     return false;
                 }
                 finally
                 {
                     if (responseStream != null)
                         responseStream.Close();
                     if (fs != null)
                     {
                         fs.Close();
                         // A download that did not finish leaves no partial file behind.
                         if (!done)
                         {
                             try { File.Delete(localFile); } catch { }
                         }
                     }
                 }
                 // Reached only when the loop finished and done was set.
                 return true;
             }
         }
    }
}
