/*
 * Builds a WPF desktop of application icons for one channel and opens the entry a user clicks. The
 * constructor stores the caller's lists, grids and host window, then loadtop filters icon
 * positions by channel and calls loadAppObj once per category. loadAppObj builds an expander of
 * buttons for the main area and a mirrored guide expander, and wires hover, click and menu
 * handlers. A left click first runs the purchase and expiry checks in commodityPurchaseDetails,
 * which leave isPayTtype and MaturityTips for the header. OpenPlugin then fills _grid2 with a
 * header and either a WebBrowser, an external process or a hosted plugin control, hiding _grid1,
 * and calls host-window methods by reflection name. The FTP and HTTP download helpers write a
 * remote file to disk and push progress into a ProgressBar through the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using ControlLibrary;

using GalneRia.Common;
using GalneRia.Common.Controls;
using GalneRia.Common.Extend.FileUtil;
using System.IO;
using System.Windows.Threading;
using TemplatePlugin.Common;
using WebBrowserAgentLibrary;
using ClientDataCollectionLibrary;

using ButtonControl;
using TemplatePlugin.Model;
using TemplatePlugin.BLL;
using System.Net;
using MyDesktop.UserCtl;
using MISDA.InvoiceSystem.GoldTax;
using BaseForm;
using System.Diagnostics;
using System.Reflection;

using System.ServiceModel;
using System.ServiceModel.Description;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;
using PostDataToFinancialManagement;
using DRASATRA.Client.Plugin.Core;
using DRASATRA.Client.Plugin.Manager;

namespace TemplatePlugin {
    /// <summary>
    /// 模板插件页面
    /// </summary>
    public partial class TemplatePluginPage : UserControl {
        /// <summary>
        /// 应用程序状态的枚举变量
        /// </summary>
        public enum ShowCommands : int
        {
            /// <summary>
            /// Values are handed to ShellExecute as nShowCmd; names sharing a number (SW_NORMAL and
            /// SW_SHOWNORMAL, SW_MAXIMIZE and SW_SHOWMAXIMIZED, SW_MAX and SW_FORCEMINIMIZE) are
            /// aliases that pass the same integer, and StartJsbApp passes SW_MINIMIZE.
            /// </summary>
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_NORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3,
            SW_MAXIMIZE = 3,
            SW_SHOWNOACTIVATE = 4,
            SW_SHOW = 5,
            SW_MINIMIZE = 6,
            SW_SHOWMINNOACTIVE = 7,
            SW_SHOWNA = 8,
            SW_RESTORE = 9,
            SW_SHOWDEFAULT = 10,
            SW_FORCEMINIMIZE = 11,
            SW_MAX = 11
        }

        /// <summary>
        /// 进行Windows API函数的声明
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="lpOperation"></param>
        /// <param name="lpFile"></param>
        /// <param name="lpParameters"></param>
        /// <param name="lpDirectory"></param>
        /// <param name="nShowCmd"></param>
        /// <returns></returns>
        [DllImport("shell32.dll")]
        private static extern IntPtr ShellExecute(
            IntPtr hwnd,
            string lpOperation,
            string lpFile,
            string lpParameters,
            string lpDirectory,
            ShowCommands nShowCmd);//用来显示窗口状态

        /// <summary>
        /// 下载文件的后台变量信息
        /// ftpRequest
        /// ftpResponse
        /// ftpStream
        /// </summary>
        private FtpWebRequest ftpRequest = null;
        /// <summary>
        /// DownloadFile assigns all three FTP objects and closes them when the copy finishes;
        /// because they are fields rather than locals, they hold the references of whichever
        /// DownloadFile call ran last on this page.
        /// </summary>
        private FtpWebResponse ftpResponse = null;
        private Stream ftpStream = null;

        /// <summary>
        /// HttpDownload counts every zero-length read against this limit and sleeps 200 ms after
        /// each one, so the count reaching 20 means 20 empty reads, about 4 seconds of sleeping in
        /// total, and the count is not reset when data arrives again.
        /// </summary>
        private static int maxRetryCnt = 20;

        /// <summary>
        /// loadtop makes one expander per entry, and loadAppObj starts expanders open only when
        /// this list holds at most one entry; ShowGuide replaces the list for channel 10000 before
        /// rebuilding.
        /// </summary>
        private List<DesktopCategory> desktopCategoryData = new List<DesktopCategory>();

        /// <summary>
        /// Each entry places one object on the desktop: loadtop filters by ChannelId, groups by
        /// CategoryID and sorts by Sequence, while ObjID links to appObjData and LabelIndex picks a
        /// part of a comma-separated title or icon list.
        /// </summary>
        private List<IconPosition> iconPositionData = new List<IconPosition>();

        /// <summary>
        /// loadAppObj replaces this list from desktopCategoryBLL on every call when _userId is not
        /// "0", so the list handed to the constructor only decides the objects shown for user "0".
        /// </summary>
        private List<AppObj> appObjData = new List<AppObj>();


        /// <summary>
        /// Several branches key on this value: 10000 adds the notice text, the empty placeholder,
        /// fresh data in ShowGuide and {apptoken} substitution; 9100 changes the server query in
        /// loadAppObj; 100 with category 1 passes the list through ShowSpecialIcon.
        /// </summary>
        private int _ChannelId;
        /// <summary>
        /// Used as the expander header when a category name is empty and as the first part of the
        /// location title that OpenPlugin shows.
        /// </summary>
        private string _channeName;
        /// <summary>
        /// _grid1 is the desktop view and _grid2 the view for opened content; JumpToPurchase and
        /// OpenPlugin hide the first and show the second, and mouseleftDown reverses that.
        /// </summary>
        private Grid _grid1;
        private Grid _grid2;
        private Grid _grid3;

        /// <summary>
        /// Owner of the dialogs, and the target of reflection calls by name (SelectTabItemByName,
        /// UpdateMaxButtonVisibility, BackupMaxButtonVisibility, RestoreMaxButtonVisibility,
        /// ShowMask, LoginTax, SetInvoiceFore); GetMethod returns null for a missing public method,
        /// so Invoke on it throws NullReferenceException.
        /// </summary>
        private Window _window;

        /// <summary>
        /// The value "0" switches off the server reload of objects, the red and blue level points
        /// and the level update on click; the id is also substituted for %uid% in web parameters.
        /// </summary>
        private string _userId;
        /// <summary>
        /// Read key by key through StringUtility.GetSpecifiedValue (TaxCode, UserName, CompanyName
        /// and others), passed whole to the purchase page, and handed to plugins with
        /// ",ServiceTime=" and the server time appended.
        /// </summary>
        public string _userInfo;

        private string _userPwd;


        private Grid lastdisplay = new Grid();

        //本次购买对象名称
        private TabItemCtl btnAppObj = new TabItemCtl();
        /// <summary>
        /// INI file that OpenPlugin reads for agentType, serverAddress and port before opening an
        /// entry.
        /// </summary>
        private string networkSetpath = AppDomain.CurrentDomain.BaseDirectory + "\\Config\\sys\\NetworkSet.ini";

        /// <summary>
        /// The business objects are created once per page; ShowGuide creates a new CommodityBLL for
        /// channel 10000 before it rebuilds the desktop.
        /// </summary>
        private DesktopCategoryBLL desktopCategoryBLL = new DesktopCategoryBLL();
        private CommodityBLL commodityBLL = new CommodityBLL();
        private BuyContactInformationBLL buyContactInformationBLL = new BuyContactInformationBLL();
        private CommodityPicBLL commodityPicBLL = new CommodityPicBLL();
        private commodityGroupBLL commodityGroupBLLstr = new commodityGroupBLL();
        private ButtonInfoBLL buttonInfoBLL = new ButtonInfoBLL();

        //当前操作的按钮
        private ControlLibrary.ButtonControl buttonInfoCurrent = new ControlLibrary.ButtonControl();

        //是否需要付费类型：0-无需付费；1-即将到期；2-试用、3-过期
        private int isPayTtype = 0;
        //商品即将到期\过期提示信息
        private string MaturityTips = "";

        /// <summary>
        /// Only loads the XAML, so the lists stay empty and the grids and window stay null until a
        /// caller uses the public JumpToPurchase or OpenPlugin overloads, which take those values
        /// as arguments.
        /// </summary>
        public TemplatePluginPage() {
            InitializeComponent();
        }

        /// <summary>
        /// 带参数的模板插件页面构造函数
        /// </summary>
        /// <param name="window">父级窗口</param>
        /// <param name="UserId">用户ID</param>
        /// <param name="UserInfo">用户信心：帐套信息、企业名称、纳税人识别号等</param>
        /// <param name="UserPwd">用户密码</param>
        /// <param name="desktopCategoryList">对象类别的集合</param>
        /// <param name="IconPositionList">桌面上图标位置信息</param>
        /// <param name="AppObjList">对象集合</param>
        /// <param name="ChannelId">频道mid</param>
        /// <param name="ChanneName">频道名称</param>
        /// <param name="grid1">父级grid1</param>
        /// <param name="grid2">父级grid2</param>
        /// <param name="grid3">父级grid3</param>
        public TemplatePluginPage(Window window, string UserId, string UserInfo, string UserPwd, List<DesktopCategory> desktopCategoryList, List<IconPosition> IconPositionList, List<AppObj> AppObjList, int ChannelId, string ChanneName, Grid grid1, Grid grid2, Grid grid3) {
            // InitializeComponent must run first, because loadtop fills displayArea,
            // displayAreaGuide and emptyArea, which it creates.
            InitializeComponent();

            // The lists are kept by reference, so changes the caller makes to them later appear on
            // the next rebuild.
            desktopCategoryData = desktopCategoryList;
            iconPositionData = IconPositionList;
            appObjData = AppObjList;

            _ChannelId = ChannelId;
            _channeName = ChanneName;
            _grid1 = grid1;
            _grid2 = grid2;
            _grid3 = grid3;
            _window = window;
            _userId = UserId;
            _userInfo = UserInfo;
            _userPwd = UserPwd;

            // Runs last, after every field it reads (_ChannelId, _channeName, _userId and the
            // three lists) has been set.
            loadtop();
        }

        /// <summary>
        /// Bytes per FTP read in DownloadFile; HttpDownload uses its own 512-byte buffer.
        /// </summary>
        int bufferSize = 2048;
        /// <summary>
        /// 加载应用列表UI界面至桌面
        /// </summary>
        private void loadtop()
        {
            //先清空界面
            displayArea.Children.Clear();
            // Both panels are cleared so that a rebuild started from ShowGuide replaces the
            // expanders instead of adding a second set.
            displayAreaGuide.Children.Clear();

            //初始引导界面顶端，加入蓝色线条
            var line = new System.Windows.Shapes.Rectangle();
            // A 5-unit strip placed first in the guide panel, above every guide expander added
            // later.
            line.Height = 5d;
            displayAreaGuide.Children.Add(line);

            //桌面ChannelId频道下的展示对象几何
            var IconPositionInfoListModel = iconPositionData.Where(o => o.ChannelId.Equals(_ChannelId));
            // The Where query is lazy and is run again by Count() and by every later Where and
            // OrderBy, and it returns an empty sequence rather than null, so a channel without
            // icons goes to the else branch.
            if (IconPositionInfoListModel != null && IconPositionInfoListModel.Count() > 0)
            {
                // A category with CategoryID above 0 takes only its own icons, while one with 0 or
                // less takes every icon of the channel; with categories 1 and 0, icon A (category
                // 1, sequence 2) and icon B (category 2, sequence 1), category 1 shows A and
                // category 0 shows B then A.
                if (desktopCategoryData != null && desktopCategoryData.Count > 0)
                {
                    foreach (var itemDC in desktopCategoryData)
                    {
                        List<IconPosition> IconPositionInfoListModelOrder = null;
                        if (itemDC.CategoryID > 0)
                        {
                            IconPositionInfoListModelOrder = IconPositionInfoListModel.Where(o => o.CategoryID.Equals(itemDC.CategoryID)).OrderBy(o => o.Sequence).ToList();
                        }
                        else
                        {
                            //对象不属于任何分类
                            IconPositionInfoListModelOrder = IconPositionInfoListModel.OrderBy(o => o.Sequence).ToList();
                        }
                        // A category with no matching icons produces no expander at all.
                        if (IconPositionInfoListModelOrder.Count > 0)
                        {
                            loadAppObj(itemDC.CategoryID, itemDC.Category, IconPositionInfoListModelOrder);
                        }
                    }
                }
                else
                {
                    //对象不属于任何分类
                    var IconPositionInfoListOrder = IconPositionInfoListModel.OrderBy(o => o.Sequence).ToList();
                    if (IconPositionInfoListOrder.Count > 0)
                    {
                        // With no categories every icon goes into one expander with id 0 and an
                        // empty name, so loadAppObj uses the channel name as its header.
                        loadAppObj(0, String.Empty, IconPositionInfoListOrder);
                    }
                }

                // Channel 10000 adds a yellow notice at the foot of the guide panel; its mouse-up
                // handler hides the guide, like a click on any guide button.
                if (_ChannelId == 10000)
                {
                    var textBlock = new System.Windows.Controls.TextBlock();
                    textBlock.Text = "服务开通有一定延迟，请稍等片刻，如有疑问请联系软件提供商";
                    textBlock.FontSize = 22;
                    textBlock.Foreground = new SolidColorBrush(Colors.Yellow);
                    textBlock.Margin = new System.Windows.Thickness(0, 10, 0, 10);
                    textBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    textBlock.MouseLeftButtonUp += displayAreaGuide_MouseLeftButtonDown;
                    displayAreaGuide.Children.Add(textBlock);
                }
                // Any icon in the channel hides the empty placeholder; only channel 10000 shows
                // the placeholder when it has none.
                emptyArea.Visibility = Visibility.Collapsed;

            }
            else
            {
                if (_ChannelId == 10000)
                {
                    emptyArea.Visibility = Visibility.Visible;
                }
                else
                {
                    emptyArea.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 加载对象类别，以及向类别中添加对象
        /// </summary>
        /// <param name="categoryId">类别ID</param>
        /// <param name="categoryName">类别名称</param>
        /// <param name="IconPositionInfoList">对象集合</param>
        private void loadAppObj(int categoryId, string categoryName, List<IconPosition> IconPositionInfoList)
        {
            #region 加载类别框架
            //加载类别框架
            var expander = new Expander();
            // FindResource throws if the style key is missing; with two or more categories every
            // expander starts collapsed and opens on hover or click.
            expander.Style = (Style)this.FindResource("expanderStyle");
            if (desktopCategoryData == null || desktopCategoryData.Count <= 1)
            {
                expander.IsExpanded = true;
            }
            // Opening one expander collapses the others in the same panel, so at most one category
            // is open at a time.
            expander.Expanded += expander_Expanded;
            expander.MouseEnter += expander_MouseEnter;


            //加载左侧引导类别导航栏
            var guideExpander = new Expander();
            guideExpander.Style = (Style)this.FindResource("GuideExpanderStyle");
            // The guide expander keeps the one-open rule but has no hover handler, so it opens
            // only on click.
            guideExpander.Expanded += expander_Expanded;
            #endregion


            #region 加载类别名称
            //加载类别名称
            if (String.IsNullOrEmpty(categoryName))
            {
                // An empty or null category name, as passed for the uncategorised case, falls back
                // to the channel name on both headers.
                expander.Header = _channeName;
                guideExpander.Header = _channeName;
            }
            else
            {
                expander.Header = categoryName;
                guideExpander.Header = categoryName;
            }
            #endregion


            #region 加载子对象
            //加载子对象
            WrapPanel wrapView = new System.Windows.Controls.WrapPanel();
            // The expander and its WrapPanel point at each other through Tag so that
            // wrapView_SizeChanged can reach the expander from the panel it receives as sender.
            expander.Content = wrapView;
            expander.Tag = Visibility.Visible;
            wrapView.Tag = expander;
            wrapView.SizeChanged += wrapView_SizeChanged;

            WrapPanel wrapViewGuide = new System.Windows.Controls.WrapPanel();
            guideExpander.Content = wrapViewGuide;

            // This query runs again on every loadAppObj call, once per category, and overwrites
            // appObjData for the whole page; channel 9100 asks the server by user and service id,
            // and every other channel gets the full list for the user.
            if (_userId != "0")
            {
                if (this._ChannelId == 9100)
                {//按uid查指定的edi业务，目前只有南网edi一个
                    appObjData = desktopCategoryBLL.GetAppObjByUidservice(_userId, 9100);
                }
                else
                {//查所有edi业务
                    appObjData = desktopCategoryBLL.GetAppObjList(_userId);
                }
            }

            //自定义标题的对象集合
            List<AppObj> appObjDataList = new List<AppObj>();
            if (IconPositionInfoList != null && IconPositionInfoList.Count > 0)
            {
                foreach (var item in IconPositionInfoList)
                {
                    // Positions whose ObjID has no matching object are skipped without notice.
                    var appObj = appObjData.Where(o => o.ObjId.Equals(item.ObjID)).ToList();
                    if (appObj != null && appObj.Count > 0)
                    {
                        // A title with commas becomes one copy per position, using the part at
                        // LabelIndex: Title "A,B" with LabelIndex 1 gives "B", and LabelIndex must
                        // stay below the number of parts or the indexer throws.
                        string[] titles = appObj[0].Title.Split(new char[] { ',' });
                        if (titles != null && titles.Length > 1)
                        {
                            AppObj itemAppObj = new AppObj();
                            itemAppObj.ObjId = appObj[0].ObjId;
                            if (appObj[0].IconName != null)
                            {
                                // Icons follow the same index when IconName holds several comma
                                // parts; a single icon name is shared by every title of the
                                // object.
                                string[] icons = appObj[0].IconName.Split(new char[] { ',' });
                                if (icons != null && icons.Length > 1)
                                {
                                    itemAppObj.IconName = icons[item.LabelIndex];
                                }
                                else
                                {
                                    itemAppObj.IconName = appObj[0].IconName;
                                }

                            }
                            itemAppObj.DLLFileName = appObj[0].DLLFileName;
                            itemAppObj.IsMax = appObj[0].IsMax;
                            itemAppObj.ObjLink = appObj[0].ObjLink;
                            itemAppObj.Type = appObj[0].Type;
                            itemAppObj.Title = titles[item.LabelIndex];
                            itemAppObj.Summary = appObj[0].Summary;
                            itemAppObj.LabelIndex = item.LabelIndex;
                            itemAppObj.Level = appObj[0].Level;
                            itemAppObj.Authority = appObj[0].Authority;
                            itemAppObj.Parameters = appObj[0].Parameters;
                            itemAppObj.CommodityId = appObj[0].CommodityId;
                            itemAppObj.fk_material = appObj[0].fk_material;
                            itemAppObj.PluginVersion = appObj[0].PluginVersion;
                            itemAppObj.LocalPluginVersion = appObj[0].LocalPluginVersion;
                            itemAppObj.ClientMinVersion = appObj[0].ClientMinVersion;
                            itemAppObj.DownloadAddress = appObj[0].DownloadAddress;
                            appObjDataList.Add(itemAppObj);
                        }
                        else
                        {
                            // A single-title object is added as the same instance from appObjData,
                            // so two positions pointing at it give two list entries that are one
                            // object carrying the LabelIndex written last.
                            appObj[0].LabelIndex = item.LabelIndex;
                            appObjDataList.Add(appObj[0]);
                        }
                    }
                }
            }

            // Channel 100, category 1 lets ShowSpecialIcon return the list that is actually drawn.
            if (_ChannelId == 100 && categoryId == 1)
            {
                appObjDataList = buttonInfoBLL.ShowSpecialIcon(appObjDataList);
            }

            //遍历对象集合，加载对象
            foreach (var item in appObjDataList)
            {
                //创建普通对象（主界面对象）
                var imgUserControl = new ImageButton.ImageButtonPlugIn();
                // Each entry builds two ImageButtonPlugIn controls: this one for the main area and
                // a second, restyled one for the guide panel.
                UserControl imgIocnUserControl = imgUserControl.GetUserControl();
                imgIocnUserControl.Background = null;
                imgIocnUserControl.VerticalAlignment = VerticalAlignment.Center;
                imgIocnUserControl.HorizontalAlignment = HorizontalAlignment.Left;
                ControlLibrary.ButtonControl buttonInfo = imgUserControl.GetImageButton();
                // The button is registered under the user id before any of its properties are
                // filled, so the registered instance is the one the loop fills in below.
                buttonInfoBLL.AddToDictionary(_userId, buttonInfo);
                buttonInfo.ObjId = item.ObjId;
                buttonInfo.Address = item.ObjLink;
                //名称
                buttonInfo.PluginName = (item.Title ?? string.Empty).Replace("\\r", "\r").Replace("\\n", "\n");
                //简介
                buttonInfo.Summary = (item.Summary ?? string.Empty).Replace("\\r", "\r").Replace("\\n", "\n");
                buttonInfo.Order = item.LabelIndex;
                // Title and summary arrive with literal backslash-r and backslash-n pairs, which
                // were turned into real line breaks above: stored "Tax\nTool" as six characters
                // plus the pair becomes two lines on the label.
                imgUserControl.Setlable(buttonInfo.PluginName);
                imgUserControl.SetSummary(buttonInfo.Summary);

                //图标名称，没有图标名称的话默认使用默认的图标
                string fileName = string.Empty;
                if (item.IconName != null)
                {
                    fileName = item.IconName;
                }
                // A null IconName leaves only the folder path, which fails File.Exists, so the
                // default icon is chosen by type: 2 gets the web image and every other type the
                // client image.
                string iconPath = AppDomain.CurrentDomain.BaseDirectory + "Resource\\ICONS\\Desktop\\" + fileName;
                if (!File.Exists(iconPath))
                {
                    if (item.Type == 2)
                    {//B/S应用
                        iconPath = AppDomain.CurrentDomain.BaseDirectory + "Resource\\ICONS\\Default\\default_web.png";
                    }
                    else
                    {//C/S应用
                        iconPath = AppDomain.CurrentDomain.BaseDirectory + "Resource\\ICONS\\Default\\default_client.png";
                    }
                }
                imgUserControl.SetLayoutMode("normalStyle");
                imgUserControl.SetImageUrl(iconPath);
                imgUserControl.IsLable(false);

                buttonInfo.Address = item.ObjLink;
                buttonInfo.PluginType = item.Type;
                buttonInfo.Parameters = item.Parameters;
                buttonInfo.IsMax = item.IsMax;
                buttonInfo.IconPath = iconPath;
                buttonInfo.DLLFileName = item.DLLFileName;
                buttonInfo.commodityId = item.CommodityId;
                buttonInfo.materialId = item.fk_material;
                buttonInfo.PluginVersion = item.PluginVersion;
                buttonInfo.LocalPluginVersion = item.LocalPluginVersion;
                buttonInfo.ClientMinVersion = item.ClientMinVersion;
                buttonInfo.DownloadAddress = item.DownloadAddress;
                buttonInfo.Authority = item.Authority;
                buttonInfo.CategoryName = categoryName;
                //对按钮进行事件监听
                buttonInfo.MouseEnter += new MouseEventHandler(buttonInfo_MouseEnter);
                buttonInfo.MouseLeftButtonUp += new MouseButtonEventHandler(buttonInfo_MouseLeftButtonUp);

                //获取对应NewLabel对象
                buttonInfo.NewLabel = imgUserControl.GetNewLabel();
                //获取对应RedPoint对象
                buttonInfo.RedPoint = imgUserControl.GetRedPoint();
                //获取对应BluePoint对象
                buttonInfo.BluePoint = imgUserControl.GetBluePoint();
                //获取对应ProgressBar及遮罩层对象
                buttonInfo.progressBar = imgUserControl.GetProgressBar();
                // These parts of the visual control are stored on the button because later code
                // reads them: commodityPurchaseDetails checks NewLabel, buttonInfo_MouseEnter
                // checks progressBar, the click clears the points, and OpenPlugin checks
                // DownloadProcessMask.
                buttonInfo.DownloadProcessMask = imgUserControl.GetDownloadProcessMask();


                // Only the main button gets the hover and click handlers; the guide copy below
                // shares its text and icon.
                wrapView.Children.Add(imgIocnUserControl);

                //创建引导对象（主界面对象的样式略作改动）
                ImageButton.ImageButtonPlugIn imgGuideUserControl = new ImageButton.ImageButtonPlugIn();
                UserControl imgGuideIocnUserControl = imgGuideUserControl.GetUserControl();
                // The guide control's Tag holds the material id, and ShowGuide later hands a list
                // of material ids together with both panels to UpdateGuideButtonVisibility.
                imgGuideIocnUserControl.Tag = item.fk_material;
                imgGuideUserControl.Setlable(buttonInfo.PluginName);
                imgGuideUserControl.SetSummary(buttonInfo.Summary);
                imgGuideUserControl.SetLayoutMode("normalStyleGuide");
                imgGuideUserControl.SetImageUrl(iconPath);
                ControlLibrary.ButtonControl buttonInfoGuide = imgGuideUserControl.GetImageButton();
                // A click on a guide button only hides the guide panel; it does not open the
                // entry.
                buttonInfoGuide.MouseLeftButtonUp += new MouseButtonEventHandler(displayAreaGuide_MouseLeftButtonDown);


                wrapViewGuide.Children.Add(imgGuideIocnUserControl);

                //根据对象等级显示红点或蓝点
                if (_userId != "0")
                {
                    // Level 1 shows the red point and level 2 the blue point, and only for a user
                    // other than "0"; buttonInfo_MouseLeftButtonUp hides both once the level
                    // update succeeds.
                    if (item.Level.Equals(1))
                    {
                        buttonInfo.RedPoint.Visibility = Visibility.Visible;
                    }
                    else if (item.Level.Equals(2))
                    {
                        buttonInfo.BluePoint.Visibility = Visibility.Visible;
                    }
                }

                //更新商品购买状态
                string userId = _userId;
                string taxCode = GalneRia.Common.StringUtility.GetSpecifiedValue(_userInfo, "TaxCode");
                DateTime serverTime = Linker.Linker.Instance.ServerTime;
                // The button returned by UpdateCommodityStatus is the one the rest of this loop
                // configures, so the status is set before the type check below.
                buttonInfo = commodityBLL.UpdateCommodityStatus(buttonInfo, userId, taxCode, serverTime);

                // Only a web entry (type 2) with no address gets the edit-address menu item, whose
                // Tag carries the button for menuItem_Click; every other entry gets isMenu.
                if (buttonInfo.PluginType.Equals(2))
                {//网址类型。
                    if (string.IsNullOrEmpty(buttonInfo.Address))
                    {//允许修改网址
                        MenuItemControl singleContext = imgUserControl.GetupdateMenuItem();
                        singleContext.Tag = buttonInfo;
                        singleContext.Click += new RoutedEventHandler(menuItem_Click);
                    }
                    else
                    {//不允许修改网址
                        imgUserControl.isMenu();
                    }
                }
                else
                {//插件类型，禁用右键菜单
                    imgUserControl.isMenu();
                }
            }

            #endregion
            //添加类别框架至界面
            displayArea.Children.Add(expander);
            // The expanders are added only after their content is complete, so they appear fully
            // filled.
            displayAreaGuide.Children.Add(guideExpander);
        }

        /// <summary>
        /// Expander类别的宽度发生变化时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wrapView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Records in the expander's Tag whether its panel is at least 200 tall: a panel 180
            // tall gives Collapsed and one 240 tall gives Visible.
            WrapPanel wrapView = sender as WrapPanel;
            Expander expander = wrapView.Tag as Expander;
            if (expander != null)
            {
                if (wrapView.ActualHeight >= 200)
                {
                    expander.Tag = Visibility.Visible;
                }
                else
                {
                    expander.Tag = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Expander类别鼠标悬停事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void expander_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering opens a category only when its panel's last measured height is 200 or more;
            // smaller categories need a click.
            Expander expander = sender as Expander;
            WrapPanel wrapView = expander.Content as WrapPanel;
            if (wrapView.ActualHeight >= 200)
            {
                expander.IsExpanded = true;
            }
        }

        /// <summary>
        /// Expander类别展开时触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void expander_Expanded(object sender, RoutedEventArgs e)
        {
            // Setting IsExpanded to false raises Collapsed rather than Expanded, so closing the
            // siblings does not re-enter this handler.
            List<Expander> expanders = GalneRia.Controls.Definition.Instance.GetChildObjects<Expander>((sender as Expander).Parent, typeof(Expander));
            foreach (Expander exp in expanders)
            {
                //当类型被展开时，收起其他类型
                if (exp != sender)
                {
                    exp.IsExpanded = false;
                }
            }
        }

        #region 引导界面
        /// <summary>
        /// （引导界面使用）更新引导界面商品购买状态
        /// </summary>
        /// <param name="lstMaterialId"></param>
        public void ShowGuide(int[] lstMaterialId, List<DesktopCategory> desktopCategoryData, List<IconPosition> iconPositionData, List<AppObj> appObjData)
        {
            // Channel 10000 swaps in the three new lists and rebuilds every button with a fresh
            // CommodityBLL; other channels keep their buttons and only refresh their availability
            // for the user and tax code; both then pass lstMaterialId to
            // UpdateGuideButtonVisibility.
            if (this._ChannelId == 10000)
            {
                this.desktopCategoryData = desktopCategoryData;
                this.iconPositionData = iconPositionData;
                this.appObjData = appObjData;
                #region 企业服务界面
                commodityBLL = new CommodityBLL();
                loadtop();
                #endregion
            }
            else
            {
                #region 首页界面
                string userId = _userId;
                string taxCode = GalneRia.Common.StringUtility.GetSpecifiedValue(_userInfo, "TaxCode");
                //更新按钮可用性
                buttonInfoBLL.UpdateCommodityStatus(userId, taxCode);
                #endregion
            }

            //更新引导界面按钮显示内容
            buttonInfoBLL.UpdateGuideButtonVisibility(displayArea, displayAreaGuide, lstMaterialId);
        }

        /// <summary>
        /// 点击引导界面时隐藏引导界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void displayAreaGuide_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Hiding the panel leaves its children in place, so the guide keeps its buttons for a
            // later rebuild.
            displayAreaGuide.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 按钮鼠标悬停事件，根据应用状态切换按钮样式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonInfo_MouseEnter(object sender, MouseEventArgs e)
        {
            // Remembers the hovered button and resets its style to normal before the checks below
            // pick a status style.
            ControlLibrary.ButtonControl buttonInfo = (ControlLibrary.ButtonControl)sender;
            buttonInfoCurrent = buttonInfo;
            buttonInfo.Style = (Style)this.FindResource("normalStyle");

            List<Commodity> commodities = commodityBLL.GetMaterialidList(_userId, buttonInfo.commodityId, buttonInfo.materialId);
            // A missing commodity record counts as usable, so entries without a commodity still
            // get the download, install or update style.
            if (commodities == null || commodities.Count == 0 || commodityBLL.CommodityCanUse(commodities[0]))
            {
                if (buttonInfo.progressBar.Visibility == Visibility.Visible)
                {//正在下载
                    buttonInfo.Style = (Style)this.FindResource("downloadStyle");
                }
                else
                {
                    buttonInfo = buttonInfoBLL.CheckPluginStatus(buttonInfo);
                    if (!buttonInfo.IsInstalled)
                    {//未安装
                        buttonInfo.Style = (Style)this.FindResource("installStyle");
                    }
                    else if (buttonInfo.NeedUpdate)
                    {//需要更新
                        buttonInfo.Style = (Style)this.FindResource("updateStyle");
                    }
                }
            }

            // The unregistered style is set last and overrides every other style: an installed
            // entry that needs an update but is unregistered shows unregisteredStyle.
            bool unActivated = buttonInfoBLL.CheckSaaSAppUnregistered(_userId, buttonInfo);
            if (unActivated)
            {//应用暂未开通
                buttonInfo.Style = (Style)this.FindResource("unregisteredStyle");
            }
        }

        /// <summary>
        /// （主界面用）购买引导图片
        /// </summary>
        /// <param name="commodityId"></param>
        /// <param name="iconPath"></param>
        /// <param name="materialId"></param>
        public void CommodityDetailsById(int commodityId, String iconPath, int materialId)
        {
            //埋点：收集客户端购买指定商品的用户行为
            ClientDataCollectionLibrary.DataCollection.Instance.GetClientUserBehaviorData(GalneRia.Common.StringUtility.GetSpecifiedValue(_userInfo, "UserName"), OperationType.Visit, BusinessType.JumpCommodityBuyEnvironment, commodityId);
            // The visit is logged first, then the purchase page opens with commodityId as both
            // ids, so the {childrenId} placeholder is replaced by an empty string.
            JumpToPurchase(commodityId, commodityId);
        }

        /// <summary>
        ///  Description: 跳转到商品购买界面
        /// </summary>
        /// <param name="commodityId">购买商品Id</param>
        /// <param name="childrenId">子商品Id,commodityId,childrenId相同时，折扣信息显示在左侧列表，否则显示在作侧列表的下级目录中</param>
        private void JumpToPurchase(int commodityId, int childrenId)
        {
            // A template such as "...id={commodityid}&c={childrenId}" with ids 5 and 5 becomes
            // "...id=5&c=", and with ids 5 and 7 becomes "...id=5&c=7"; the second Replace finds
            // nothing once the first has blanked the placeholder.
            string token = Linker.Linker.Instance.GetToken();
            string address = Linker.Linker.Instance.CommodityBuyAddress;
            address = address.Replace("{commodityid}", commodityId.ToString());
            if (commodityId.Equals(childrenId))
            {
                address = address.Replace("{childrenId}", "");
            }
            address = address.Replace("{childrenId}", childrenId.ToString());

            // The order token, address, window, user info is the argument array passed to
            // GetChannelWindow.
            object[] args = new object[] { token, address, _window, _userInfo };

            WebPageTemplate.WebPageTemplate plugin = new WebPageTemplate.WebPageTemplate();
            UserControl container = plugin.GetChannelWindow(args);
            // _grid2 is not cleared here, so the purchase page is added over whatever it already
            // holds, spanning two rows.
            _grid2.Visibility = Visibility.Visible;
            _grid1.Visibility = Visibility.Hidden;
            Grid.SetRowSpan(container, 2);
            _grid2.Children.Add(container);

            //选中企业服务标签页
            Type type2 = _window.GetType();
            // The host's tab is selected by passing the tab's display text as the name.
            MethodInfo info2 = type2.GetMethod("SelectTabItemByName");
            object[] obj2 = new object[] { "企业服务" };
            info2.Invoke(_window, obj2);

            //锁定最大化按钮
            info2 = type2.GetMethod("UpdateMaxButtonVisibility");
            // Called with 1 on every purchase jump, regardless of the entry that led here.
            obj2 = new object[] { 1 };
            info2.Invoke(_window, obj2);
        }

        public void JumpToPurchase(int commodityId, int childrenId, string userId, string userInfo, Grid grid1, Grid grid2, Window window)
        {
            // Sets the fields the private overload reads, so a page built without constructor
            // arguments can still open the purchase page.
            _userId = userId;
            _userInfo = userInfo;
            _grid1 = grid1;
            _grid2 = grid2;
            _window = window;
            JumpToPurchase(commodityId, childrenId);
        }

        /// <summary>
        /// （主界面使用）检查商品购买状态
        /// </summary>
        /// <param name="buttonInfo"></param>
        /// <returns></returns>
        private Boolean commodityPurchaseDetails(ControlLibrary.ButtonControl buttonInfo)
        {
            // Resets both outputs so OpenPlugin sees only this button's result; isPayTtype ends as
            // 0 (buy), 1 (renew) or 3 (no buy icon), and the method returns false whenever a
            // dialog or the purchase page takes over.
            MaturityTips = "";//商品到期提示信息赋空值
            isPayTtype = 0;//是否需要付费类型：0-无需付费；1-即将到期；2-试用、3-过期

            List<Commodity> Commodities = commodityBLL.GetMaterialidList(_userId, buttonInfo.commodityId, buttonInfo.materialId);
            // With several records only the one whose id equals the button's commodityId is kept;
            // if none matches the list becomes empty and the method returns true.
            if (Commodities.Count > 1)
            {//多个商品时只取当前商品
                Commodities = Commodities.Where(o => o.id == buttonInfo.commodityId).ToList();
            }
            // No commodity record at all lets the entry open.
            if (Commodities.Count > 0)
            {
                //当前时间
                var serverTime = Linker.Linker.Instance.ServerTime;

                // Which rule set applies depends on whether the button's NEW label is showing, as
                // set when the desktop was built.
                if (buttonInfo.NewLabel.Visibility == Visibility.Visible)
                {//标为NEW
                    if (Commodities != null && Commodities.Count > 0)
                    {
                        if (Commodities[0].isSupportTrial == 0)//非试用
                        {//请购买
                            // A start date later than the server time shows the start date and
                            // blocks the open, whether or not the user chooses to buy.
                            if (Commodities[0].useOutStartDate > serverTime)
                            {//未到“试用生效时间”
                                CommodityPurchase.ExpireRemind win = new CommodityPurchase.ExpireRemind("您的试用时间从" + Commodities[0].useOutStartDate.ToShortDateString() + "开始！如需购买请点击“购买”", 0);
                                MainWindow showDialogWindow = GetShowDialogWindow("操作提示", 220, 520, _window, win);
                                win._win = showDialogWindow;
                                showDialogWindow.ShowDialog();
                                if (win.isPurchase)
                                {
                                    CommodityDetailsById(buttonInfo.commodityId, buttonInfo.IconPath, buttonInfo.materialId);
                                }
                                return false;
                            }
                            if (Commodities[0].useOutEndDate <= serverTime)
                            {//已过“试用失效时间”
                                // DateTime.Parse of that text equals DateTime.MinValue; an end
                                // date at that value means no period was ever set, so the user
                                // goes straight to the purchase page without a dialog.
                                if (Commodities[0].useOutEndDate != DateTime.Parse("0001-01-01 00:00:00"))
                                {
                                    //您的试用期已过，如果觉得我的服务不错，请点击“购买”吧！   
                                    CommodityPurchase.ExpireRemind win = new CommodityPurchase.ExpireRemind("您的试用期已过，如果觉得我的服务不错，请点击“购买”吧！", 0);
                                    MainWindow showDialogWindow = GetShowDialogWindow("操作提示", 220, 520, _window, win);
                                    win._win = showDialogWindow;
                                    showDialogWindow.ShowDialog();
                                    if (win.isPurchase)
                                    {
                                        CommodityDetailsById(buttonInfo.commodityId, buttonInfo.IconPath, buttonInfo.materialId);
                                    }
                                    return false;
                                }
                                else
                                {//未购买
                                    CommodityDetailsById(buttonInfo.commodityId, buttonInfo.IconPath, buttonInfo.materialId);
                                    return false;
                                }
                            }

                            // With overdueDay 7, the time now at 10:00 on day 1 and the end at
                            // 00:00 on day 5, day 8 at 10:00 is not earlier than day 5, so the tip
                            // is built with 5 minus 1 = 4 days, and isPayTtype stays 0 so the
                            // header shows the buy icon.
                            if (serverTime.AddDays(Commodities[0].overdueDay) >= Commodities[0].useOutEndDate)
                            {//距离失效时间不足overdueDay天，提示即将到期
                                //距离到期天数
                                TimeSpan timeSpan = Commodities[0].useOutEndDate.Date - serverTime.Date;
                                string surplusDayStr = timeSpan.Days.ToString();
                                MaturityTips = "试用结束时间到" + Commodities[0].useOutEndDate.ToString() + "(还有" + surplusDayStr + "天)";
                                isPayTtype = 0;

                                // Only plugin type 1 gets the dialog, on each click; other types
                                // get the tip in the header, and declining the dialog falls
                                // through and opens the entry.
                                if (buttonInfo.PluginType == 1)
                                {//插件类型;每次点击都进行提示
                                    CommodityPurchase.ExpireRemind win = new CommodityPurchase.ExpireRemind(MaturityTips, 0);
                                    MainWindow showDialogWindow = GetShowDialogWindow("操作提示", 220, 520, _window, win);
                                    win._win = showDialogWindow;
                                    showDialogWindow.ShowDialog();
                                    if (win.isPurchase)
                                    {//点击确认时进行购买跳转
                                        CommodityDetailsById(buttonInfo.commodityId, buttonInfo.IconPath, buttonInfo.materialId);
                                        return false;
                                    }
                                }
                            }
                        }
                        else if (Commodities[0].isSupportTrial == 1)//试用
                        {
                            // An isSupportTrial value of 1 always sends the user to the purchase
                            // page; any value other than 0 or 1 falls through and opens.
                            CommodityDetailsById(buttonInfo.commodityId, buttonInfo.IconPath, buttonInfo.materialId);
                            return false;
                        }
                    }
                }
                else
                {//标为Old
                    // Set before the checks, so an entry here that is not near its end keeps 3 and
                    // OpenPlugin shows neither buy nor renew.
                    isPayTtype = 3;

                    if (Commodities != null && Commodities.Count > 0)
                    {
                        // A start date later than the server time shows a message box with that
                        // date and blocks the open.
                        if (Commodities[0].useOutStartDate > serverTime)
                        {//未到“开通生效时间”
                            MessageBox.Show("您的使用时间从" + Commodities[0].useOutStartDate.ToShortDateString() + "开始", "提示", MessageBoxButton.OK, MessageBoxImage.Hand);
                            return false;
                        }

                        // An expired entry that is not an invoice tool gets the renewal dialog and
                        // is blocked either way; invoice tools pass this check even when expired.
                        if (!commodityBLL.CheckInvoiceToolsExist(buttonInfo) && Commodities[0].useOutEndDate <= serverTime)
                        {//非金税工具且已过“开通失效时间”
                            //过期后进行续费提示
                            CommodityPurchase.ExpireRemind win = new CommodityPurchase.ExpireRemind("您购买商品的使用期已过，如果觉得我的服务不错，请点击“续费”吧！", 1);
                            MainWindow showDialogWindow = GetShowDialogWindow("操作提示", 220, 520, _window, win);
                            win._win = showDialogWindow;
                            showDialogWindow.ShowDialog();
                            if (win.isPurchase)
                            {
                                CommodityDetailsById(buttonInfo.commodityId, buttonInfo.IconPath, buttonInfo.materialId);
                            }
                            return false;
                        }

                        {//没有过“开通失效时间”
                            //即将过“开通失效时间”
                            DateTime useOutEndDate = Commodities[0].useOutEndDate.Date;//失效日期
                            DateTime nowDate = serverTime.Date;//当前日期
                            TimeSpan timeSpan = useOutEndDate.Subtract(nowDate);
                            string surplusDayStr = timeSpan.Days.ToString();
                            // Days are counted between date parts: an end on day 10 with today on
                            // day 3 gives 7, and with overdueDay 7 the renew tip appears and
                            // isPayTtype becomes 1; an expired invoice tool also arrives here with
                            // a negative count such as -2.
                            if (timeSpan.Days <= Commodities[0].overdueDay)
                            {//距离失效小于商品配置的天数，进入提示界面
                                isPayTtype = 1;
                                MaturityTips = "使用结束时间到" + Commodities[0].useOutEndDate.ToString() + "(还有" + surplusDayStr + "天)";
                                if (buttonInfo.PluginType == 1)
                                {//插件类型;每次点击都进行提示
                                    CommodityPurchase.ExpireRemind win = new CommodityPurchase.ExpireRemind(MaturityTips, 1);
                                    MainWindow showDialogWindow = GetShowDialogWindow("操作提示", 220, 520, _window, win);
                                    win._win = showDialogWindow;
                                    showDialogWindow.ShowDialog();
                                    if (win.isPurchase)
                                    {//点击确认时进行购买跳转
                                        CommodityDetailsById(buttonInfo.commodityId, buttonInfo.IconPath, buttonInfo.materialId);

                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reached when no rule stopped the open, including when a dialog was declined.
            return true;
        }

        /// <summary>
        /// 引导界面，商品鼠标点击事件(是否跳转到商品购买页面)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The sender is the buy image built in OpenPlugin, whose Tag holds the button being
            // shown.
            var lbl = (System.Windows.Controls.Image)sender;
            ControlLibrary.ButtonControl buttonInfo = (ControlLibrary.ButtonControl)(lbl.Tag);
            CommodityDetailsById(buttonInfo.commodityId, buttonInfo.IconPath, buttonInfo.materialId);
        }
        #endregion

        #region 按钮事件
        /// <summary>
        /// 按钮上的右键菜单点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItem_Click(object sender, RoutedEventArgs e)
        {
            // The menu item's Tag was set to the button in loadAppObj; any other Tag gives null
            // and the click is ignored.
            MenuItemControl menuItemInfo = (MenuItemControl)sender;
            ControlLibrary.ButtonControl buttonInfo = menuItemInfo.Tag as ControlLibrary.ButtonControl;
            if (buttonInfo != null)
            {
                UpdateButtonURL(buttonInfo);
            }
        }
        #region 修改网址
        /// <summary>
        /// 修改链接按钮的连接
        /// </summary>
        /// <param name="buttonInfo"></param>
        private void UpdateButtonURL(ControlLibrary.ButtonControl buttonInfo)
        {
            //修改网址
            BaseForm.MainWindow window = new BaseForm.MainWindow("自定义添加");
            // The dialog hosts AddControl, which receives the categories, the button's category
            // and name, the user and the object id as text.
            Grid grid = window.GetGrid();
            AddControl add = new AddControl(window, desktopCategoryData, buttonInfo.CategoryName, buttonInfo.PluginName, _userId, buttonInfo.ObjId.ToString());
            grid.Children.Add(add);

            //设置弹出窗口为主程序窗口的子窗口
            var helper = (System.Windows.PresentationSource.FromDependencyObject(this) as System.Windows.Interop.HwndSource);
            // The owner is set through the window handle of this control's HwndSource; when the
            // control is not being shown, helper is null and the dialog opens without an owner.
            if (helper != null)
            {
                var wndold = new System.Windows.Interop.WindowInteropHelper(window);
                wndold.Owner = helper.Handle;
            }
            //修改网址弹出窗口不在状态栏显示
            window.ShowInTaskbar = false;
            window.ShowDialog();
            // Only the in-memory Address of this button changes here, trimmed, and only when the
            // dialog reports isOk.
            if (add.isOk)
            {
                buttonInfo.Address = add.txtboxaddress.Text.Trim();
            }
        }
        #endregion

        #region 软件进度（等待中）
        private void DownloadProcess_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            // Tells the user that a download is already running instead of starting another.
            string msg = "应用正在下载，请勿重复操作";
            MessageBox.Show(msg, "操作提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
        #endregion

        #region 左侧Button的鼠标右键按下和左键松开的事件处理
        /// <summary>
        /// 按钮上的鼠标左键松开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonInfo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Remembers the clicked button, as the hover handler does.
            ControlLibrary.ButtonControl buttonInfo = (ControlLibrary.ButtonControl)sender;
            buttonInfoCurrent = buttonInfo;

            // The || means an invoice tool skips commodityPurchaseDetails entirely, and therefore
            // its dialogs, and keeps the isPayTtype and MaturityTips values already set.
            if (commodityBLL.CheckInvoiceToolsExist(buttonInfo) || commodityPurchaseDetails(buttonInfo))
            {
                bool UnActivated = buttonInfoBLL.CheckSaaSAppUnregistered(_userId, buttonInfo);
                if (UnActivated)
                {
                    MessageBox.Show("应用暂未开通，请稍后查看", "操作提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                // The points are hidden only when the server reports that the level update
                // succeeded; a failed update leaves them showing and still opens the entry.
                if (_userId != "0")
                {
                    //等级更新成功后，需要页面红点消失
                    bool isSuccess = desktopCategoryBLL.UpdateAppObjLevel(_userId, buttonInfo.ObjId);
                    if (isSuccess)
                    {
                        buttonInfo.RedPoint.Visibility = Visibility.Hidden;
                        buttonInfo.BluePoint.Visibility = Visibility.Hidden;
                    }
                }
                OpenPlugin(buttonInfo);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// 根据应用的类型，进行处理
        /// </summary>
        /// <param name="buttonInfo"></param>
		private void OpenPlugin(ControlLibrary.ButtonControl buttonInfo)
        {
            #region 发送应用使用Log
            // Every open is logged as a click with the object id and name, including opens that
            // end early below.
            DataCollection.Instance.GetClientUserBehaviorData(
                StringUtility.GetSpecifiedValue(_userInfo, "UserName"),
                OperationType.Click,
                BusinessType.UserBuyLog,
                buttonInfo.ObjId, buttonInfo.PluginName);
            #endregion
            //将右侧容器清空
            _grid2.Children.Clear();

            #region 标题
            //标题
            var titleLabel = new TextBlock();
            // The title starts with a full-width space and uses ">>" between channel and entry
            // name when a channel name exists.
            if (!String.IsNullOrEmpty(_channeName))
            {
                titleLabel.Text = "　当前位置：" + _channeName + ">>" + buttonInfo.PluginName;
            }
            else
            {
                titleLabel.Text = "　当前位置：" + buttonInfo.PluginName;
            }

            // Line breaks are removed first, then titles longer than 18 characters are cut to 17
            // plus "...": a 25-character title becomes 20 characters.
            titleLabel.Text = titleLabel.Text.Replace("\r", "").Replace("\n", "");
            if (titleLabel.Text.Length > 18)
            {
                titleLabel.Text = titleLabel.Text.Substring(0, 17) + "...";
            }
            titleLabel.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            titleLabel.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            titleLabel.Foreground = new SolidColorBrush(Colors.Black);
            _grid2.Children.Add(titleLabel);
            #endregion

            #region 返回按钮
            // The return image sits 10 units from the right edge, and mouseleftDown takes the user
            // back to the desktop.
            var returnImg = new System.Windows.Controls.Image();
            returnImg.ToolTip = "返回";
            returnImg.Width = 25;
            returnImg.Height = 25;
            returnImg.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            returnImg.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            returnImg.Margin = new System.Windows.Thickness(0, 0, 10, 0);
            string returnimgPath = AppDomain.CurrentDomain.BaseDirectory + "Resource\\PUBLIC\\back3.png";
            returnImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(returnimgPath, System.UriKind.RelativeOrAbsolute));
            returnImg.Cursor = System.Windows.Input.Cursors.Hand;
            returnImg.Stretch = System.Windows.Media.Stretch.Uniform;
            returnImg.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(mouseleftDown);

            _grid2.Children.Add(returnImg);
            #endregion

            #region 购买按钮
            var buyImg = new System.Windows.Controls.Image();
            buyImg.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            buyImg.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            buyImg.Width = 25;
            buyImg.Height = 25;
            // A margin of 45 places the buy image left of the return image, and the tip's margin
            // of 100 places it left of both.
            buyImg.Margin = new System.Windows.Thickness(0, 0, 45, 0);
            buyImg.Cursor = System.Windows.Input.Cursors.Hand;
            buyImg.Tag = buttonInfo;
            string buyimgPath = AppDomain.CurrentDomain.BaseDirectory + "Resource\\PUBLIC\\buy.png";
            buyImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(buyimgPath, System.UriKind.RelativeOrAbsolute));
            buyImg.Cursor = System.Windows.Input.Cursors.Hand;
            buyImg.Stretch = System.Windows.Media.Stretch.Uniform;
            buyImg.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(lbl_MouseLeftButtonDown);

            var tipLabel = new TextBlock();
            tipLabel.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            tipLabel.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            tipLabel.Margin = new System.Windows.Thickness(0, 8, 100, 10);
            tipLabel.Foreground = new SolidColorBrush(Colors.OrangeRed);

            // Buy or renew appears only for a nonzero commodityId that is not an invoice tool:
            // isPayTtype 0 adds the buy image with the tip (empty when none was set), 1 adds the
            // renew image with the tip, and 3 adds nothing.
            if (buttonInfo.commodityId != 0 && !commodityBLL.CheckInvoiceToolsExist(buttonInfo))
            {
                if (isPayTtype == 0)
                {
                    buyImg.ToolTip = "购买";
                    _grid2.Children.Add(buyImg);

                    //试用到期提示语
                    tipLabel.Text = MaturityTips;
                    _grid2.Children.Add(tipLabel);
                }
                else if (isPayTtype == 1)
                {
                    buyImg.ToolTip = "续费";
                    _grid2.Children.Add(buyImg);

                    //请续费提示语
                    tipLabel.Text = MaturityTips;//获取续费提示
                    _grid2.Children.Add(tipLabel);
                }
            }
            #endregion
            /*------------------以下为业务代码---------------*/
            //插件默认值处理
            buttonInfo = buttonInfoBLL.CheckPluginStatus(buttonInfo);
            // Buttons built by the public OpenPlugin overload have no progress bar, so a hidden
            // one is made here after CheckPluginStatus has refreshed IsInstalled and NeedUpdate.
            if (buttonInfo.progressBar == null)
            {
                buttonInfo.progressBar = new ProgressBar();
                buttonInfo.progressBar.Visibility = Visibility.Hidden;
            }
            // A web entry with no address opens the edit dialog and stops; the user has to click
            // again to open the saved address.
            if (string.IsNullOrEmpty(buttonInfo.Address))
            {
                if (buttonInfo.PluginType.Equals(2))
                {
                    UpdateButtonURL(buttonInfo);
                    return;
                }
            }

            //设置代理服务器
            string currentnetProxyType = INIHelper.Read("agentType", "Value", this.networkSetpath);
            // agentType "1" applies the proxy from the INI file; otherwise the proxy the browser
            // settings report, if any, is applied; a failure to set it is ignored in both cases.
            if (currentnetProxyType.Equals("1"))
            {
                string serverAddress = INIHelper.Read("serverAddress", "Value", this.networkSetpath);
                string port = INIHelper.Read("port", "Value", this.networkSetpath);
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
                string strServer = "";
                string strPort = "";
                if (DRASATRA.Toolkit.NetProxyHelper.NetProxyHelper.DidBrowserSetNetProxy(ref strServer, ref strPort))
                {
                    try
                    {
                        WebBrowserProxy.SetProxy(strServer + ":" + strPort);
                    }
                    catch
                    { }
                }
            }
            //加载前，备份“展开”按钮状态
            Type type = _window.GetType();
            // The host saves its maximise-button state before any content appears, and
            // mouseleftDown restores it; this runs even for paths that return early below.
            MethodInfo info = type.GetMethod("BackupMaxButtonVisibility");
            info.Invoke(_window, null);

            // ResetSession runs before each web open so that every web entry starts a new session.
            if (buttonInfo.PluginType.Equals(2))
            {
                //每次打开时，重置Session，这样才能确保cookie正确。
                MyDesktop.Common.IEhelper.ResetSession();

                string Url = buttonInfo.Address;
                string xmlData = string.Empty;

                #region 融资类业务：先与服务端通信获取提交数据
                // For these object-id ranges Address holds "page,service", so it must contain a
                // comma or reading index 1 throws.
                if ((buttonInfo.ObjId >= 8000 && buttonInfo.ObjId < 8100) || (buttonInfo.ObjId >= 9100 && buttonInfo.ObjId < 9200) || (buttonInfo.ObjId >= 9200 && buttonInfo.ObjId < 9300))
                {
                    //地址格式：页面地址,服务地址
                    string[] addressArray = buttonInfo.Address.Split(new char[] { ',' });
                    Url = addressArray[0];
                    string serverUrl = addressArray[1];
                    string loginUserName = StringUtility.GetSpecifiedValue(_userInfo, "UserName");
                    string companyName = StringUtility.GetSpecifiedValue(_userInfo, "CompanyName");
                    string istaxCard = StringUtility.GetSpecifiedValue(_userInfo, "IstaxCard");
                    string successOrFailure = "";
                    string errorLog = "";
                    string taxCode = StringUtility.GetSpecifiedValue(_userInfo, "TaxCode");
                    string userId = StringUtility.GetSpecifiedValue(_userInfo, "UserId");
                    string companyShortName = StringUtility.GetSpecifiedValue(_userInfo, "CompanyShortName");
                    string countyCode = StringUtility.GetSpecifiedValue(_userInfo, "CountyCode");
                    string serviceId = StringUtility.GetSpecifiedValue(_userInfo, "ServiceId");
                    string email = StringUtility.GetSpecifiedValue(_userInfo, "Email");
                    string phoneNumber = StringUtility.GetSpecifiedValue(_userInfo, "PhoneNumber");
                    string realName = StringUtility.GetSpecifiedValue(_userInfo, "RealName");
                    string userType = StringUtility.GetSpecifiedValue(_userInfo, "UserType");
                    string oldTaxCode = StringUtility.GetSpecifiedValue(_userInfo, "OldTaxCode");

                    // When GoldTaxDisk.GetInfo succeeds its tax code and company name replace
                    // those from the user info and istaxCard becomes "1"; otherwise istaxCard is
                    // "0".
                    if (buttonInfo.ObjId >= 8000 && buttonInfo.ObjId < 8100)
                    {//读取税盘信息
                        GoldTaxDisk myDisk = new GoldTaxDisk();
                        bool blnResult = myDisk.GetInfo();
                        if (blnResult)
                        {
                            taxCode = myDisk.TaxCode;
                            companyName = myDisk.CompanyName;
                            istaxCard = "1";
                        }
                        else
                        {
                            istaxCard = "0";
                        }
                    }

                    if (buttonInfo.ObjId >= 9100 && buttonInfo.ObjId < 9200)
                    {
                        // Fields are joined by commas: tax code "T1", company "C", istaxCard "1"
                        // and user "u" give "T1,C,1,0,u".
                        string postData = taxCode + "," + companyName + "," + istaxCard + ",0," + loginUserName;
                        if (MicroTaxCommunicateWithFinancialManagement.CommunicateWithServeLet(serverUrl, postData, ref successOrFailure, ref errorLog))
                        {
                            // xmlData is set only when JGBZ is "1" and JGXX is not empty;
                            // otherwise it stays empty and the page opens with a plain GET.
                            JsonToObject_FinancialManagementToMicroTax resultObject = global::TemplatePlugin.Common.Json.ParseFormByJson<JsonToObject_FinancialManagementToMicroTax>(successOrFailure);
                            if (resultObject.CS.JGBZ.Equals("1") && !string.IsNullOrEmpty(resultObject.CS.JGXX.ToString()))
                            {
                                xmlData = resultObject.CS.JGXX;
                            }
                        }
                    }
                    else if (buttonInfo.ObjId >= 8000 && buttonInfo.ObjId < 8100)
                    {
                        string postTaxCode = "";
                        string businessNo = "";
                        // When IsBusinessNo accepts the tax code, OldTaxCode is sent in the
                        // tax-code field and the code itself goes last; otherwise the last field
                        // is empty, so "T1,C,1,0,u," ends with a comma.
                        if (Invoice.Definition.Instance.IsBusinessNo(taxCode))
                        {
                            postTaxCode = oldTaxCode;
                            businessNo = taxCode;
                        }
                        else
                        {
                            postTaxCode = taxCode;
                            businessNo = "";
                        }
                        string postData = postTaxCode + "," + companyName + "," + istaxCard + ",0," + loginUserName + "," + businessNo;
                        if (MicroTaxCommunicateWithFinancialManagement.CommunicateWithServeLet(serverUrl, postData, ref successOrFailure, ref errorLog))
                        {
                            JsonToObject_FinancialManagementToMicroTax resultObject = global::TemplatePlugin.Common.Json.ParseFormByJson<JsonToObject_FinancialManagementToMicroTax>(successOrFailure);
                            if (resultObject.CS.JGBZ.Equals("1") && !string.IsNullOrEmpty(resultObject.CS.JGXX.ToString()))
                            {
                                xmlData = resultObject.CS.JGXX;
                            }
                        }
                    }
                    else if (buttonInfo.ObjId >= 9200 && buttonInfo.ObjId < 9300)
                    {
                        // This range sends eleven comma-joined fields taken from the user info.
                        string postData = userId + "," + loginUserName + "," + companyName + "," + companyShortName + "," + taxCode + "," + countyCode + "," + serviceId + "," + email + "," + phoneNumber + "," + realName + "," + userType;
                        if (MicroTaxCommunicateWithFinancialManagement.CommunicateWithServeLet(serverUrl, postData, ref successOrFailure, ref errorLog))
                        {
                            JsonToObject_FinancialManagementToMicroTax resultObject = global::TemplatePlugin.Common.Json.ParseFormByJson<JsonToObject_FinancialManagementToMicroTax>(successOrFailure);
                            if (resultObject.CS.JGBZ.Equals("1") && !string.IsNullOrEmpty(resultObject.CS.JGXX.ToString()))
                            {
                                xmlData = resultObject.CS.JGXX;
                            }
                        }
                    }

                    //记录通信结果
                    string logDirectory = AppDomain.CurrentDomain.BaseDirectory + "Log";
                    // Every open in these ranges appends time, result and error text to the log,
                    // including empty values when no branch above contacted the service.
                    if (!Directory.Exists(logDirectory))
                    {
                        Directory.CreateDirectory(logDirectory);
                    }
                    string logFile = logDirectory + "\\rongZiLog.txt";
                    if (!File.Exists(logFile))
                    {
                        FileStream fs = new FileStream(logFile, FileMode.Create, FileAccess.Write);
                        StreamWriter writer = new StreamWriter(fs);
                        writer.WriteLine("--------------------------------------------------------------------------");
                        writer.WriteLine("记录时间:" + DateTime.Now.ToString());
                        writer.WriteLine("结果:" + successOrFailure);
                        writer.WriteLine("错误日志:" + errorLog);
                        writer.Close();
                        fs.Close();
                    }
                    else
                    {
                        FileStream fs = new FileStream(logFile, FileMode.Append, FileAccess.Write);
                        StreamWriter writer = new StreamWriter(fs);
                        writer.WriteLine("--------------------------------------------------------------------------");
                        writer.WriteLine("记录时间:" + DateTime.Now.ToString());
                        writer.WriteLine("结果:" + successOrFailure);
                        writer.WriteLine("错误日志:" + errorLog);
                        writer.Close();
                        fs.Close();
                    }
                }
                #endregion

                // The placeholders {token}, {clientversion} and {username} are replaced by exact,
                // case-sensitive match; {apptoken} is only filled for channel 10000.
                string userName = StringUtility.GetSpecifiedValue(_userInfo, "UserName");
                string clientVersion = DRASATRA.Toolkit.WsptSdkA.GetSysVersion("");
                string token = Linker.Linker.Instance.GetToken();
                Url = Url.Replace("{token}", token);
                Url = Url.Replace("{clientversion}", clientVersion);
                Url = Url.Replace("{username}", userName);
                if (_ChannelId == 10000 && Url.Contains("{apptoken}"))
                {
                    string appToken = Linker.Linker.Instance.GetAppToken(buttonInfo.ObjId);
                    Url = Url.Replace("{apptoken}", appToken);
                }

                // IsMax 2 opens the system default browser and IsMax 3 opens Internet Explorer;
                // both skip the Parameters suffix and the POST data, and both swallow launch
                // errors and return.
                if (buttonInfo.IsMax == 2)
                {//直接打开默认浏览器
                    try
                    {
                        Uri browserUri;
                        if (TryGetWebUri(Url, out browserUri))
                        {
                            Process.Start(browserUri.AbsoluteUri);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    return;
                }
                if (buttonInfo.IsMax == 3)
                {//直接打开IE浏览器
                    try
                    {
                        Uri browserUri;
                        if (TryGetWebUri(Url, out browserUri))
                        {
                            Process.Start("iexplore.exe", browserUri.AbsoluteUri);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    return;
                }

                //web容器打开
                WebBrowser web = new WebBrowser();
                // A web entry with any other IsMax value is shown in a WebBrowser inside _grid2.
                WebBrowserZoomInvoker.AddZoomInvoker(web);//允许网页使用鼠标进行缩放
                web.Navigating += new NavigatingCancelEventHandler(web_Navigating);
                try
                {
                    // %uid% becomes the user id, and the result is appended to the address without
                    // a separator, so Parameters must carry its own "?" or "&": "?uid=%uid%" with
                    // user 123 gives "?uid=123".
                    string urlParameters = buttonInfo.Parameters.Replace("%uid%", _userId);
                    string fullUrl = Url.Trim() + urlParameters;
                    if (!fullUrl.StartsWith("http") && !fullUrl.StartsWith("ftp"))
                    {
                        fullUrl = "http://" + fullUrl;
                    }
                    Uri uri = new Uri(fullUrl.Trim(), UriKind.Absolute);
                    // When the service returned data it is sent as the UTF-8 body of a POST;
                    // otherwise a GET is made.
                    if (!string.IsNullOrEmpty(xmlData))
                    {
                        web.Navigate(uri, null, Encoding.UTF8.GetBytes(xmlData), null);
                    }
                    else
                    {
                        web.Navigate(uri);
                    }
                    // Navigate returns before loading finishes, so attaching the handler
                    // afterwards still catches the first page; web_Navigated returns to the
                    // desktop when the URL asks for it.
                    web.Navigated += new NavigatedEventHandler(web_Navigated);
                    _grid2.Visibility = Visibility.Visible;
                    _grid1.Visibility = Visibility.Hidden;

                    // Row 2 places the browser below the header; ShowMask receives 4 and the
                    // object id for web entries, while hosted plugins pass 5 and the plugin name.
                    Grid.SetRow(web, 2);
                    _grid2.Children.Add(web);

                    //最大化按钮设置
                    info = type.GetMethod("UpdateMaxButtonVisibility");
                    object[] param = new object[] { buttonInfo.IsMax };
                    info.Invoke(_window, param);

                    info = type.GetMethod("ShowMask");
                    param = new object[] { 4, buttonInfo.ObjId.ToString() };
                    info.Invoke(_window, param);
                }
                catch (Exception)
                {
                    MessageBox.Show("该网页不存在");
                    return;
                }
            }
            else if (buttonInfo.PluginType.Equals(1))
            {
                // A client entry that is missing or outdated is downloaded and installed, and the
                // method returns either way, so the program starts on a later click.
                if (!buttonInfo.IsInstalled || buttonInfo.NeedUpdate)
                {//未安装或需要更新
                    string error = string.Empty;
                    buttonInfo.IsInstalled = buttonInfoBLL.DownloadAndInstallPlugin(buttonInfo, this, out error);
                    if (!buttonInfo.IsInstalled)
                    {
                        MessageBox.Show(error, "操作提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    return;
                }

                // Entries whose Address holds the braced marker or whose name equals the fixed
                // name checked here call the host's LoginTax before the program starts and
                // SetInvoiceFore after it.
                if (buttonInfo.Address.Contains("{开票软件}") || buttonInfo.PluginName == "极速开票")
                {
                    info = type.GetMethod("LoginTax");
                    info.Invoke(_window, null);
                }

                string appPath = buttonInfoBLL.GetAppPathFromRegistry(buttonInfo);
                if (!File.Exists(appPath))
                {
                    // The fallback applies only to entries with the marker when the INI file on
                    // drive C exists; StartJsbApp can block for up to 120 seconds while it waits
                    // for the registry path.
                    if (buttonInfo.Address.Contains("{开票软件}") && File.Exists("C:\\JsbAutoRun.ini"))
                    {
                        if (!buttonInfoBLL.IsJsbOnLine())
                        {
                            MessageBox.Show("请您先插入金税宝！。\r\n驱动加载可能较慢，请插入30秒后重试", "操作提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            return;
                        }
                        StartJsbApp(ref appPath, buttonInfo);
                        // For the entry with this fixed name nothing more is started after
                        // StartJsbApp.
                        if (buttonInfo.PluginName.Equals("移动开票"))
                        {
                            return;
                        }
                        if (appPath == "")
                        {
                            return;
                        }
                    }
                    if (!File.Exists(appPath))
                    {
                        MessageBox.Show("未找到应用程序", "操作提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return;
                    }
                }
                // A registry path pointing at that icon file is changed to the executable in the
                // same folder; a match at position 0 is not changed.
                if (appPath.IndexOf("NNuoClient.ico") > 0)
                {
                    appPath = appPath.Replace("NNuoClient.ico", "NNuoMain.exe");
                }

                ProcessStartInfo startInfo = new ProcessStartInfo();
                // The working directory is the executable's folder: "C:\A\b.exe" gives "C:\A"; a
                // path without a backslash keeps the default.
                if (appPath.Contains("\\"))
                {
                    string workingDirectory = appPath.Substring(0, appPath.LastIndexOf("\\"));
                    startInfo.WorkingDirectory = workingDirectory;
                }
                startInfo.FileName = appPath;
                // If the process fails to start the method returns quietly and SetInvoiceFore is
                // skipped.
                try
                {
                    Process.Start(startInfo);
                }
                catch (Exception)
                {
                    return;
                }

                if (buttonInfo.Address.Contains("{开票软件}") || buttonInfo.PluginName == "极速开票")
                {
                    info = type.GetMethod("SetInvoiceFore");
                    info.Invoke(_window, null);
                }
            }
            else if (buttonInfo.PluginType.Equals(3))
            {
                //判断客户端支持该插件的最低版本号
                if (buttonInfo.NeedClientUpdate)
                {
                    // A client below the plugin's minimum version offers to run the updater from
                    // the application folder and never opens the plugin on this click.
                    if (MessageBox.Show("微税平台版本过低，不支持此插件，请升级微税平台后再使用此插件。是否立即升级？", "操作提示", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                    {
                        string updaterPath = AppDomain.CurrentDomain.BaseDirectory + "\\MicroTaxUpdater.exe";
                        Process.Start(new ProcessStartInfo { FileName = updaterPath });
                    }
                    return;
                }

                if (!buttonInfo.IsInstalled || buttonInfo.NeedUpdate)
                {//不可用或需要更新
                    string error = string.Empty;
                    buttonInfo.IsInstalled = buttonInfoBLL.DownloadAndInstallPlugin(buttonInfo, this, out error);
                    if (!buttonInfo.IsInstalled)
                    {
                        // The "PluginOccupied" error offers a restart: Application.Restart starts
                        // a new instance and Environment.Exit ends this one.
                        if (error == "PluginOccupied")
                        {
                            if (MessageBox.Show("应用升级需要重启微税平台，是否立即重启？", "操作提示", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                            {
                                System.Windows.Forms.Application.Restart();
                                System.Environment.Exit(0);
                            }
                        }
                        else
                        {
                            MessageBox.Show(error, "操作提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                        return;
                    }
                    // A non-null download mask means the download is still running, so the open
                    // waits for a later click.
                    if (buttonInfo.DownloadProcessMask != null)
                    {
                        //正在下载
                        return;
                    }
                    else
                    {//下载完毕，
                        // Cancel sets PluginType to 0, which none of the branches here match, so
                        // later opens of this button show only the header.
                        if (MessageBoxResult.Cancel ==
                            MessageBox.Show("应用下载完毕。立即使用？", "操作提示", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk))
                        {
                            buttonInfo.PluginType = 0;//重新修改类型为金税工具，以便交给gourpBoard按钮进行处理
                            return;
                        }
                    }
                }
                //已安装并且无需更新，则进行加载
                //加载Plugin中相应的插件
                List<IModule> pluglist = PluginManager.Plugins;
                // Plugins are matched by PluginName equal to the button's Address; if none is
                // loaded, the plugin folder is searched once and the list is filtered again.
                List<IModule> the_plugin = pluglist.Where(o => o.PluginName.Equals(buttonInfo.Address)).ToList();
                if (the_plugin != null && the_plugin.Count == 0)
                {
                    //未加载的情况下加载
                    string pluginPath = buttonInfoBLL.GetPluginPath(buttonInfo);
                    PluginManager.GetInstance().SearchPlugins(pluginPath);
                    pluglist = PluginManager.Plugins;
                    the_plugin = pluglist.Where(o => o.PluginName.Equals(buttonInfo.Address)).ToList();
                }

                if (the_plugin != null && the_plugin.Count > 0)
                {
                    // The plugin receives five values in this order: user info with the server
                    // time appended, the button's Order, a fixed executable name, Authority or an
                    // empty string, and the commodity parameter.
                    object[] parameters = new object[5];
                    if (!String.IsNullOrEmpty(this._userInfo))
                    {
                        // User info "A=1" becomes "A=1,ServiceTime=" followed by the server time
                        // in the current culture's DateTime.ToString format; empty user info is
                        // sent as an empty string.
                        parameters[0] = this._userInfo + ",ServiceTime=" + Linker.Linker.Instance.ServerTime;
                    }
                    else
                    {
                        parameters[0] = String.Empty;
                    }
                    parameters[1] = buttonInfo.Order;
                    parameters[2] = "MicroTax.exe";
                    parameters[3] = buttonInfo.Authority ?? string.Empty;
                    parameters[4] = commodityBLL.GetCommodityParam(buttonInfo);//商品产生参数

                    _grid2.Visibility = Visibility.Visible;
                    _grid1.Visibility = Visibility.Hidden;

                    UserControl userControl = the_plugin[0].GetPluginWindow(parameters);

                    Grid.SetRow(userControl, 2);

                    _grid2.Children.Add(userControl);
                    info = type.GetMethod("UpdateMaxButtonVisibility");
                    // The maximise button follows the plugin's own IsMax, as 1 or 0.
                    object[] param = new object[] { the_plugin[0].IsMax ? 1 : 0 };
                    info.Invoke(_window, param);

                    info = type.GetMethod("ShowMask");
                    param = new object[] { 5, buttonInfo.Address };
                    info.Invoke(_window, param);
                }
            }
        }

        /// <summary>
        /// （即将届满时用）选择性打开子对象
        /// </summary>
        ///<param name="userId">用户编号</param>
        ///<param name="objId">对象编号</param>
        ///<param name="grid">展示对象界面所在grid界面</param>
        ///<param name="window">grid界面所属window窗口</param>
        ///<param name="userInfo">用户信息</param>
        public int OpenPlugin(string userId, int objId, Grid grid1, Grid grid2, Window window, string userInfo)
        {
            // Looks up the object for this user and id; with no match nothing changes and -1 is
            // returned, otherwise the entry opens and its type is returned.
            var objModels = desktopCategoryBLL.GetAppObjByUidAndObjid(userId, objId);
            if (objModels != null && objModels.Count > 0)
            {
                _grid1 = grid1;
                _grid2 = grid2;
                _window = window;
                _userInfo = userInfo;
                //将AppObj转换为ButtonControl
                ControlLibrary.ButtonControl buttonInfo = new ControlLibrary.ButtonControl();
                // Only these fields are copied, so commodityId stays 0 (no buy or renew icon),
                // progressBar stays null, and OpenPlugin uses the page's own _userId because this
                // overload does not set it.
                buttonInfo.IsFormXML = false;
                buttonInfo.ObjId = objModels[0].ObjId;
                buttonInfo.PluginName = objModels[0].Title;
                buttonInfo.PluginType = objModels[0].Type;
                buttonInfo.Address = objModels[0].ObjLink;
                buttonInfo.Parameters = objModels[0].Parameters;
                buttonInfo.DLLFileName = objModels[0].DLLFileName;
                buttonInfo.IsMax = objModels[0].IsMax;
                buttonInfo.DownloadAddress = objModels[0].DownloadAddress;
                buttonInfo.Authority = objModels[0].Authority;
                buttonInfo.PluginVersion = objModels[0].PluginVersion;
                buttonInfo.LocalPluginVersion = objModels[0].LocalPluginVersion;
                buttonInfo.ClientMinVersion = objModels[0].ClientMinVersion;

                // This skips the purchase and registration checks made by a click and goes
                // straight to OpenPlugin.
                OpenPlugin(buttonInfo);
                return buttonInfo.PluginType;
            }
            return -1;
        }

        private static bool TryGetWebUri(string address, out Uri uri)
        {
            uri = null;
            if (string.IsNullOrEmpty(address))
            {
                return false;
            }
            string fullUrl = address.Trim();
            if (!fullUrl.StartsWith("http") && !fullUrl.StartsWith("ftp"))
            {
                fullUrl = "http://" + fullUrl;
            }
            // Only http, https and ftp schemes are accepted for launching a browser.
            return Uri.TryCreate(fullUrl, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeFtp);
        }

        private bool StartJsbApp(ref string path, ControlLibrary.ButtonControl buttonInfo)
        {
            // Looks for a desktop shortcut with the given name first and, if it is missing,
            // searches for the fixed executable path.
            string jsblink = GetDesktoplinkPath("金税宝");
            if (File.Exists(jsblink) == false)
            {
                AlritecFileHelper alritecFile = new AlritecFileHelper();
                alritecFile.SearchFirstFullPath("C:\\AlritecJsb\\AlritecMgr\\PaisinoMgr.exe", 0, out jsblink);
            }
            // An empty result clears path, asks the user to insert and open the device, and
            // returns false; the caller checks path, not the return value.
            if (jsblink == "")
            {
                path = "";
                MessageBox.Show("请您插入金税宝，并打开金税宝程序。");
                return false;
            }
            if (File.Exists(jsblink) == true)
            {
                try
                {
                    // The target is opened minimised through ShellExecute, and any exception from
                    // the call is ignored.
                    IntPtr rs = ShellExecute(IntPtr.Zero, "open", jsblink, "", "", ShowCommands.SW_MINIMIZE);
                }
                catch (Exception ex)
                { }

                this.Cursor = System.Windows.Input.Cursors.Wait;
                // Checks the registry path every 200 ms, up to 600 times, which is 120 seconds, on
                // the calling thread with the wait cursor showing; path holds the last value read
                // whether or not the file appeared.
                for (var i = 0; i < 600; i++)
                {
                    System.Threading.Thread.Sleep(200);
                    path = buttonInfoBLL.GetAppPathFromRegistry(buttonInfo);
                    if (File.Exists(path) == true)
                    {
                        break;
                    }
                }
                this.Cursor = null;
            }
            else
            {
                MessageBox.Show("请您先插入金税宝！。\r\n驱动加载可能较慢，请插入30秒后重试。");
                path = "";
                return false;
            }
            return true;
        }

        /// <summary>
        /// 网页跳转前设置WebBrowser静默模式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void web_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // Silent mode is set again on every navigation; SetWebBrowserSilent does nothing while
            // the browser's internal object is not yet available.
            SetWebBrowserSilent(sender as WebBrowser, true);
        }

        #region 获取快捷方式路径
        /// <summary>
        /// 获取快捷方式的完整路径（金税工具）
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetDesktoplinkPath(string name)
        {
            // Builds "<Desktop>\<name>.lnk"; a missing shortcut returns an empty string.
            string Desktopdir = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + @"\" + name + ".lnk";
            if (File.Exists(Desktopdir))
            {
                // CreateShortcut on an existing .lnk path loads that shortcut, so TargetPath is
                // the target stored in the file.
                Type shellType = Type.GetTypeFromCLSID(new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")); //Windows Script Host Shell Object
                dynamic shell = Activator.CreateInstance(shellType);
                IWshRuntimeLibrary.IWshShortcut link = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(Desktopdir);
                return link.TargetPath;
            }
            else
            {
                return "";
            }
        }
        #endregion

        #region 打开网页前窗口的处理
        /// <summary>
        /// 构造打开新窗体的页面
        /// </summary>
        /// <param name="title">窗体的标题，即所打开模块的名称</param>
        /// <param name="height">准备显示的高度</param>
        /// <param name="width">准备显示的宽度</param>
        /// <param name="parentWindow">父级窗口</param>
        /// <param name="page">对象编码</param>
        /// <returns>窗口对象</returns>
        private MainWindow GetShowDialogWindow(string title, double height, double width, Window parentWindow, UserControl page)
        {
            //"操作提示"
            MainWindow showDialogWindow = new MainWindow(title);
            // A height or width of 0 or less keeps the window's own size; callers here pass 220 by
            // 520.
            if (height > 0)
            {
                showDialogWindow.Height = height;
            }
            if (width > 0)
            {
                showDialogWindow.Width = width;
            }
            Grid grid = showDialogWindow.GetGrid();
            grid.Children.Add(page);

            //设置弹出窗口为主程序窗口的子窗口
            showDialogWindow.Owner = parentWindow;

            // The dialog is owned by parentWindow and kept off the taskbar; the caller shows it
            // and reads the page's result afterwards.
            showDialogWindow.ShowInTaskbar = false;
            return showDialogWindow;
        }
        #endregion

        #region 下载文件
        // 异步方法，用于报告下载进度
        public delegate void DownloadEvent(double pos);
        #region FTP下载文件
        #region  用ftp下载文件
        /// <summary>
        /// Matches DependencyObject.SetValue so the download loops can pass bar.SetValue to
        /// Dispatcher.Invoke.
        /// </summary>
        delegate void UpdateProgressBarDelegate(System.Windows.DependencyProperty dp, Object value);
        /// <summary>
        /// Description: 下载文件
        /// </summary>
        /// <param name="remoteFile">远程文件名</param>
        /// <param name="localFile">本地保存文件名</param>
        /// <param name="bar">下载进度条</param>
        /// <returns>是否下载成功</returns>
        public string DownloadFile(string remoteFile, string localFile, ProgressBar bar)
        {
            //判断本地文件是否存在
            if (File.Exists(localFile))
            {
                // An existing local file is deleted first; if that fails the error is printed and
                // rethrown instead of being returned as text.
                try
                {
                    //如果存在先删除
                    File.Delete(localFile);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                    System.Console.WriteLine(ex.StackTrace);
                    throw ex;
                }
            }
            // Returns "1" on success, or the text of the exception that ended the download.
            string strResult = "";
            try
            {
                // The remote size is read before the download starts and is used to work out
                // progress.
                long remoteFileSize = DRASATRA.Client.Page.Common.FTPHelper.GetFtpFileSize(remoteFile);
                ftpRequest = (FtpWebRequest)WebRequest.Create(remoteFile);
                ftpRequest.Method = WebRequestMethods.Ftp.DownloadFile;

                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                ftpStream = ftpResponse.GetResponseStream();

                FileStream fileStream = new FileStream(localFile, FileMode.Create);

                byte[] buffer = new byte[bufferSize];
                int earchRead = ftpStream.Read(buffer, 0, bufferSize);

                // The bar runs from 0 to 32767 for FTP downloads, unlike HttpDownload, which uses
                // the byte count as its maximum.
                bar.Minimum = 0;
                bar.Maximum = 32767;
                bar.Value = 0;

                long downloadslength = 0;

                UpdateProgressBarDelegate d = new UpdateProgressBarDelegate(bar.SetValue);
                double pos = 0;
                try
                {
                    // The first read happens before the loop, so a file whose first read returns 0
                    // bytes leaves the loop without writing anything and still reports "1".
                    while (earchRead > 0)
                    {
                        downloadslength += earchRead;

                        fileStream.Write(buffer, 0, earchRead);

                        earchRead = ftpStream.Read(buffer, 0, bufferSize);

                        // Each pass adds the cumulative percentage to pos, and pos is set to the
                        // file size once the byte count equals it.
                        pos += downloadslength * 100.0 / remoteFileSize;
                        if (remoteFileSize == downloadslength)
                        {
                            pos = remoteFileSize;
                        }
                        // Dispatcher.Invoke at Background priority runs SetValue on the bar's
                        // thread, and waits for it, after each block.
                        this.Dispatcher.Invoke(d, DispatcherPriority.Background, ProgressBar.ValueProperty, pos);

                    }
                }
                catch (Exception ex)
                {
                    // An error during the copy is kept as the result, but the streams below are
                    // still closed.
                    strResult = ex.ToString();
                }
                fileStream.Close();
                ftpStream.Close();
                ftpResponse.Close();
                ftpRequest = null;

                // An empty result means the loop finished without error.
                if (strResult == "")
                {
                    strResult = "1";
                }
            }
            catch (Exception ex)
            {
                strResult = ex.ToString();
            }
            return strResult;
        }

        /// <summary>
        /// 判断对应文件在线状态
        /// </summary>
        /// <param name="furl">文件URL地址</param>
        /// <returns>true为文件存在，false为文件不存在</returns>
        protected static bool fileExists(string furl)
        {
            // Any request or network error counts as the file not existing.
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(furl);
                request.Proxy = DRASATRA.Toolkit.NetProxyHelper.NetProxyHelper.GetMyWebProxy();
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                // A response length of 0, or -1 when the server does not send one, counts as
                // missing, and the response is closed on both paths.
                if (response.ContentLength > 0)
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
        /// Http文件下载器
        /// </summary>
        /// <param name="remoteFile">Http的url，指向一个具体的文件，非文件夹</param>
        /// <param name="localFile">本地保存路径</param>
        /// <param name="bar">下载时传递的进度条</param>
        /// <returns>文件下载情况，1--文件下载成功，空的话失败</returns>
        public string HttpDownload(string remoteFile, string localFile, ProgressBar bar)
        {
            // Returns "" at once when fileExists reports no content, before touching the local
            // file.
            if (!fileExists(remoteFile))
            {
                return "";
            }

            //判断本地文件是否存在
            if (File.Exists(localFile))
            {
                try
                {
                    //如果存在先删除
                    File.Delete(localFile);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                    System.Console.WriteLine(ex.StackTrace);
                    throw ex;
                }
            }


            // Declared outside the try so the finally block can close whichever of the two streams
            // was opened.
            Stream stream = null;
            FileStream fs = null;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(remoteFile);
                request.Proxy = DRASATRA.Toolkit.NetProxyHelper.NetProxyHelper.GetMyWebProxy();
                stream = request.GetResponse().GetResponseStream();//ftpRequest.GetResponse()得到一个应答 
                // CreateNew throws if the file exists, which the delete above prevents.
                fs = new FileStream(localFile, FileMode.CreateNew);
                byte[] buffer = new byte[512];
                long r_count = 0;//总共下载大小
                long stepIndex = 0;
                int retryRemoteFileIndex = 0;
                int readCount = 0;
                request.AddRange((int)fs.Length); //为Http文件断点续载增加头信息
                r_count = request.GetResponse().ContentLength;//从服务器那里获取的文件大小 
                readCount = stream.Read(buffer, 0, buffer.Length);
                // The bar's maximum is the response's ContentLength, and pos below is the byte
                // count, so the bar shows bytes received.
                bar.Minimum = 0;
                bar.Maximum = r_count;
                bar.Value = 0;
                UpdateProgressBarDelegate d = new UpdateProgressBarDelegate(bar.SetValue);
                double pos = 0;
                // The loop runs until the bytes written reach the expected length or 20
                // zero-length reads have occurred.
                while (stepIndex < r_count && retryRemoteFileIndex < maxRetryCnt)
                {
                    stepIndex += readCount;
                    fs.Write(buffer, 0, readCount);
                    double temLength = (stepIndex * 100) / r_count;
                    pos = double.Parse(stepIndex.ToString());
                    readCount = stream.Read(buffer, 0, buffer.Length);//进度条进度百分比
                    // Each empty read sleeps 200 ms and counts as a retry.
                    if (readCount == 0)//等待超过20秒后失败
                    {
                        System.Threading.Thread.Sleep(200);
                        retryRemoteFileIndex++;
                    }
                    //传回进度条最大值，作为线程的参数。
                    this.Dispatcher.Invoke(d, DispatcherPriority.Background, ProgressBar.ValueProperty, pos);
                }
                // Reaching the retry limit returns "" and leaves the partial file on disk.
                if (retryRemoteFileIndex >= maxRetryCnt)
                {
                    return "";
                }
            }
            catch (Exception ex)
            {
                return "";
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return "1";
        }
        #endregion
        #endregion
        #endregion

        #region 更改WebBrowser设置支持Windows脚本
        /// <summary>
        /// 设置WebBrowser属性
        /// </summary>
        /// <param name="webBrowser"></param>
        /// <param name="silent"></param>
        private void SetWebBrowserSilent(WebBrowser webBrowser, bool silent)
        {
            //得到浏览器的对象

            FieldInfo axIWebBrowserField = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.NonPublic | BindingFlags.Instance);

            // The private "_axIWebBrowser2" field of the WPF WebBrowser holds the underlying COM
            // browser; if the field or its value is null, nothing happens.
            if (axIWebBrowserField != null)
            {
                object axIWebBrowser = axIWebBrowserField.GetValue(webBrowser);

                if (axIWebBrowser != null)
                {

                    // The COM object's Silent property is set through InvokeMember; when true, the
                    // browser suppresses its dialog boxes.
                    axIWebBrowser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, axIWebBrowser, new object[] { silent });//设置WebBrowser是否进行出错处理。

                }

            }

        }
        #endregion

        private void image_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Shows the normal back image when the pointer leaves the image.
            System.Windows.Controls.Image lbl = (System.Windows.Controls.Image)sender;
            var back = (System.Windows.Controls.Image)sender;
            string imgpath = AppDomain.CurrentDomain.BaseDirectory + "Resource\\PUBLIC\\back2.png";
            back.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(imgpath, System.UriKind.RelativeOrAbsolute));
        }

        private void image_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Shows the highlighted back image while the pointer is over the image.
            System.Windows.Controls.Image lbl = (System.Windows.Controls.Image)sender;
            var back = (System.Windows.Controls.Image)sender;
            string imgpath = AppDomain.CurrentDomain.BaseDirectory + "Resource\\PUBLIC\\hot_back.png";
            back.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(imgpath, System.UriKind.RelativeOrAbsolute));

        }

        private void mouseleftDown(object sender, MouseButtonEventArgs e)
        {
            // Returns to the desktop by swapping grid visibility; the opened content stays in
            // _grid2 until the next OpenPlugin clears it.
            _grid1.Visibility = Visibility.Visible;
            _grid2.Visibility = Visibility.Hidden;
            //还原最大化按钮
            Type type = _window.GetType();
            // The host restores the maximise-button state saved by BackupMaxButtonVisibility; e is
            // unused, so web_Navigated can pass null.
            MethodInfo info = type.GetMethod("RestoreMaxButtonVisibility");
            info.Invoke(_window, null);

        }


        void web_Navigated(object sender, NavigationEventArgs e)
        {
            WebBrowser web = (WebBrowser)sender;
            string url = web.Source.ToString();
            // A page can send the user back to the desktop by loading a URL that contains
            // "canclose=1" anywhere; the match is case-sensitive.
            if (url != null && url.Contains(@"canclose=1"))
            {
                //页面要求关闭时返回主界面
                mouseleftDown(this, null);
            }
        }
    }
}
