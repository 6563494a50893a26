/*
 * Adds extra invoicing shortcut icons to a desktop plug-in list, based on what is installed on the
 * local machine. GetAppPathFromRegistry tries several registry locations in turn.
 * ShowFastInvoiceIcon uses it to insert a 极速开票 entry when that executable exists. ShowJsbInvoice
 * inserts a 移动开票 entry beside the existing invoicing icon when a native device query returns true.
 * ShowSpecialIcon runs the two steps in a fixed order, and each step edits the caller's list in
 * place and returns that same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRASATRA.Toolkit;
using MyDesktop.Common;
using MyDesktop.Model;
using System.Runtime.InteropServices;
using System.IO;
using ControlLibrary;

namespace MyDesktop.BLL
{
    class ButtonInfoBLL
    {
        /// <summary>
        /// Resolves an executable path from '|'-separated registry entries, each written in this
        /// file as a key path, a comma and a value name. Entries are tried left to right. The
        /// search stops at the first non-empty result that names an existing file. If no entry
        /// qualifies, the result of the last entry is returned as is, which may be empty or a
        /// missing file.
        /// </summary>
        public string GetAppPathFromRegistry(ControlLibrary.ButtonControl buttonInfo)
        {
            string[] registryPath = buttonInfo.Address.Split('|');
            string appPath = "";
            string param = "";
            if (!string.IsNullOrEmpty(buttonInfo.Parameters))
            {
                param = buttonInfo.Parameters;
            }
            if (registryPath.Length == 0)
            {
                appPath = RegistryHelper.GetRegistry(buttonInfo.Address, param);
            }
            else
            {
                for (int i = 0; i < registryPath.Length; i++)
                {
                    appPath = RegistryHelper.GetRegistry(registryPath[i], param);
                    if (!String.IsNullOrEmpty(appPath) && File.Exists(appPath))
                    {
                        // Setting i to the last index lets the loop's increment end it, so later
                        // entries cannot overwrite a path that was found.
                        i = registryPath.Length - 1;
                    }
                }
            }
            return appPath;
        }
        [DllImport("AisinoJsbDll.dll", EntryPoint = "Aisino_GetDevList")]
        extern static bool Aisino_GetDevList(ref string DevList);
        /// <summary>
        /// Returns the native call's result; the device list written into DevList is not used.
        /// </summary>
        public bool IsJsbOnLine()
        {
            string DevList = "";
            return Aisino_GetDevList(ref DevList);
        }
        /// <summary>
        /// 特殊图标的处理
        /// </summary>
        /// <param name="PlugInList"></param>
        /// <returns></returns>
        public List<PlugIn> ShowSpecialIcon(List<PlugIn> PlugInList)
        {
            // The order matters. The fast-invoice icon goes first, right after 开票软件 or 防伪开票, and
            // the mobile icon is then inserted between them: [A, 开票软件, B] becomes [A, 开票软件, 极速开票,
            // B], then [A, 开票软件, 移动开票, 极速开票, B].
            PlugInList = ShowFastInvoiceIcon(PlugInList);
            PlugInList = ShowJsbInvoice(PlugInList);
            return PlugInList;
        }
        private List<PlugIn> ShowJsbInvoice(List<PlugIn> PlugInList)
        {
            int index = PlugInList.FindIndex(x => x.PlugInName == "开票软件" || x.PlugInName == "防伪开票");
            // The native device query runs only when a host icon exists, because && skips it when
            // index is -1.
            if (index >= 0 && IsJsbOnLine())
            {
                // The first match here is the same item found at index, so the new icon reuses
                // that icon's launch address.
                List<PlugIn> OrderPlugInList = PlugInList.Where(x =>x.PlugInName == "开票软件" || x.PlugInName == "防伪开票").ToList();
                PlugInList.Insert(index + 1, new PlugIn { ObjId = 0, Category = null, PlugInType = "1", PlugInName = "移动开票", PlugInAddress = OrderPlugInList[0].PlugInAddress, PlugInImage = AppDomain.CurrentDomain.BaseDirectory + "Resource\\ICONS\\Desktop\\移动开票.png", IsFormXML = false, IsMax = 0 });
            }
            return PlugInList;
        }
        /// <summary>
        /// 发票采集
        /// </summary>
        /// <param name="PlugInList"></param>
        /// <returns></returns>
        private List<PlugIn> ShowInvoiceCollectIcon(List<PlugIn> PlugInList)
        {
            ControlLibrary.ButtonControl buttonInfo = new ControlLibrary.ButtonControl { Address = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run,发票采集|HKEY_LOCAL_MACHINE\\SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Run,发票采集" };
            string appPath = GetAppPathFromRegistry(buttonInfo);
            // Drops a trailing " ishide" switch of seven characters, so "C:\app.exe ishide"
            // becomes "C:\app.exe" before the file check.
            if (appPath.EndsWith(" ishide"))
            {
                appPath = appPath.Substring(0, appPath.Length - 7);
            }
            if (File.Exists(appPath))
            {
                // Index 0 places this icon ahead of every other icon.
                PlugInList.Insert(0, new PlugIn { ObjId = 0, Category = null, PlugInType = "1", PlugInName = "发票采集\n定制版", PlugInAddress = appPath, PlugInImage = AppDomain.CurrentDomain.BaseDirectory + "Resource\\ICONS\\Desktop\\发票采集.png", IsFormXML = false, IsMax = 0 });
            }
            return PlugInList;
        }
        /// <summary>
        /// 极速开票
        /// </summary>
        /// <param name="PlugInList"></param>
        /// <returns></returns>
        private List<PlugIn> ShowFastInvoiceIcon(List<PlugIn> PlugInList)
        {
            ControlLibrary.ButtonControl buttonInfo = new ControlLibrary.ButtonControl { Address = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\极速开票.exe,|HKEY_LOCAL_MACHINE\\SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\App Paths\\极速开票.exe," };
            string appPath = GetAppPathFromRegistry(buttonInfo);
            if (File.Exists(appPath))
            {
                // An existing 极速开票 entry leaves the list untouched, so repeated calls add no
                // duplicate.
                int index = PlugInList.FindIndex(x=>x.PlugInName == "极速开票");
                if (index >= 0) 
                {
                    return PlugInList;
                }
                int index1 = PlugInList.FindIndex(x => x.PlugInName == "开票软件" || x.PlugInName == "防伪开票"||x.PlugInName=="移动开票");
                // With no host icon, index1 is -1 and the insert goes to position 0.
                PlugInList.Insert(index1+1, new PlugIn { ObjId = 0, Category = null, PlugInType = "1", PlugInName = "极速开票", PlugInAddress = appPath, PlugInImage = AppDomain.CurrentDomain.BaseDirectory + "Resource\\ICONS\\Desktop\\极速开票.png", IsFormXML = false, IsMax = 0 });
            }
            return PlugInList;
        }
    }
}
