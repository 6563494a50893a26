/*
 * Builds the client's main window: a login panel plus one tab per visible channel of the signed-in
 * user, or of user "0" as a fallback. Each tab holds a desktop, web or template page chosen from
 * the channel row. The public methods are what hosted pages call back into to log in, resync user
 * data, open dialogs or switch tabs. Tabs carry the channel id as Tag, which the jump methods
 * compare against. UpdateUserData rebuilds every tab after syncing the cache, and the max button
 * methods share one saved visibility.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using DRASATRA.Client.Page.BLL;
using DRASATRA.Client.Page.Model;
using LoginInformation;
using MyDesktop;
using TemplatePlugin;
using TemplatePlugin.DAL;

namespace DRASATRA.Client.Page
{
    using Channel = DRASATRA.Client.Page.Model.Channel;

    /// <summary>
    /// 主窗口：登录信息面板（005）与每个可见频道一个标签页（桌面 007、网页 011、模板 012）；
    /// 各页面按名字反射调用的方法都在这里。
    /// </summary>
    public partial class MainWindow : Window
    {
        // 1.0.0.<build date yyyyMMdd> (Client.csproj), as AboutDialog reads it
        public static string Version = Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;

        private LoginInformationPage loginPage = new LoginInformationPage();
        private ChannelBLL channelBLL = new ChannelBLL();
        private UserDataBLL userDataBLL = new UserDataBLL();
        /// <summary>
        /// Stays Collapsed until BackupMaxButtonVisibility saves the button's state, so a restore
        /// without a backup hides the button.
        /// </summary>
        private Visibility maxButtonVisibility = Visibility.Collapsed;

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        public MainWindow()
        {
            // grid1, grid2, grid3 and loginArea exist only after InitializeComponent, and
            // LoadChannels reads the user from loginPage, so these steps must keep this order.
            InitializeComponent();
            loginPage.setLoginInformationPageGrid(grid1, grid2, grid3, this);
            loginArea.Children.Add(loginPage);
            LoadChannels();
        }

        private string UserId
        {
            // A signed-out user (empty or null id) maps to "0", the user whose cache rows hold the
            // defaults.
            get { return string.IsNullOrEmpty(loginPage._user.id) ? "0" : loginPage._user.id; }
        }

        /// <summary>
        /// 频道标签页：本用户的频道缓存，没有则用用户"0"的
        /// </summary>
        private void LoadChannels()
        {
            string userId = UserId;
            List<Channel> channels = channelBLL.GetChannel(userId);
            // The fallback only swaps the channel list; the pages below are still built with the
            // real userId.
            if (channels == null || channels.Count == 0)
            {
                channels = channelBLL.GetChannel("0");
            }
            channelTabs.Items.Clear();
            foreach (Channel channel in channels.Where(o => o.isVisible))
            {
                TabItem tab = new TabItem();
                tab.Header = channel.title;
                // Tag keeps the id as a boxed int, which JumpToChannel casts back and
                // JumpToChannelById compares with Equals.
                tab.Tag = channel.id;
                tab.Content = CreateChannelPage(channel, userId);
                channelTabs.Items.Add(tab);
            }
            if (channelTabs.Items.Count > 0)
            {
                channelTabs.SelectedIndex = 0;
            }
        }

        private UserControl CreateChannelPage(Channel channel, string userId)
        {
            string userInfo = loginPage._userInfo;
            // Id 1 is checked first, so the desktop page wins even if that channel also has a
            // targetURL; any other channel with a URL gets a web page, and the rest get a template
            // page.
            if (channel.id == 1)
            {
                return new MyDesktopPage().GetChannelWindow(new object[] { grid1, grid2, grid3, this, userId, userInfo, loginPage._user.ServiceId.ToString(), true });
            }
            if (!string.IsNullOrEmpty(channel.targetURL))
            {
                return new WebPageTemplate.WebPageTemplate().GetChannelWindow(new object[] { Linker.Linker.Instance.GetToken(), channel.targetURL, this, userInfo });
            }
            return new TemplatePluginPage(this, userId, userInfo, loginPage._user.Password,
                new MyDesktop.BLL.DesktopCategoryBLL().GetDesktopCategory(channel.id, userId),
                new IconPositionBLL().GetIconPositionList(userId),
                new DesktopCategoryDAL().GetAppObjList(userId),
                channel.id, channel.title, grid1, grid2, grid3);
        }

        /// <summary>
        /// 登录（005 的登录框），返回是否已登录
        /// </summary>
        public bool UserLogin()
        {
            loginPage.UserLogin();
            // Returns true once UserName is non-null after the login call; an empty name still
            // counts.
            return loginPage._user.UserName != null;
        }

        /// <summary>
        /// 登录或注销后：从服务端同步本用户的数据到本地缓存，再重建频道和信息面板
        /// </summary>
        public void UpdateUserData()
        {
            // _userInfo is set before LoadChannels, because CreateChannelPage passes it to each
            // new page.
            loginPage._userInfo = userDataBLL.GetUserInfo(loginPage._user);
            userDataBLL.UpdateUserData(loginPage._user);
            LoadChannels();
            loginPage.load();
        }

        /// <summary>
        /// 在 width×height 的窗口里打开网页
        /// </summary>
        public void OpenPay(string url, int width, int height)
        {
            global::BaseForm.MainWindow form = new global::BaseForm.MainWindow("");
            form.Owner = this;
            form.ShowInTaskbar = false;
            form.Width = width;
            form.Height = height;
            WebBrowser web = new WebBrowser();
            form.GetGrid().Children.Add(web);
            web.Navigate(url);
            // ShowDialog blocks until the window closes; Owner keeps it above this window.
            form.ShowDialog();
        }

        /// <summary>
        /// 011 的 ShowPlugin 链接：选中应用频道（10000，否则第一个应用频道），在其页面上显示这些物料的引导
        /// </summary>
        public void JumpToChannel(int[] lstMaterialId)
        {
            // Only template pages qualify. OrderBy is stable, so the tab with Tag 10000 comes
            // first and otherwise the first template tab in tab order wins; e.g. tags 3 and 10000
            // give 10000, and tags 3 and 5 give 3.
            TabItem tab = channelTabs.Items.Cast<TabItem>().Where(o => o.Content is TemplatePluginPage).OrderBy(o => o.Tag.Equals(10000) ? 0 : 1).FirstOrDefault();
            if (tab == null)
            {
                return;
            }
            channelTabs.SelectedItem = tab;
            // Categories, icon positions and apps are read fresh from the cache for the chosen
            // channel.
            string userId = UserId;
            ((TemplatePluginPage)tab.Content).ShowGuide(lstMaterialId, new MyDesktop.BLL.DesktopCategoryBLL().GetDesktopCategory((int)tab.Tag, userId),
                new IconPositionBLL().GetIconPositionList(userId), new DesktopCategoryDAL().GetAppObjList(userId));
        }

        public bool JumpToChannelById(int channelId)
        {
            foreach (TabItem tab in channelTabs.Items)
            {
                if (tab.Tag.Equals(channelId))
                {
                    channelTabs.SelectedItem = tab;
                    return true;
                }
            }
            // Also returns false when the channel exists but is hidden, since hidden channels get
            // no tab.
            return false;
        }

        public void SelectTabItemByName(string name)
        {
            foreach (TabItem tab in channelTabs.Items)
            {
                // string.Equals(object) is true only when Header is a string with the same text;
                // with no match the selection does not change.
                if (name.Equals(tab.Header))
                {
                    channelTabs.SelectedItem = tab;
                    return;
                }
            }
        }

        /// <summary>
        /// 显示该QQ号的客服（客服缓存中的名字）
        /// </summary>
        public void ShowQQDialog(string qq)
        {
            CustomerServiceInfo contact = new CustomerServiceBLL().GetCustomerService(UserId).FirstOrDefault(o => o.qqAccount == qq);
            // The title falls back to 客服 when no cached contact of the current user has that
            // qqAccount.
            MessageBox.Show(this, "QQ：" + qq, contact == null ? "客服" : contact.Name);
        }

        /// <summary>
        /// 金税盘登录（005）
        /// </summary>
        public void LoginTax()
        {
            loginPage.LoginTax();
        }

        /// <summary>
        /// 把开票软件（fwkp.exe）的窗口放到前台
        /// </summary>
        public void SetInvoiceFore()
        {
            foreach (Process process in Process.GetProcessesByName("fwkp"))
            {
                // A process without a main window gives IntPtr.Zero here; the call's result is
                // ignored.
                SetForegroundWindow(process.MainWindowHandle);
            }
        }

        /// <summary>
        /// 应用的引导蒙版（MaskUC）：源码中没有哪里给出某类型、某键的蒙版图片，故没有可显示的
        /// </summary>
        public void ShowMask(int type, string key)
        {
        }

        public void BackupMaxButtonVisibility()
        {
            maxButtonVisibility = btnMax.Visibility;
        }

        public void UpdateMaxButtonVisibility(int isMax)
        {
            // Only isMax 1 shows the button; call BackupMaxButtonVisibility first so
            // RestoreMaxButtonVisibility can put back the earlier state.
            btnMax.Visibility = isMax == 1 ? Visibility.Visible : Visibility.Collapsed;
        }

        public void RestoreMaxButtonVisibility()
        {
            btnMax.Visibility = maxButtonVisibility;
        }

        private void btnMax_Click(object sender, RoutedEventArgs e)
        {
            // Toggles between maximized and normal; a minimized window becomes maximized.
            this.WindowState = this.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
        }

        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            global::BaseForm.MainWindow form = new global::BaseForm.MainWindow("关于");
            form.Owner = this;
            form.ShowInTaskbar = false;
            form.Width = 480;
            form.Height = 320;
            form.GetGrid().Children.Add(new AboutDialog(form));
            form.ShowDialog();
        }
    }
}
