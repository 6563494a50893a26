/*
 * Builds a map from lock and device codes to authorization results by reading codes from the
 * registry and checking each against registration files and, in one mode, a server-side list of
 * user apps. SetPlugin is the entry point: it recreates lockCodes and registerResultLocations,
 * then calls CheckLockCode for each code. CheckLockCode first calls EnsureConfigFileCopy, sets
 * serverTime, scans the registration files and, when no file gave a result of 1 or more, falls
 * back to CheckUserApps. SetPlugin must run before CheckLockCode because it creates the list that
 * the checks add expired codes to.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.IO;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Aisino.Plugin.Core;
using Aisino.Plugin.Kernel;
using DRASATRA.RegCodeClassLibrary;


namespace LinkerInvoice
{
    /// <summary>
    /// Results per code are -1 (no file matched), 0 (not verified), 1 (valid), 2 (valid for the
    /// prefixes checked first) or 3 (no server data), as traced in the methods below.
    /// </summary>
    public class Invoice
    {
        private bool isMetroSystemMachine = false;//>>>>>地铁新系统码机标志
        //>>>>>主体信息
        private int versionFlag;//>>>>>版本标志 0表示加密锁 1表示企业锁 2表示个人锁
        private int registerFlag;//>>>>>注册标志 0表示已经注册 1表示未注册
        /// <summary>
        /// When 0, CheckLockCode takes the server time from the availability judgement, deletes
        /// expired registration files and may fall back to CheckUserApps; any other value uses
        /// local time only.
        /// </summary>
        private int refundServerCheckMode;// >>>0 无退税服务器检测方式  >>>1  有退税服务器检测

        //>>>>>加密锁信息
        private string productKey;//>>>>>产品密钥
        /// <summary>
        /// Filled by SetPlugin; the value is the CheckLockCode result, or 0 when that check threw.
        /// </summary>
        private Dictionary<string, int> lockCodes;//>>>>>加密锁代码集合 <代码, 授权用户数>

        //>>>>>企业锁信息
        private int enterpriseLockValue;

        /// <summary>
        /// Holds lock codes whose registration was found out of its date range; CheckUserApps
        /// removes a code again when it ends with a nonzero result.
        /// </summary>
        private List<string> registerResultLocations;//注册结果文件位置
        //>>>>>个人锁信息
        private DateTime serverTime;//>>>>>服务器时间
        private string productNumber;//>>>>>商品编号
        private int machineCode;//>>>>>机器码
        private string taxpayerId;//>>>>>纳税人识别号
        private DateTime localServerTime;//>>>>>本地服务器时间 无服务通行证要求本地机器的程序执行使用日期的判断
        private DateTime licenseValidDate;//>>>>>许可证有效日期
        private int registerResultFlag;//>>>>>注册结果标志 0表示无效 其他 刷卡剩余注册天数
        private string userName;//>>>>>用户姓名

        /// <summary>
        /// Binds the C runtime's _controlfp so the floating-point control word can be set after the
        /// COM check.
        /// </summary>
        [DllImport("msvcr120.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int _controlfp(int n, int mask);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResetFloatingPointControl()
        {
            // Passes the fixed control value and mask straight to the C runtime.
            _controlfp(0x9001F, 0xFFFFF);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Invoice()
        {
            // -1 marks the flags as unset; DateTime(1,1,1) below equals DateTime.MinValue.
            versionFlag = -1;
            registerFlag = -1;
            productKey = "";
            serverTime = System.DateTime.Now;
            productNumber = string.Empty;
            machineCode = -1;
            taxpayerId = string.Empty;
            localServerTime = new DateTime(1, 1, 1, 0, 0, 0);
            licenseValidDate = new DateTime(1, 1, 1, 0, 0, 0);
            registerResultFlag = -1;
            userName = string.Empty;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public Dictionary<string, int> SetPlugin()
        {
            // Both collections are rebuilt on each call, so earlier results are dropped and the
            // returned dictionary is a new instance.
            lockCodes = new Dictionary<string, int>();
            registerResultLocations = new List<string>();
            //添加加密锁授权代码
            try
            {
                // A missing key or value makes this throw; the empty catch below swallows it, so
                // no lock code is added but the device scan still runs.
                RegistryKey lockKey = Registry.LocalMachine.OpenSubKey(StringTable.Get(144));
                string lockCode = lockKey.GetValue(StringTable.Get(264)).ToString();
                if (!lockCode.Equals("")) //读取加密锁成功 
                {
                    int authResult = 0;
                    // A failing check is stored as 0 instead of stopping the scan.
                    try
                    {
                    authResult = CheckLockCode(lockCode);
                    }
                    catch { }
                    lockCodes.Add(lockCode, authResult);
                }
            }
            catch
            {
            }
            //添加纳税人授权代码
            try
            {
                CheckFwkpRepFace fwkpCheck = new CheckFwkpRepFace();
                RegistryKey deviceRootKey = Registry.LocalMachine.OpenSubKey(StringTable.Get(276));
                // Dictionary.Add throws on a duplicate key, so a device code equal to the lock
                // code above ends this loop through the outer catch and later codes are skipped.
                var deviceCodes = deviceRootKey.GetSubKeyNames();
                foreach (string deviceCode in deviceCodes)
                {
                    if (!deviceCode.Equals(""))
                        //如果里面绑定的是旧的逻辑卡，做密钥升级
                        if (fwkpCheck.CheckDoExistSpecificNewFWKP(deviceCode))
                        {
                            int deviceResult = 0;
                            try
                            {
                            deviceResult = CheckLockCode(deviceCode);
                            }
                            catch { }
                            lockCodes.Add(deviceCode, deviceResult);
                        }
                }
            }
            catch
            {
            }
            return lockCodes;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int CheckLockCode(string lockCode)
        {
            // Runs before every check so the copied file exists when the registry and COM lookups
            // follow.
            EnsureConfigFileCopy();
            if (isMetroSystemMachine)
            {
                return 2;
            }
            string sourcePath = "";
            string taxCode = "";
            string machineNoText = "";
            // Codes containing the marker read their settings from a per-device key built from
            // prefix plus code; others use the same shared key SetPlugin read the lock code from.
            if (lockCode.Contains(StringTable.Get(400)))//地税通用设备
            {
                string deviceKeyPrefix = StringTable.Get(406);
                sourcePath = DRASATRA.RegCodeClassLibrary.RegCodeClass.GetValueFromRegistry(deviceKeyPrefix + lockCode, StringTable.Get(532)) + StringTable.Get(544);
                taxCode = DRASATRA.RegCodeClassLibrary.RegCodeClass.GetValueFromRegistry(deviceKeyPrefix + lockCode, StringTable.Get(264));
                machineNoText = DRASATRA.RegCodeClassLibrary.RegCodeClass.GetValueFromRegistry(deviceKeyPrefix + lockCode, StringTable.Get(556));
            }
            else                                                                      //通用设备
            {
                string lockKeyPath = StringTable.Get(144);
                sourcePath = DRASATRA.RegCodeClassLibrary.RegCodeClass.GetValueFromRegistry(lockKeyPath, StringTable.Get(532));
                taxCode = DRASATRA.RegCodeClassLibrary.RegCodeClass.GetValueFromRegistry(lockKeyPath, StringTable.Get(264));
                machineNoText = DRASATRA.RegCodeClassLibrary.RegCodeClass.GetValueFromRegistry(lockKeyPath, StringTable.Get(556));
            }
            // Throws when the path is empty or missing; the exception reaches SetPlugin, which
            // records 0.
            string[] files = Directory.GetFiles(sourcePath);
            List<string> filterFiles = DRASATRA.RegCodeClassLibrary.RegCodeClass.GetRFHXFilePathList(files);
            int result = -1;//>>>>>注册结果
            PluginsAvailableJudgement PluginsAvailableJudgement = null;
            if (refundServerCheckMode.Equals(0))
            {
                // Convert.ToInt32 throws on a non-numeric machine number, which also ends as 0 in
                // SetPlugin.
                PluginsAvailableJudgement = new PluginsAvailableJudgement(string.Empty,
                   taxCode, Convert.ToInt32(machineNoText),
                   StringTable.Get(574));
                // Without server data the local clock is used for the expiry comparison.
                if (PluginsAvailableJudgement.UI == null)
                {
                    serverTime = System.DateTime.Now;
                }
                else
                {
                    serverTime = PluginsAvailableJudgement.UI.ServerTime;
                }
            }
            else
            {
                serverTime = System.DateTime.Now;
            }
            foreach (string file in filterFiles)
            {
                DRASATRA.Common.Model.RegisterCodeModel registerCode = DRASATRA.RegCodeClassLibrary.RegCodeClass.ParseRegisterFile(file);
                string fileTaxCode = registerCode.TaxCode;
                int MachineNumber = registerCode.MachineNo;
                string AppCode = registerCode.AppCode;
                // Only files whose app code starts with one of two prefixes, compared lower-case,
                // are checked.
                if (AppCode.ToLower().StartsWith(StringTable.Get(590)) || AppCode.ToLower().StartsWith(StringTable.Get(598))) //>>>>>开票软件
                {
                    // Each matching file resets result to 0, so unless one returns 2, the last
                    // matching file decides the outcome.
                    if (fileTaxCode.Equals(taxCode) && MachineNumber.ToString().Equals(machineNoText))
                    {
                        //>>>>>初始注册结果
                        result = 0;
                        // The COM component identified by this CLSID reads the registration file
                        // and reports its own tax code, machine number, type and expiry.
                        Type checkerType = Type.GetTypeFromCLSID(new Guid(StringTable.Get(606))); //>>>>>申请COM组件
                        TaxCheckRegInfo.CheckRegInfo checker = (TaxCheckRegInfo.CheckRegInfo)Activator.CreateInstance(checkerType);
                        checker.RegFilePath = file;
                        checker.ExeCheckReg();
                        string checkedTaxCode = checker.TaxCode;
                        string checkedMachineNum = checker.MachineNum;
                        string checkedRegTypeCode = checker.RegTypeCode;
                        string expireDate = checker.ExpireDate;
                        //>>>>>发现一个关闭退出SBSVR.EXE进程后无法生成注册代码的问题，这里增加 Marshal.ReleaseComObject 后恢复正常
                        ResetFloatingPointControl();
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(checker);
                        System.GC.Collect();
                        // The expiry is read as year, month and day digits, e.g. "20301231" gives
                        // 2030, 12 and 31 joined by a separator string; a value shorter than eight
                        // characters throws and ends as 0.
                        if (expireDate.Length > 0)
                        {
                            registerCode.ValidEndDate = expireDate.Substring(0, 4) + StringTable.Get(682) + expireDate.Substring(4, 2) + StringTable.Get(682) + expireDate.Substring(6, 2);
                            // The tax code may match either exactly or by the helper's comparison
                            // against the registry value.
                            if (fileTaxCode.Equals(checkedTaxCode)|| Globals.IsTaxcodeEqualRFHX(taxCode, checkedTaxCode))
                            {
                                if (MachineNumber.ToString().Equals(checkedMachineNum) && AppCode.ToLower().Equals(checkedRegTypeCode.ToLower()))
                                {
                                    // Still valid at serverTime: some prefixes return 2 at once,
                                    // others set 1 and the scan goes on.
                                    if (Convert.ToDateTime(registerCode.ValidEndDate) >= serverTime)
                                    {
                                        //稅務系統維模塊注冊碼
                                        if (AppCode.ToLower().StartsWith(StringTable.Get(688)) || AppCode.ToLower().StartsWith(StringTable.Get(598))) //>>>>>开票软件
                                        {
                                            return 2;
                                        }
                                        result = 1;
                                    }
                                    else
                                    {
                                        // Expired: the code is recorded and, in mode 0, the file
                                        // itself is deleted.
                                        if (!registerResultLocations.Contains(lockCode))
                                        {
                                            registerResultLocations.Add(lockCode);
                                        }
                                        if (File.Exists(file) && refundServerCheckMode.Equals(0))
                                        {
                                            File.Delete(file);
                                        }
                                    }
                                }
                            }
                        }
                    }                    
                }                
            }
            // Falls back to the server's app list only in mode 0 and only when no file produced a
            // valid result.
            if (result < 1 && refundServerCheckMode.Equals(0)) 
            {
                try
                {
                    Linker.UserAppInfo userAppInfo = new Linker.UserAppInfo();
                    // No server data yields 3, distinct from the 0 given for any exception in this
                    // block.
                    if (PluginsAvailableJudgement.UI == null)
                    {
                        return 3;
                    }
                   userAppInfo = PluginsAvailableJudgement.UI;
                    if (userAppInfo.UserAppList != null)
                    {
                        result = CheckUserApps(userAppInfo, lockCode);
                    }
                    else
                    {
                        result = 0;
                    }
                }
                catch (Exception)
                {
                    result = 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns 2 as soon as an app inside its date window with positive licence days has one of
        /// the first two prefixes; the third prefix sets 1; any other app leaves result unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int CheckUserApps(Linker.UserAppInfo userAppInfo,string lockCode)//>>>>>0=未验证  1=可用（未到期）2=可用（软件到期）3=可用（软件暂时锁死）
        {
            int result = 0;
            for (int i = 0; i < userAppInfo.UserAppList.Count; i++)
            {
                Linker.AppInfo appInfo = userAppInfo.UserAppList[i];
                // Apps outside their date window add the lock code to registerResultLocations;
                // e.g. an expired app followed by a valid third-prefix app adds the code, sets 1,
                // then removes the code at the end and returns 1.
                if (userAppInfo.ServerTime <= appInfo.ValidEndDate)
                {
                    // A start date before 1900 counts as having no start date.
                    if (appInfo.ValidStartDate < new DateTime(1900, 1, 1, 0, 0, 0) || userAppInfo.ServerTime >= appInfo.ValidStartDate)
                    {
                        if (userAppInfo.UserAppList[i].LicenseDays > 0)
                        {
                            if (appInfo.BizCode.ToUpper().StartsWith(StringTable.Get(700)) || appInfo.BizCode.ToUpper().StartsWith(StringTable.Get(712)))//开票新组件，地税开票软件
                            {
                                return 2;
                            }
                            else if (appInfo.BizCode.ToUpper().StartsWith(StringTable.Get(724))) //其它程序，因为有退税版，依旧可提示退税版升级信息
                            {
                                result = 1;
                            }
                            else
                            {
                                result = result.Equals(0) ? 0 : result;
                            }
                        }
                    }
                    else
                    {
                        if (!registerResultLocations.Contains(lockCode))
                        {
                            registerResultLocations.Add(lockCode);
                        }
                    }
                }
                else
                {
                    if (!registerResultLocations.Contains(lockCode))
                    {
                        registerResultLocations.Add(lockCode);
                    }
                }
            }
            // A nonzero result clears the code recorded by earlier expired entries.
            if (!result.Equals(0))
            {
                if (registerResultLocations.Contains(lockCode))
                {
                    registerResultLocations.Remove(lockCode);
                }
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnsureConfigFileCopy()
        {
            // Copies a file in the application base directory to a second name only when the
            // target is missing; any failure is ignored.
            string originName = AppDomain.CurrentDomain.BaseDirectory + StringTable.Get(736);
            string targetName = AppDomain.CurrentDomain.BaseDirectory + StringTable.Get(822);
            try
            {
                if (!System.IO.File.Exists(targetName))
                {
                    System.IO.File.Copy(originName, targetName, true);
                }
            }
            catch (Exception)
            {
            }
        }
    }
} 
