/*
 * Works out install, update and client-compatibility state for desktop app buttons, and downloads
 * and installs their packages. Type 1 buttons are executables found through registry lookups of
 * their Address, type 2 are SaaS apps, and type 3 are DLL plugins under the Plugins folder. Static
 * state is shared by every instance: a list of in-progress download keys (Address for type 1,
 * DLLFileName for type 3) and the buttons registered for the current user through AddToDictionary.
 * After a successful install, UpdatePluginStatus marks every registered button with the same key
 * as installed. It also syncs commodity IDs, shows guide buttons, and inserts extra invoice
 * entries into an app list.
 */
namespace TemplatePlugin.BLL
{
    using ControlLibrary;
    using ImageButton;
    using Microsoft.Win32;
    using DRASATRA.Toolkit;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using TemplatePlugin.DAL;
    using TemplatePlugin.Model;

    internal class ButtonInfoBLL
    {
        /// <summary>
        /// Full path of the parent of the working directory, resolved once when the type is first
        /// used. The Plugins and Download\Temp folders are built under it.
        /// </summary>
        private static string parentDirectoryPaths = new DirectoryInfo("../").FullName;
        /// <summary>
        /// Client version read once, in a form such as "V2.1.3" or with "SP" segments. It is parsed
        /// by CheckNeedClientUpdate.
        /// </summary>
        private static string clientVerion = WsptSdkA.GetSysVersion("");
        /// <summary>
        /// Keys of downloads in progress, shared across instances. Type 1 uses Address and type 3
        /// uses DLLFileName. Entries are removed after each download attempt, whether it succeeded
        /// or failed.
        /// </summary>
        private static List<string> downloadingPluginList = new List<string>();
        /// <summary>
        /// Buttons registered for currentUserId. UpdatePluginStatus, UpdateCommodityStatus and
        /// UpdateAppObjCommodityId walk this list.
        /// </summary>
        private static List<ControlLibrary.ButtonControl> dicButtonInfo = new List<ControlLibrary.ButtonControl>();
        private static string currentUserId = string.Empty;

        /// <summary>
        /// Native call reporting whether a device is attached. IsJsbOnLine uses only its bool
        /// result.
        /// </summary>
        [DllImport("AlritecJsbDll.dll")]
        private static extern bool Alritec_GetDevList(ref string DevList);

        public string GetAppPathFromRegistry(ControlLibrary.ButtonControl buttonInfo)
        {
            // Address may list several registry candidates separated by '|'.
            string[] strAddress = buttonInfo.Address.Split("|".ToCharArray());
            string outPath = "";
            string strParameter = "";
            if (!string.IsNullOrEmpty(buttonInfo.Parameters))
            {
                strParameter = buttonInfo.Parameters;
            }
            if (strAddress.Length == 0)
            {
                outPath = RegistryHelper.GetRegistry(buttonInfo.Address, strParameter);
            }
            else
            {
                // Tries each candidate in order and ends the loop at the first one whose path
                // exists on disk. For "A|B": if A resolves to an existing file, A's path is
                // returned. Otherwise B is tried and B's result is returned even if that file is
                // missing.
                for (int i = 0; i < strAddress.Length; i++)
                {
                    outPath = RegistryHelper.GetRegistry(strAddress[i], strParameter);
                    if (!string.IsNullOrEmpty(outPath) && File.Exists(outPath))
                    {
                        i = strAddress.Length - 1;
                    }
                }
            }
            return outPath;
        }

        public ControlLibrary.ButtonControl CheckPluginStatus(ControlLibrary.ButtonControl buttonInfo)
        {
            // Order matters: CheckNeedUpdate reads the IsInstalled value that is set on this line.
            buttonInfo.IsInstalled = this.CheckIsInstalled(buttonInfo);
            buttonInfo.NeedUpdate = this.CheckNeedUpdate(buttonInfo);
            buttonInfo.NeedClientUpdate = this.CheckNeedClientUpdate(buttonInfo);
            return buttonInfo;
        }

