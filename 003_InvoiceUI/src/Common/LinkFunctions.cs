/*
 * Builds request URLs by joining one base address with a path template per interface name, and
 * sends them through one shared HttpManage. GetRequest fills the template with URL-encoded
 * parameters and sends a GET. PostRequest also sends a UTF-8 JSON body. SetBaseAddress has to be
 * called before either, because the base address is prefixed to every URL.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using GalneRia.Network;

namespace InvoiceUI.Common
{
    /// <summary>
    /// 原因:基础接口与税局接口采用不同主机.所以在调用接口的时候需要做好区分
    /// 将所有接口统一管理在一个地方,对外保留接口都是转发的,不要直接调用带Request字符串的接口
    /// </summary>
    class LinkFunctions
    {
        static LinkFunctions instance = new LinkFunctions();
        public static LinkFunctions Instance => instance;

        private HttpManage _httpManager;

        private string _baseRequestAddress;

        private Dictionary<string, string> _requestAddressDictionary;

        LinkFunctions()
        {
            _httpManager = new HttpManage();
            // Templates are appended to the base address and filled by string.Format;
            // GetFileContent is only {0}, so its argument follows the base address directly.
            _requestAddressDictionary = new Dictionary<string, string> {
                {"GetHostAddress","/GetHostAddress?filetype={0}" },
                {"GetFileContent","{0}" },//直接下载文件,不走link的函数
                {"GetRegCode","/accessWise/GetRegCode?taxCode={0}&encryptTaxCode={1}&machineNumber={2}" },
                {ServiceName.AuthorityCheck,"/accessWise/AuthorityCheck" },
                {ServiceName.AuthorityComponent,"/accessWise/AuthorityComponent" }
            };
        }
        /// <summary>
        /// 设置机关机构的基础地址
        /// </summary>
        /// <param name="baseAddress"></param>
        public void SetBaseAddress(string baseAddress)
        {
            _baseRequestAddress = baseAddress;
        }

        public string GetRequest(string interfaceName,params string[] parameters)
        {
            string response = string.Empty;

            try
            {
                // Encoding replaces the entries in place, so an array the caller passes directly
                // is changed; e.g. "a b&c" becomes "a+b%26c".
                for (int i = 0; i < parameters.Length; i++)
                {
                    //URL编码转换
                    parameters[i] = HttpUtility.UrlEncode(parameters[i]);
                }

                // An unknown interfaceName throws KeyNotFoundException, and fewer parameters than
                // placeholders throw FormatException; both reach the caller through the rethrow.
                string requestString = string.Format(_baseRequestAddress + _requestAddressDictionary[interfaceName], parameters);
                // The mode is set on each call because the same HttpManage instance serves both
                // GET and POST requests.
                _httpManager.PostMode = PostMode.Get;
                _httpManager.SendWebRequest(requestString, out response);
            }
            catch (Exception)
            {
                throw;
            }
            return response;
        }
        public string PostRequest(string interfaceName, string request,params string[] parameters)
        {
            string response = string.Empty;

            try
            {
                for (int i = 0; i < parameters.Length; i++)
                {
                    //URL编码转换
                    parameters[i] = HttpUtility.UrlEncode(parameters[i]);
                }

                string requestString = string.Format(_baseRequestAddress + _requestAddressDictionary[interfaceName], parameters);
                _httpManager.PostMode = PostMode.Json;

                // The body goes out as UTF-8 JSON text; the URL parameters only fill the template.
                byte[] itemJson = Encoding.UTF8.GetBytes(request);
                _httpManager.AddPostItem(itemJson);

                _httpManager.SendWebRequest(requestString, out response);
            }
            catch (Exception)
            {
                throw;
            }
            return response;
        }
    }
}
