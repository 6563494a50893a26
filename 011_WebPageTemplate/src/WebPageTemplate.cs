/*
 * Exposes a web page channel through IChannelCore: GetChannelWindow unpacks token, URL, host
 * window and user-info string from a positional array, stores them in the properties and builds a
 * WebPageTemplateControl from them. appRegion builds a fresh control from whatever those four
 * properties currently hold. needLogion always reports false and isTemplate always reports true,
 * and both ignore assignments.
 */
using DRASATRA.Client.Channel.Core;
using System.Windows;
using System.Windows.Controls;

namespace WebPageTemplate
{
    public class WebPageTemplate:IChannelCore
    {
        public int id
        {
            get;
            set;
        }
        public int sequence
        {
            get;
            set;
        }
        public string title
        {
            get;
            set;
        }
        public bool isVisible
        {
            get;
            set;
        }
        public string icon
        {
            get;
            set;
        }
        public bool needLogion
        {
            get
            {
                // The empty setter discards assigned values, so this channel never reports that it
                // needs a login.
                return false;
            }
            set
            {
                
            }

        }
        public bool isTemplate
        {
            get
            {
                return true;
            }
            set
            {
                
            }

        }
        public bool isMax
        {
            get;
            set;
        }
        /// <summary>
        /// 初始化控件显示的view
        /// </summary>
        public UserControl appRegion
        {
             get
             {
                 // Every read creates a new control, which navigates again, using values from the
                 // last GetChannelWindow call or direct assignment.
                 return new WebPageTemplateControl(token, url, window, userinfo);
             }
       
        }
        public UserControl GetChannelWindow(object[] param)
        { 
            // The array must hold token, url, Window and userinfo in that order; a wrong type
            // throws InvalidCastException and fewer than four elements throws
            // IndexOutOfRangeException.
            token = (string)param[0];
            url = (string)param[1];
            window = (Window)param[2];
            userinfo = (string)param[3];
            return new WebPageTemplateControl(token, url, window, userinfo);
        }
        public string token
        {
            get;
            set;
        }
        public string url
        {
            get;
            set;
        }
        public string userinfo
        {
            get;
            set;
        }
        public Window window
        {
            get;
            set;
        }
    }
}