        private bool CheckIsInstalled(ControlLibrary.ButtonControl buttonInfo)
        {
            string appPath;
            if (buttonInfo.PluginType == 1)
            {
                // Repeats the candidate search of GetAppPathFromRegistry. The last candidate's
                // result is kept when none of the paths exists.
                string[] strAddress = buttonInfo.Address.Split("|".ToCharArray());
                appPath = "";
                string strParameter = "";
                if (!string.IsNullOrEmpty(buttonInfo.Parameters))
                {
                    strParameter = buttonInfo.Parameters;
                }
                if (strAddress.Length == 0)
                {
                    appPath = RegistryHelper.GetRegistry(buttonInfo.Address, strParameter);
                }
                else
                {
                    for (int i = 0; i < strAddress.Length; i++)
                    {
                        appPath = RegistryHelper.GetRegistry(strAddress[i], strParameter);
                        if (!string.IsNullOrEmpty(appPath) && File.Exists(appPath))
                        {
                            i = strAddress.Length - 1;
                        }
                    }
                }
                // A registered path pointing at the client icon file is redirected to the
                // executable in the same folder before the existence check.
                if (appPath.IndexOf(@"NNuoClient.ico") > 0)
                {
                    appPath = appPath.Replace(@"NNuoClient.ico", @"NNuoMain.exe");
                }
                if (File.Exists(appPath))
                {
                    return true;
                }
                // Fallback for addresses containing the invoicing placeholder. It counts as
                // installed only when the auto-run ini exists and the device call also reports
                // success.
                if ((buttonInfo.Address.Contains("{开票软件}") && File.Exists(@"C:\JsbAutoRun.ini")) && this.IsJsbOnLine())
                {
                    return true;
                }
                return false;
            }
            else if (buttonInfo.PluginType == 3)
            {
                appPath = this.GetPluginPath(buttonInfo);
                string appPath2 = this.GetPluginDllPath(buttonInfo);
                // Both the plugin folder and a non-empty DLL are required. The zero-length
                // placeholder that DownloadAndInstallPlugin creates during an update therefore
                // counts as not installed.
                if (Directory.Exists(appPath) && File.Exists(appPath2) && new FileInfo(appPath2).Length > 0)
                {
                    return true;
                }
                return false;
            }
            // Types other than 1 and 3 need no local files and always count as installed.
            return true;
        }

        private bool CheckNeedUpdate(ControlLibrary.ButtonControl buttonInfo)
        {
            if ((buttonInfo.PluginType == 1) || (buttonInfo.PluginType == 3))
            {
                if (!buttonInfo.IsInstalled)
                {
                    return false;
                }
                if (string.IsNullOrWhiteSpace(buttonInfo.PluginVersion))
                {
                    return false;
                }
                // Any difference counts, not only a newer version. For example, a server version
                // "1.0" against a local "1.1" still reports that an update is needed.
                if (buttonInfo.PluginVersion != buttonInfo.LocalPluginVersion)
                {
                    return true;
                }
            }
            return false;
        }

        private bool CheckNeedClientUpdate(ControlLibrary.ButtonControl buttonInfo)
        {
            if (buttonInfo.PluginType == 3)
            {
                try
                {
                    if (string.IsNullOrWhiteSpace(buttonInfo.ClientMinVersion))
                    {
                        return false;
                    }
                    // Strips a leading V/v and splits on dots. Each segment then has S/P/s/p
                    // stripped, so "SP3" becomes 3.
                    string[] strClientVersions = clientVerion.TrimStart("Vv".ToCharArray()).Split(".".ToCharArray());
                    string[] strPluginMinVersions = buttonInfo.ClientMinVersion.TrimStart("Vv".ToCharArray()).Split(".".ToCharArray());
                    int j = Math.Min(strClientVersions.Length, strPluginMinVersions.Length);
                    // Compares segment by segment and stops at the first difference. Client
                    // "V2.1.3" against minimum "v2.2": 2 equals 2, then 1 < 2, so the result is
                    // true. If all shared segments are equal, the loop ends and the result is
                    // false.
                    for (int i = 0; i < j; i++)
                    {
                        int clientVersion = int.Parse(strClientVersions[i].TrimStart("SPsp".ToCharArray()));
                        int pluginMinVersion = int.Parse(strPluginMinVersions[i].TrimStart("SPsp".ToCharArray()));
                        if (clientVersion < pluginMinVersion)
                        {
                            return true;
                        }
                        if (clientVersion > pluginMinVersion)
                        {
                            return false;
                        }
                    }
                }
                catch
                {
                }
            }
            return false;
        }

        public bool CheckSaaSAppUnregistered(string userId, ControlLibrary.ButtonControl buttonInfo)
        {
            if ((buttonInfo.PluginType == 2) && !string.IsNullOrEmpty(buttonInfo.Authority))
            {
                // Once marked Registered, no readiness query is made.
                if (buttonInfo.Authority == "Registered")
                {
                    return false;
                }
                // A result of 0 means the SaaS app is ready. The authority is then cached on the
                // button and persisted, so later calls return early.
                if (Linker.Linker.Instance.CheckSaaSReady(buttonInfo.materialId) == 0)
                {
                    buttonInfo.Authority = "Registered";
                    new DesktopCategoryDAL().UpdateSaaSAppAuthority(userId, buttonInfo.materialId, "Registered");
                    return false;
                }
                return true;
            }
            return false;
        }

