/*
 * Hooks a WPF WebBrowser so that, after each page load, reflection reaches the control's
 * underlying ActiveX browser and resets its optical zoom to 100%.
 */
using System;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace WebBrowserAgentLibrary
{
    /// <summary>
    /// 允许网页使用鼠标（Ctrl+滚轮）进行缩放：IE 控件的光学缩放要先经 ExecWB(OLECMDID_OPTICAL_ZOOM) 设置一次才响应，
    /// 所以每次页面加载完后把缩放设为 100%。
    /// </summary>
    public static class WebBrowserZoomInvoker
    {
        private const int OLECMDID_OPTICAL_ZOOM = 63;
        private const int OLECMDEXECOPT_DONTPROMPTUSER = 2;

        public static void AddZoomInvoker(WebBrowser webBrowser)
        {
            webBrowser.LoadCompleted += new LoadCompletedEventHandler(webBrowser_LoadCompleted);
        }

        private static void webBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            // _axIWebBrowser2 is a private WPF field; when it is absent or not yet set, the
            // handler does nothing rather than fail.
            FieldInfo fi = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
            if (fi != null)
            {
                object axIWebBrowser = fi.GetValue(sender);
                if (axIWebBrowser != null)
                {
                    // This is a late-bound ExecWB call with the zoom command, no user prompt, 100
                    // percent as input and no output.
                    axIWebBrowser.GetType().InvokeMember("ExecWB", BindingFlags.InvokeMethod, null, axIWebBrowser,
                        new object[] { OLECMDID_OPTICAL_ZOOM, OLECMDEXECOPT_DONTPROMPTUSER, 100, IntPtr.Zero });
                }
            }
        }
    }
}
