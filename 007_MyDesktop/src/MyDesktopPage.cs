/*
 * Implements the channel contract for the desktop channel, with a fixed id of 1 and no login or
 * template requirement. GetChannelWindow unpacks an eight-slot parameter array into the page's
 * properties and builds a MyDesktop control from them. appRegion builds another MyDesktop from
 * whatever those properties hold at the time it is read. Read appRegion only after
 * GetChannelWindow or the setters have filled the grids, window and ids, or it passes nulls.
 */
using DRASATRA.Client.Channel.Core;
using System.Windows;
using System.Windows.Controls;

namespace MyDesktop
{
    public class MyDesktopPage : UserControl, IChannelCore
    {
       /// <summary>
       /// 频道Id
       /// </summary>
        public int id 
        {
            get
            {
                // The id is fixed at 1, and the setter ignores any value assigned to it.
                return 1;
            }
            set
            {
            }
        }

        /// <summary>
        /// 频道排序顺序
        /// </summary>
        public int sequence { get; set; }

        /// <summary>
        /// 频道标题
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// 频道是否显示
        /// </summary>
        public bool isVisible { set; get; }

        /// <summary>
        /// 频道图标
        /// </summary>
        public string icon { get; set; }

        /// <summary>
        /// 是否需要登录进行
        /// </summary>
        public bool needLogion
        {
            get
            {
                // Login is never required for this channel, and assignments to this property are
                // ignored.
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// 频道是否为模板频道
        /// </summary>
        public bool isTemplate
        {
            get
            {
                // This channel never reports itself as a template, whatever is assigned.
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// 频道是否最大化显示
        /// </summary>
        public bool isMax { get; set; }

        /// <summary>
        /// 频道多TAB控件，子功能应用区域，仅当频道为主频道时才有用
        /// </summary>
        public UserControl appRegion
        {
            get
            {
                // Each read creates a new MyDesktop rather than caching one. It passes null for
                // the parameter array and true for the last flag, unlike GetChannelWindow, which
                // forwards both.
                return new MyDesktop(win,this.id,this.userId, grid1, grid2, grid3,this.serviceId,this.userinfo,null,true);
            }
        }

        public Grid grid1 { get; set; }

        public Grid grid2 { get; set; }

        public Grid grid3 { get; set; }

        /// <summary>
        /// 获取频道对应的UserControl用户控件
        /// </summary>
        /// <returns></returns>
        public UserControl GetChannelWindow(object[] param)
        {
            // The param array must hold, in order, three Grids, a Window, userId, userinfo,
            // serviceId and a bool. A shorter array throws IndexOutOfRangeException, and a wrong
            // element type throws InvalidCastException.
            grid1 = (System.Windows.Controls.Grid)param[0];
            grid2 = (System.Windows.Controls.Grid)param[1];
            grid3 = (System.Windows.Controls.Grid)param[2];
            win = (System.Windows.Window)param[3];
            userId = (string)param[4];
            userinfo = (string)param[5];
            serviceId = (string)param[6];
            // A null in slot 7 throws on this unboxing cast. Reference-type slots accept null.
            bool isPath = (bool)param[7];
            // The whole param array is forwarded unchanged, so MyDesktop receives the same eight
            // slots.
            return new MyDesktop(win, this.id, this.userId, grid1, grid2, grid3,this.serviceId,this.userinfo, param,isPath);
        }

        public string userinfo { get; set; }
        public string userId { get; set; }

        public string serviceId { get; set; }
        
        public Window win { get; set; }
    }
}