        public string GetPluginPath(ControlLibrary.ButtonControl buttonInfo)
        {
            string outPath = string.Empty;
            if (buttonInfo.PluginType == 3)
            {
                // Plugin folder is Plugins\<DLL name without ".dll"> under the parent directory.
                // For "Tax.dll" that is ...\Plugins\Tax.
                outPath = parentDirectoryPaths + @"Plugins\" + buttonInfo.DLLFileName.Replace(".dll", "");
            }
            return outPath;
        }

        private string GetPluginDllPath(ControlLibrary.ButtonControl buttonInfo)
        {
            string outPath = string.Empty;
            if (buttonInfo.PluginType == 3)
            {
                // The DLL sits inside its own folder, for example ...\Plugins\Tax\Tax.dll.
                outPath = parentDirectoryPaths + @"Plugins\" + buttonInfo.DLLFileName.Replace(".dll", "") + @"\" + buttonInfo.DLLFileName;
            }
            return outPath;
        }

        public bool DownloadAndInstallPlugin(ControlLibrary.ButtonControl buttonInfo, TemplatePluginPage page, out string retMsg)
        {
            if (string.IsNullOrEmpty(buttonInfo.DownloadAddress))
            {
                retMsg = "本产品不提供在线安装，请联系当地服务单位获取安装包";
                return false;
            }
            // Refuses a second start for the same button while its progress bar is visible, or
            // while its key is in the shared download list.
            if ((buttonInfo.progressBar.Visibility == Visibility.Visible) ||
                ((buttonInfo.PluginType == 1) && downloadingPluginList.Contains(buttonInfo.Address)) ||
                ((buttonInfo.PluginType == 3) && downloadingPluginList.Contains(buttonInfo.DLLFileName)))
            {
                retMsg = "应用正在下载，请勿重复操作";
                return false;
            }
            // The notice appears only for buttons without a process mask. Buttons with a mask show
            // that mask during the download instead.
            if (buttonInfo.DownloadProcessMask == null)
            {
                MessageBox.Show("应用即将下载，下载后即可使用", "操作提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            string downloadAddress = buttonInfo.DownloadAddress.Replace("%2F", "/");
            // Addresses without an http or ftp prefix are treated as relative and prefixed with
            // the AppDownloadAddress system parameter.
            if (!(downloadAddress.StartsWith("http") || downloadAddress.StartsWith("ftp")))
            {
                DRASATRA.Client.Page.BLL.SystemParametersBLL systemParametersBLL = new DRASATRA.Client.Page.BLL.SystemParametersBLL();
                string iSflagValue = systemParametersBLL.GetSystemParameters("AppDownloadAddress")[0].Value;
                downloadAddress = iSflagValue + downloadAddress;
            }
            string iSfileName = "";
            // The local file name is the last '/'-separated segment. An address ending in '/'
            // therefore yields an empty name.
            string[] iSfileInfo = downloadAddress.Split("/".ToCharArray());
            if (iSfileInfo.Length > 0)
            {
                iSfileName = iSfileInfo[iSfileInfo.Length - 1];
            }
            string paramUrl = parentDirectoryPaths + @"Download\Temp\";
            string downloadFile = parentDirectoryPaths + @"Download\Temp\" + iSfileName;
            if (!Directory.Exists(paramUrl))
            {
                Directory.CreateDirectory(paramUrl);
            }
            // For a plugin update, the old DLL is deleted and replaced by an empty file. If that
            // throws UnauthorizedAccessException, the plugin is reported as in use, with the key
            // "PluginOccupied", before anything is downloaded.
            if (buttonInfo.NeedUpdate && (buttonInfo.PluginType == 3))
            {
                string pluginDllPath = this.GetPluginDllPath(buttonInfo);
                try
                {
                    File.Delete(pluginDllPath);
                    FileStream fs = new FileStream(pluginDllPath, FileMode.CreateNew);
                    fs.Close();
                }
                catch (UnauthorizedAccessException)
                {
                    retMsg = "PluginOccupied";
                    return false;
                }
            }
            try
            {
                // Removes any earlier copy of the package. UnauthorizedAccessException here means
                // the installer cannot be replaced, so the user is asked to close it.
                File.Delete(downloadFile);
            }
            catch (UnauthorizedAccessException)
            {
                retMsg = "应用安装程序正在运行，请退出后重试";
                return false;
            }
            // The key is registered only after the early exits above, and is removed again before
            // any install step runs.
            if (buttonInfo.PluginType == 1)
            {
                downloadingPluginList.Add(buttonInfo.Address);
            }
            else if (buttonInfo.PluginType == 3)
            {
                downloadingPluginList.Add(buttonInfo.DLLFileName);
            }
            buttonInfo.Style = (Style) page.FindResource("downloadStyle");
            buttonInfo.progressBar.Visibility = Visibility.Visible;
            if (buttonInfo.DownloadProcessMask != null)
            {
                buttonInfo.DownloadProcessMask.Visibility = Visibility.Visible;
            }
            bool isDownFileSucceeded = false;
            if (!File.Exists(downloadFile))
            {
                if (downloadAddress.StartsWith("ftp"))
                {
                    // Both page download helpers signal success by returning "1". Any other value
                    // leaves isDownFileSucceeded false.
                    if (page.DownloadFile(downloadAddress, downloadFile, buttonInfo.progressBar) == "1")
                    {
                        isDownFileSucceeded = true;
                    }
                }
                else if (downloadAddress.IndexOf("http") > -1)
                {
                    if (page.HttpDownload(downloadAddress, downloadFile, buttonInfo.progressBar) == "1")
                    {
                        isDownFileSucceeded = true;
                    }
                }
            }
            else
            {
                isDownFileSucceeded = true;
            }
            if (buttonInfo.PluginType == 1)
            {
                downloadingPluginList.Remove(buttonInfo.Address);
            }
            else if (buttonInfo.PluginType == 3)
            {
                downloadingPluginList.Remove(buttonInfo.DLLFileName);
            }
            if (isDownFileSucceeded)
            {
                if (buttonInfo.PluginType == 1)
                {
                    try
                    {
                        // Type 1 installers are started without waiting. The local version and the
                        // shared button status are recorded as soon as the process starts, not
                        // once it finishes.
                        Process process = new Process();
                        process.StartInfo.FileName = downloadFile;
                        process.Start();
                    }
                    catch
                    {
                        retMsg = "启动应用程序失败，请稍后重试";
                        return false;
                    }
                    DesktopCategoryBLL desktopCategoryBLL = new DesktopCategoryBLL();
                    desktopCategoryBLL.UpdateLocalPluginVersionByObjLink(buttonInfo.Address, buttonInfo.PluginVersion);
                    this.UpdatePluginStatus(buttonInfo);
                }
                else if (buttonInfo.PluginType == 3)
                {
                    try
                    {
                        Process process2 = new Process();
                        process2.StartInfo.FileName = downloadFile;
                        // Type 3 installers run with "/s" and are waited on, so the plugin files
                        // exist before CheckIsInstalled checks them below.
                        process2.StartInfo.Arguments = "/s";
                        process2.Start();
                        process2.WaitForExit();
                    }
                    catch
                    {
                        retMsg = "安装插件失败，请稍后重试";
                        return false;
                    }
                    DesktopCategoryBLL desktopCategoryBLL = new DesktopCategoryBLL();
                    desktopCategoryBLL.UpdateLocalPluginVersionbyDllFileName(buttonInfo.DLLFileName, buttonInfo.PluginVersion);
                    this.UpdatePluginStatus(buttonInfo);
                }
            }
            // Resets the style and progress bar after an attempt. The earlier returns for a failed
            // process start skip this reset.
            buttonInfo.Style = (Style) page.FindResource("normalStyle");
            buttonInfo.progressBar.Value = 100.0;
            buttonInfo.progressBar.Visibility = Visibility.Hidden;
            if (buttonInfo.DownloadProcessMask != null)
            {
                buttonInfo.DownloadProcessMask.Visibility = Visibility.Collapsed;
            }
            if (isDownFileSucceeded)
            {
                if (buttonInfo.PluginType == 3)
                {
                    // A finished installer is not enough for type 3. The DLL must now exist and be
                    // non-empty, or the package is reported as faulty.
                    isDownFileSucceeded = this.CheckIsInstalled(buttonInfo);
                    if (isDownFileSucceeded)
                    {
                        // On success, retMsg carries the downloaded package path instead of a
                        // message.
                        retMsg = downloadFile;
                        return true;
                    }
                    retMsg = "应用安装包异常，请联系服务单位";
                    return false;
                }
                retMsg = downloadFile;
                return true;
            }
            retMsg = "应用下载失败，请稍后重试";
            return false;
        }

        public bool NeedShowHint(ControlLibrary.ButtonControl buttonInfo)
        {
            // Returns false while the button's key is downloading, so no hint is shown during that
            // time.
            if (((buttonInfo.PluginType == 1) && downloadingPluginList.Contains(buttonInfo.Address)) ||
                ((buttonInfo.PluginType == 3) && downloadingPluginList.Contains(buttonInfo.DLLFileName)))
            {
                return false;
            }
            return true;
        }

        public void AddToDictionary(string userId, ControlLibrary.ButtonControl buttonInfo)
        {
            // Switching users discards every button registered for the previous user.
            if (currentUserId != userId)
            {
                currentUserId = userId;
                dicButtonInfo.Clear();
            }
            dicButtonInfo.Add(buttonInfo);
        }

        private void UpdatePluginStatus(ControlLibrary.ButtonControl buttonInfo)
        {
            string pluginFlagValue = (buttonInfo.PluginType == 3) ? buttonInfo.DLLFileName : buttonInfo.Address;
            if (!string.IsNullOrWhiteSpace(pluginFlagValue))
            {
                foreach (ControlLibrary.ButtonControl button in dicButtonInfo)
                {
                    // Matches on either DLLFileName or Address. Every registered button for the
                    // same app, such as the same app placed in several categories, is updated
                    // together.
                    if ((button.DLLFileName == pluginFlagValue) || (button.Address == pluginFlagValue))
                    {
                        button.IsInstalled = true;
                        button.NeedUpdate = false;
                        button.LocalPluginVersion = buttonInfo.PluginVersion;
                    }
                }
            }
        }

        public void UpdateCommodityStatus(string userId, string taxCode)
        {
            // Server time, not local time, is passed to the commodity check.
            DateTime now = Linker.Linker.Instance.ServerTime;
            CommodityBLL commodityBLL = new CommodityBLL();
            for (int i = 0; i < dicButtonInfo.Count; i++)
            {
                // Each entry is replaced by whatever CommodityBLL returns, so that result must be
                // the button to keep.
                dicButtonInfo[i] = commodityBLL.UpdateCommodityStatus(dicButtonInfo[i], userId, taxCode, now);
            }
            this.UpdateAppObjCommodityId(userId);
        }

        private void UpdateAppObjCommodityId(string userId)
        {
            List<DRASATRA.Common.Model.AppObj> lstAppObj = Linker.Linker.Instance.GetAppObj();
            if (lstAppObj != null)
            {
                Dictionary<int, int> dic = new Dictionary<int, int>();
                foreach (DRASATRA.Common.Model.AppObj a in lstAppObj)
                {
                    int objId = a.ObjId;
                    int commodityId = a.FK_Commodity;
                    // Only the first registered button with a matching ObjId is considered.
                    // Unchanged IDs are skipped, and changed ones are updated in memory and
                    // collected for one batched write.
                    for (int i = 0; i < dicButtonInfo.Count; i++)
                    {
                        if (dicButtonInfo[i].ObjId == objId)
                        {
                            if (dicButtonInfo[i].commodityId == commodityId)
                            {
                                break;
                            }
                            dicButtonInfo[i].commodityId = commodityId;
                            dic.Add(objId, commodityId);
                            break;
                        }
                    }
                }
                if (dic.Count > 0)
                {
                    DesktopCategoryDAL desktopCategoryDAL = new DesktopCategoryDAL();
                    desktopCategoryDAL.UpdateAppObjCommodityId(userId, dic);
                }
            }
        }

        public void UpdateGuideButtonVisibility(StackPanel displayArea, StackPanel displayAreaGuide, int[] lstMaterialId)
        {
            if ((lstMaterialId == null) || (lstMaterialId.Length == 0))
            {
                return;
            }
            int firstIndex = -1;
            List<Expander> parentExpanders = GalneRia.Controls.Definition.Instance.GetChildObjects<Expander>(displayArea, typeof(Expander));
            List<Expander> guideExpanders = GalneRia.Controls.Definition.Instance.GetChildObjects<Expander>(displayAreaGuide, typeof(Expander));
            // Guide expanders are walked by index. The same index is then used in parentExpanders,
            // so both areas must hold expanders in the same order.
            for (int i = 0; i < guideExpanders.Count; i++)
            {
                WrapPanel wrapPanel = guideExpanders[i].Content as WrapPanel;
                List<ImageButtonPage> imageBtnPages = GalneRia.Controls.Definition.Instance.GetChildObjects<ImageButtonPage>(wrapPanel, typeof(ImageButtonPage));
                foreach (ImageButtonPage imageBtnPage in imageBtnPages)
                {
                    // Tag must hold a boxed int material ID, or the cast throws. Non-matching
                    // buttons are Hidden, so they keep their layout space.
                    if (lstMaterialId.Contains((int) imageBtnPage.Tag))
                    {
                        imageBtnPage.Visibility = Visibility.Visible;
                        if (firstIndex < 0)
                        {
                            firstIndex = i;
                        }
                    }
                    else
                    {
                        imageBtnPage.Visibility = Visibility.Hidden;
                    }
                }
            }
            // Only the first group with a match is expanded, in both areas. The guide area is
            // revealed only when at least one button matched.
            if (firstIndex >= 0)
            {
                parentExpanders[firstIndex].IsExpanded = true;
                guideExpanders[firstIndex].IsExpanded = true;
                displayAreaGuide.Visibility = Visibility.Visible;
            }
        }

        public bool IsJsbOnLine()
        {
            string outRes = "";
            return Alritec_GetDevList(ref outRes);
        }

        public List<AppObj> ShowSpecialIcon(List<AppObj> AppObjInfoList)
        {
            // Order matters: the fast-invoice entry is inserted before the device entry. For [X,
            // 开票软件, Y], the fast step gives [X, 开票软件, 极速开票, Y], and the device step then gives [X,
            // 开票软件, 移动开票, 极速开票, Y].
            AppObjInfoList = this.ShowFastInvoiceIcon(AppObjInfoList);
            AppObjInfoList = this.ShowJsbInvoice(AppObjInfoList);
            return AppObjInfoList;
        }

        private List<AppObj> ShowJsbInvoice(List<AppObj> AppObjInfoList)
        {
            // The device entry is added only when an invoicing entry exists and the device call
            // succeeds. It reuses the ObjLink of the first such entry.
            int beginIndex = AppObjInfoList.FindIndex(x => (
                (x.Title == "开票软件") || (x.Title == "防伪开票")
                ));
            if ((beginIndex >= 0) && this.IsJsbOnLine())
            {
                List<AppObj> jsbList = AppObjInfoList.Where(x => (
                (x.Title == "开票软件") || (x.Title == "防伪开票")
                )).ToList();
                // ObjId 0 marks an entry that is built here rather than loaded from stored app
                // data.
                AppObjInfoList.Insert(beginIndex + 1, new AppObj
                {
                    ObjId = 0,
                    Type = 1,
                    Title = "移动开票",
                    Summary = "存储备份、一盘多用\r\n集成多种财税服务",
                    ObjLink = jsbList[0].ObjLink,
                    IconName = "移动开票.png",
                    IsMax=0
                });
            }
            return AppObjInfoList;
        }

        private List<AppObj> ShowFastInvoiceIcon(List<AppObj> AppObjInfoList)
        {
            string FastInvoicePath = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\极速开票.exe,|HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\App Paths\极速开票.exe,";
            // A temporary button is built only so the registry candidate search in
            // GetAppPathFromRegistry can be reused.
            ButtonControl buttonInfo = new ButtonControl
            {
                Address = FastInvoicePath
            };
            string PathNamestr = GetAppPathFromRegistry(buttonInfo);

            if (File.Exists(PathNamestr))
            {
                int index = AppObjInfoList.FindIndex(x => (
                x.Title == "极速开票"
                ));
                // Returns the list unchanged when it already holds a fast-invoice entry, so
                // repeated calls do not duplicate it.
                if (index >= 0)
                {
                    return AppObjInfoList;
                }
                int innerBeginIndex = AppObjInfoList.FindIndex(x => (
                   (x.Title == "开票软件") || (x.Title == "防伪开票") || (x.Title == "移动开票")
                   ));
                // If no invoicing entry is found, the index is -1 and the new entry goes to the
                // front of the list.
                AppObjInfoList.Insert(innerBeginIndex + 1, new AppObj
                {
                    ObjId = 0,
                    Type = 1,
                    Title = "极速开票",
                    Summary = "扫一扫\r\n让开票更极速！",
                    ObjLink = PathNamestr,
                    IconName = "极速开票.png",
                    IsMax = 0
                });
            }
            return AppObjInfoList;
        }
    }
}
