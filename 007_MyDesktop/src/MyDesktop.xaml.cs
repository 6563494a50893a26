/*
 * Builds a desktop-style home screen inside a host window: a tabbed, paged strip of plugin
 * buttons, a rotating advertisement area, and an optional invoice-status panel. The constructor
 * turns categories into tabs, fills pageAdPluginList, and then builds the ad pages, arrow buttons
 * and page dots from that list. LoadXml redraws the selected tab's buttons from GetPlugInList,
 * which also sets the shared paging fields curpage, Totalpage and lastPageCount that JumpPage and
 * the arrow handlers read. A button click goes through btn_MouseLeftButtonUp to OpenPlugin, which
 * shows a web page, an external program or a loaded plugin module in _grid2 and hides _grid1; the
 * back image reverses this. The host window is driven by reflection, so it must expose public
 * methods with every name passed to GetMethod.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Windows.Shapes;
using System.Xml;
using MyDesktop.BLL;
using MyDesktop.Common;
using MyDesktop.Model;
using DesktopCategory = TemplatePlugin.Model.DesktopCategory;
using ControlLibrary;
using ButtonControl;
using HomeControl;
using ImageButton;
using System.Linq;
using DRASATRA.Client.Plugin.Manager;
using DRASATRA.Client.Plugin.Core;
using System.Xml.XPath;
using InvoiceStatus;
using MyDesktop.UserCtl;
using System.Windows.Threading;
using GalneRia.Common.Controls;
using System.Runtime.Serialization.Json;
using Microsoft.Win32;
using ClientDataCollectionLibrary;
using System.Security.Cryptography;
using GalneRia.Common.Extend.FileUtil;
using DRASATRA.Toolkit.NetProxyHelper;
using WebBrowserAgentLibrary;

namespace MyDesktop
{
	/// <summary>
	/// MyDesktop.xaml 的交互逻辑
	/// </summary>
	public partial class MyDesktop : UserControl
	{
		private ButtonCtl btnUser = new ButtonCtl();
		/// <summary>
		/// XML list of user-added desktop buttons. GetPlugInList reads it on every redraw, and the
		/// delete branch of menuItem_Click rewrites it.
		/// </summary>
		private string xmlPath = System.AppDomain.CurrentDomain.BaseDirectory + "Config\\user\\PlugInList.xml";
		private int _channelid = 0;
		public DesktopCategoryBLL desktopCategoryBLL = new DesktopCategoryBLL();
		private List<DesktopCategory> desktopCategoryList = new List<DesktopCategory>();
		/// <summary>
		/// Number of button pages for the current tab. GetPlugInList sets it, and the next-page
		/// guard and addbtn_MouseLeftButtonDown read it.
		/// </summary>
		private int Totalpage;
		private int TotalCount = 0;
		/// <summary>
		/// Zero-based page shown in the selected tab. It is kept across tab switches and clamped
		/// into range by GetPlugInList on each redraw.
		/// </summary>
		private int curpage;
		/// <summary>
		/// Item count on the last page, or 0 when the last page is full. JumpPage reads and may
		/// overwrite this field instead of taking it as an argument.
		/// </summary>
		private int lastPageCount = 0;
		private XmlDocument xmlDoc = new XmlDocument();
		public Window _window = null;
		private Grid _grid1 = new Grid();
		private Grid _grid2 = new Grid();
		private Grid _grid3 = new Grid();
		private string _userId;
		public string _userInfo;
		private int _serviceId;
		private object[] _param;
		/// <summary>
		/// Buttons per page. The constructor and Grid_SizeChanged replace the default 4 with a
		/// value derived from the window width.
		/// </summary>
		int eachPage = 4;
		/// <summary>
		/// One list instance is reused and cleared by every GetPlugInList call, so a reference a
		/// caller still holds changes on the next redraw.
		/// </summary>
		private List<PlugIn> PlugInData = new List<PlugIn>();
		/// <summary>
		/// When false, the constructor skips showing the welcome page at index 0 of the carousel.
		/// </summary>
		private bool _isShowWelcome = true;
		private IEhelper IEhelper = new IEhelper();
		/// <summary>
		/// Plugin instance behind the invoice panel, kept so star_Click can call RefreshWindow on
		/// it.
		/// </summary>
		private InvoiceStatus.InvoiceStatus invoiceStatus;
		/// <summary>
		/// Panel hosting the invoice plugin in adGrid; ShowInvoiceStatus replaces it on each call.
		/// </summary>
		private BaseControl invoiceStatusControl;

		/// <summary>
		/// INI file whose agentType, serverAddress and port keys ReadProxy reads.
		/// </summary>
		private string networkSetpath = System.AppDomain.CurrentDomain.BaseDirectory + @"\Config\sys\NetworkSet.ini";

		#region 按需加载
		ButtonInfoBLL buttonInfoBLL = new ButtonInfoBLL();
		TemplatePlugin.TemplatePluginPage pluginPage = new TemplatePlugin.TemplatePluginPage();

		#endregion
		/// <summary>
		/// Carousel timer. tmr_Elapsed advances the ad and sets the next interval, and mouse-over
		/// handlers stop and restart it.
		/// </summary>
		DispatcherTimer tmr = new DispatcherTimer();
		/// <summary>
		/// One-shot timer that starts the invoice panel's stdEnd storyboard 5 seconds after the
		/// panel appears or the mouse leaves adGrid.
		/// </summary>
		DispatcherTimer tmr2 = new DispatcherTimer();

		private Button btnLeft = new Button();
		private Button btnRight = new Button();
		private HomePageAd homePageAd = new HomePageAd();
		/// <summary>
		/// Ad entries in display order. initdata puts a default-constructed entry at index 0 for
		/// the welcome page, so real ads start at index 1.
		/// </summary>
		List<PageAdPlugin> pageAdPluginList = new List<PageAdPlugin>();
		AdvertisementPageBll advertisementPageBll = new AdvertisementPageBll();
		/// <summary>
		/// Page-indicator dots; the Tag of each dot holds the carousel index it selects, as text.
		/// </summary>
		List<Ellipse> pageList = new List<Ellipse>();

		/// <summary>
		/// 新窗体打开的时候发生的事件
		/// </summary>
		public event CancelEventHandler NewWindow;
		/// <summary>
		/// Only loads the XAML. _window stays null and no grids are supplied, so handlers that call
		/// _window need the other constructor.
		/// </summary>
		public MyDesktop()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 子系统通过构造函数传递主界面相关信息给子系统
		/// </summary>
		/// <param name="window"></param>
		/// <param name="grid1"></param>
		/// <param name="grid2"></param>
		/// <param name="param"></param>
		public MyDesktop(Window window, int channelid, string userId, Grid grid1, Grid grid2, Grid grid3, string serviceId, string userInfo, object[] param, bool isShowWelcome)
		{
			InitializeComponent();
			_window = window;
			_window.SizeChanged += new SizeChangedEventHandler(Grid_SizeChanged);
			_channelid = channelid;
			_grid1 = grid1;
			_grid2 = grid2;
			_grid3 = grid3;
			_userId = userId;
			_userInfo = userInfo;
			// int.Parse throws FormatException if serviceId is not a whole number.
			_serviceId = int.Parse(serviceId);
			_param = param;
			_isShowWelcome = isShowWelcome;
			// Leaves 330 px for the fixed parts and 136 px per button. For example, a width of
			// 1024 gives (1024 - 330) / 136 = 694 / 136 = 5 buttons per page.
			eachPage = (int)(_window.Width - 330) / 136;
			desktopCategoryList = desktopCategoryBLL.GetDesktopCategory(_channelid, _userId);
			// A user with no categories of their own falls back to the categories stored under
			// user id "0". A null result skips this fallback.
			if (desktopCategoryList != null && desktopCategoryList.Count <= 0)
			{
				desktopCategoryList = desktopCategoryBLL.GetDesktopCategory(_channelid, "0");
			}
			foreach (DesktopCategory item in desktopCategoryList)
			{
				TabItem ti = new TabItem();
				// FindResource throws if the myTabItem style is not found in the resource scope.
				ti.Style = (Style)FindResource("myTabItem");
				// The Tag keeps the category id. GetPlugInList converts it with Convert.ToInt32
				// for the database queries and compares it with "1" to add the special icons.
				ti.Tag = item.CategoryID;
				ti.Header = item.Category;
				tab.Items.Remove(ti);
				tab.Items.Add(ti);
			}
			tab.SelectedIndex = 0;


			BitmapImage bi3 = IamgeHelper.ConvertBitmapToBitmapImage(Properties.Resources.OperatingAreabg);
			ImageBrush myBrush = new ImageBrush(bi3);
			this.caozuoArea.Background = myBrush;

			// initdata has to run first, because the ad-page, arrow and dot setup below all read
			// pageAdPluginList.
			initdata();
			
			//加载广告页
			LoadPageAdInfo();

			//加载欢迎页
			if (_isShowWelcome)
			{
				// Index 0 of homePageAdList is the Welcome element that LoadPageAdInfo adds for
				// the placeholder entry.
				homePageAd.ShowPageAd(0);
			}			

			//加载左右箭头
			LoadAboutPage();

			// One dot is created per real ad, and the placeholder at index 0 gets none.
			LoadPageNumber();
			//广告页定时器
			BackgroundWorker bw = new BackgroundWorker();
			bw.DoWork += (_, __) =>
			{
				// With only the placeholder entry there are no ads to rotate, so the timer is
				// never started.
				if (pageAdPluginList.Count > 1)
				{
					// A zero interval makes the first tick fire at once; tmr_Elapsed then replaces
					// the interval with the next ad's keepTime in seconds.
					tmr.Interval = new TimeSpan(0, 0, 0);
					tmr.Tick += new EventHandler(tmr_Elapsed);
					tmr.Start();
				}
			};
			bw.RunWorkerAsync();
		}

		private void Grid_Loaded(object sender, RoutedEventArgs e)
		{
			BackgroundWorker worker = new BackgroundWorker();
			worker.DoWork += (_, __) =>
				{
					// All three checks below run on a worker thread. NeedShowInvoiceStatus talks
					// to the tax disk, which would otherwise block the UI thread.
					string isJsbOnLine = GetSpecifiedValue(_userInfo, "IstaxCard");
					// The panel is shown only when the user info flags a tax card ("1"), a real
					// user is logged in (not "0"), and the disk checks pass.
					if (isJsbOnLine == "1" && _userId != "0" && NeedShowInvoiceStatus())
					{
						// ShowInvoiceStatus creates and adds UI elements, so it is marshalled back
						// to the UI thread at background priority.
						Dispatcher.Invoke(DispatcherPriority.Background,
						new Action(() =>
						{
							ShowInvoiceStatus();
						}
						));
					}
				};
			worker.RunWorkerAsync();
		}

		/// <summary>
		/// Returns true only when the disk can be read, its tax code equals the TaxCode in
		/// _userInfo, and the FwkpSys object built from that code and machine number reports
		/// RetCode 0. Any failed step returns false at once.
		/// </summary>
		public bool NeedShowInvoiceStatus()
		{
			MISDA.InvoiceSystem.GoldTax.GoldTaxDisk goldTaxDisk = new MISDA.InvoiceSystem.GoldTax.GoldTaxDisk();
			bool isOK = goldTaxDisk.GetInfo();
			if (!isOK)
			{
				return false;
			}
			string taxCode = goldTaxDisk.TaxCode;
			int machineNo = goldTaxDisk.MachineNO;
			string currentTaxCode = GetSpecifiedValue(_userInfo, "TaxCode");

			//当金税宝中税号与当前业务税号不符时，发票状态提醒模块不显示
			if (taxCode != currentTaxCode)
			{
				return false;
			}

			MISDA.InvoiceSystem.FwkpSys.FwkpSys fwkpsys = new MISDA.InvoiceSystem.FwkpSys.FwkpSys(taxCode, machineNo);
			if (fwkpsys.RetCode != 0)
			{
				return false;
			}
			return true;
		}

		private void ShowInvoiceStatus()
		{
			// Read from _userInfo but not used further in this method.
			string taxCode = GetSpecifiedValue(_userInfo, "TaxCode");
			string oldTaxCode = GetSpecifiedValue(_userInfo, "OldTaxCode");

			// Removes the previous panel before building a new one, so repeated calls leave one
			// panel in adGrid.
			adGrid.Children.Remove(invoiceStatusControl);
			invoiceStatusControl = new BaseControl(_window);
			invoiceStatusControl.star.Click += new RoutedEventHandler(star_Click);
			// Row 1, column 1 of adGrid is the same cell the ad pages use, so the panel overlays
			// the carousel.
			Grid.SetColumn(invoiceStatusControl, 1);
			Grid.SetRow(invoiceStatusControl, 1);

			invoiceStatus = new InvoiceStatus.InvoiceStatus();
			UserControl ucInvoiceStatus = invoiceStatus.GetPluginWindow(_param);
			adGrid.MouseLeave += new System.Windows.Input.MouseEventHandler(adGrid_MouseLeave);
			adGrid.MouseEnter += new System.Windows.Input.MouseEventHandler(adGrid_MouseEnter);

			invoiceStatusControl.gridctl.Children.Clear();
			invoiceStatusControl.gridctl.Children.Add(ucInvoiceStatus);
			// When the tax-disk program is online, the panel shows the star button (handled by
			// star_Click) instead of its wb element.
			if (buttonInfoBLL.IsJsbOnLine())
			{
				invoiceStatusControl.wb.Visibility = Visibility.Collapsed;
				invoiceStatusControl.star.Visibility = Visibility.Visible;
			}

			adGrid.Children.Add(invoiceStatusControl);

			// The panel stays for 5 seconds; tmr2_Elapsed then plays the stdEnd storyboard once.
			tmr2.Interval = new TimeSpan(0, 0, 5);
			//添加事件
			tmr2.Tick -= new EventHandler(tmr2_Elapsed);
			tmr2.Tick += new EventHandler(tmr2_Elapsed);
			tmr2.Start();
		}

		void adGrid_MouseEnter(object sender, MouseEventArgs e)
		{
			// Pauses the hide countdown while the pointer is over the ad area.
			tmr2.Stop();
		}

		void adGrid_MouseLeave(object sender, MouseEventArgs e)
		{
			// Restarts the 5-second countdown. If the panel's state flag is set, ishide is true
			// unless adGrid still holds mouse capture.
			tmr2.Start();
			if (invoiceStatusControl.state)
			{
				if (adGrid.IsMouseCaptured)
				{
					invoiceStatusControl.ishide = false;
				}
				else
				{
					invoiceStatusControl.ishide = true;
				}
			}
		}

		[DllImport("shell32.dll")]
		private static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation,
		string lpFile, string lpParameters, string lpDirectory, ShowCommands nShowCmd);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

		[DllImport("User32.dll")]
		private static extern bool IsWindowVisible(IntPtr hWnd);

		/// <summary>
		/// Set as the ad page's document oncontextmenu handler in web_LoadCompleted.
		/// </summary>
		private bool ExtendFrameControl_oncontextmenu()
		{
			return true;
		}

		private void MainWindow_onmousemove()
		{
			// Called from the ad page's document mousemove event, so the carousel holds still
			// while the pointer moves over a web ad.
			tmr.Stop();
		}

		private void MainWindow_onmouseout()
		{
			tmr.Start();
		}

		/// <summary>
		/// If the tax-disk program is online and no window titled 客户服务管理平台 exists, the program is
		/// started and polled for. If that window already exists, the method returns before the
		/// refresh.
		/// </summary>
		private void star_Click(object sender, RoutedEventArgs e)
		{
			if (buttonInfoBLL.IsJsbOnLine())
			{
				IntPtr aa = FindWindow(null, "客户服务管理平台");
				if (aa.ToInt32() != 0)
				{
					return;
				}
				StartJsbApp();
			}
			// Setting Topmost to true and then back to false raises the host window above others
			// without leaving it pinned on top.
			_window.Topmost = true;
			_window.Topmost = false;
			invoiceStatus.RefreshWindow();
		}


		private void tmr2_Elapsed(object sender, EventArgs e)
		{
			// tmr2 is stopped first, so the storyboard runs once per start of the timer.
			tmr2.Stop();
			invoiceStatusControl.stdEnd.Begin();
		}

		private string GetSpecifiedValue(string source, string keyName)
		{
			// Lookbehind and lookahead match the text between the first <key> and </key> pair. For
			// example, "<TaxCode>123</TaxCode>" with key TaxCode gives "123". With no match, Regex
			// returns an empty string. The key is inserted into the pattern unescaped, and a null
			// source makes Regex.Match throw ArgumentNullException.
			string pattern = "(?<=<" + keyName + ">).+?(?=</" + keyName + ">)";
			string keyValue = Regex.Match(source, pattern).Value;
			return keyValue;
		}

		/// <summary>
		/// 读取配置文件的网络代理情况
		/// </summary>
		public void ReadProxy()
		{
			//显示代理时需要同浏览器等步骤以相同的策略设置是否启用代理服务器
			//因此需要读取配置文件中的代理设置
			string agentType = INIHelper.Read("agentType", "Value", networkSetpath);
			// agentType "1" means a proxy is configured in the INI file, and server and port are
			// joined as "host:port". Any other value falls back to the system browser's own proxy,
			// if it has one.
			if (agentType.Equals("1"))
			{
				string serverAddress = INIHelper.Read("serverAddress", "Value", networkSetpath);
				string port = INIHelper.Read("port", "Value", networkSetpath);
				try
				{
					// Any exception from SetProxy is ignored.
					WebBrowserProxy.SetProxy(serverAddress + ":" + port);
				}
				catch
				{
				}
			}
			else
			{
				string strProxy = "";
				string strPort = "";
				// DidBrowserSetNetProxy fills strProxy and strPort through ref, and they are used
				// only when it returns true.
				if (NetProxyHelper.DidBrowserSetNetProxy(ref strProxy, ref strPort))
				{
					try
					{
						WebBrowserProxy.SetProxy(strProxy + ":" + strPort);
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// 生成显示插件
		/// </summary>
		/// <param name="buttonInfo"></param>
		public void OpenPlugin(ControlLibrary.ButtonControl buttonInfo)
		{
			// Records the click as a behaviour event before the view changes, so it is recorded
			// even if opening fails later.
			DataCollection.Instance.GetClientUserBehaviorData(GalneRia.Common.StringUtility.GetSpecifiedValue(_userInfo, "UserName"), OperationType.Click, BusinessType.Popular, buttonInfo.ObjId, buttonInfo.PluginName);

			// Clears any earlier page in _grid2 and puts the breadcrumb text in its place. _grid2
			// is shown only when a web page or plugin is embedded.
			_grid2.Children.Clear();
			TextBlock textBlock = new TextBlock();
			if (!string.IsNullOrEmpty(buttonInfo.PluginName))
				textBlock.Text = "　当前位置：" + buttonInfo.PluginName;
			textBlock.HorizontalAlignment = HorizontalAlignment.Left;
			textBlock.VerticalAlignment = VerticalAlignment.Center;
			textBlock.Foreground = new SolidColorBrush(Colors.Black);

			_grid2.Children.Add(textBlock);

			// The host window must have a public BackupMaxButtonVisibility method. If it is
			// missing, GetMethod returns null and Invoke throws NullReferenceException.
			MethodInfo backupMethodInfo = _window.GetType().GetMethod("BackupMaxButtonVisibility");
			backupMethodInfo.Invoke(_window, null); //显示标题按钮

			// PluginType 2 is a web address, 1 is an external program run through Openexe, and 3
			// is a plugin module found under the Plugins folder. Other values only change the
			// breadcrumb.
			switch (buttonInfo.PluginType)
			{
				case 2:
					// Called before every web plugin opens, per the existing note, to clear the
					// cookies of the previous session.
					IEhelper.ResetSession();//重置会话，清理cookies
					string address = buttonInfo.Address;
					// Stays empty unless one of the third-party id ranges 8000–8099, 9100–9199 or
					// 9200–9299 gets a success response. It then becomes the POST body of the
					// embedded navigation.
					string paramTemp = "";
					//若为第三方服务，将用户信息传入，并调用接口加密，将密文发送（客户服务调查问卷/日志分析）
					if ((buttonInfo.ObjId >= 8000 && buttonInfo.ObjId < 8100) || (buttonInfo.ObjId >= 9100 & buttonInfo.ObjId < 9200) || (buttonInfo.ObjId >= 9200 & buttonInfo.ObjId < 9300))
					{
						// Third-party addresses have the form "pageUrl,apiUrl". An address with no
						// comma makes the index-1 access throw IndexOutOfRangeException.
						string[] address_And_ApiAddress = buttonInfo.Address.Split(',');
						address = address_And_ApiAddress[0];
						string apiAddress = address_And_ApiAddress[1];
						string _taxCodeTemp = GetSpecifiedValue(_userInfo, "TaxCode");
						string _nameTemp = GetSpecifiedValue(_userInfo, "CompanyName");
						string _istaxCardTemp = GetSpecifiedValue(_userInfo, "IstaxCard");
						string responseJson = "";
						string errorResponseJson = "";
						string _taxCodeTemp2 = GetSpecifiedValue(_userInfo, "TaxCode");
						string _UserIdTemp = GetSpecifiedValue(_userInfo, "UserId");
						string _CompanyShortNameTemp = GetSpecifiedValue(_userInfo, "CompanyShortName");
						string _CountyCodeTemp = GetSpecifiedValue(_userInfo, "CountyCode");
						string _ServiceIdTemp = GetSpecifiedValue(_userInfo, "ServiceId");
						string _Email = GetSpecifiedValue(_userInfo, "Email");
						string _PhoneNumber = GetSpecifiedValue(_userInfo, "PhoneNumber");
						string _RealName = GetSpecifiedValue(_userInfo, "RealName");
						string _UserType = GetSpecifiedValue(_userInfo, "UserType");
						string _oldTaxCodeTemp = GetSpecifiedValue(_userInfo, "OldTaxCode");

						//若为日志分析，需检测金税宝在线状态
						if (buttonInfo.ObjId >= 8000 && buttonInfo.ObjId < 8100)
						{
							// For the 8000 range, a readable tax disk replaces the tax code and
							// company name from _userInfo with its own and marks IstaxCard "1". An
							// unreadable disk sets "0".
							MISDA.InvoiceSystem.GoldTax.GoldTaxDisk goldTaxDisk = new MISDA.InvoiceSystem.GoldTax.GoldTaxDisk();
							bool isOK = goldTaxDisk.GetInfo();

							if (isOK)
							{
								_taxCodeTemp2 = goldTaxDisk.TaxCode;
								_nameTemp = goldTaxDisk.CompanyName;
								_istaxCardTemp = "1";
							}
							else
							{
								_istaxCardTemp = "0";
							}
						}


						// Each range posts a comma-joined string to apiAddress. The result is used
						// only when the JSON's CS.JGBZ is "1" and CS.JGXX is not empty.
						if (buttonInfo.ObjId >= 9100 & buttonInfo.ObjId < 9200)
						{
							string strTransToOA = _taxCodeTemp + "," + _nameTemp + "," + _istaxCardTemp + ",0," + _userInfo;
							if (PostDataToFinancialManagement.MicroTaxCommunicateWithFinancialManagement.CommunicateWithServeLet(apiAddress, strTransToOA, ref responseJson, ref errorResponseJson))
							{
								PostDataToFinancialManagement.JsonToObject_FinancialManagementToMicroTax returnJsonObjectByPostJson = TemplatePlugin.Common.Json.ParseFormByJson<PostDataToFinancialManagement.JsonToObject_FinancialManagementToMicroTax>(responseJson);
								if (returnJsonObjectByPostJson.CS.JGBZ.Equals("1") && !string.IsNullOrEmpty(returnJsonObjectByPostJson.CS.JGXX.ToString()))
								{
									paramTemp = returnJsonObjectByPostJson.CS.JGXX;
								}
							}
						}
						else if (buttonInfo.ObjId >= 8000 & buttonInfo.ObjId < 8100)
						{
							string globalTaxCode = "";
							string businessTaxCode = "";

							//通过判断 ～当前税号～ 是否未纳税人
							if (Invoice.Definition.Instance.IsBusinessNo(_taxCodeTemp2))
							{
								// For a business-number tax code, the old tax code is sent as the
								// global code and the current code goes in a trailing sixth field.
								// Otherwise the current code is global and the sixth field is
								// empty.
								globalTaxCode = _oldTaxCodeTemp;
								businessTaxCode = _taxCodeTemp2;
							}
							else
							{
								globalTaxCode = _taxCodeTemp2;
								businessTaxCode = "";
							}

							// The full _userInfo text is embedded as the fifth field, so any
							// commas inside it shift the field positions the receiver sees.
							string strTransToOA = globalTaxCode + "," + _nameTemp + "," + _istaxCardTemp + ",0," + _userInfo + "," + businessTaxCode;

							if (PostDataToFinancialManagement.MicroTaxCommunicateWithFinancialManagement.CommunicateWithServeLet(apiAddress, strTransToOA, ref responseJson, ref errorResponseJson))
							{
								PostDataToFinancialManagement.JsonToObject_FinancialManagementToMicroTax returnJsonObjectByPostJson = TemplatePlugin.Common.Json.ParseFormByJson<PostDataToFinancialManagement.JsonToObject_FinancialManagementToMicroTax>(responseJson);
								if (returnJsonObjectByPostJson.CS.JGBZ.Equals("1") && !string.IsNullOrEmpty(returnJsonObjectByPostJson.CS.JGXX.ToString()))
								{
									paramTemp = returnJsonObjectByPostJson.CS.JGXX;
								}
							}
						}
						else if (buttonInfo.ObjId >= 9200 & buttonInfo.ObjId < 9300)
						{
							// The 9200 range sends ten fields, with the user id first and the raw
							// _userInfo second.
							string strTransToOA = _UserIdTemp + "," + _userInfo + "," + _CompanyShortNameTemp + "," + _taxCodeTemp + "," + _CountyCodeTemp + "," + _ServiceIdTemp + "," + _Email + "," + _PhoneNumber + "," + _RealName + "," + _UserType;
							if (PostDataToFinancialManagement.MicroTaxCommunicateWithFinancialManagement.CommunicateWithServeLet(apiAddress, strTransToOA, ref responseJson, ref errorResponseJson))
							{
								PostDataToFinancialManagement.JsonToObject_FinancialManagementToMicroTax returnJsonObjectByPostJson = TemplatePlugin.Common.Json.ParseFormByJson<PostDataToFinancialManagement.JsonToObject_FinancialManagementToMicroTax>(responseJson);
								if (returnJsonObjectByPostJson.CS.JGBZ.Equals("1") && !string.IsNullOrEmpty(returnJsonObjectByPostJson.CS.JGXX.ToString()))
								{
									paramTemp = returnJsonObjectByPostJson.CS.JGXX;
								}
							}
						}

						// Every third-party call appends one entry to Log\rongZiLog.txt with the
						// raw response and error text, whether or not the call succeeded.
						string rongZiLog_Path = AppDomain.CurrentDomain.BaseDirectory + "Log";
						if (!Directory.Exists(rongZiLog_Path))
						{
							Directory.CreateDirectory(rongZiLog_Path);
						}
						string rongZiLog_FilePath = rongZiLog_Path + "\\rongZiLog.txt";
						// Both branches write the same entry; Create is used for the first entry
						// and Append for later ones.
						if (!File.Exists(rongZiLog_FilePath))
						{
							FileStream fs = new FileStream(rongZiLog_FilePath, FileMode.Create, FileAccess.Write);
							StreamWriter sw = new StreamWriter(fs);  //实例化一个 StreamWriter  
							sw.WriteLine("--------------------------------------------------------------------------");
							sw.WriteLine("记录时间:" + DateTime.Now.ToString());
							sw.WriteLine("结果:" + responseJson);
							sw.WriteLine("错误日志:" + errorResponseJson);
							sw.Close(); fs.Close(); //关闭文件
						}
						else
						{
							FileStream fs = new FileStream(rongZiLog_FilePath, FileMode.Append, FileAccess.Write);
							StreamWriter sw = new StreamWriter(fs);  //实例化一个 StreamWriter  
							sw.WriteLine("--------------------------------------------------------------------------");
							sw.WriteLine("记录时间:" + DateTime.Now.ToString());
							sw.WriteLine("结果:" + responseJson);
							sw.WriteLine("错误日志:" + errorResponseJson);
							sw.Close(); fs.Close(); //关闭文件
						}

					}


					//将用户信息一起传入，辅助展示，如用户不予配合，可融入模块中
					string _name = GalneRia.Common.StringUtility.GetSpecifiedValue(_userInfo, "UserName");
					// Appends ".1" to the SDK's version string before it goes into
					// {clientversion}.
					string _version = DRASATRA.Toolkit.WsptSdkA.GetSysVersion("") + ".1"; // 解决2018-11-1 OA 用户中心提示 客户端版本14位数字的问题
					string _Token = Linker.Linker.Instance.GetToken();
					// The token, client version and user name replace their {token},
					// {clientversion} and {username} placeholders in the address. The values are
					// inserted unencoded.
					address = address.Replace("{token}", _Token);
					address = address.Replace("{clientversion}", _version);
					address = address.Replace("{username}", _name);
					// IsMax 2 hands the address to the shell's default handler, 3 opens it with
					// iexplore.exe, and any other value embeds a WebBrowser. Start failures in the
					// first two cases are ignored.
					switch (buttonInfo.IsMax)
					{
						case 2:
							try
							{
								Process.Start(address);
							}
							catch (Exception ex)
							{
							}
							break;
						case 3:
							try
							{
								Process.Start("iexplore.exe", address); //增加访问IE功能在菜单上基本功能的访问应用，借用此区域设置此位置
							}
							catch (Exception ex)
							{
							}
							break;
						default:
							// Navigating makes each navigation silent, and Navigated watches for
							// the canclose=1 marker that returns to the desktop.
							WebBrowser wb = new WebBrowser();
							WebBrowserZoomInvoker.AddZoomInvoker(wb);
							wb.Navigating += new NavigatingCancelEventHandler(web_Navigating);
							try
							{
								#region 返回图标
								Image btn = new Image();
								btn.ToolTip = "返回";
								btn.Width = 14;
								btn.Height = 12;
								btn.HorizontalAlignment = HorizontalAlignment.Right;
								btn.VerticalAlignment = VerticalAlignment.Center;
								btn.Margin = new Thickness(0, 8, 10, 10);
								string path = AppDomain.CurrentDomain.BaseDirectory + "Resource\\PUBLIC\\back2.png";
								btn.Source = new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute));
								btn.Cursor = Cursors.Hand;
								btn.Stretch = Stretch.Uniform;
								btn.MouseEnter += new MouseEventHandler(image_MouseEnter);
								btn.MouseLeave += new MouseEventHandler(image_MouseLeave);
								btn.MouseLeftButtonDown += new MouseButtonEventHandler(mouseleftDown);
								_grid2.Children.Add(btn);
								#endregion
								string address1 = address.Trim();
								// A relative or malformed address throws UriFormatException. The
								// catch below shows a message and goes back to the desktop.
								Uri uri = new Uri(address1.Trim(), UriKind.Absolute);
								if (!string.IsNullOrEmpty(paramTemp))
								{
									// With a response body, the page is requested by POST with
									// that text as UTF-8 bytes; otherwise a plain GET is used.
									wb.Navigate(uri, null, Encoding.UTF8.GetBytes(paramTemp), null);
								}
								else
								{
									wb.Navigate(uri);
								}
								wb.Navigated += new NavigatedEventHandler(web_Navigated);
								_grid2.Visibility = Visibility.Visible;
								_grid1.Visibility = Visibility.Hidden;
								// Row 2 of _grid2 holds the content, below the breadcrumb and back
								// image.
								Grid.SetRow(wb, 2);
								_grid2.Children.Add(wb);
								backupMethodInfo = _window.GetType().GetMethod("UpdateMaxButtonVisibility");
								// Passes the button's IsMax value to the host, which decides which
								// title-bar buttons to show.
								object[] _param = new object[1] { buttonInfo.IsMax };
								backupMethodInfo.Invoke(_window, _param); //显示标题按钮
							}
							catch (Exception e)
							{
								MessageBox.Show("该网页不存在");
								mouseleftDown(this, null); //返回
							}
							break;
					}
					break;
				case 1:
					Openexe(buttonInfo);
					break;
				case 3:
					// The current directory is reset to the application folder so plugins that
					// load by relative path resolve from there.
					Environment.CurrentDirectory = System.AppDomain.CurrentDomain.BaseDirectory;
					string plugpath = System.AppDomain.CurrentDomain.BaseDirectory + @"..\Plugins";
					DirectoryInfo di = new DirectoryInfo(plugpath);
					DirectoryInfo[] dirs = di.GetDirectories();
					List<IModule> plugins;
					// Each subfolder of ..\Plugins is searched on every open. The combined result
					// is read from the static PluginManager.Plugins.
					foreach (DirectoryInfo subdir in dirs)
					{
						PluginManager.GetInstance().SearchPlugins(subdir.FullName);
					}
					plugins = PluginManager.Plugins;
					Image btnback = new Image();
					btnback.ToolTip = "返回";
					btnback.Width = 14;
					btnback.Height = 12;
					btnback.HorizontalAlignment = HorizontalAlignment.Right;
					btnback.VerticalAlignment = VerticalAlignment.Center;
					btnback.Margin = new Thickness(0, 8, 10, 10);
					string path1 = AppDomain.CurrentDomain.BaseDirectory + "Resource\\PUBLIC\\back2.png";
					btnback.Source = new BitmapImage(new Uri(path1, UriKind.RelativeOrAbsolute));
					btnback.Cursor = Cursors.Hand;
					btnback.Stretch = Stretch.Uniform;
					btnback.MouseEnter += new MouseEventHandler(image_MouseEnter);
					btnback.MouseLeave += new MouseEventHandler(image_MouseLeave);
					btnback.MouseLeftButtonDown += new MouseButtonEventHandler(mouseleftDown);
					_grid2.Children.Add(btnback);
					// The button's Address holds the plugin name, and only the first match is
					// used. With no match, only the back image is added and _grid1 stays visible.
					var currPlugins = plugins
						.Where(o => o.PluginName.Equals(buttonInfo.Address)).ToList();
					if (currPlugins != null && currPlugins.Count > 0)
					{
						object[] _param = new object[5];
						if (!string.IsNullOrEmpty(_userInfo))
						{
							// The five parameters are: user info with the server time appended as
							// ",ServiceTime=…" (or empty), the button order, the parent exe name,
							// the menu authority (null becomes empty), and "Desktop" as the
							// display target.
							_param[0] = _userInfo + ",ServiceTime=" + Linker.Linker.Instance.ServerTime;
						}
						else
						{
							_param[0] = string.Empty;
						}
						_param[1] = buttonInfo.Order;
						_param[2] = "MicroTax.exe"; //父窗口中的exe
						_param[3] = buttonInfo.Authority ?? string.Empty; //菜单权限
						_param[4] = "Desktop"; //指定插件具体显示在左侧的导航还是Desktop桌面
						_grid2.Visibility = Visibility.Visible;
						_grid1.Visibility = Visibility.Hidden;
						UserControl uc = currPlugins[0].GetPluginWindow(_param);
						Grid.SetRow(uc, 2);
						_grid2.Children.Add(uc);
						backupMethodInfo = _window.GetType().GetMethod("UpdateMaxButtonVisibility");
						// A bool IsMax on the plugin is mapped to 1 or 0 for the host's title-bar
						// logic.
						_param = new object[1] { currPlugins[0].IsMax ? 1 : 0 };
						backupMethodInfo.Invoke(_window, _param); //显示标题按钮
					}
					break;
			}
		}
		private bool StartJsbApp(ref String path, ControlLibrary.ButtonControl btn)
		{
			// Prefers the desktop shortcut's target. If that file does not exist, it searches for
			// a fixed install path, and an empty result means the program was not found.
			string strPath = GetDesktoplinkPath("金税宝");
			if (!File.Exists(strPath))
			{
				GalneRia.Common.Extend.FileUtil.AlritecFileHelper fileHelper = new GalneRia.Common.Extend.FileUtil.AlritecFileHelper();
				fileHelper.SearchFirstFullPath("C:\\AisinoJsb\\AisinoMgr\\PaisinoMgr.exe", 0, out strPath);
			}
			if (strPath == "")
			{
				path = "";
				MessageBox.Show("请您插入金税宝，并打开金税宝程序。");
				return false;
			}
			if (File.Exists(strPath))
			{
				try
				{
					// Launches the program minimized, then polls while the UI keeps pumping
					// messages.
					ShellExecute(IntPtr.Zero, "open", strPath, "", "", ShowCommands.SW_MINIMIZE);
					this.Cursor = Cursors.Wait;
					// Up to 600 waits of 200 ms, about 120 seconds, re-reading the registry each
					// time until the resolved path points at an existing file. The wait cursor
					// shows for the whole loop.
					for (int i = 0; i < 600; i++)
					{
						WaitWithDispatcher(200);
						path = buttonInfoBLL.GetAppPathFromRegistry(btn);
						if (File.Exists(path))
						{
							break;
						}
					}
					this.Cursor = null;
				}
				catch (Exception ex)
				{
				}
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
		/// Starts the same program for the star button. Success here means a window titled 客户服务管理平台
		/// appeared within the polling window.
		/// </summary>
		private bool StartJsbApp()
		{
			ControlLibrary.ButtonControl btn = new ControlLibrary.ButtonControl();
			// The address holds two registry App Paths entries separated by '|', each optionally
			// followed by a tag after a comma.
			btn.Address = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\fwkp.exe,{开票软件}|HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\kp.exe,";
			string strPath = GetDesktoplinkPath("金税宝");
			if (!File.Exists(strPath))
			{
				GalneRia.Common.Extend.FileUtil.AlritecFileHelper fileHelper = new GalneRia.Common.Extend.FileUtil.AlritecFileHelper();
				fileHelper.SearchFirstFullPath("C:\\AisinoJsb\\AisinoMgr\\PaisinoMgr.exe", 0, out strPath);
			}
			if (strPath == "")
			{
				MessageBox.Show("请您插入金税宝，并打开金税宝程序。");
				return false;
			}
			if (File.Exists(strPath))
			{
				try
				{
					ShellExecute(IntPtr.Zero, "open", strPath, "", "", ShowCommands.SW_SHOWMINNOACTIVE);
					// Polls up to 600 × 200 ms, about 120 seconds. It stops as soon as FindWindow
					// returns a handle that IsWindow accepts.
					for (int i = 0; i < 600; i++)
					{
						WaitWithDispatcher(200);
						IntPtr hd1 = FindWindow(null, "客户服务管理平台");
						bool bl = IsWindow(hd1);
						if (bl)
						{
							break;
						}
					}
				}
				catch (Exception ex)
				{
				}
			}
			else
			{
				MessageBox.Show("请您先插入金税宝！。\r\n驱动加载可能较慢，请插入30秒后重试。");
				return false;
			}
			return true;
		}
		[DllImport("User32.dll")]
		private static extern bool IsWindow(IntPtr hWnd);

		/// <summary>
		/// 等待指定时间，期间继续处理界面消息
		/// </summary>
		/// <param name="milliseconds">毫秒</param>
		private static void WaitWithDispatcher(int milliseconds)
		{
			// Runs a nested dispatcher loop until a background-priority timer fires. The caller
			// blocks for the given time while input and rendering keep being processed, so code in
			// this class can re-enter during the wait.
			DispatcherFrame frame = new DispatcherFrame();
			DispatcherTimer waitTimer = new DispatcherTimer(DispatcherPriority.Background);
			waitTimer.Interval = TimeSpan.FromMilliseconds(milliseconds);
			waitTimer.Tick += (s, args) =>
			{
				waitTimer.Stop();
				frame.Continue = false;
			};
			waitTimer.Start();
			Dispatcher.PushFrame(frame);
		}

		/// <summary>
		/// 通过桌面快捷方式获得目标路径
		/// </summary>
		/// <param name="name">名称</param>
		/// <returns></returns>
		public static string GetDesktoplinkPath(string name)
		{
			string name1 = name;
			// Looks only for "<name>.lnk" directly on the current user's desktop, and returns an
			// empty string if it is not there.
			string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "\\" + name1 + ".lnk";
			if (File.Exists(path))
			{
				// Resolves the shortcut through the Windows Script Host COM object; TargetPath is
				// the file the shortcut points to.
				IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShell();
				IWshRuntimeLibrary.IWshShortcut sc = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(path);
				string ss = sc.TargetPath;
				return ss;
			}
			return "";

		}
		/// <summary>
		/// 鼠标离开图片还原（带参数）
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void image_MouseLeave(object sender, MouseEventArgs e)
		{
			// Restores the normal back-arrow image that was swapped for the hover image in
			// image_MouseEnter.
			Image img = (Image)sender;
			Image obj = (Image)sender;
			string filename = AppDomain.CurrentDomain.BaseDirectory + "Resource\\PUBLIC\\back2.png";
			img.Source = new BitmapImage(new Uri(filename, UriKind.RelativeOrAbsolute));
		}
		/// <summary>
		/// 鼠标悬浮替换图片（带参数）
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void image_MouseEnter(object sender, MouseEventArgs e)
		{
			Image img = (Image)sender;
			Image obj = (Image)sender;
			string filename = AppDomain.CurrentDomain.BaseDirectory + "Resource\\PUBLIC\\hot_back.png";
			img.Source = new BitmapImage(new Uri(filename, UriKind.RelativeOrAbsolute));
		}
		/// <summary>
		/// Returns from an embedded page to the button desktop and asks the host to restore its
		/// title-bar buttons. The web and plugin views call this with a null event argument.
		/// </summary>
		private void mouseleftDown(object sender, MouseButtonEventArgs e)
		{
			_grid1.Visibility = Visibility.Visible;
			_grid2.Visibility = Visibility.Hidden;
			MethodInfo backupMethodInfo = _window.GetType().GetMethod("RestoreMaxButtonVisibility");
			backupMethodInfo.Invoke(_window, null); //显示标题按钮
		}
		private void web_Navigating(object sender, NavigatingCancelEventArgs e)
		{
			// Applied on every navigation, because the underlying browser object may not exist
			// until the first navigation starts.
			SetWebBrowserSilent(sender as WebBrowser, true);
		}
		/// <summary>
		/// 静默方法
		/// </summary>
		/// <param name="webBrowser"></param>
		/// <param name="silent"></param>
		private void SetWebBrowserSilent(WebBrowser webBrowser, bool silent)
		{
			// Reaches the private ActiveX browser field of WPF's WebBrowser and sets its Silent
			// property by late binding, which suppresses script-error dialogs. If the field or
			// object is missing, nothing happens.
			FieldInfo fi = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
			if (fi != null)
			{
				object browser = fi.GetValue(webBrowser);
				if (browser != null)
				{
					browser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, browser, new object[] { silent });
				}
			}
		}
		private void web_Navigated(object sender, NavigationEventArgs e)
		{
			WebBrowser webBrowser = (WebBrowser)sender;
			// A page signals "close me" by having canclose=1 in its URL. The view then returns to
			// the desktop and redraws the selected tab, so it shows current data.
			string uri = webBrowser.Source.ToString();
			if (uri != null && uri.Contains("canclose=1")) //这个参数必须输入在插件的地址后面
			{
				mouseleftDown(this, null);
				//处理电子发票授权超时或金税宝在线状态异常，点击继续开票，返回首页
				TabItem curTab = (TabItem)tab.SelectedItem;
				LoadXml(curTab);
			}
		}

		/// <summary>
		/// 广告网页加载完成：页面的右键、鼠标移入移出交给本页处理（移入停住轮播，移出继续）
		/// </summary>
		private void web_LoadCompleted(object sender, NavigationEventArgs e)
		{
			object document = ((WebBrowser)sender).Document;
			if (document == null)
			{
				return;
			}
			// Replaces the document's contextmenu, mousemove and mouseout handlers with this
			// class's methods, which keep the carousel paused while the pointer is over a web ad.
			document.GetType().InvokeMember("oncontextmenu", BindingFlags.SetProperty, null, document, new object[] { new HtmlEventHandler(new mshtml.HTMLDocumentEvents_oncontextmenuEventHandler(ExtendFrameControl_oncontextmenu)) });
			document.GetType().InvokeMember("onmousemove", BindingFlags.SetProperty, null, document, new object[] { new HtmlEventHandler(new mshtml.HTMLDocumentEvents_onmousemoveEventHandler(MainWindow_onmousemove)) });
			document.GetType().InvokeMember("onmouseout", BindingFlags.SetProperty, null, document, new object[] { new HtmlEventHandler(new mshtml.HTMLDocumentEvents_onmouseoutEventHandler(MainWindow_onmouseout)) });
		}

		private List<PlugIn> GetPlugInList(TabItem tabItem)
		{
			// Returns the buttons of curpage only, after merging the database, XML and
			// special-icon sources and updating the paging fields. The XML file must exist, or
			// Load throws.
			PlugInData.Clear();
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.Load(xmlPath);
			List<PlugIn> plugInList = new List<PlugIn>();

			//桌面自定义添加按钮
			List<EmbeddedPlug> list = new List<EmbeddedPlug>();
			// User id "0" (not logged in) uses the query that also filters by service id.
			if (_userId.Equals("0")) //判断是否登录
				list = desktopCategoryBLL.GetAppObjByUidAndserviceId(_userId, _channelid, Convert.ToInt32(tabItem.Tag.ToString()), _serviceId);
			else
			{
				//业务用户登录后想看个人信息，判断是否取插入的信息
				List<EmbeddedPlug> embeddedPlugList = desktopCategoryBLL.GetAppObjByUid(_userId, _channelid);
				// A logged-in user with no buttons of their own sees the default set stored under
				// user id "0" for this category.
				if (embeddedPlugList != null && embeddedPlugList.Count <= 0)
				{
					list = desktopCategoryBLL.GetAppObjByUid("0", _channelid, Convert.ToInt32(tabItem.Tag.ToString()));
				}
				else
				{
					list = desktopCategoryBLL.GetAppObjByUid(_userId, _channelid, Convert.ToInt32(tabItem.Tag.ToString()));
				}
			}
			if (list != null && list.Count > 0)
			{
				foreach (var item in list)
				{
					// A missing icon file falls back to a default image: type 2 (web) gets the web
					// icon, and every other type gets the client icon.
					string path = AppDomain.CurrentDomain.BaseDirectory + @"Resource\ICONS\Desktop\" + item.iconName;
					if (!System.IO.File.Exists(path))
					{
						string _strIconName = item.type.ToString();
						if (_strIconName.Equals("2"))
						{
							path = AppDomain.CurrentDomain.BaseDirectory + @"Resource\ICONS\Default\default_web.png";
						}
						else
						{
							path = AppDomain.CurrentDomain.BaseDirectory + @"Resource\ICONS\Default\default_client.png";
						}
					}
					plugInList.Add(new PlugIn()
					{
						ObjId = item.objId,
						Category = item.category,
						PlugInType = item.type.ToString(),
						PlugInName = item.title,
						PlugInAddress = item.objLink,
						PlugInImage = path,
						parameters = item.parameters,
						IsFormXML = false,
						IsMax = item.IsMax
					});
				}
			}
			//自定义菜单控件				
			foreach (XmlElement xe in xmlDoc.DocumentElement.ChildNodes)
			{
				// Every child element must have Category, PlugInType, PlugInName, PlugInAddress
				// and PlugInImage nodes, or SelectSingleNode returns null and InnerText throws.
				string Category = xe.SelectSingleNode("Category").InnerText;
				// XML buttons belong to a tab by header text, not by category id. They get ObjId 0
				// and IsMax 0.
				if (Category.Equals(tabItem.Header))
				{
					plugInList.Add(new PlugIn()
					{
						ObjId = 0,
						Category = Category,
						PlugInType = xe.SelectSingleNode("PlugInType").InnerText,
						PlugInName = xe.SelectSingleNode("PlugInName").InnerText,
						PlugInAddress = xe.SelectSingleNode("PlugInAddress").InnerText,
						PlugInImage = xe.SelectSingleNode("PlugInImage").InnerText,
						IsFormXML = true,
						IsMax = 0
					});
				}
			}

			//3.8版本需求，将金税模块资源变为超链接服务
			//插入金税相关特殊图标
			if (tabItem.Tag.ToString() == "1")
			{
				// Only the tab whose Tag is "1" gets the special icons, and they are added after
				// both other sources.
				plugInList = buttonInfoBLL.ShowSpecialIcon(plugInList);
			}
			//分页模块
			TotalCount = plugInList.Count;
			// Rounds up. For example, 11 buttons with 5 per page gives (11 + 4) / 5 = 3 pages.
			Totalpage = (TotalCount + eachPage - 1) / eachPage;
			// Keeps the page in range after deletes or a resize. With 3 pages, curpage 3 becomes
			// 2, and with 0 pages it becomes 0. The item count modulo eachPage is then stored as
			// lastPageCount, so 11 % 5 = 1.
			if (curpage >= Totalpage) curpage = Math.Max(Totalpage - 1, 0);
			//最后一页的插件个数
			lastPageCount = int.Parse((plugInList.Count % eachPage).ToString());

			// JumpPage returns null when everything fits on one page, and all buttons are taken in
			// that case.
			if (TotalCount != 0)
			{
				int[] inti = JumpPage(curpage, TotalCount, eachPage);
				if (inti != null)
				{
					for (int i = 0; i < inti.Length; i++)
					{
						PlugInData.Add(plugInList[inti[i]]);
					}
				}
				else
				{
					for (int i = 0; i < plugInList.Count; i++)
					{
						PlugInData.Add(plugInList[i]);
					}
				}
			}
			else
			{
				for (int i = 0; i < plugInList.Count; i++)
				{
					PlugInData.Add(plugInList[i]);
				}
			}
			return PlugInData;
		}

		/// <summary>
		/// 页码数组处理
		/// </summary>
		/// <param name="curpage">当前页码</param>
		/// <param name="itemCount">总插件数量</param>
		/// <param name="perPageCount">页均显示插件数量</param>
		/// <returns>对应索引集合</returns>
		public int[] JumpPage(int curpage, int itemCount, int perPageCount)
		{
			//最大页数
			int maxPageCount = itemCount / perPageCount + (itemCount % perPageCount == 0 ? 0 : 1);
			// Zero or one page means there is nothing to slice.
			if (maxPageCount <= 1) return null;
			//超出最大页时显示最大页
			if (curpage >= maxPageCount) curpage = maxPageCount - 1;
			// A full page has perPageCount slots. For the last page the array is resized to
			// lastPageCount, and a value of 0 (last page full) means eachPage slots.
			int[] pageIndex = new int[perPageCount];
			if (curpage == maxPageCount - 1)
			{
				//如果是最后一页
				if (lastPageCount == 0) lastPageCount = eachPage;
				pageIndex = new int[lastPageCount];
			}
			int start = curpage * perPageCount; //首页索引数
			// Example: curpage 2, 11 items, 5 per page gives start 10 and end min(15, 11) = 11, so
			// the result is [10]. Page 0 gives [0, 1, 2, 3, 4].
			int end = start + perPageCount > itemCount ? itemCount : start + perPageCount; //尾页索引数
			for (int i = start; i < end; i++)
				pageIndex[i - start] = i;
			return pageIndex.ToArray();
		}
		public void LoadXml(TabItem tabItem)
		{
			// A new grid replaces the tab's content on each call, so old buttons and their
			// handlers go with the old grid.
			Grid grid = new Grid();
			grid.Children.Clear();
			#region 上一箭头
			Image previousItem = new Image();//加载上一个按钮	
			previousItem.Height = 44;
			previousItem.Width = 15;
			previousItem.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
			previousItem.VerticalAlignment = System.Windows.VerticalAlignment.Center;
			previousItem.Margin = new Thickness(0, 0, 0, 20);
			string Leftpath = AppDomain.CurrentDomain.BaseDirectory + @"Resource\IMAGE\首页\bottom_Left.png";
			previousItem.ToolTip = "上一页";
			previousItem.Cursor = Cursors.Hand;
			previousItem.Source = new BitmapImage(new Uri(Leftpath, UriKind.RelativeOrAbsolute));
			previousItem.MouseLeftButtonDown += new MouseButtonEventHandler(previousItem_MouseLeftButtonDown);
			grid.Children.Add(previousItem);

			#endregion
			// This call also updates curpage, Totalpage and lastPageCount, which the arrow
			// handlers read.
			List<PlugIn> plugInList = GetPlugInList(tabItem);
			// Left margin of the next button; it starts at 20 px and grows by 130 px per button.
			int i = 20;
			foreach (var buttonInfo in plugInList)
			{
				//从非XML中加载按钮
				ImageButtonPlugIn ia = new ImageButtonPlugIn();
				System.Windows.Controls.UserControl uc = ia.GetUserControl();
				ControlLibrary.ButtonControl btn = ia.GetImageButton();

				uc.Width = 116;
				uc.VerticalAlignment = VerticalAlignment.Center;
				uc.HorizontalAlignment = HorizontalAlignment.Left;
				// Names stored with literal "\r" or "\n" escapes are turned into real line breaks.
				// menuItem_Click applies the same conversion when it matches names.
				btn.PluginName = buttonInfo.PlugInName.Replace("\\r", "\r").Replace("\\n", "\n");
				btn.IsMax = buttonInfo.IsMax;
				ia.Setlable(btn.PluginName);
				string imgUrl = buttonInfo.PlugInImage;
				// A missing image file falls back to the default client icon.
				if (!System.IO.File.Exists(imgUrl))
				{
					imgUrl = AppDomain.CurrentDomain.BaseDirectory + @"Resource\ICONS\Default\default_client.png";
				}
				ia.SetLayoutMode("desktopNormalStyle");
				ia.SetImageUrl(imgUrl);
				btn.Address = buttonInfo.PlugInAddress;
				btn.PluginType = int.Parse(buttonInfo.PlugInType);
				btn.ObjId = buttonInfo.ObjId;
				btn.Parameters = buttonInfo.parameters;
				btn.IsFormXML = buttonInfo.IsFormXML;
				// XML buttons get the context-menu item handled by menuItem_Click's delete branch.
				// A database web button with no address gets an edit item, and any other button is
				// handled by isMenu.
				if (buttonInfo.IsFormXML)//判断为XML桌面按钮的右键事件触发
				{
					MenuItemControl menuItem = ia.GetMenuItem();
					menuItem.Click += new RoutedEventHandler(menuItem_Click);
				}
				else//非XMl桌面按钮右键触发修改
				{

					if (btn.PluginType.Equals(2))
					{
						if (string.IsNullOrEmpty(btn.Address))
						{
							MenuItemControl updateMenuItem = ia.GetupdateMenuItem();
							updateMenuItem.Click += new RoutedEventHandler(menuItem_Click);
						}
						else
						{
							ia.isMenu();
						}
					}
					else
					{
						ia.isMenu();
					}
				}
				uc.Margin = new Thickness(i, 20, 0, 0);
				// Names longer than 8 characters get the full name as a tooltip.
				if (btn.PluginName.Length > 8)
				{
					uc.ToolTip = btn.PluginName;
				}
				uc.Cursor = Cursors.Hand;
				grid.Children.Add(uc);
				btn.MouseLeftButtonUp += new MouseButtonEventHandler(btn_MouseLeftButtonUp);
				i = i + 130;
			}


			#region 下一箭头
			Image nextItem = new Image();//加载下一个按钮
			nextItem.Height = 44;
			nextItem.Width = 15;
			nextItem.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
			nextItem.VerticalAlignment = VerticalAlignment.Center;
			nextItem.Margin = new Thickness(0, 0, 0, 20);
			string Rightpath = AppDomain.CurrentDomain.BaseDirectory + @"Resource\IMAGE\首页\bottom_Right.png";
			nextItem.ToolTip = "下一页";
			nextItem.Cursor = Cursors.Hand;
			nextItem.Source = new BitmapImage(new Uri(Rightpath, UriKind.RelativeOrAbsolute));
			nextItem.MouseLeftButtonDown += new MouseButtonEventHandler(nextItem_MouseLeftButtonDown);
			grid.Children.Add(nextItem);
			#endregion

			//增加快捷图标插入服务
			ImageButtonPlugIn iap = new ImageButtonPlugIn();
			// The add tile is docked to the right, 40 px from the edge, and opens the add dialog.
			UserControl uP = iap.GetUserControl();
			ControlLibrary.ButtonControl bP = iap.GetImageButton();
			uP.Width = 55;
			uP.Height = 100;
			uP.VerticalAlignment = VerticalAlignment.Center;
			uP.HorizontalAlignment = HorizontalAlignment.Right;
			iap.Setlable("添加");
			string addImgUrl = AppDomain.CurrentDomain.BaseDirectory + @"Resource\IMAGE\首页\AddNew.png";
			iap.SetLayoutMode("desktopAddStyle");
			iap.SetImageUrl(addImgUrl);
			iap.isMenu();
			bP.MouseLeftButtonUp += new MouseButtonEventHandler(addbtn_MouseLeftButtonDown);
			uP.Margin = new Thickness(0, 0, 40, 0);
			uP.ToolTip = "自定义添加";
			uP.Cursor = System.Windows.Input.Cursors.Hand;
			grid.Children.Add(uP);
			// Attaching the grid to the tab shows the new page.
			tabItem.Content = grid;
		}
		#region 下一页/上一个事件
		/// <summary>
		/// 下一页事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void nextItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			//不可用
			if (curpage >= Totalpage - 1)
				return;
			// The guard on the line above blocks paging past Totalpage - 1. The redraw then shows
			// the new page.
			TabItem curTab = (TabItem)tab.SelectedItem;
			curpage++;
			LoadXml(curTab);
		}
		/// <summary>
		/// 上一页事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void previousItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			//不可用
			if (curpage <= 0)
				return;
			// The guard on the line above stops the page from going below zero.
			curpage--;
			TabItem curTab = (TabItem)tab.SelectedItem;
			LoadXml(curTab);
		}
		#endregion

		void addbtn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			BaseForm.MainWindow window = new BaseForm.MainWindow("自定义添加");
			Grid grid = window.GetGrid();
			// Making the desktop's window the dialog owner keeps the dialog above it.
			HwndSource hwndSource = PresentationSource.FromDependencyObject(this) as HwndSource;
			if (hwndSource != null)
			{
				WindowInteropHelper interop = new WindowInteropHelper(window);
				interop.Owner = hwndSource.Handle;
			}
			TabItem items = (TabItem)tab.SelectedItem;
			AddControl addcntrol = new AddControl(window, desktopCategoryList, items.Header.ToString());

			grid.Children.Add(addcntrol);
			// ShowDialog blocks until the dialog closes, so the Closing handler attached next is
			// subscribed after the dialog has already closed.
			window.ShowDialog();
			window.Closing += new CancelEventHandler(main_Closing);
			// Setting curpage past the end makes GetPlugInList clamp it to the last page, where a
			// newly added button appears.
			curpage = Totalpage;
			LoadXml(items);

		}
		#region 添加鼠标移入和移出图片事件
		void addbtn_MouseLeave(object sender, MouseEventArgs e)
		{
			Image img = (Image)sender;
			string imgUrl = AppDomain.CurrentDomain.BaseDirectory + @"Resource\IMAGE\首页\Add.png";
			img.Source = new BitmapImage(new Uri(imgUrl, UriKind.RelativeOrAbsolute));
		}
		void addbtn_MouseEnter(object sender, MouseEventArgs e)
		{
			Image img = (Image)sender;
			string imgUrl = AppDomain.CurrentDomain.BaseDirectory + @"Resource\IMAGE\首页\Add_Selected.png";
			img.Source = new BitmapImage(new Uri(imgUrl, UriKind.RelativeOrAbsolute));
		}
		#endregion
		private void btn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			ControlLibrary.ButtonControl btn = (ControlLibrary.ButtonControl)sender;
			// A database button with no address opens the edit dialog. After it closes, the typed
			// address is copied onto the button and the tab is redrawn.
			if (!btn.IsFormXML && string.IsNullOrEmpty(btn.Address))
			{
				BaseForm.MainWindow window = new BaseForm.MainWindow("自定义添加");
				Grid grid = window.GetGrid();
				TabItem items = (TabItem)tab.SelectedItem;
				AddControl addcntrol = new AddControl(window, desktopCategoryList, items.Header.ToString(), btn.PluginName, _userId, btn.ObjId.ToString());
				grid.Children.Add(addcntrol);
				window.ShowDialog();
				window.Closing += new CancelEventHandler(main_Closing);
				btn.Address = addcntrol.txtboxaddress.Text;
				LoadXml(items);
			}
			else
			{
				//桌面插件按钮打开前重新获取Ie代理服务器
				ReadProxy();
				// Proxy settings are re-read before every plugin opens, so embedded pages follow
				// the current configuration.
				OpenPlugin(btn);
			}

		}
		/// <summary>
		/// 打开exe文件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void Openexe(ControlLibrary.ButtonControl btn)
		{
			// 取发票界面前调起接口
			if (btn.Address.Contains("{开票软件}") || btn.PluginName == "极速开票")
			{
				// Buttons tagged {开票软件} or named 极速开票 first call the host's LoginTax. After a
				// successful start they also call SetInvoiceFore.
				MethodInfo backupMethodInfo = _window.GetType().GetMethod("LoginTax");
				backupMethodInfo.Invoke(_window, null);
			}
			// The executable path is resolved from the registry using the button's Address.
			string path = buttonInfoBLL.GetAppPathFromRegistry(btn);
			if (!File.Exists(path))
			{
				// For tagged buttons with a missing path, the tax-disk program is started only
				// when C:\JsbAutoRun.ini exists and the disk is online. That start fills path
				// through ref.
				if (btn.Address.IndexOf("{开票软件}") > -1 && File.Exists("C:\\JsbAutoRun.ini")) //金税宝自动运行文件，如果存在的话再次确认金税宝是否在线
				{
					if (!buttonInfoBLL.IsJsbOnLine())
					{

						MessageBox.Show("请您先插入金税宝！。\r\n驱动加载可能较慢，请插入30秒后重试。");
						return;
					}
					else
					{
						// After starting, the 移动开票 button and an empty path end here. Other
						// buttons fall through to the file-exists check below.
						StartJsbApp(ref path, btn);
						if (btn.PluginName.Equals("移动开票"))
						{
							return;
						}
						if (path == "")
						{
							return;
						}
					}

				}


				if (!File.Exists(path))
				{
					MessageBox.Show("未找到应用程序");
                    return;
				}
			}
			// A registry entry that points at NNuoClient.ico is redirected to NNuoMain.exe in the
			// same folder.
			if (path.IndexOf("NNuoClient.ico") > 0)
			{
				path = path.Replace("NNuoClient.ico", "NNuoMain.exe");
			}
			ProcessStartInfo p = new ProcessStartInfo();
			//如果路径为盘符即"x:"则不需要对exe添加工作路径，否则可以正常打开
			if (path.Contains("\\"))
			{
				// The working directory is the folder part of the path. For example,
				// C:\App\run.exe gives C:\App.
				string strWorkingDirectory = path.Substring(0, path.LastIndexOf("\\"));
				p.WorkingDirectory = strWorkingDirectory;
			}
			p.FileName = path;
			try
			{
				Process.Start(p);

			}
			catch (Exception ex)
			{

				return;
			}
			// Runs only if Process.Start did not throw; a failed start returns silently.
			if (btn.Address.Contains("{开票软件}") || btn.PluginName == "极速开票")
			{
				MethodInfo backupMethodInfo = _window.GetType().GetMethod("SetInvoiceFore");
				backupMethodInfo.Invoke(_window, null);
			}
		}

		[DllImport("user32.dll")]
		private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
		void menuItem_Click(object sender, RoutedEventArgs e)
		{
			MenuItemControl mid = (MenuItemControl)sender;
			// Operation 1 edits a database button in a modal dialog owned by this window. Any
			// other operation deletes matching buttons from the XML file.
			if (mid.Operation == 1)
			{
				if (!mid.IsFormXML)
				{
					BaseForm.MainWindow window = new BaseForm.MainWindow("修改");
					Grid grid = window.GetGrid();
					HwndSource hwndSource = PresentationSource.FromDependencyObject(this) as HwndSource;
					if (hwndSource != null)
					{
						WindowInteropHelper interop = new WindowInteropHelper(window);
						interop.Owner = hwndSource.Handle;
					}
					TabItem items = (TabItem)tab.SelectedItem;
					AddControl addcntrol = new AddControl(window, desktopCategoryList, items.Header.ToString(), mid.MenuItemName, _userId, mid.ObjId.ToString());
					grid.Children.Add(addcntrol);
					window.ShowDialog();
					window.Closing += new CancelEventHandler(main_Closing);
					LoadXml(items);
				}

			}
			else
			{
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.Load(xmlPath);
				XmlNodeList nlplugInName = xmlDoc.SelectNodes("//PlugInName");
				if (nlplugInName != null)
				{
					foreach (XmlNode nlplugInNameNode in nlplugInName)
					{
						// Every PlugInName whose unescaped text equals the menu name is matched,
						// so duplicate names are all removed.
						if (nlplugInNameNode.InnerText.Replace("\\r", "\r").Replace("\\n", "\n").Equals(mid.MenuItemName))
						{
							// Removes the whole button element, which is the parent of the
							// PlugInName node.
							nlplugInNameNode.ParentNode.ParentNode.RemoveChild(nlplugInNameNode.ParentNode);
						}
					}
				}
				// The file is rewritten before the redraw, because LoadXml reads it from disk.
				xmlDoc.Save(xmlPath);
				TabItem curTab = (TabItem)tab.SelectedItem;
				LoadXml(curTab);
			}
		}

		void main_Closing(object sender, CancelEventArgs e)
		{
			TabItem curTab = (TabItem)tab.SelectedItem;
			LoadXml(curTab);
		}

		void listBoxItem_MouseUp(object sender, MouseButtonEventArgs e)
		{
			ListBoxItem lbi = (ListBoxItem)sender;
			BaseForm.MainWindow window = new BaseForm.MainWindow(lbi.Content.ToString());
			window.Width = 300;
			window.Height = 300;
			Grid grid = window.GetGrid();
			CustomCategories ccl = new CustomCategories(window);
			grid.Children.Add(ccl);
			window.ShowDialog();
		}

		private void tab_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			TabItem curTab = (TabItem)tab.SelectedItem;
			LoadXml(curTab);
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			TabItem curTab = (TabItem)tab.SelectedItem;
			LoadXml(curTab);
		}

		private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Redraws only when the per-page count changes. For example, widening from 1024 to
			// 1366 px changes it from 5 to (1366 - 330) / 136 = 7.
			int oldEachPage = eachPage;
			eachPage = (int)(_window.Width - 330) / 136;
			if (oldEachPage != eachPage)
			{
				TabItem curTab = (TabItem)tab.SelectedItem;
				if (curTab != null)
				{
					LoadXml(curTab);
				}
			}
		}

		/// <summary>
		/// 不能pc首页无法加载
		/// </summary>
		private void initdata()
		{
			// Rebuilds pageAdPluginList from the ads returned for this user.
			List<AdvertisementPageInfo> advertisementPageList = advertisementPageBll.GetAdvertisementPage(_userId);

			pageAdPluginList.Clear();
			// The default-constructed entry goes first, at index 0, for the welcome page. Real ads
			// therefore use indexes 1 and up, matching homePageAdList and the page dots.
			pageAdPluginList.Add(new PageAdPlugin());
			foreach (var p in advertisementPageList)
			{
				pageAdPluginList.Add(new PageAdPlugin
				{
					id = p.id,
					type = p.type,
					url = p.url,
					description = p.description,
					keepTime = p.keepTime,
					link = p.link,
					jumpObjId = p.jumpObjId
				});
			}
		}

		/// <summary>
		/// 加载广告页
		/// </summary>
		private void LoadPageAdInfo()
		{
			// Walks pageAdPluginList and adds pages for type 0 and type 1 entries only. Indexes
			// line up with the type filter that tmr_Elapsed uses to look up keepTime.
			homePageAd.homePageAdList.Clear();
			foreach (var pluginInfo in pageAdPluginList)
			{
				if (pluginInfo.type == 0)
				{
					//欢迎页
					homePageAd.homePageAdList.Add(Welcome);
				}
				else if (pluginInfo.type == 1)
				{
					Grid grid = new Grid();
					// An image URL becomes an Image page. Any other URL is loaded in a WebBrowser
					// whose document events pause and resume the carousel.
					if (IamgeHelper.IsPicture(pluginInfo.url))
					{
						//广告页为图片
						grid.MouseEnter += new MouseEventHandler(img_MouseEnter);
						grid.MouseLeave += new MouseEventHandler(img_MouseLeave);

						grid.Background = new SolidColorBrush(Colors.White);
						//img图片显示正常
						Image image = new Image();
						image.MouseDown += new System.Windows.Input.MouseButtonEventHandler(img_MouseDown);
						image.Cursor = System.Windows.Input.Cursors.Hand;
						// Uid keeps the jump target id as text; img_MouseDown parses it to open a
						// plugin or channel. Tag keeps the entry, used for logging and for
						// swapping image sizes.
						image.Uid = pluginInfo.jumpObjId.ToString();
						image.Tag = pluginInfo;
						//info1的link绑定的是新图片的url,为该图片的大URL
						image.DataContext = pluginInfo.link;
						image.Source = new BitmapImage(new Uri(pluginInfo.url, UriKind.Absolute));
						image.SizeChanged += new SizeChangedEventHandler(img_SizeChanged);
						//图片拉伸
						image.Stretch = Stretch.UniformToFill;
						image.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
						image.VerticalAlignment = System.Windows.VerticalAlignment.Center;

						//grid网格布放中间第一行第一列
						Grid.SetColumn(grid, 1);
						Grid.SetRow(grid, 1);
						grid.Children.Add(image);
						homePageAd.homePageAdList.Add(grid);
					}
					else
					{
						//web 访问的页面
						WebBrowser web = new WebBrowser();
						//添加网页视频可放大缩小效果
						WebBrowserZoomInvoker.AddZoomInvoker(web);
						web.Navigating += new NavigatingCancelEventHandler(web_Navigating);
						web.Navigated += new NavigatedEventHandler(web_Navigated);
						web.LoadCompleted += new LoadCompletedEventHandler(web_LoadCompleted);
						web.Navigate(pluginInfo.url);
						web.HorizontalAlignment = HorizontalAlignment.Stretch;
						web.VerticalAlignment = VerticalAlignment.Stretch;
						grid.Children.Add(web);
						Grid.SetColumn(grid, 1);
						Grid.SetRow(grid, 1);
						homePageAd.homePageAdList.Add(grid);
					}
					// Every ad page is added to adGrid here; homePageAd holds the same grids for
					// showing and hiding.
					adGrid.Children.Add(grid);
				}
			}
		}

		//安图片换下式调整
		void img_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			Image img = (Image)sender;
			PageAdPlugin ad = (PageAdPlugin)img.Tag;
			string imgURL = ad.url;
			// The file name is the part after the last '/' of the URL.
			string[] strArr = imgURL.Split('/');
			string imgName = strArr.Last();
			string newImgName = "";
			//获取系统可用的大小
			Rect rect = SystemParameters.WorkArea;
			// When the window fills the work area width, a name containing "316" switches to its
			// "750" variant, and otherwise "750" switches back. For example, ad316.png becomes
			// ad750.png, and the new URL is saved on the entry.
			if (_window.Width == rect.Width)
			{
				if (imgName.Contains("316"))
				{
					//文件扩展名.jgp / .png
					int LastRight = imgName.LastIndexOf(".");
					newImgName = imgName.Substring(0, LastRight);
					string tempImgName = newImgName.Replace("316", "750");
					imgURL = imgURL.Replace(newImgName, tempImgName);
					ad.url = imgURL;
					img.Source = new BitmapImage(new Uri(imgURL, UriKind.Absolute));
				}
			}
			else
			{
				if (imgName.Contains("750"))
				{
					int LastRight = imgName.LastIndexOf(".");
					newImgName = imgName.Substring(0, LastRight);
					string tempImgName = newImgName.Replace("750", "316");
					imgURL = imgURL.Replace(newImgName, tempImgName);
					ad.url = imgURL;
					img.Source = new BitmapImage(new Uri(imgURL, UriKind.Absolute));
				}
			}
		}

		/// <summary>
		/// 记规广告轮换座标
		/// </summary>
		private void LoadPageNumber()
		{
			int iWidth = 0;
			// With 6 or more entries, the first dot starts 126 px to the left so the row stays
			// roughly centred.
			if (pageAdPluginList.Count >= 6)
			{
				iWidth = -126;
			}
			// Dots start at 1, so the welcome page gets none. Each dot is 50 px right of the
			// previous one, and all stay hidden until CurPageNumber first runs.
			for (int i = 1; i < pageAdPluginList.Count; i++)
			{
				Ellipse eb = new Ellipse();
				eb.Style = (Style)FindResource("ADPageNumber");
				eb.Margin = new Thickness(iWidth, 00, 00, 20);
				eb.Visibility = Visibility.Hidden;
				eb.MouseEnter += new MouseEventHandler(bl_MouseEnter);
				eb.Tag = i.ToString();
				iWidth += 50;
				Grid.SetColumn(eb, 1);
				Grid.SetRow(eb, 1);
				adGrid.Children.Add(eb);
				pageList.Add(eb);
			}
		}

		void img_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			Image img = (Image)sender;
			PageAdPlugin p = (PageAdPlugin)img.Tag;
			DataCollection.Instance.GetClientUserBehaviorData(GalneRia.Common.StringUtility.GetSpecifiedValue(_userInfo, "UserName"), OperationType.Click, BusinessType.Activity, p.id, p.description);
			// A non-empty Uid is tried as a jump target before the link.
			if (!string.IsNullOrEmpty(img.Uid))
			{
				int iData = int.Parse(img.Uid);//图片ID
				// A positive result means a plugin opened, and the overlay grid is cleared and
				// hidden. Zero stops here. A negative result falls through to the host's
				// JumpToChannelById.
				int i=pluginPage.OpenPlugin(_userId, iData, _grid1, _grid2, _window, _userInfo);
				if (i>0)
				{
					_grid3.Children.Clear();
					_grid3.Visibility = Visibility.Hidden;
					return;
				}else
					if(i==0)
					{
						return;
					}
				// When the host does not handle the channel id, the fallback link below is used.
				MethodInfo op = _window.GetType().GetMethod("JumpToChannelById");
				object[] oo = new object[] { iData };
				bool issus = (bool)op.Invoke(_window, oo);
				if (issus) return;
			}

			try
			{
				string link = img.DataContext.ToString();
				Uri linkUri;
				// Only absolute http or https links are passed to the shell; other schemes and
				// exceptions are ignored.
				if (!string.IsNullOrEmpty(link)
					&& Uri.TryCreate(link, UriKind.Absolute, out linkUri)
					&& (linkUri.Scheme == Uri.UriSchemeHttp || linkUri.Scheme == Uri.UriSchemeHttps))
				{
					Process.Start(link);//打开新图片URL
				}
			}
			catch (System.Exception)
			{
			}
		}
		//广告页图片加载
		void img_MouseEnter(object sender, MouseEventArgs e)
		{
			//登录成功过后的主页  Welcome为ADpaGE的第一轮播图的位置
			if (Welcome.Visibility == Visibility.Hidden)
			{
				// The pause and arrows apply only after the welcome page has been hidden.
				tmr.Stop();	 //登录成功过后的主页  信息处于静止
				btnLeft.Visibility = Visibility.Visible;
				btnRight.Visibility = Visibility.Visible;
			}
		}

		void img_MouseLeave(object sender, MouseEventArgs e)
		{
			// The carousel resumes and the arrows hide when the pointer leaves an image ad.
			tmr.Start();
			btnRight.Visibility = Visibility.Hidden;
			btnLeft.Visibility = Visibility.Hidden;
		}

		void leftimg_MouseEnter(object sender, MouseEventArgs e)
		{
			tmr.Stop();
			btnLeft.Visibility = Visibility.Visible;
			btnRight.Visibility = Visibility.Visible;
		}
		void leftimg_MouseLeave(object sender, MouseEventArgs e)
		{
			tmr.Start();
			btnRight.Visibility = Visibility.Hidden;
			btnLeft.Visibility = Visibility.Hidden;
		}

		void rightimg_MouseEnter(object sender, MouseEventArgs e)
		{
			tmr.Stop();
			btnLeft.Visibility = Visibility.Visible;
			btnRight.Visibility = Visibility.Visible;
		}
		void rightimg_MouseLeave(object sender, MouseEventArgs e)
		{
			tmr.Start();
			btnRight.Visibility = Visibility.Hidden;
			btnLeft.Visibility = Visibility.Hidden;
		}

		/// <summary>
		/// 广告条切换考点5个，左右两个箭头(btn向上为向左)
		/// </summary>
		private void LoadAboutPage()
		{
			// Adds shared previous and next buttons over the ad cell. They stay hidden until the
			// pointer is over an image ad or one of the buttons, and the carousel pauses while
			// they are shown.
			btnLeft.Content = "<";
			btnRight.Content = ">";
			btnLeft.Style = (Style)FindResource("btnLR");
			btnRight.Style = (Style)FindResource("btnLR");
			btnLeft.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
			btnRight.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
			btnLeft.Click += new RoutedEventHandler(btnLeft_Click);
			btnRight.Click += new RoutedEventHandler(btnRight_Click);
			btnLeft.Visibility = Visibility.Hidden;
			btnRight.Visibility = Visibility.Hidden;
			btnLeft.MouseEnter += new MouseEventHandler(leftimg_MouseEnter);
			btnRight.MouseEnter += new MouseEventHandler(rightimg_MouseEnter);
			btnLeft.MouseLeave += new MouseEventHandler(leftimg_MouseLeave);
			btnRight.MouseLeave += new MouseEventHandler(rightimg_MouseLeave);
			Grid.SetColumn(btnLeft, 1);
			Grid.SetColumn(btnRight, 1);
			Grid.SetRow(btnLeft, 1);
			Grid.SetRow(btnRight, 1);
			try
			{
				adGrid.Children.Add(btnLeft);
				adGrid.Children.Add(btnRight);
			}
			catch (System.Exception)
			{
			}
		}

		void bl_MouseEnter(object sender, MouseEventArgs e)
		{
			Ellipse eb = (Ellipse)sender;
			tmr.Stop();
			// Hovering a dot jumps to the ad number in its Tag and stops the carousel; nothing in
			// this handler restarts it.
			homePageAd.curPageIndex = int.Parse(eb.Tag.ToString());
			homePageAd.ShowPageAd(homePageAd.curPageIndex);
			CurPageNumber();
		}
		/// <summary>
		/// 轮播型箭头下按下方向键转动
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void btnLeft_Click(object sender, RoutedEventArgs e)
		{
			// Moves back within 1..Count-1 and skips the welcome page. For example, with 4 pages,
			// index 1 wraps to 3.
			if (homePageAd.curPageIndex == 1)
			{
				homePageAd.curPageIndex = homePageAd.homePageAdList.Count - 1;
			}
			else
			{
				homePageAd.curPageIndex--;
			}
			homePageAd.ShowPageAd(homePageAd.curPageIndex);
			CurPageNumber();
		}

		/// <summary>
		/// 当前广告头
		/// </summary>
		private void CurPageNumber()
		{
			// Shows every dot and highlights the one whose Tag equals the current index.
			foreach (var pageEllipse in pageList)
			{
				pageEllipse.Visibility = Visibility.Visible;
				if (pageEllipse.Tag.ToString().Equals(homePageAd.curPageIndex.ToString()))
				{
					pageEllipse.Fill = new SolidColorBrush(Colors.WhiteSmoke);
				}
				else
				{
					pageEllipse.Fill = new SolidColorBrush(Colors.Gray);
				}
			}
		}

		/// <summary>
		/// 轮播型箭头下按上方向键转动
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void btnRight_Click(object sender, RoutedEventArgs e)
		{
			// Moves forward within 1..Count-1. For example, with 4 pages, index 3 wraps to 1.
			if (homePageAd.curPageIndex == homePageAd.homePageAdList.Count - 1)
			{
				homePageAd.curPageIndex = 1;
			}
			else
			{
				homePageAd.curPageIndex++;
			}
			homePageAd.ShowPageAd(homePageAd.curPageIndex);
			CurPageNumber();
		}

		/// <summary>
		/// 本页停顿的计时器
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void tmr_Elapsed(object sender, EventArgs e)
		{
			// The first tick also replaces the operating-area background image with plain white.
			tmr.Stop();
			caozuoArea.Background = new SolidColorBrush(Colors.White);
			// With only the welcome page, the index is reset to 0 and then advanced like any other
			// index.
			if (homePageAd.homePageAdList.Count == 1)
			{
				homePageAd.curPageIndex = 0;
			}
			// After the index moves, the next interval is set to the new ad's keepTime in seconds,
			// taken from the type 0/1 entries at the same index.
			if (homePageAd.curPageIndex == homePageAd.homePageAdList.Count - 1)
			{
				homePageAd.curPageIndex = 1;
			}
			else
			{
				homePageAd.curPageIndex++;
			}
			CurPageNumber();
			//延时播放切换
			tmr.Interval = new TimeSpan(0, 0, pageAdPluginList.Where(p => p.type == 0 || p.type == 1).ToList()[homePageAd.curPageIndex].keepTime);
			// A failing ShowPageAd is rethrown, but the finally block restarts the timer first.
			try
			{
				homePageAd.ShowPageAd(homePageAd.curPageIndex);
			}
			catch (System.Exception)
			{
				throw;
			}
			finally
			{
				tmr.Start();
			}
		}

		/// <summary>
		/// Window show states passed to ShellExecute as nShowCmd, with the values Win32 uses for
		/// the SW_ constants.
		/// </summary>
		public enum ShowCommands : int
		{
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
			SW_MAX = 11,
		}
	}
}
