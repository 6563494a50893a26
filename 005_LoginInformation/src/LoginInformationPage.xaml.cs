/*
 * Drives the information panel on the client's home page. load() rebuilds the notice and
 * short-message lists and the two advertisement images from the business-layer classes. The click
 * handlers mark items read, set the embedded browser's proxy and swap the host's grids to show an
 * InformationDisplay. The login flows all write to the shared _user field; on load the page tries
 * a tax-disk login first and then falls back to auto-login from SysConfig.ini, and the login
 * dialog does the same on demand. _window is null until setLoginInformationPageGrid runs, and both
 * login and the click handlers call methods on it through reflection, so the host has to call that
 * method before the page loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Input;
using BaseForm;
using ClientDataCollectionLibrary;
using LoginInformation.Common;
using Linker;
using LoginInformation.BLL;
using LoginInformation.Ctl;
using LoginInformation.Modle;
using SELVONO.InvoiceSystem.GoldTax;
using DRASATRA.Common.Model;
using DRASATRA.Client.Page.Model;
using DRASATRA.Client.Page.BLL;
using MyDesktop.UserCtl;
using DRASATRA.Toolkit.NetProxyHelper;
using System.IO;
using System.Xml;
using System.Diagnostics;
using WebBrowserAgentLibrary;
using WpfAnimatedGif;

namespace LoginInformation
{
    /// <summary>
    /// LoginInformationPage.xaml 的交互逻辑
    /// </summary>
    public partial class LoginInformationPage : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Placeholders until setLoginInformationPageGrid replaces them with the host's grids,
        /// which the click handlers then hide, clear and fill.
        /// </summary>
        Grid _grid1 = new System.Windows.Controls.Grid();
        Grid _grid2 = new System.Windows.Controls.Grid();
        Grid _grid3 = new System.Windows.Controls.Grid();
        ImportantInformationBll importantInformationBll = new ImportantInformationBll();
        InstantMsgBLL instantMsgBLL = new InstantMsgBLL();
        /// <summary>
        /// Absolute path of the INI file that holds the auto-login settings (UserName, Password,
        /// IsAutoLogin, LoginType, ForgotPassword), plus ServiceId and ServiceCompany, which are
        /// written after each successful login.
        /// </summary>
        string sysConfigpath = System.AppDomain.CurrentDomain.BaseDirectory + "config\\sys\\SysConfig.ini";
        /// <summary>
        /// A fresh User with no id stands for "nobody logged in"; in that state load() and the
        /// click handlers use the id "0".
        /// </summary>
        public User _user = new User();
        UserBll userbll = new UserBll();
        AdvertisementInfoBLL AdvertisementInfoBLL = new AdvertisementInfoBLL();
        /// <summary>
        /// XML file that LoginRecord.SaveLogin writes the tax-disk login record to.
        /// </summary>
        string xmlPath = System.AppDomain.CurrentDomain.BaseDirectory + "config\\user\\UserInfoList.xml";
        /// <summary>
        /// Login control of the most recent dialog; UserLogin reads its result fields once
        /// ShowDialog has returned.
        /// </summary>
        Login login;
        SystemParametersBLL SystemParametersBLL = new SystemParametersBLL();
        public string _loginType = string.Empty;
        /// <summary>
        /// INI file with the proxy settings: agentType "1" makes the click handlers use
        /// serverAddress and port from this file.
        /// </summary>
        string networkSetpath = System.AppDomain.CurrentDomain.BaseDirectory + "\\Config\\sys\\NetworkSet.ini";
        /// <summary>
        /// Passed unchanged to each InformationDisplay that the click handlers create.
        /// </summary>
        public string _userInfo = "";
        public bool _isGoldenPlateLogin;   //是否为金税盘登录    
        public bool _isFirstLogin; //是否是首次登录
        public System.Windows.Window _window;
        public LoginInformationPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// _grid1 is the view collapsed while an item is open, _grid2 is cleared and shown, and
        /// _grid3 is cleared, shown and receives the InformationDisplay.
        /// </summary>
        public void setLoginInformationPageGrid(Grid grid1, Grid grid2, Grid grid3, System.Windows.Window window)
        {
            _grid1 = grid1;
            _grid2 = grid2;
            _grid3 = grid3;
            _window = window;
        }

        /// <summary>
        /// Calls the host window's public UpdateUserData method through reflection, so the page
        /// needs no compile-time reference to the window's type; it runs after every login and
        /// logout so the host can refresh for the new user.
        /// </summary>
        private void UpdateUserData()
        {
            MethodInfo mif = _window.GetType().GetMethod("UpdateUserData");
            //该方法是实例方法，所以invoke的第一个参数是实例对象，如果该方法为静态方法，则invoke第一个参数为null
            mif.Invoke(_window, null);
        }
        /// <summary>
        /// Rebuilds the ImportantNotice grid (title, unread badge, arrow, two newest notices), the
        /// Message grid (the same for short messages) and the AD1/AD2 images. It runs again after
        /// logout and after an item is marked read, so each grid is cleared before it is refilled
        /// whenever its list came back non-null.
        /// </summary>
        public void load()
        {
            // Anonymous viewers query with userId "0"; suid only goes into the information-center
            // URLs and defaults to "100000" for them.
            string userId = "0";
            string suid = "100000";
            if (_user != null && _user.id != null && _user.id != "0")
            {
                userId = _user.id;
                suid = _user.id;
            }
            List<NotificaTion> NotificaTionLiat = importantInformationBll.GetNotificaTionLiat(userId);
            // Only the first value of the InformationCenter parameter is used, as the base URL for
            // every link built below.
            string url = SystemParametersBLL.GetSystemParameters("InformationCenter")[0].Value;
            //ImportantNotice

            TextBlockCtl tc = new TextBlockCtl();
            tc.Style = (System.Windows.Style)this.FindResource("titleTextBlock");
            tc.Text = "重要通知";
            int notificaTionNumber = 0;
            if (NotificaTionLiat != null)
            {
                ImportantNotice.Children.Clear();
                // Unread notices are those whose IsRead is 0, and their count becomes the badge: 3
                // unread out of 7 shows "3", while 0 unread adds no badge at all.
                List<NotificaTion> NotificaTionCount = NotificaTionLiat.Where(o => o.IsRead.Equals(0)).ToList();
                notificaTionNumber = NotificaTionCount.Count;
                if (notificaTionNumber > 0)
                {
                    // A Button styled tzTip serves as the badge, placed 74 px from the left so it
                    // sits beside the title text.
                    System.Windows.Controls.Button label = new System.Windows.Controls.Button();
                    label.Margin = new System.Windows.Thickness(74, 10, 0, 0);
                    label.Content = notificaTionNumber.ToString();
                    label.Style = (System.Windows.Style)this.FindResource("tzTip");
                    label.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    ImportantNotice.Children.Add(label);
                }
            }
            // A non-empty Type on the title marks a click as "open the whole list"; item rows get
            // an empty Type, which sends the click handler to the per-item read update.
            tc.Type = "重要通知";
            tc.SetValue(System.Windows.Controls.Grid.RowProperty, 0);
            tc.Margin = new Thickness(17, 0, 0, 0);
            // The title link opens the notice list (typeId=1) without an id; rows that build their
            // own URL add &id= to open a single notice.
            tc.Url = url + "?uid=" + suid + "&typeName=重要通知&typeId=1&taxCode=" + _user.TaxCode;
            tc.MouseLeftButtonDown += new MouseButtonEventHandler(lb_MouseLeftButtonDown);
            ImportantNotice.Children.Add(tc);

            System.Windows.Controls.Image ic = new System.Windows.Controls.Image();
            ic.Style = (System.Windows.Style)this.FindResource("arrowImage");
            ImportantNotice.Children.Add(ic);


            // i is both the grid row and the counter; rows 1 and 2 hold the two newest notices,
            // and later items are still iterated but skipped.
            int i = 1;

            // Sorted newest first by SendTime, so the first two iterations are the latest notices.
            NotificaTionLiat = (from o in NotificaTionLiat
                                orderby o.SendTime descending
                                select o).ToList<NotificaTion>();
            foreach (NotificaTion N in NotificaTionLiat)
            {
                if (i <= 2)
                {
                    TextBlockCtl lb = new TextBlockCtl();
                    lb.Style = (System.Windows.Style)this.FindResource("msgTextBlock");
                    lb.Text = N.Title;
                    lb.Width = 182;
                    lb.ToolTip = N.Title;
                    lb.Id = N.Id;
                    lb.Type = "";
                    // size carries the display mode. Any non-empty value other than "INFOMATION"
                    // goes into DataContext, where the click handler looks for a "W*H" size or the
                    // "WEBBROWSER" marker.
                    if (!string.IsNullOrEmpty(N.size) && !N.size.Equals("INFOMATION"))
                    {
                        lb.DataContext = N.size;
                    }
                    // A non-empty size other than "WEBBROWSER" uses the item's richFileName as its
                    // link. An empty size or "WEBBROWSER" builds an information-center URL with
                    // the notice id. For example, size "800*600" links to richFileName and opens
                    // in an 800 by 600 window, while an empty size opens the built URL in the
                    // embedded viewer.
                    if (!string.IsNullOrEmpty(N.size) && !N.size.Equals("WEBBROWSER"))
                    {
                        lb.Url = N.richFileName;
                    }
                    else
                    {
                        lb.Url = url + "?uid=" + suid + "&typeName=重要通知&typeId=1&id=" + N.Id + "&taxCode=" + _user.TaxCode + "";
                    }
                    lb.SetValue(System.Windows.Controls.Grid.RowProperty, i);
                    lb.MouseLeftButtonDown += new MouseButtonEventHandler(lb_MouseLeftButtonDown);
                    ImportantNotice.Children.Add(lb);
                    i++;
                }
            }

            // The short-message block repeats the notice block against the Message grid, using
            // typeId=7 URLs, the isRead and sendTime fields, and lb_MouseLeftButtonDown1 as the
            // click handler.
            List<InstantMsg> instantMsgList = instantMsgBLL.GetInstantMsg(userId);
            TextBlockCtl tc1 = new TextBlockCtl();
            tc1.Style = (System.Windows.Style)this.FindResource("titleTextBlock");
            // A non-empty Type marks the title, so a click on it marks all messages read rather
            // than a single one.
            tc1.Type = "短消息";
            tc1.Text = "短消息";
            int instantMsgNumber = 0;
            if (instantMsgList != null)
            {
                Message.Children.Clear();
                // Unread messages have isRead 0; their count fills the badge, and no badge is
                // added when the count is 0.
                List<InstantMsg> instantMsgCount = instantMsgList.Where(o => o.isRead.Equals(0)).ToList();
                instantMsgNumber = instantMsgCount.Count;
                if (instantMsgNumber > 0)
                {
                    System.Windows.Controls.Button label = new System.Windows.Controls.Button();
                    label.Margin = new System.Windows.Thickness(60, 10, 0, 0);
                    label.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    label.Content = instantMsgNumber.ToString();
                    label.Style = (System.Windows.Style)this.FindResource("msgTip");
                    Message.Children.Add(label);
                }
            }
            tc1.SetValue(System.Windows.Controls.Grid.RowProperty, 0);
            tc1.Margin = new Thickness(17, 0, 0, 0);
            Message.Children.Add(tc1);

            tc1.Url = url + "?uid=" + suid + "&typeName=微税平台&typeId=7&taxCode=" + _user.TaxCode + "";
            tc1.MouseLeftButtonDown += new MouseButtonEventHandler(lb_MouseLeftButtonDown1);
            System.Windows.Controls.Image arrowImage = new System.Windows.Controls.Image();
            arrowImage.Style = (System.Windows.Style)this.FindResource("arrowImage");
            Message.Children.Add(arrowImage);

            // Newest first by sendTime, so rows 1 and 2 show the latest two messages.
            instantMsgList = (from o in instantMsgList
                              orderby o.sendTime descending
                              select o).ToList<InstantMsg>();

            int j = 1;
            foreach (InstantMsg N in instantMsgList)
            {
                if (j <= 2)
                {
                    TextBlockCtl lb = new TextBlockCtl();
                    lb.Style = (System.Windows.Style)this.FindResource("msgTextBlock");
                    lb.Text = N.content;
                    lb.Width = 182;
                    lb.ToolTip = N.content;
                    lb.Type = "";
                    lb.Id = N.id;
                    if (!string.IsNullOrEmpty(N.size) && !N.size.Equals("INFOMATION"))
                    {
                        lb.DataContext = N.size;
                    }
                    if (!string.IsNullOrEmpty(N.size) && !N.size.Equals("WEBBROWSER"))
                    {
                        lb.Url = N.richFileName;
                    }
                    else
                    {
                        lb.Url = url + "?uid=" + suid + "&typeName=微税平台&typeId=7&id=" + N.id + "&taxCode=" + _user.TaxCode + "";
                    }
                    // The row keeps the whole InstantMsg object besides its id.
                    lb.InstantMsg = N;
                    lb.SetValue(System.Windows.Controls.Grid.RowProperty, j);
                    lb.MouseLeftButtonDown += new MouseButtonEventHandler(lb_MouseLeftButtonDown1);
                    Message.Children.Add(lb);
                    j++;
                }
            }

            //广告支持
            List<AdvertisementInfo> advertisementInlist = AdvertisementInfoBLL.GetAdvertisementInlist(userId);
            // imagelistA collects position-1 ads for the left image AD1, and imagelistB collects
            // position-2 ads for the right image AD2.
            List<AdvertisementInfo> imagelistA = new List<AdvertisementInfo>();
            List<AdvertisementInfo> imagelistB = new List<AdvertisementInfo>();
            // Ads for id "0" are always fetched, as the fallback source for a side that has no ad
            // in the user's list.
            List<AdvertisementInfo> adverListsrc = AdvertisementInfoBLL.GetAdvertisementInlist("0");

            //如果没下载下来广告信息重新下载一次
            if (advertisementInlist.Count == 0)
            {
                // The retry is the same id "0" query that filled adverListsrc.
                advertisementInlist = AdvertisementInfoBLL.GetAdvertisementInlist("0");
            }

            //暂定只显示两张图，一张在最左边（A）,一张在最右边，（B）

            imagelistA.Clear();
            imagelistB.Clear();
            // Newest updateTime first, so index 0 of each side list is the most recent ad.
            advertisementInlist = (from o in advertisementInlist
                                   orderby o.updateTime descending
                                   select o).ToList<AdvertisementInfo>();
            // Ads whose position is neither 1 nor 2 are dropped.
            foreach (AdvertisementInfo N in advertisementInlist)
            {
                try
                {
                    if (N.position == 1)
                    {
                        imagelistA.Add(N);
                    }
                    else if (N.position == 2)
                    {
                        imagelistB.Add(N);
                    }
                }
                catch
                {
                }
            }

            // When the user's list has no ad for a side, at most one ad for that position from the
            // "0" list fills it.
            if (imagelistA.Count == 0)
            {
                imagelistA.AddRange((from o in adverListsrc
                                where o.position == 1
                                select o).Take(1));
            }
            if (imagelistB.Count == 0)
            {
                imagelistB.AddRange((from o in adverListsrc
                                where o.position == 2
                                select o).Take(1));
            }



            // Sorted again because the fallback may have refilled the lists; the image shown is
            // always element 0.
            imagelistA = (from o in imagelistA
                          orderby o.updateTime descending
                          select o).ToList<AdvertisementInfo>();

            imagelistB = (from o in imagelistB
                          orderby o.updateTime descending
                          select o).ToList<AdvertisementInfo>();

            // Default left image, used when there is no ad or its file is absent.
            string pathA = System.AppDomain.CurrentDomain.BaseDirectory + "Resource\\IMAGE\\AD\\AD_A_001.gif";
            if (imagelistA != null && imagelistA.Count > 0)
            {
                // picture is a file name relative to Resource\IMAGE\AD.
                pathA = System.AppDomain.CurrentDomain.BaseDirectory + "Resource\\IMAGE\\AD" + "\\" + imagelistA[0].picture;
            }
            
            // A picture named in the data but absent on disk falls back to the default, so
            // ConvertFrom always receives a path that exists when this check runs.
            if (!File.Exists(pathA))
            { 
                pathA = System.AppDomain.CurrentDomain.BaseDirectory + "Resource\\IMAGE\\AD\\AD_A_001.gif"; //设置为默认的图片
            }
            var extensionHost = Path.GetExtension(pathA);
            ImageSourceConverter sourceCoverterHost = new ImageSourceConverter();
            // ImageSourceConverter turns the file path into an ImageSource, and WpfAnimatedGif's
            // SetAnimatedSource plays it so animated GIFs keep moving.
            ImageSource imageSourceHost = (ImageSource)sourceCoverterHost.ConvertFrom(pathA);
            ImageBehavior.SetAnimatedSource(AD1, imageSourceHost);
            // Tag holds the ad, or null when the list is empty, for Image_MouseLeftButtonDown to
            // read on click.
            AD1.Tag = imagelistA.FirstOrDefault();
            AD1.Visibility = System.Windows.Visibility.Visible;

            // With no position-2 ad, the null-conditional makes the path end at the folder;
            // File.Exists is then false and the default B image is used.
            string pathB = System.AppDomain.CurrentDomain.BaseDirectory + "Resource\\IMAGE\\AD" + "\\" + imagelistB.FirstOrDefault()?.picture;
            if (!File.Exists(pathB))
            { 
                pathB = System.AppDomain.CurrentDomain.BaseDirectory + "Resource\\IMAGE\\AD\\AD_B_001.gif"; //设置为默认的图片
            }
            var extensionletter = Path.GetExtension(pathB);
            ImageSourceConverter sourceCoverterletter = new ImageSourceConverter();
            ImageSource imageSourceletter = (ImageSource)sourceCoverterletter.ConvertFrom(pathB);
            ImageBehavior.SetAnimatedSource(AD2, imageSourceletter);
            AD2.Tag = imagelistB.FirstOrDefault();
            AD2.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// On load the panels are filled for the current (initially anonymous) user first, then a
        /// tax-disk or saved-credential login is attempted.
        /// </summary>
        private void Grid_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            load();
            AutoLogin();          
        }

        /// <summary>
        /// Click handler for notice rows and the notice title. It records the click, then does one
        /// of three things: opens a sized window through the host's OpenPay, stops for "WEBBROWSER"
        /// items, or marks the item read and opens its link in an InformationDisplay after setting
        /// the browser proxy.
        /// </summary>
        private void lb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlockCtl tb = (TextBlockCtl)sender;
            // Records the click for usage statistics with the item id and text; an anonymous user
            // is recorded with an empty name.
            DataCollection.Instance.GetClientUserBehaviorData(_user.UserName ?? string.Empty, OperationType.点击信息详情, BusinessType.信息中心, tb.Id, new string[] { tb.Text });
            string serviceUserId = "0";
            if (_user != null && _user.id != null && _user.id != "0")
            {
                serviceUserId = _user.id;
            }
            if (tb.Type != null)
            {
                if (tb.DataContext != null)
                {
                    // IndexOf > 0 needs the '*' after the first character, so "800*600" qualifies
                    // but "*600" does not.
                    if (tb.DataContext.ToString().IndexOf("*") > 0)
                    {
                        string[] sizestr = tb.DataContext.ToString().Split('*');
                        int width = 0;
                        int height = 0;

                        // Percent sizes scale the virtual screen spanning all monitors, with
                        // integer division: "50%*80%" on a 3840x1080 virtual screen gives
                        // 3840*50/100 = 1920 by 1080*80/100 = 864.
                        if (tb.DataContext.ToString().IndexOf("%") > 0)
                        {
                            //获取多屏幕操作虚拟屏幕表示的大小
                            System.Drawing.Rectangle rectagle = System.Windows.Forms.SystemInformation.VirtualScreen;
                            int screenWidth = rectagle.Width;
                            int screenHeight = rectagle.Height;
                            width = screenWidth * int.Parse(sizestr[0].Replace("%", "").ToString()) / 100;
                            height = screenHeight * int.Parse(sizestr[1].Replace("%", "").ToString()) / 100;
                        }
                        else
                        {
                            // Without '%', both parts are taken as pixel counts, e.g. "800*600"
                            // gives 800 by 600.
                            width = int.Parse(sizestr[0]);
                            height = int.Parse(sizestr[1]);
                        }
                        // The host's OpenPay receives the URL, width and height. The handler
                        // returns right after, so a sized item is never marked read and the grids
                        // stay as they are.
                        MethodInfo mif = _window.GetType().GetMethod("OpenPay");
                        //该方法是实例方法，所以invoke的第一个参数是实例对象，如果该方法为静态方法，则invoke第一个参数为null
                        object[] parameters = new object[] { tb.Url.ToString(), width, height };
                        mif.Invoke(_window, parameters);
                        return;
                    }
                    else if (tb.DataContext.ToString().Equals("WEBBROWSER"))
                    {
                        // WEBBROWSER items return without opening anything or marking read.
                        return;
                    }
                }
                // A title click marks all of the user's notices read and appends spaces to the
                // title text; a row click marks only its own id. Either way, load() rebuilds the
                // panel only when the update reports success.
                if (tb.Type.Equals("重要通知"))
                {
                    bool result = importantInformationBll.UpdateNotificaTionIsRead(serviceUserId);
                    if (result)
                    {
                        tb.Text = "重要通知  ";
                        load();
                    }
                }
                else
                {
                    bool result = importantInformationBll.UpdateNotificaTionIsRead(serviceUserId, tb.Id);
                    if (result)
                    {
                        load();
                    }
                }
            }
            // From here the click opens the in-app viewer: _grid1 is collapsed, and _grid2 is
            // shown and emptied.
            _grid1.Visibility = System.Windows.Visibility.Collapsed;
            _grid2.Visibility = System.Windows.Visibility.Visible;
            _grid2.Children.Clear();
            // agentType "1" takes the proxy from NetworkSet.ini; otherwise the browser's system
            // proxy is used when NetProxyHelper finds one. Exceptions from SetProxy are swallowed,
            // so the viewer still opens.
            string type = INIHelper.Read("agentType", "Value", networkSetpath);
            if (type.Equals("1"))
            {
                string serverAddress = INIHelper.Read("serverAddress", "Value", networkSetpath);
                string port = INIHelper.Read("port", "Value", networkSetpath);
                try
                {
                    WebBrowserProxy.SetProxy(serverAddress + ":" + port);
                }
                catch
                {
                }
            }
            else
            {
                string address = "";
                string port = "";
                if (NetProxyHelper.DidBrowserSetNetProxy(ref address, ref port))
                {
                    try
                    {
                        WebBrowserProxy.SetProxy(address + ":" + port);
                    }
                    catch
                    {
                    }
                }
            }
            _grid3.Visibility = System.Windows.Visibility.Visible;
            _grid3.Children.Clear();
            // The first channel returned for "9000" supplies the viewer title; an empty or null
            // result keeps the default title.
            List<Channel> channelList = importantInformationBll.GetChannel(serviceUserId, "9000");
            string title = "信息中心";
            if (channelList != null && channelList.Count > 0)
            {
                title = channelList[0].title;
            }
            // InformationDisplay gets the URL, the grids in the order _grid2, _grid1, _grid3, the
            // title, the user id, the host window and _userInfo; it is placed in row 2 of _grid3.
            var lg = new InformationDisplay(tb.Url, _grid2, _grid1, title, _grid3, serviceUserId, _window, _userInfo);
            lg.SetValue(Grid.RowProperty, 2);
            _grid3.Children.Add(lg);

        }

        /// <summary>
        /// Same flow as lb_MouseLeftButtonDown, but for short messages: statistics go under the
        /// message-list business type, read updates go through InstantMsgBLL, the viewer title is
        /// fixed to "短消息", and no row is set on the viewer.
        /// </summary>
        private void lb_MouseLeftButtonDown1(object sender, MouseButtonEventArgs e)
        {
            TextBlockCtl tb = (TextBlockCtl)sender;
            DataCollection.Instance.GetClientUserBehaviorData(_user.UserName ?? string.Empty, OperationType.点击信息详情, BusinessType.消息列表, tb.Id, new string[] { tb.Text });
            string serviceUserId = "0";
            if (_user != null && _user.id != null && _user.id != "0")
            {
                serviceUserId = _user.id;
            }
            if (tb.Type != null)
            {
                if (tb.DataContext != null)
                {
                    if (tb.DataContext.ToString().IndexOf("*") > 0)
                    {
                        string[] sizestr = tb.DataContext.ToString().Split('*');
                        int width = 0;
                        int height = 0;

                        if (tb.DataContext.ToString().IndexOf("%") > 0)
                        {
                            //获取多屏幕操作虚拟屏幕表示的大小
                            System.Drawing.Rectangle rectagle = System.Windows.Forms.SystemInformation.VirtualScreen;
                            int screenWidth = rectagle.Width;
                            int screenHeight = rectagle.Height;
                            width = screenWidth * int.Parse(sizestr[0].Replace("%", "").ToString()) / 100;
                            height = screenHeight * int.Parse(sizestr[1].Replace("%", "").ToString()) / 100;
                        }
                        else
                        {
                            width = int.Parse(sizestr[0]);
                            height = int.Parse(sizestr[1]);
                        }
                        MethodInfo mif = _window.GetType().GetMethod("OpenPay");
                        //该方法是实例方法，所以invoke的第一个参数是实例对象，如果该方法为静态方法，则invoke第一个参数为null
                        object[] parameters = new object[] { tb.Url.ToString(), width, height };
                        mif.Invoke(_window, parameters);
                        return;
                    }
                    else if (tb.DataContext.ToString().Equals("WEBBROWSER"))
                    {
                        return;
                    }
                }
                if (tb.Type.Equals("短消息"))
                {
                    // A title click marks every message of the user read; a row click below marks
                    // only its own id.
                    bool result = instantMsgBLL.UpdateInstantMsgIsRead(serviceUserId);
                    if (result)
                    {
                        tb.Text = "短消息  ";
                        load();
                    }
                }
                else
                {
                    bool result = instantMsgBLL.UpdateInstantMsgIsRead(serviceUserId, tb.Id);
                    if (result)
                    {
                        load();
                    }
                }
            }
            _grid1.Visibility = System.Windows.Visibility.Collapsed;
            _grid2.Visibility = System.Windows.Visibility.Visible;
            _grid2.Children.Clear();
            string type = INIHelper.Read("agentType", "Value", networkSetpath);
            if (type.Equals("1"))
            {
                string serverAddress = INIHelper.Read("serverAddress", "Value", networkSetpath);
                string port = INIHelper.Read("port", "Value", networkSetpath);
                try
                {
                    WebBrowserProxy.SetProxy(serverAddress + ":" + port);
                }
                catch
                {
                }
            }
            else
            {
                string address = "";
                string port = "";
                if (NetProxyHelper.DidBrowserSetNetProxy(ref address, ref port))
                {
                    try
                    {
                        WebBrowserProxy.SetProxy(address + ":" + port);
                    }
                    catch
                    {
                    }
                }
            }
            // Unlike the notice handler, _grid3 is emptied before it is made visible, and no
            // channel title is looked up.
            _grid3.Children.Clear();
            _grid3.Visibility = System.Windows.Visibility.Visible;
            var lg = new InformationDisplay(tb.Url, _grid2, _grid1, "短消息", _grid3, serviceUserId, _window, _userInfo);
            _grid3.Children.Add(lg);
        }

        private void btnlogin_Click(object sender, RoutedEventArgs e)
        {
            UserLogin();
        }
        /// <summary>
        /// 用户登录
        /// </summary>
        public void UserLogin()
        {
            // Opens the login dialog modally, owned by this page's window. After it closes, the
            // result is copied from the Login control only when it reports a user name.
            var p = new MainWindow("用户登录");
            p.ShowInTaskbar = false;

            Grid grid = p.GetGrid();
            // PresentationSource is null while the page is not connected to a window; the dialog
            // then opens without an owner.
            var src = PresentationSource.FromDependencyObject(this) as HwndSource;
            if (src != null)
            {
                // The page is a UserControl, not a Window, so ownership is set through the Win32
                // handle instead of Window.Owner.
                WindowInteropHelper ph = new WindowInteropHelper(p); //不加这两行窗体会被删除
                ph.Owner = src.Handle;
            }


            login = new Login(p);
            grid.Children.Add(login);

            p.Width = 600;
            p.Height = 300;
            // ShowDialog blocks until the user closes the dialog, so the checks below see the
            // final login state.
            p.ShowDialog();
            // A null UserName means the dialog closed without a login, and the page stays
            // unchanged.
            if (login._user.UserName != null)
            {
                _user = login._user;
                _isGoldenPlateLogin = login._isGoldenPlateLogin;
                _isFirstLogin = login._isFirstLogin;
                _loginType = login._loginType;

                UpdateUserInfoText();
                gridlogin1.Visibility = Visibility.Visible;
                gridlogin.Visibility = Visibility.Hidden;
                UpdateUserData();
                // A first login opens the set-password dialog after the host window has already
                // refreshed.
                if (_isFirstLogin) ShowUpdataPwd();
            }
        }

        /// <summary>
        /// 金税盘首次登录：设置账户密码
        /// </summary>
        private void ShowUpdataPwd()
        {
            // Modal dialog that sets a password for the current user name; this method returns
            // when it closes.
            var p = new MainWindow("设置密码");
            p.ShowInTaskbar = false;
            p.GetGrid().Children.Add(new UpdataPwd(p, _user.UserName));
            p.Width = 400;
            p.Height = 245;
            p.ShowDialog();
        }

        //注销
        private void Logout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Logs out of the service, shows the login buttons again and resets _user, so load()
            // queries as anonymous and the host refreshes for no user.
            Linker.Linker.Instance.Logout();
            gridlogin1.Visibility = Visibility.Hidden;
            gridlogin.Visibility = Visibility.Visible;
            _user = new User();
            load();
            UpdateUserData();
        }

        private void btnreg_Click(object sender, RoutedEventArgs e)
        {
            // Opens the registration URL in the default browser only when it is an absolute http
            // or https address; other values and start errors are ignored.
            string packUrl = SystemParametersBLL.GetSystemParameters("RegisterUrl")[0].Value;
            try
            {

                if (IsWebLink(packUrl))
                {
                    System.Diagnostics.Process.Start(packUrl);
                }
            }
            catch (Exception)
            {

            }
        }



        /// <summary>
        /// Click on AD1 or AD2: the ad comes from the Tag set by load(). A null Tag or link, or a
        /// failed start, ends inside the try and the click does nothing.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.Image img = (System.Windows.Controls.Image)sender;
            try
            {
                AdvertisementInfo ad = (AdvertisementInfo)img.Tag;
                DataCollection.Instance.GetClientUserBehaviorData(_user.UserName ?? string.Empty, OperationType.点击信息详情, BusinessType.广告支持, ad.id, new string[] { ad.description });
                string adLink = ad.link.ToString();
                if (IsWebLink(adLink))
                {
                    Process.Start(adLink);
                }
                return;
            }
            catch (Exception)
            {
            }

        }

        private static bool IsWebLink(string link)
        {
            Uri uri;
            return Uri.TryCreate(link, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        private void MediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            var element = (System.Windows.Controls.MediaElement)sender;
            element.Position = element.Position.Add(TimeSpan.FromMilliseconds(1));
        }

        ///执行升级程序
        private void OnlineUpgrade()
        {
            // Starts MicroTaxUpdater.exe from the application directory; it is called when a login
            // fails with an error containing "需升级".
            string path = System.AppDomain.CurrentDomain.BaseDirectory + "\\MicroTaxUpdater.exe";
            System.Diagnostics.Process.Start(new ProcessStartInfo
            {
                FileName = path
            });
        }

        /// <summary>
        /// Runs once when the page loads. A readable tax disk takes priority. Otherwise saved
        /// credentials are used only if IsAutoLogin is "True" in any letter case, a user name is
        /// saved, and that name is not a tax-disk entry.
        /// </summary>
        private void AutoLogin()
        {
            //判断是否登录了金税盘
            if (LoginTax()) return;
            string isForgotpassword = INIHelper.Read("ForgotPassword", "Value", sysConfigpath);
            string isAutologin = INIHelper.Read("IsAutoLogin", "Value", sysConfigpath);
            string userName = INIHelper.Read("UserName", "Value", sysConfigpath);
            string pwd = INIHelper.Read("Password", "Value", sysConfigpath);
            string loginType = INIHelper.Read("LoginType", "Value", sysConfigpath);
            if (isAutologin.Equals("True", System.StringComparison.CurrentCultureIgnoreCase)
                && !string.IsNullOrEmpty(userName)
                && !userName.Contains("(金税盘)"))
            {
                // The saved password is kept encrypted in SysConfig.ini; Linker decrypts it before
                // LoginByUser sends it.
                string deciphering = Linker.Linker.Instance.GetDecryptedPassword(pwd);
                LoginByUser(userName, deciphering, loginType);
            }
        }

        /// <summary>
        /// 通过金税盘登录
        /// </summary>
        public bool LoginTax()
        {
            // Reads the tax disk, and if the service accepts it, saves the login with auto-login
            // on, stores the user locally and updates the UI. The return value reflects only
            // whether the disk could be read, so AutoLogin skips saved credentials even when the
            // service rejects the disk.
            GoldTaxDisk tax = new GoldTaxDisk();
            bool succeed = tax.GetInfo();
            if (succeed)
            {
                //如果登录成功
                if (LoginInByTaxCard(tax.TaxCode,
                                     tax.CompanyName,
                                     tax.MachineNO,
                                     tax.RegionZone,
                                     tax.OldTaxCode,
                                     tax.DiskNO))
                {
                    //保存登录记录
                    SaveLogin(tax.TaxCode + "(金税盘)",
                        _user.Password, "True", "True");

                    //修改配置文件中无法找回密码
                    INIHelper.Write("ForgotPassword", "Value", "True", sysConfigpath);
                    //添加登录人到配置文件
                    INIHelper.Write("UserName", "Value", tax.TaxCode + "(金税盘)",
                        sysConfigpath);
                    //添加登录人的密码
                    INIHelper.Write("Password", "Value", _user.Password,
                        sysConfigpath);
                    //添加自动登录设置
                    INIHelper.Write("IsAutoLogin", "Value", "True", sysConfigpath);
                    //清空登录类型
                    INIHelper.Write("LoginType", "Value", string.Empty, sysConfigpath);

                    //检查当前用户是否存在
                    if (_user.UserName.Contains("(金税盘)"))
                    {
                        // The suffix added in LoginInByTaxCard is removed before the user is
                        // stored locally and shown. SysConfig.ini keeps it, which lets AutoLogin
                        // recognise the tax-disk entry.
                        _user.UserName = _user.UserName.Replace("(金税盘)", "");
                    }
                    // Local users are keyed by id: an unknown id is added, a known one is updated.
                    List<User> u = userbll.GetUserById(_user.id);
                    if (u.Count <= 0)
                    {
                        userbll.AddUser(_user);
                    }
                    else
                    {
                        userbll.UpdateUser(_user);
                    }
                    
                    //加载用户的名称信息
                    UpdateUserInfoText();
                    // gridlogin1 is the logged-in view and gridlogin holds the login buttons;
                    // logout reverses this pair.
                    gridlogin1.Visibility = Visibility.Visible;
                    gridlogin.Visibility = Visibility.Hidden;
                    UpdateUserData();
                    if (_isFirstLogin) ShowUpdataPwd();
                }
            }
            return succeed;
        }

        /// <summary>
        /// 通保存登录记录
        /// </summary>
        /// <param name="UName">登录名</param>
        /// <param name="pwd">密码</param>
        /// <param name="outoLogin">自动登录</param>
        /// <param name="rememberPassword">记住密码</param>
        private void SaveLogin(string UName, string pwd,
            string outoLogin, string rememberPassword)
        {
            // The record goes to UserInfoList.xml; LoginTax passes "True" for both the auto-login
            // and remember-password flags.
            LoginRecord.SaveLogin(xmlPath, UName, pwd, outoLogin, rememberPassword);
        }

        /// <summary>
        /// 登录到服务
        /// </summary>
        /// <param name="UserNamestr"></param>
        /// <param name="cleartextPassword"></param>
        /// <param name="loginType"></param>
        private void LoginByUser(string UserNamestr, string clearTextPassword, string loginType)
        {
            // Service login with the clear-text password; a result of 0 is success, and any thrown
            // error is logged and ends the method.
            try
            {
                int loginResult = Linker.Linker.Instance.Login(UserNamestr, clearTextPassword, loginType, string.Empty);
                string errMsg = Linker.Linker.Instance.GetLastErrorMessage();
                // Only the encrypted form is kept on the user object as Password, which is what
                // the local user store receives.
                string pwdEncryption = Linker.Linker.Instance.GetEncryptedPassword(clearTextPassword);
                LogHelper.WriteLog("服务 Login 接口请求成功！文件 LoginInformationPage 调用函数 LoginByUser()");
                //如果登录成功
                if (loginResult == 0)
                {
                    User user = Linker.Linker.Instance.GetClientUserInfo();
                    user.Password = pwdEncryption;
                    _user = user;
                    _user.IstaxCard = 0; //非金税盘用户
                    _isGoldenPlateLogin = false;
                    _isFirstLogin = false;
                    _loginType = loginType;
                    // ServiceId and ServiceCompany returned by the service are written to
                    // SysConfig.ini on every successful login.
                    INIHelper.Write("ServiceId", "Value", user.ServiceId.ToString(), sysConfigpath);
                    INIHelper.Write("ServiceCompany", "Value", user.ServiceCompany, sysConfigpath);

                    List<User> u = userbll.GetUserById(user.id);
                    if (u.Count <= 0)
                    {
                        userbll.AddUser(user);
                    }
                    else
                    {
                        userbll.UpdateUser(user);
                    }
                    UpdateUserInfoText();
                    gridlogin1.Visibility = Visibility.Visible;
                    gridlogin.Visibility = Visibility.Hidden;
                    UpdateUserData();
                }
                else if (errMsg.Contains("需升级"))
                {
                    // Only an error message containing "需升级" starts the updater; any other failure
                    // returns silently.
                    OnlineUpgrade();
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                LogHelper.ErrorLog(null, ex);
                return;
            }
            // Reached after a successful login and in the upgrade case; plain failures and
            // exceptions return earlier and write no usage record.
            DataCollection.Instance.GetClientUserBehaviorData(UserNamestr, OperationType.用户登录, BusinessType.正常用户, 0, new string[] { Linker.Linker.Instance.LocalMACAddress });
        }

        /// <summary>
        /// 金税盘登录
        /// </summary>
        /// <param name="taxCode"></param>
        /// <param name="companyName"></param>
        /// <param name="machineNo">企业编号，机器号</param>
        /// <param name="zoneCode"></param>
        /// <param name="oldTaxCode"></param>
        /// <param name="diskNO">机器号</param>
        /// <returns></returns>
        private bool LoginInByTaxCard(string taxCode, string companyName,
           int machineNo, string zoneCode, string oldTaxCode, string diskNO)
        {
            // Tax-disk login against the service. The machine number is sent as text, and errors
            // are logged and reported as false.
            try
            {
                int taxcardResult = Linker.Linker.Instance.LoginTax(taxCode, machineNo.ToString(),
                                                   companyName, zoneCode,
                                                   oldTaxCode, diskNO);
                string strErr = Linker.Linker.Instance.GetLastErrorMessage();
                LogHelper.WriteLog("服务 LoginTax 接口请求成功！文件 LoginInformationPage 调用函数 LoginInByTaxCard()");
                // Result 0 or 100 counts as success, and 100 also marks a first login, which makes
                // LoginTax open the set-password dialog.
                if (taxcardResult == 0 || taxcardResult == 100)
                {
                    User user = Linker.Linker.Instance.GetClientUserInfo();
                    _user = user;
                    // The suffix tags the tax-disk user for the saved login record; LoginTax
                    // strips it again before storing and showing the user.
                    _user.UserName = _user.UserName + "(金税盘)";
                    _user.IstaxCard = 1;
                    _isGoldenPlateLogin = true;
                    _isFirstLogin = taxcardResult == 100 ? true : false;
                    // Tax-disk logins carry no login type, matching the empty LoginType that
                    // LoginTax writes to SysConfig.ini.
                    _loginType = string.Empty;
                    INIHelper.Write("ServiceId", "Value", user.ServiceId.ToString(), sysConfigpath);
                    INIHelper.Write("ServiceCompany", "Value", user.ServiceCompany, sysConfigpath);
                }
                else if (strErr.Contains("需升级"))
                {
                    OnlineUpgrade();
                    return false;
                }
                else 
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.ErrorLog(null, ex);
                return false;
            }
            // Usage record for a successful tax-disk login, with 1 as the id where LoginByUser
            // uses 0.
            DataCollection.Instance.GetClientUserBehaviorData(taxCode, OperationType.用户登录, BusinessType.正常用户, 1, new string[] { Linker.Linker.Instance.LocalMACAddress });
            return true;
        }

        /// <summary>
        /// Shows the company short name, falling back to the full name when the short one is empty,
        /// and puts the user name in the Id text.
        /// </summary>
        private void UpdateUserInfoText()
        {
            if (!string.IsNullOrEmpty(_user.CompanyShortName))
            {
                name.Text = _user.CompanyShortName;
            }
            else
            {
                name.Text = _user.CompanyFullName;
            }

            Id.Text = _user.UserName;
        }
    }
}
