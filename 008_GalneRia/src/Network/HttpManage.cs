/*
 * Builds and sends a WebRequest and returns the response text. Callers set PostMode, optionally
 * buffer body bytes with AddPostItem or AddPostFile, then call SendWebRequest or SendRequest. A
 * send sets the method and content type from the mode and attaches a proxy cached in a static
 * field shared by all instances. It then writes the buffered body and reads the reply in
 * PostEncoding. Errors during the send are caught, stored in LastError, and reported as false or
 * 1. A non-empty buffered body is consumed by the send, so items must be added again for the next
 * request.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Web;
using System.Text.RegularExpressions;
using System.Security.Cryptography.X509Certificates;

namespace GalneRia.Network
{
  /// <summary>
  /// 网络连接管理
  /// </summary>
  /// <filename>HttpManage.cs</filename>
  public class HttpManage : IDisposable
  {
    private PostMode _PostMode;//发送模式
    private WebRequest request;//网络请求对象
    private WebResponse response;//网络响应对象
    private MemoryStream postStream;//POST数据内存流
    private BinaryWriter PostItemWriter;//POST写入流
    private Encoding PostEncoding;//编码方式
    private string lastError = string.Empty;//最后一次错误信息
    /// <summary>
    /// Static, so the proxy is built once per process and reused by every instance.
    /// </summary>
    private static WebProxy dfltProxy;//默认代理
    private string configPath = string.Empty;//各种Web配置文件目录

    /// <summary>
    /// 初始化
    /// </summary>
    public HttpManage()
    {
      lastError = string.Empty;
      configPath = string.Empty;
      PostEncoding = Encoding.UTF8;
    }

    #region Private Method

    /// <summary>
    /// 初始化Proxy
    /// </summary>
    /// <returns>初始化完成后的Proxy</returns>
    private WebProxy GetProxy()
    {
      if (null != dfltProxy)
        return dfltProxy;
      // The cache is filled before the file check, so a missing config file on the first call
      // leaves an empty proxy that later calls return without reading the file.
      dfltProxy = new WebProxy();
      // With no ConfigPath set, the default is NET.Param.config in the application base directory,
      // and the resolved path is stored back into configPath.
      configPath = string.IsNullOrEmpty(configPath) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NET.Param.config") : configPath;
      if (!File.Exists(configPath))
        return new WebProxy();
      //代理服务器地址
      Common.ServerConfiguration.Path = configPath;
      string proxyAddress = Common.ServerConfiguration.GetItem(@"WebProxy", "Address");
      if (!string.IsNullOrEmpty(proxyAddress))
        dfltProxy.Address = new Uri(proxyAddress);
      //代理服务器授权信息
      if (dfltProxy.Address != null)
      {
        string proxyUserName = Common.ServerConfiguration.GetItem(@"WebProxy", "UserName");
        //密码原文加密
        string proxyPassWord = Security.SecurityUtility.GetPassword(Common.ServerConfiguration.GetItem(@"WebProxy", "PassWord"));
        string proxyDomain = Common.ServerConfiguration.GetItem(@"WebProxy", "Domain");
        dfltProxy.Credentials = new NetworkCredential(proxyUserName, proxyPassWord, proxyDomain);
      }
      return dfltProxy;
    }

    /// <summary>
    /// 自定义SSL验证
    /// 1.设置服务器证书合法性的验证回调方法
    /// 2.允许正在验证服务器证书的客户端返回对服务器证书有效性的验证结果。
    /// </summary>
    /// <param name="sender">正在请求验证的对象</param>
    /// <param name="certificate">X509Certificate 类的 X.509v3 服务器证书</param>
    /// <param name="chain">X509Chain 要用于验证服务器证书的链。</param>
    /// <param name="sslPolicyErrors">System.Net.Security.SslPolicyErrors 服务器证书最显著的 SSL 策略错误</param>
    /// <returns>
    /// 返回true：认为服务器的证书为Valid，否则认为无效证书
    /// </returns>
    private bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
    {
      // Accepts the server certificate only when there are no SSL policy errors at all.
      return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
    }

    /// <summary>
    /// 发送请求
    /// </summary>
    /// <param name="address">请求地址</param>
    /// <param name="responseString">请求返回值</param>
    /// <returns>
    /// 返回true：请求成功，否则请求失败
    /// </returns>
    public bool SendWebRequest(Uri address, out string responseString)
    {
      responseString = String.Empty;
      bool result = false;

      try
      {
        // The callback is process-wide; it is only installed when none exists, so one set
        // elsewhere is kept.
        if (ServicePointManager.ServerCertificateValidationCallback == null)
        {
          ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
        }
        //设置建立连接的 URI
        request = WebRequest.Create(address);

        // Method and content type are set before SetPostValue writes the body and sets
        // ContentLength.
        this.SetRequest();
        request.Proxy = GetProxy();
        // Timeout in milliseconds: 10 seconds.
        request.Timeout = 10000;

        SetPostValue();
        this.response = request.GetResponse();

        using (Stream responseStream = response.GetResponseStream())
        {
          // Decodes with PostEncoding, which is UTF-8 unless changed, not with any charset the
          // response declares.
          StreamReader streamReader = new StreamReader(responseStream, this.PostEncoding);
          responseString = streamReader.ReadToEnd();
          streamReader.Dispose();
        }
        result = true;
      }
      catch (Exception e)
      {
        // Any exception ends here; responseString stays empty and the result stays false.
        lastError = e.Message;
      }
      return result;
    }

    /// <summary>
    /// 发送Http请求
    /// </summary>
    /// <param name="address">Http请求地址</param>
    /// <param name="responseString">Http响应文本</param>
    /// <returns>
    /// 返回true：请求成功，否则请求失败
    /// </returns>
    public bool SendWebRequest(string address, out string responseString)
    {
      Regex r = new Regex(@"^(http|https|ftp|file)://.*", RegexOptions.IgnoreCase);
      if (!r.IsMatch(address))
      {
        throw new ArgumentException("请求地址必须以http,https或ftp,file开发的绝对地址!");
      }
      return SendWebRequest(new Uri(address), out responseString);
    }

    /// <summary>
    /// 设置POST值
    /// </summary>
    private void SetPostValue()
    {
      // No body is sent when nothing was added, or only empty items were.
      if (postStream == null || postStream.Length == 0)
        return;
      // A multipart body ends with the closing boundary, after its last file.
      if (_PostMode == PostMode.MultiForm)
        PostItemWriter.Write(Encoding.UTF8.GetBytes("--MyBoUnDaRyKeY--\r\n"));
      // Length is taken after the closing boundary is written, so it includes it.
      request.ContentLength = postStream.Length;
      Stream sw = request.GetRequestStream();
      byte[] bytes = new byte[postStream.Length];
      postStream.Seek(0, SeekOrigin.Begin);
      // The int casts limit the buffered body to int.MaxValue bytes.
      postStream.Read(bytes, 0, (int)postStream.Length);
      sw.Write(bytes, 0, (int)postStream.Length);
      sw.Close();
      postStream.Close();
      // Dropping the buffer makes the next AddPostItem or AddPostFile start a fresh body.
      postStream = null;
      PostItemWriter.Close();
    }

    #endregion

    #region Public Method

    /// <summary>
    /// 发送请求
    /// </summary>
    /// <param name="address">请求地址</param>
    /// <param name="output">请求返回值</param>
    /// <returns>
    /// 返回0：请求成功，否则返回1
    /// </returns>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public int SendRequest(string address, ref string output)
    {
      // Decodes the response with code page 936 instead of UTF-8.
      return SendRequest(address, Encoding.GetEncoding(936), ref output);
    }

    /// <summary>
    /// 发送请求
    /// </summary>
    /// <param name="address">请求地址</param>
    /// <param name="encode">编码格式</param>
    /// <param name="output">请求返回值</param>
    /// <returns>
    /// 返回0：请求成功，否则返回1
    /// </returns>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public int SendRequest(string address, Encoding encode, ref string output)
    {
      int result = 1;
      // The chosen encoding stays on this instance for later requests too.
      PostEncoding = encode;
      string responseString;
      bool isSuccess = this.SendWebRequest(address, out responseString);
      if (isSuccess)
      {
        // On failure output keeps whatever the caller passed in.
        result = 0;
        output = responseString;
      }
      return result;
    }

    /// <summary>
    /// 设置请求连接
    /// </summary>
    private void SetRequest()
    {
      // POST by default; only the default branch, reached for Get or any unlisted mode, switches
      // to GET.
      request.Method = "POST";

      // Every mode but Get posts its items, with the content type of the mode.
      switch (_PostMode)
      {
        case PostMode.MultiForm:
          request.ContentType = "multipart/form-data; boundary=MyBoUnDaRyKeY";
          break;
        case PostMode.Xml:
          request.ContentType = "text/xml";
          break;
        case PostMode.KeyValuePair:
          request.ContentType = "application/x-www-form-urlencoded";
          break;
        case PostMode.Json:
          request.ContentType = "application/json;charset=UTF-8";
          break;
        default:
          request.Method = "GET";
          request.ContentType = "application/x-www-form-urlencoded";
          break;
      }
    }

    /// <summary>
    /// 添加POST数据内容
    /// </summary>
    /// <param name="item">数据内容</param>
    public void AddPostItem(byte[] item)
    {
      // The buffer and its writer are created lazily and shared by all Add methods.
      if (postStream == null)
      {
        postStream = new MemoryStream();
        PostItemWriter = new BinaryWriter(postStream);
      }
      // 写实体数据
      PostItemWriter.Write(item);
    }

    /// <summary>
    /// 添加POST数据内容
    /// </summary>
    /// <param name="itemKey">键</param>
    /// <param name="itemValue">值</param>
    public void AddPostItem(string itemKey, byte[] itemValue)
    {
      if (postStream == null)
      {
        postStream = new MemoryStream();
        PostItemWriter = new BinaryWriter(postStream);
      }
      if (!string.IsNullOrEmpty(itemKey))
      {
        // Each pair starts with '&', including the first, and the value bytes are URL-encoded; key
        // "a" with bytes of "x y" writes "&a=x+y". With a null or empty key the raw bytes are
        // appended unencoded.
        PostItemWriter.Write(Encoding.UTF8.GetBytes(string.Format(System.Globalization.CultureInfo.CurrentCulture, @"&{0}={1}", itemKey, HttpUtility.UrlEncode(itemValue))));
      }
      else
        PostItemWriter.Write(itemValue);
    }

    /// <summary>
    /// 添加POST文件内容
    /// </summary>
    /// <param name="key">POST文件Key</param>
    /// <param name="fileName">POST文件路径</param>
    public bool AddPostFile(string key, string fileName)
    {
      // MultiForm模式允许Post文件
      if (_PostMode != PostMode.MultiForm)
      {
        // Files can only go into a multipart body, so the mode must be set before this call.
        lastError = @"PostMode!=PostMode.MultiForm";
        return false;
      }
      if (postStream == null)
      {
        postStream = new MemoryStream();
        PostItemWriter = new BinaryWriter(postStream);
      }
      byte[] FileContents;
      try
      {
        //读取文件
        FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        // The whole file is read into memory at once.
        FileContents = new byte[fs.Length];
        //读取文件到长度为FileLen的byte数组
        fs.Read(FileContents, 0, (int)fs.Length);
        //关闭流，释放空间
        fs.Close();
      }
      catch (Exception ex)
      {
        // On a read error nothing has been written to the body yet.
        lastError = ex.Message;
        return false;
      }
      // ContentDisposition
      PostItemWriter.Write(Encoding.UTF8.GetBytes("--MyBoUnDaRyKeY\r\n" +
@"Content-Disposition: form-data; name=""" + key + @"""; filename=""" + new FileInfo(fileName).Name + @"""" + "\r\n\r\n"));
      // 写实体数据
      PostItemWriter.Write(FileContents);
      // 尾部数据
      PostItemWriter.Write(Encoding.UTF8.GetBytes("\r\n"));
      return true;
    }

    /// <summary>
    /// 设置发送模式
    /// </summary>
    public PostMode PostMode
    {
      get { return _PostMode; }
      set { _PostMode = value; }
    }

    /// <summary>
    /// 设置编码格式
    /// </summary>
    public Encoding Encoding
    {
      get { return PostEncoding; }
      set { PostEncoding = value; }
    }

    /// <summary>
    /// 上一次的错误信息
    /// </summary>
    public string LastError
    {
      get { return lastError; }
    }

    /// <summary>
    /// 配置文件路径
    /// </summary>
    public string ConfigPath
    {
      //配置文件路径地址
      get { return configPath; }
      // Changing the path after the proxy has been cached has no effect on later requests.
      set { configPath = value; }
    }
    #endregion

    #region IDisposable 成员
    /// <summary>
    /// 释放资源
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      // No finalizer is declared here, so this only matters for subclasses that add one.
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    protected void Dispose(bool disposing)
    {
      if (!disposing)
        return;
      // Only the buffered body and the last response are released here.
      if (null != postStream)
        postStream.Dispose();
      if (null != response)
        response.Close();
    }

    #endregion
  }
}
