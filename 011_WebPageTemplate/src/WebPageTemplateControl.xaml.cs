/*
 * Hosts a WPF WebBrowser that opens a URL built from placeholders and reacts to special action
 * addresses after each navigation. The constructor applies a proxy, hooks zoom and the Navigating
 * and Navigated handlers, then calls LoadWeb, which fills in token and user-info fields and
 * navigates with the browser hidden. web_Navigated shows the browser and, for http or ftp
 * addresses, either handles login, plugin, external-open and QQ actions through reflection on the
 * host window, or probes the page with WebClient and swaps in a local error page if the download
 * fails. Each Navigating event switches the underlying browser to silent mode.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalneRia.Common;
using DRASATRA.Toolkit;
using GalneRia.Security;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using Linker;
using System.Net;
using System.Security.Principal;
using System.Windows.Navigation;
using WebBrowserAgentLibrary;
using GalneRia.Common.Controls;
namespace WebPageTemplate
{
    /// <summary>
    /// WebPageTemplateControl.xaml 的交互逻辑
    /// </summary>
    public partial class WebPageTemplateControl : UserControl
    {

        /// <summary>
        /// web_Navigated looks up UserLogin, JumpToChannel and ShowQQDialog on this window's
        /// runtime type, so it must be set and expose those public methods before those action
        /// addresses are reached.
        /// </summary>
        Window _window = null;
     
        /// <summary>
        /// Resolved against the application base directory; WebBrowserAgent reads the agentType,
        /// serverAddress and port sections from it, each under the key "Value".
        /// </summary>
        private string networkSetpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Config\sys\NetworkSet.ini");

        /// <summary>
        /// 初始化
        /// </summary>
        public WebPageTemplateControl()
        {
            // This constructor skips proxy setup, event hooks and navigation, and leaves _window
            // null.
            InitializeComponent();
         
        }
      
        public WebPageTemplateControl(string token,string url, Window win,string userinfo)
        {
            // InitializeComponent must run first so that web exists; the proxy and handlers are
            // set before LoadWeb so the first page already uses them and its Navigated event is
            // handled.
            InitializeComponent();
            _window = win;

            //网络代理
            WebBrowserAgent();

            WebBrowserZoomInvoker.AddZoomInvoker(web);

            web.Navigating += new NavigatingCancelEventHandler(web_Navigating);

            web.Navigated += new NavigatedEventHandler(web_Navigated);

            LoadWeb(token, url, win, userinfo);
        }


        /// <summary>
        /// 打开网站
        /// </summary>
        /// <param name="token"></param>
        /// <param name="url"></param>
        /// <param name="win"></param>
        public  void LoadWeb(string token, string url, Window win, string userinfo)
        {
          
            // Kept hidden until web_Navigated makes it visible, so a half-loaded page is not
            // shown.
            web.Visibility = Visibility.Hidden;

            // Each placeholder is handled only if present, and Replace changes every occurrence;
            // the token is inserted as is, without URL encoding.
            if (url.Contains("{token}"))
            {
               
                url = url.Replace("{token}", token);
            }


            if (url.Contains("{clientversion}"))
            {
               
                string clientversion = WsptSdkA.GetSysVersion("");
                url = url.Replace("{clientversion}", clientversion);
            }


            if (url.Contains("{username}"))
            {
                // The user name is URL-encoded, so for example "A B" becomes "A+B" in the URL.
                string username = StringUtility.GetSpecifiedValue(userinfo, "UserName");
                username = System.Web.HttpUtility.UrlEncode(username);
                url = url.Replace("{username}", username);
            }




            if (url.Contains("{taxcode}"))
            {
                // The tax code goes in unencoded; {encrypt} is only handled inside this block, so
                // a URL with {encrypt} but no {taxcode} keeps the literal placeholder.
                string taxcode = StringUtility.GetSpecifiedValue(userinfo, "TaxCode");
                url = url.Replace("{taxcode}", taxcode);
                if (url.Contains("{encrypt}"))
                {
                    // The DES-encrypted tax code is URL-encoded before substitution so characters
                    // reserved in URLs do not break the query.
                    string encrypt = DESEncrypt.Instance.EncryptString(taxcode);

                    encrypt = System.Web.HttpUtility.UrlEncode(encrypt);

                    url = url.Replace("{encrypt}", encrypt);
                }
            }

            // Old tax code, county code and service id are inserted unencoded, straight from the
            // user-info string.
            if (url.Contains("{oldtaxcode}"))
            {
                string oldtaxcode = StringUtility.GetSpecifiedValue(userinfo, "OldTaxCode");
                url = url.Replace("{oldtaxcode}", oldtaxcode);
            }

            if (url.Contains("{companyname}"))
            {
                string companyname = StringUtility.GetSpecifiedValue(userinfo, "CompanyName");

                companyname = System.Web.HttpUtility.UrlEncode(companyname);
                url = url.Replace("{companyname}", companyname);
            }

        if (url.Contains("{countycode}"))
            {
                string countycode = StringUtility.GetSpecifiedValue(userinfo, "CountyCode");
                url = url.Replace("{countycode}", countycode);
            }

            if (url.Contains("{serviceid}"))
            {
                string serviceid = StringUtility.GetSpecifiedValue(userinfo, "ServiceId");
                url = url.Replace("{serviceid}", serviceid);
            }

            // RelativeOrAbsolute lets a string without a scheme become a relative Uri instead of
            // throwing here.
            Uri src = new Uri(url, UriKind.RelativeOrAbsolute); //相对路径亦可  
            web.Navigate(src);

        }


        ////打开网站后
        void web_Navigated(object sender, NavigationEventArgs e)
        {
         
           // Runs after every navigation, including those started below, so redirects from this
           // handler re-enter it.
           web.Visibility = Visibility.Visible;
        
            string url = this.web.Source.ToString();
          

              
            // Only addresses starting with "http" or "ftp" (case-sensitive) are processed; local
            // file paths such as the network error page skip everything, so that page never
            // triggers the probe again.
            if (!string.IsNullOrEmpty(url)&&(url.StartsWith("http") || url.StartsWith("ftp")))
            {

                string token = Linker.Linker.Instance.GetToken();
                // On the login action address the token is cleared, which forces the login prompt
                // below.
                if (url.Contains("http://microtax.action/login"))
                {
                    token = "";
                }

                string username = Linker.Linker.Instance.GetClientUserName();
                string clientversion = WsptSdkA.GetSysVersion("");
             


                // These replacements change only the local copy, which is used for matching and
                // for the reachability download, not for re-navigating the browser.
                if (!string.IsNullOrEmpty(token))
                {
                    url = url.Replace("{token}", token);
                }
               
                url = url.Replace("{clientversion}", clientversion);

                if (!string.IsNullOrEmpty(username))
                {
                    // Removes the literal suffix from the client user name before it is
                    // substituted.
                    username = username.Replace("(金税盘)", "");
                    url = url.Replace("{username}", username);
                }
                
                if (url.Contains("http://microtax.action/login"))
                {
                  // isLogined starts true, but on this branch the token is always empty, so
                  // UserLogin always runs and its bool result decides.
                  bool  isLogined = true;
                  if (string.IsNullOrEmpty(token))
                  {
                      //弹出登录
                      MethodInfo mi = _window.GetType().GetMethod("UserLogin");
                      isLogined = (bool)mi.Invoke(_window, null);
                  }
                  // Action parameters follow "#?" and are separated by "&&"; for example
                  // "A#?returnUrl=B&&x=1" splits into ["A", "returnUrl=B", "x=1"].
                  string[] splitarry = url.Split(new string[] { "#?", "&&" }, StringSplitOptions.RemoveEmptyEntries);
                  if (splitarry.Length > 1 && splitarry[1].Contains("returnUrl="))
                  {
                      // The token is read again after the login attempt; if it is still empty, the
                      // browser goes back instead of following returnUrl.
                      token = Linker.Linker.Instance.GetToken();
                      if (!string.IsNullOrEmpty(token))
                      {
                          string newUrl = splitarry[1].Replace("returnUrl=", "");
                          // If UserLogin returned false while a token exists, the token and
                          // username placeholders are blanked rather than filled.
                          if (!isLogined)
                          {
                              newUrl = newUrl.Replace("{token}", "");
                              newUrl = newUrl.Replace("{username}", "");
                          }
                          username = Linker.Linker.Instance.GetClientUserName();
                          clientversion = WsptSdkA.GetSysVersion("");
                          newUrl = newUrl.Replace("{clientversion}", clientversion);
                          if (!string.IsNullOrEmpty(username))
                          {
                              username = username.Replace("(金税盘)", "");
                              newUrl = newUrl.Replace("{username}", username);
                          }
                          if (!string.IsNullOrEmpty(token))
                          {
                              newUrl = newUrl.Replace("{token}", token);
                          }
                          Uri src = new Uri(newUrl, UriKind.RelativeOrAbsolute);
                          web.Navigate(src);
                      }
                      else
                      {
                          web.GoBack();
                      }

                  }
                }
                else
                {
                    // For the plugin action the user is prompted to log in when no token exists,
                    // and the browser goes back afterwards whether or not a jump happened.
                    if (url.Contains("http://microtax.action/ShowPlugin"))
                    {
                    if (string.IsNullOrEmpty(token))
                    {
                        //弹出登录
                        MethodInfo mi = _window.GetType().GetMethod("UserLogin");
                        mi.Invoke(_window, null);
                        token = Linker.Linker.Instance.GetToken();
                    }
                    if (!string.IsNullOrEmpty(token))
                    {
                            string[] splitarry = url.Split(new string[] { "#?", "&&" }, StringSplitOptions.RemoveEmptyEntries);
                            if (splitarry.Length > 1 && splitarry[1].Contains("materialid"))
                            {
                                // The text after the first '=' is the id list; "materialid=4,7"
                                // gives {4, 7}, which is passed to JumpToChannel as one int[]
                                // argument. A missing '=' or a non-numeric id throws.
                                string[] materialarry = splitarry[1].Split('=');
                                string materialids = materialarry[1];
                                if (!string.IsNullOrEmpty(materialids))
                                {
                                    MethodInfo mi = _window.GetType().GetMethod("JumpToChannel");
                                  string[] ids=  materialids.Split(',');
                                  int[] idsInt = new int[ids.Length];
                                  for (int i = 0; i < ids.Length; i++)
                                  {
                                      idsInt[i] = int.Parse(ids[i]);
                                  }
                                  object[] o = { idsInt };
                                  mi.Invoke(_window, o);
                                }
                            }
                      
                    }
               
                    web.GoBack();
                    }
                    else
                    {

                        if (url.Contains("http://microtax.action/OpenUrl"))
                        {
                            string[] splitarry = url.Split(new string[] { "#?", "&&" }, StringSplitOptions.RemoveEmptyEntries);
                            if (splitarry.Length > 1 && splitarry[1].Contains("openUrl="))
                            {
                                string openUrl = splitarry[1].Replace("openUrl=", "");
                                Uri openUri;
                                // Only absolute http or https targets are accepted; anything else
                                // returns and leaves the action address as the current page.
                                if (!Uri.TryCreate(openUrl, UriKind.Absolute, out openUri) || (openUri.Scheme != Uri.UriSchemeHttp && openUri.Scheme != Uri.UriSchemeHttps))
                                {
                                    return;
                                }
                                try
                                {
                                    // Process.Start with a URL hands it to the shell's default
                                    // handler; if that fails, the method returns without
                                    // navigating.
                                    Process.Start(openUrl);
                                }
                                catch (Exception)
                                {
                                    return;
                                }
                                // An optional third segment "returnUrl=" sends the browser on;
                                // without it the browser stays on the action address.
                                if (splitarry.Length > 2 && splitarry[2].Contains("returnUrl="))
                                {
                                    string returnUrl = splitarry[2].Replace("returnUrl=", "");
                                    Uri src = new Uri(returnUrl, UriKind.RelativeOrAbsolute);
                                    web.Navigate(src);
                                }
                            }
                        }
                        else
                        {
                            if (url.Contains("http://microtax.action/OpenQQ"))
                            {
                                string[] splitarry = url.Split(new string[] { "#?", "&&" }, StringSplitOptions.RemoveEmptyEntries);
                                if (splitarry.Length > 1 && splitarry[1].Contains("qq="))
                                {
                                    // The text after "qq=" is passed as the single string argument
                                    // of ShowQQDialog, and the browser then goes back whether or
                                    // not a qq parameter was present.
                                    string qq = splitarry[1].Replace("qq=", "");
                                    MethodInfo mi = _window.GetType().GetMethod("ShowQQDialog");
                                    object[] o = { qq };
                                    mi.Invoke(_window, o);
                                }
                                web.GoBack();
                            }
                            else
                            {
                                try
                                {
                                    // For any other http or ftp address the page is downloaded
                                    // once more with default credentials only to test
                                    // reachability; the data is discarded.
                                    WebClient wc = new WebClient();
                                    wc.Credentials = CredentialCache.DefaultCredentials;
                                    //模拟浏览器，解决个别网站访问异常问题
                                    wc.Headers["User-Agent"] = "Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; Trident/5.0;";
                                    Byte[] pageData = wc.DownloadData(url); //Download data.
                                }
                                catch (Exception)
                                {
                                    // Any download exception replaces the view with the local
                                    // NetworkError.html, which the http/ftp prefix check then
                                    // skips.
                                    url = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Resource\PUBLIC\NetworkError.html");
                                    Uri src = new Uri(url, UriKind.RelativeOrAbsolute);
                                    web.Navigate(src);
                                }
                            }
                        }
                    }
                }
            }

            return;
        }

        /// <summary>
        /// An agentType of "1" selects the proxy configured in NetworkSet.ini; any other value uses
        /// the system setting reported by NetProxyHelper, if one exists.
        /// </summary>
        private void WebBrowserAgent()
        {
            //获取配置文件-网络类型
            string agentType = INIHelper.Read("agentType", "Value", networkSetpath);
            if (agentType.Equals("1"))
            {
                //网络代理开关
                string serverAddress = INIHelper.Read("serverAddress", "Value", networkSetpath);
                string port = INIHelper.Read("port", "Value", networkSetpath);
                try
                {
                    // SetProxy failures are swallowed so the control still loads without a proxy
                    // change.
                    WebBrowserProxy.SetProxy(serverAddress + ":" + port);
                }
                catch 
                {
                }
            }
            else
            {

                //添加系统代理默认设置
                string lpszProxy = "";
                string lpszProxyBypass = "";
                bool isDefaultSet = DRASATRA.Toolkit.NetProxyHelper.NetProxyHelper.DidBrowserSetNetProxy(ref lpszProxy, ref lpszProxyBypass);
                if (isDefaultSet)
                {
                    try
                    {
                        // The two ref outputs from DidBrowserSetNetProxy are joined with ':'
                        // before being passed to SetProxy.
                        WebBrowserProxy.SetProxy(lpszProxy + ":" + lpszProxyBypass);
                    }
                    catch
                    {
                    }
                }
            }
        }

     

        /// <summary>
        /// Repeated before every navigation; the null checks in SetWebBrowserSilent make calls a
        /// no-op while the underlying browser object does not exist yet.
        /// </summary>
        private void web_Navigating(object sender, NavigatingCancelEventArgs e)
        {
                //使用反射 调用静默的方法
                SetWebBrowserSilent(sender as WebBrowser, true);
        }

        //设置静默，去掉y安全警告
        private void SetWebBrowserSilent(WebBrowser webBrowser, bool silent)
        {
            // Reads the WPF WebBrowser's private ActiveX field by reflection; if the field is not
            // found or not yet created, nothing happens.
            FieldInfo fi = typeof(WebBrowser).GetField("_axIWebBrowser2", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (fi != null)
            {
                object obj = fi.GetValue(webBrowser);
                if (obj != null)
                {
                    // Setting Silent on the IWebBrowser2 object through late binding suppresses
                    // the browser's dialog boxes.
                    obj.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, obj, new object[] { silent });
                }
            }
        }
    }

}
