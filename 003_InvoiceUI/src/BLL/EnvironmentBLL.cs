/*
 * Prepares the local invoicing environment for one taxpayer ID and machine number, and checks
 * licensing against a remote authority service. Prepare runs a fixed chain of steps. It copies the
 * taxpayer's registry values into the active software key to get the install path. It asks the
 * service whether a newer plugin exists and silently installs it, then re-registers the plugin and
 * runs the helper registration executable. Finally it writes the downloaded registration code file
 * and builds the commodity code table. Each step returns a bool with a message in an out string,
 * and the first failure ends the chain. Every service call serializes a timestamped request,
 * encrypts it into key, text and signature, posts it, decrypts the reply, and accepts it only when
 * the echoed time matches. The install path kept in currentSoftwarePath is shared with BackupRFHX
 * and RestoreRFHX.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Windows;

using Microsoft.Win32;
using Newtonsoft.Json;

using InvoiceUI.Common;
using InvoiceUI.Model;

namespace InvoiceUI.BLL
{
    /// <summary>
    /// 运行环境一般业务逻辑类
    /// </summary>
    internal class EnvironmentBLL
    {
        #region 公共静态属性

        /// <summary>
        /// 实例
        /// </summary>
        private static EnvironmentBLL instance = new EnvironmentBLL();
        /// <summary>
        /// Single shared instance, created when the type is first initialized. Because every caller
        /// gets this object, currentSoftwarePath and the fix flag are process-wide state.
        /// </summary>
        public static EnvironmentBLL Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return EnvironmentBLL.instance;
            }
        }

        #endregion

        #region 私有成员变量

        /// <summary>
        /// 当前税控服务器对应的软件存放目录绝对路径
        /// </summary>
        private string currentSoftwarePath;

        /// <summary>
        /// 已修复标识
        /// </summary>
        private bool isGetParentProcessInfoFixed = false;

        #endregion

        #region 测试

        /// <summary>
        /// 授权认证测试
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string AuthorityCheckTest()
        {
            // Sends one authority check for every combination of code, tax code and machine number
            // (3 × 4 × 2 = 24 requests). Each result is appended as "code , taxCode , machineNo ,
            // result" followed by a line break.
            StringBuilder sb = new StringBuilder();
            // The empty-string entries put blank input into each list, so the report also shows
            // how the service answers missing values.
            List<string> codes = new List<string>() { string.Empty, CX.code, "134841" };
            List<string> taxCodes = new List<string>() { string.Empty, CX.taxCode, "110227000002", "610011234567890" };
            List<short> machineNos = new List<short>() { 0, 1 };

            foreach (string code in codes)
            {
                foreach (string taxCode in taxCodes)
                {
                    foreach (short machineNo in machineNos)
                    {
                        sb.Append(code).Append(" , ").Append(taxCode).Append(" , ").Append(machineNo).Append(" , ");

                        //生成认证加密信息
                        string currentTime = DateTime.Now.ToString(DateFormat.YMDHMS1);
                        // currentTime is kept so that the time echoed in the decrypted reply can
                        // be compared with it as an exact string later.
                        AuthorityCheck authorityCheck = new AuthorityCheck
                        {
                            code = code,
                            taxcode = taxCode,
                            machineno = machineNo,
                            timestamp = currentTime
                        };

                        string authorityCheckJson = JsonHelper.Instance.Serialize(authorityCheck);
                        string roseKey = null;
                        string originalText = null;
                        string signature = null;
                        // Encrypt yields three values: a key, the encrypted text and a signature.
                        // All three travel in the outgoing message, and the reply is decrypted
                        // from the same three fields.
                        DigitalEv.Instance.Encrypt(authorityCheckJson, out roseKey, out originalText, out signature);

                        AuthorityMessage sendMessage = new AuthorityMessage()
                        {
                            caller = "invoice_client",
                            key = roseKey,
                            text = originalText,
                            signature = signature,
                        };

                        string param = JsonHelper.Instance.Serialize(sendMessage);

                        //调用授权认证服务
                        string retMsg = Linker.Instance.PostRequest(ServiceName.AuthorityCheck, param);

                        // An empty reply writes ERR01, and break leaves only the machine-number
                        // loop. The remaining machine numbers for this tax code are skipped, while
                        // the tax-code and code loops carry on.
                        if (string.IsNullOrEmpty(retMsg))
                        {
                            sb.Append("ERR01").Append(Catalog.TempShellEnter);
                            break;
                        }

                        //解密认证返回信息
                        AuthorityMessage returnMessage = JsonHelper.Instance.Deserialize<AuthorityMessage>(retMsg);
                        roseKey = returnMessage.key;
                        originalText = returnMessage.text;
                        signature = returnMessage.signature;
                        string returnInfoJson = DigitalEv.Instance.Decrypt(roseKey, originalText, signature);

                        AuthorityReturnInfo authorityReturnInfo = JsonHelper.Instance.Deserialize<AuthorityReturnInfo>(returnInfoJson);

                        // "true" is written only when the echoed time equals the sent timestamp
                        // and data reads "true" ignoring case. Any other reply gets the same ERR01
                        // marker as an empty reply.
                        if (authorityReturnInfo.time == currentTime
                            && authorityReturnInfo.data != null
                            && authorityReturnInfo.data.ToString().Equals("true", StringComparison.CurrentCultureIgnoreCase))
                        {
                            sb.Append("true").Append(Catalog.TempShellEnter);
                        }
                        else
                        {
                            sb.Append("ERR01").Append(Catalog.TempShellEnter);
                        }
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// 用户组件版本检测测试
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string AuthorityComponentTest()
        {
            // Sends one component check for every ordered pair of the six version strings (6 × 6 =
            // 36 requests) and appends each outcome on its own line.
            StringBuilder sb = new StringBuilder();
            // These strings are sent whole. InstallInterface, by contrast, sends only the fourth
            // dot-separated segment of its versions.
            List<string> versions = new List<string>() { string.Empty, "0.0.0.0", "2.0.523.20211225", "2.0.523.20211226", "2.9.523.20220101", "2.1.525.20220101" };

            foreach (string billingVersionTest in versions)
            {
                foreach (string interfaceVersionTest in versions)
                {
                    sb.Append(billingVersionTest).Append(" , ").Append(interfaceVersionTest).Append(" , ");
                    //生成认证加密信息
                    string currentTime = DateTime.Now.ToString(DateFormat.YMDHMS1);
                    AuthorityComponent authorityComponent = new AuthorityComponent
                    {
                        billing = billingVersionTest,
                        component = interfaceVersionTest,
                        timestamp = currentTime
                    };

                    string authorityComponentJson = JsonHelper.Instance.Serialize(authorityComponent);
                    string roseKey = null;
                    string originalText = null;
                    string signature = null;
                    DigitalEv.Instance.Encrypt(authorityComponentJson, out roseKey, out originalText, out signature);

                    AuthorityMessage sendMessage = new AuthorityMessage
                    {
                        caller = "invoice_client",
                        key = roseKey,
                        text = originalText,
                        signature = signature,
                    };

                    string param = JsonHelper.Instance.Serialize(sendMessage);

                    //调用授权认证服务
                    string retMsg = Linker.Instance.PostRequest(ServiceName.AuthorityComponent, param);

                    // On an empty reply only a line break is appended, and break skips the
                    // remaining interface versions for the current billing version.
                    if (string.IsNullOrEmpty(retMsg))
                    {
                        sb.Append(Catalog.TempShellEnter);
                        break;
                    }

                    //解密认证返回信息
                    AuthorityMessage returnMessage = JsonHelper.Instance.Deserialize<AuthorityMessage>(retMsg);
                    roseKey = returnMessage.key;
                    originalText = returnMessage.text;
                    signature = returnMessage.signature;
                    string returnInfoJson = DigitalEv.Instance.Decrypt(roseKey, originalText, signature);

                    AuthorityReturnInfo authorityReturnInfo = JsonHelper.Instance.Deserialize<AuthorityReturnInfo>(returnInfoJson);
                    // There are three outcomes. Any code other than "0000" reports the server's
                    // message, a mismatched echoed time reports ERR02, and otherwise the returned
                    // data itself is written.
                    if (authorityReturnInfo.code != "0000")
                    {
                        sb.Append(authorityReturnInfo.message).Append(Catalog.TempShellEnter);
                    }
                    else if (authorityReturnInfo.time != currentTime)
                    {
                        sb.Append("ERR02").Append(Catalog.TempShellEnter);
                    }
                    else
                    {
                        sb.Append(authorityReturnInfo.data).Append(Catalog.TempShellEnter);
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// 进程获取DLL测试
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetParentProcessInfoTest()
        {
            // Returns the main module file path of the process that ProcessExtensions.Parent
            // yields for the current process. Any exception, for example from reading MainModule,
            // is returned as its message text instead.
            try
            {
                string retMsg = ProcessExtensions.Parent(Process.GetCurrentProcess()).MainModule.FileName;
                return retMsg;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        #endregion

        #region 公共API方法

        /// <summary>
        /// 重置浮点处理
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetFPCR()
        {
            // Passes the value and mask unchanged to the C runtime _controlfp imported below, and
            // the returned control word is ignored. If msvcr100.dll cannot be loaded, the call
            // throws a DllNotFoundException.
            _controlfp(0x9001F, 0xFFFFF);
        }

        /// <summary>
        /// 授权验证
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CheckAuthority(RequestData requestData)
        {
            // A null request fails straight away, before any encryption or network call is made.
            if (requestData == null)
            {
                return false;
            }

            //生成认证加密信息
            string currentTime = DateTime.Now.ToString(DateFormat.YMDHMS1);
            // The auth code, tax code and machine number come from the request, and a fresh
            // timestamp is added so the reply can be matched against it.
            AuthorityCheck authorityCheck = new AuthorityCheck
            {
                code = requestData.AuthCode,
                taxcode = requestData.TaxCode,
                machineno = requestData.MachineNo,
                timestamp = currentTime
            };

            string authorityCheckJson = JsonHelper.Instance.Serialize(authorityCheck);
            string roseKey = null;
            string originalText = null;
            string signature = null;
            DigitalEv.Instance.Encrypt(authorityCheckJson, out roseKey, out originalText, out signature);

            AuthorityMessage sendMessage = new AuthorityMessage()
            {
                caller = "invoice_client",
                key = roseKey,
                text = originalText,
                signature = signature,
            };

            string param = JsonHelper.Instance.Serialize(sendMessage);

            //调用授权认证服务
            string retMsg = Linker.Instance.PostRequest(ServiceName.AuthorityCheck, param);

            // An empty reply from the service counts as a failed authorization rather than an
            // exception.
            if (string.IsNullOrEmpty(retMsg))
            {
                return false;
            }

            //解密认证返回信息
            AuthorityMessage returnMessage = JsonHelper.Instance.Deserialize<AuthorityMessage>(retMsg);
            roseKey = returnMessage.key;
            originalText = returnMessage.text;
            signature = returnMessage.signature;
            string returnInfoJson = DigitalEv.Instance.Decrypt(roseKey, originalText, signature);

            AuthorityReturnInfo authorityReturnInfo = JsonHelper.Instance.Deserialize<AuthorityReturnInfo>(returnInfoJson);

            // Authorization succeeds only when both conditions hold: the echoed time equals the
            // timestamp sent above, and data is the text "true" in any letter case. A reply
            // carrying any other timestamp is rejected.
            if (authorityReturnInfo.time == currentTime && authorityReturnInfo.data != null && authorityReturnInfo.data.ToString().Equals("true", StringComparison.CurrentCultureIgnoreCase))
            { 
                return true;
            }

            return false;
        }

        /// <summary>
        /// 运行前的准备工作
        /// 包括：
        /// （1）默认注册服务、授权认证等情况都ok，此CheckAuthority()方法之外的工作已经ok；
        /// （2）获取服务器端返回的运行控件的版本信息并从开务器端下完整包；
        /// （3）安装运行控件；
        /// （4）注册控件；
        /// （5）SOFRCA.exe注册环境部署；
        /// （6）由服务器下载并写入纳税人几税控盘注册码到台账文件夹；
        /// （7）生成代码-名称对应关系表Check_PropertyClass.IW5；
        /// 失败返回bool，同时返回为什么失败的反馈信息
        /// 函数与主程序相对应，改的时候主程序要做相应改动
        /// </summary>
        /// <param name="taxCode">纳税人识别号</param>
        /// <param name="machineNo">税控号</param>
        /// <param name="retMsg"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Prepare(string taxCode, short machineNo, out string retMsg)
        {
            // Runs the six steps in a fixed order, and each step overwrites retMsg. On failure the
            // caller therefore sees the message of the step that failed. On success retMsg holds
            // whatever the last step left, which is an empty string when the last step writes the
            // table file.
            retMsg = string.Empty;

            bool result = false;

            // 获取当前税控服务器对应的软件存放目录绝对路径
            result = this.GetSoftwarePath(taxCode, machineNo, out retMsg);

            if (!result)
            {
                return false;
            }

            // The path has to be stored before the registration step. GenerateInterfaceRegFile
            // calls RestoreRFHX, which reads this field, and BackupRFHX uses it as well.
            this.currentSoftwarePath = retMsg;

            // 安装运行控件
            result = this.InstallInterface(this.currentSoftwarePath, out retMsg);

            if (!result)
            {
                return false;
            }

            // 注册控件
            result = this.RegisterInterface(this.currentSoftwarePath, out retMsg);

            if (!result)
            {
                return false;
            }

            // SOFRCA注册控件
            result = this.RegisterSOF(out retMsg);

            if (!result)
            {
                return false;
            }

            // 生成注册码
            result = this.GenerateInterfaceRegFile(taxCode, machineNo, this.currentSoftwarePath, out retMsg);

            if (!result)
            {
                return false;
            }

            // 生成商品和服务 代码-名称对应关系表Check_PropertyClass.IW5
            result = this.GenerateCommodityCode(this.currentSoftwarePath, out retMsg);

            if (!result)
            {
                return false;
            }

            // All six steps succeeded.
            return true;
        }
        #endregion

        #region 私有API方法

        /// <summary>
        /// 获取当前税控服务器对应的软件存放目录绝对路径
        /// </summary>
        /// <param name="taxCode"></param>
        /// <param name="machineNo"></param>
        /// <param name="retMsg"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool GetSoftwarePath(string taxCode, short machineNo, out string retMsg)
        {
            // Reads the per-taxpayer key at CompanyInfoKey + taxCode + "\" + machineNo, with the
            // machine number unpadded (1 gives "...\1"). Its values are copied into the shared
            // software key, which is opened writable. The installed path copied from it is
            // returned in retMsg.
            retMsg = string.Empty;

            RegistryKey LocalMachine = Registry.LocalMachine;  //本地计算机
            RegistryKey softwareKey = LocalMachine.OpenSubKey(Catalog.SoftwareKey, true);  //软件安装信息节点
            RegistryKey currentInfoKey = LocalMachine.OpenSubKey(Catalog.CompanyInfoKey + taxCode + @"\" + machineNo); //当前注册表节点（与远程服务地址对应）

            // A missing shared key or a missing per-taxpayer key both mean the software is not
            // installed for this taxpayer and machine number.
            if (softwareKey == null || currentInfoKey == null)
            {
                retMsg = "纳税人识别号：" + taxCode + @"\" + machineNo + "的IES开票软件尚未安装";
                return false;
            }

            //替换软件安装信息
            softwareKey.SetValue(string.Empty, currentInfoKey.GetValue(string.Empty));
            softwareKey.SetValue(Node.CompanyName, currentInfoKey.GetValue(Node.CompanyName));
            softwareKey.SetValue(Node.MachineNo, currentInfoKey.GetValue(Node.MachineNo));
            softwareKey.SetValue(Node.KeyNumber, currentInfoKey.GetValue(Node.KeyNumber));
            softwareKey.SetValue(Node.KeyfreeNumber, currentInfoKey.GetValue(Node.KeyfreeNumber));
            softwareKey.SetValue(Node.InstallPath, currentInfoKey.GetValue(Node.InstallPath));
            softwareKey.SetValue(Node.CheckDeviceID, currentInfoKey.GetValue(Node.CheckDeviceID));

            //拼装返回信息
            retMsg = softwareKey.GetValue(Node.InstallPath).ToString();

            return true;
        }

        /// <summary>
        /// 获取当前IES软件版本
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetSoftwareVersion()
        {
            //提取当前软件安装路径
            RegistryKey LocalMachine = Registry.LocalMachine; //本地计算机
            // Reads from the shared software key, which GetSoftwarePath has just filled. The
            // result therefore belongs to the taxpayer selected in that call.
            RegistryKey softwareKey = LocalMachine.OpenSubKey(Catalog.SoftwareKey);  //软件安装信息节点
            string version = softwareKey.GetValue(Node.CheckDeviceID).ToString();

            return version;
        }

        /// <summary>
        /// 获取用户服务器开票软件运行控件版本
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool GetInterfaceVersion(string softwarePath, out string retMsg)
        {
            // If either the interface file or the setup ini is missing, this returns true with an
            // empty retMsg, and the caller then sends an empty component version.
            retMsg = string.Empty;

            if (!File.Exists(softwarePath + SOFFile.InterfaceFile) || !File.Exists(softwarePath + SOFFile.SetupIni))
            {
                return true;
            }

            try
            {
                // Scans the ini line by line for the section header. After each matching header it
                // expects exactly four key lines, in any order.
                StreamReader sr = new StreamReader(softwarePath + SOFFile.SetupIni, Encoding.Default);
                string text = sr.ReadLine();
                while (text != null)
                {
                    if (text.StartsWith("[" + SOFluser.SOFName + "]"))
                    {
                        string name = "";
                        string address = "";

                        // Each of the four lines must start with one of the four known keys, or
                        // the method fails with a format message. A file that ends inside these
                        // four lines gives a null line, and the exception this causes is reported
                        // by the catch below.
                        for (int i = 0; i < 4; i++)
                        {
                            string flagLine = sr.ReadLine();
                            if (flagLine.StartsWith(SOFBilling.NameKey))
                            {
                                name = flagLine.Replace(SOFBilling.NameKey, "");
                            }
                            else if (flagLine.StartsWith(SOFBilling.AddressKey))
                            {
                                address = flagLine.Replace(SOFBilling.AddressKey, "");
                            }
                            else if (flagLine.StartsWith(SOFBilling.PathKey))
                            {
                                flagLine.Replace(SOFBilling.PathKey, "");
                            }
                            else if (flagLine.StartsWith(SOFBilling.EnabledKey))
                            {
                                flagLine.Replace(SOFBilling.EnabledKey, "");
                            }
                            else
                            {
                                retMsg = "版本信息不正确";
                                return false;
                            }
                        }

                        // Only a section whose name value matches the expected name is used. Its
                        // address value becomes the version string, and scanning stops. Sections
                        // with other names are passed over, and the scan continues.
                        if (name.Equals(SOFBilling.NameValue))
                        {
                            retMsg = address;
                            break;
                        }
                    }

                    text = sr.ReadLine();
                }
                sr.Close();

                // Reaching the end of the file without a break leaves text null, which means no
                // matching section was found. After a break, text still holds the header line.
                if (text == null)
                {
                    retMsg = "没有找到版本信息";
                    return false;
                }
            }
            catch (Exception e)
            {
                retMsg = "读取版本信息出错：" + e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// 下载远端运行控件
        /// </summary>
        /// <param name="remoteFile"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool DownloadInterface(string remoteFile, out string retMsg)
        {
            // Turns a server path into a full URL and a local file name. For example,
            // "host/dir/pkg.exe" becomes a URL with the HttpHead prefix, and the file is saved as
            // BaseDirectory + TempShellFolder + "pkg.exe".
            retMsg = string.Empty;

            // 确保开头为http://
            remoteFile = remoteFile.StartsWith(Catalog.HttpHead) ? remoteFile : (Catalog.HttpHead + remoteFile);

            // The local file name is the text after the last '/'. A URL ending in '/' would give
            // an empty name.
            string[] tempArr = remoteFile.Split(new char[] { '/' });
            string localFile = tempArr[tempArr.Length - 1];

            string localPath = AppDomain.CurrentDomain.BaseDirectory + Catalog.TempShellFolder;

            string savetoFile = AppDomain.CurrentDomain.BaseDirectory + Catalog.TempShellFolder + localFile;

            // 确保有目标存放路径，无其创建
            if (!Directory.Exists(localPath))
            {
                Directory.CreateDirectory(localPath);
            }

            // 删掉老文件，有则删除
            try
            {
                // File.Delete does not throw when the file is absent. Only an access-denied error
                // is turned into a failure here, and other IO exceptions propagate to the caller.
                File.Delete(savetoFile);
            }
            catch (UnauthorizedAccessException)
            {
                retMsg = "老文件无权删除";
                return false;
            }

            bool flag = DownloadHelper.Instance.HttpDownload(savetoFile, remoteFile);

            if (!flag)
            {
                retMsg = "生成the_file_name_down_from_server文件错";
                return false;
            }

            // On success retMsg carries the full local path of the downloaded file, which
            // InstallInterface then runs.
            retMsg = savetoFile;
            return true;
        }

        /// <summary>
        /// 安装运行控件
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool InstallInterface(string softwarePath, out string retMsg)
        {
            // Closes any running plugin process, then asks the authority service whether the
            // installed component is outdated. If the service returns a download path, the package
            // is fetched and run silently, and this method waits for it to finish.
            retMsg = string.Empty;
            bool flag = false;

            #region 安装开票控件之前，确保未打开pluginFP.exe

            string processName = "pluginFP";
            Process[] pS = Process.GetProcessesByName(processName);

            if (pS.Length > 0)
            {
                MessageBox.Show("即将为您升级插件", "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);

                // The process list is queried again after the modal message box, because processes
                // may have started or exited while it was open. A failed Kill, for example on a
                // process that has already exited, is ignored.
                pS = Process.GetProcessesByName(processName);
                foreach (Process thisP in pS)
                {
                    try
                    {
                        thisP.Kill();
                    }
                    catch
                    {

                    }
                }
            }

            #endregion

            // 获取当前软件版本
            string softwareVersion = GetSoftwareVersion();

            // 获取服务器端最新版本控件
            string interfaceServerVersion = string.Empty;
            // A failed version read does not stop the install. The component version just stays
            // empty, and the service decides from the billing version alone.
            flag = this.GetInterfaceVersion(softwarePath, out retMsg);
            if (flag)
            {
                interfaceServerVersion = retMsg;
            }

            string currentTime = DateTime.Now.ToString(DateFormat.YMDHMS1);
            // Only the fourth dot-separated segment of each version is sent. "2.0.523.20211225"
            // becomes "20211225", and a value with fewer than four segments becomes an empty
            // string.
            AuthorityComponent authorityComponent = new AuthorityComponent
            {
                billing = softwareVersion.Split('.').Length > 3 ? softwareVersion.Split('.')[3] : string.Empty,
                component = interfaceServerVersion.Split('.').Length > 3 ? interfaceServerVersion.Split('.')[3] : string.Empty,
                timestamp = currentTime
            };

            string authorityComponentJson = JsonHelper.Instance.Serialize(authorityComponent);
            string roseKey = null;
            string originalText = null;
            string signature = null;
            DigitalEv.Instance.Encrypt(authorityComponentJson, out roseKey, out originalText, out signature);

            AuthorityMessage sendMessage = new AuthorityMessage
            {
                caller = "invoice_client",
                key = roseKey,
                text = originalText,
                signature = signature,
            };

            string param = JsonHelper.Instance.Serialize(sendMessage);

            //调用授权认证服务
            string retMsg2 = Linker.Instance.PostRequest(ServiceName.AuthorityComponent, param);

            if (string.IsNullOrEmpty(retMsg2))
            {
                retMsg = "检测开票插件版本信息失败！";
                return false;
            }

            //解密认证返回信息
            AuthorityMessage returnMessage = JsonHelper.Instance.Deserialize<AuthorityMessage>(retMsg2);
            roseKey = returnMessage.key;
            originalText = returnMessage.text;
            signature = returnMessage.signature;
            string returnInfoJson = DigitalEv.Instance.Decrypt(roseKey, originalText, signature);

            AuthorityReturnInfo authorityReturnInfo = JsonHelper.Instance.Deserialize<AuthorityReturnInfo>(returnInfoJson);

            // Any service code other than "0000" is a failure, and the server's message is used
            // when it has one.
            if (authorityReturnInfo.code != "0000")
            {
                retMsg = authorityReturnInfo.message ?? "检测开票插件版本信息失败";
                return false;
            }

            // A reply whose echoed time differs from the timestamp just sent is treated as
            // invalid.
            if (authorityReturnInfo.time != currentTime)
            {
                retMsg = "检测开票插件版本信息失败";
                return false;
            }

            // Empty data means the service reports no newer component, so nothing is downloaded
            // and the step succeeds.
            if (authorityReturnInfo.data == null || string.IsNullOrEmpty(authorityReturnInfo.data.ToString()))
            {
                return true;
            }

            // 服务器控件比当前目录控件新，则下载远程控件并运行
            flag = this.DownloadInterface(authorityReturnInfo.data.ToString(), out retMsg);

            if (!flag)
            {
                return false;
            }

            Process p = new Process();
            p.StartInfo.FileName = retMsg;
            // The package is run with silent-install switches and a response file path. That path
            // is TempShellFolder without the base directory that DownloadInterface uses, so it
            // resolves relative to the installer's working directory.
            p.StartInfo.Arguments = @"/s /f1""" + Catalog.TempShellFolder + @"setup.iss"" /f2""" + @""" /SILENT";
            p.Start();
            // Blocks until the installer exits. The exit code is not read, so this step reports
            // success whenever the package could be started.
            p.WaitForExit();
            return true;
        }

        /// <summary>
        /// 注册运行控件
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool RegisterInterface(string softwarePath, out string retMsg)
        {
            // Both files must exist before registration. The same check in GetInterfaceVersion
            // returns success when they are missing, but here it is a failure.
            retMsg = string.Empty;

            if (!File.Exists(softwarePath + SOFFile.InterfaceFile) || !File.Exists(softwarePath + SOFFile.SetupIni))
            {
                retMsg = "未找到开票控件或SetupIni文件，无法注册";
                return false;
            }

            string sysPath = "";
            char diskNo;
            // Uses the first drive from C to Z that has a Windows\System32 folder. If no drive has
            // one, sysPath is left pointing at Z.
            for (diskNo = 'C'; diskNo <= 'Z'; diskNo++)
            {
                sysPath = diskNo.ToString() + @":\Windows\System32\";
                if (Directory.Exists(sysPath))
                {
                    break;
                }
            }

            string CMDLine = string.Empty;

            string commandStr = string.Empty;

            // Builds one command line. It changes to the install directory, unregisters the
            // interface file and registers it again. If that registration fails, it unregisters
            // and registers each entry from setup.ini, skipping the first line, taking the first
            // token before '+', and returning exit code 1 if any of those fails.
            commandStr = sysPath + @"cmd.exe /c cd /d """ + softwarePath + @""" && ";

            commandStr += @"regsvr32 /u /s " + SOFFile.InterfaceFile + "&&";

            // A single %i is used because the command is typed into cmd's standard input and not
            // run from a batch file, where %%i would be needed.
            commandStr += @"regsvr32 /s " + SOFFile.InterfaceFile + @" ||for /f ""skip=1 delims=+ tokens=1,2 usebackq"" %i in ("""
                          + softwarePath
                          + @"setup.ini"") do (regsvr32 /u /s """ + @"%i"" && regsvr32 /s ""%i"")  ||exit /B 1 ";
        
            commandStr += @"";
            CMDLine = commandStr;

            // A cmd.exe started by name reads the command line from redirected input. Closing the
            // input stream after writing lets that shell reach end of input and exit.
            Process p = new Process();
            p.StartInfo.FileName = "cmd.exe";
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardInput = true;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = false;
            p.StartInfo.CreateNoWindow = true;
            p.Start();
            p.StandardInput.AutoFlush = true;
            p.StandardInput.WriteLine(CMDLine);
            p.StandardInput.Close();
            // Standard output is read to the end before WaitForExit, so the child cannot block on
            // a full output pipe while this method waits for it.
            p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            p.Close();

            // The command's exit status is never inspected, so this returns true whenever both
            // files existed.
            return true;
        }

        /// <summary>
        /// SOFRCA注册运行控件
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool RegisterSOF(out string retMsg)
        {
            // The helper executable must be in the application base directory. It is run there
            // with install and silent switches through cmd's standard input, in the same way as
            // RegisterInterface.
            retMsg = string.Empty;

            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + SOFFile.SOFRCAFile))
            {
                retMsg = "未找到SOFRCA.exe文件，无法注册";
                return false;
            }

            string CMDLine = string.Empty;

            string commandStr = string.Empty;

            commandStr += @"""" + AppDomain.CurrentDomain.BaseDirectory + @"SOFRCA.exe"" /i /s";

            commandStr += @"";
            CMDLine = commandStr;

            Process p = new Process();
            p.StartInfo.FileName = "cmd.exe";
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardInput = true;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = false;
            p.StartInfo.CreateNoWindow = true;
            p.Start();
            p.StandardInput.AutoFlush = true;
            p.StandardInput.WriteLine(CMDLine);
            p.StandardInput.Close();
            p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            p.Close();

            // As in RegisterInterface, the helper's result is not checked, so any run after the
            // existence check counts as success.
            return true;
        }

        /// <summary>
        /// 生成并插入服务端获取的注册码txt
        /// </summary>
        /// <param name="taxCode"></param>
        /// <param name="machineNo"></param>
        /// <param name="softwarePath"></param>
        /// <param name="retMsg"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool GenerateInterfaceRegFile(string taxCode, short machineNo, string softwarePath, out string retMsg)
        {
            // The download's retMsg is replaced later on every success path. If no code is
            // downloaded but a matching local file exists, the method still succeeds.
            retMsg = string.Empty;

            //远程获取注册码
            RegisterCode regCodeEntity = Linker.Instance.DownloadRegCodeFile(taxCode, machineNo.ToString(), out retMsg);

            // 恢复RFHX文件
            RestoreRFHX();

            #region 生成文件

            string fileNameSV = null;
            string fileNameSZ = null;
            string fileNameNX = null;
            string fileNameSM = null;
            string fileNameJX = null;
            string fileNameHB = null;

            DirectoryInfo Dir = new DirectoryInfo(softwarePath + SOFFile.CacheFolder);

            //删除纳税人识别号、税控号不符的RFHX文件，并获取符合条件的文件名

            FileInfo[] fiA = Dir.GetFiles("*.RFHX");
            foreach (FileInfo fin in fiA)
            {
                // Strips the five-character ".RFHX" extension and checks for the suffix taxCode
                // plus the machine number padded to three digits. With machine number 1 the name
                // must end in taxCode + "001". Files for other taxpayers or machines are deleted.
                if (fin.Name.Substring(0, fin.Name.Length - 5).EndsWith(taxCode + machineNo.ToString().PadLeft(3, '0')) == false)
                {
                    File.Delete(fin.FullName);
                }
                else if (fin.Name.StartsWith("SOFHZ"))
                {
                    // Every kept file is classified by its prefix and reduced to its first six
                    // characters. When several files share a prefix, the last one enumerated wins.
                    fileNameSV = fin.Name.Substring(0, 6);
                }
                else if (fin.Name.StartsWith("SOFSZ") || fin.Name.StartsWith("SOFTCT"))
                {
                    fileNameSZ = fin.Name.Substring(0, 6);
                }
                else if (fin.Name.StartsWith("SOFNX"))
                {
                    fileNameNX = fin.Name.Substring(0, "SOFNX".Length + 1);
                }
                else if (fin.Name.StartsWith("SOFSM"))
                {
                    fileNameSM = fin.Name.Substring(0, "SOFSM".Length + 1);
                }
                else if (fin.Name.StartsWith("SOFJX"))
                {
                    fileNameJX = fin.Name.Substring(0, "SOFJX".Length + 1);
                }
                else if (fin.Name.StartsWith("SOFHB"))
                {
                    fileNameHB = fin.Name.Substring(0, "SOFHB".Length + 1);
                }
            }

            // With no downloaded code, an existing matching file of any kind is enough to succeed,
            // and the existing files are left as they are.
            if (regCodeEntity == null)
            {
                if (!string.IsNullOrEmpty(fileNameSV) || !string.IsNullOrEmpty(fileNameSZ) || !string.IsNullOrEmpty(fileNameNX) || !string.IsNullOrEmpty(fileNameSM) || !string.IsNullOrEmpty(fileNameJX) || !string.IsNullOrEmpty(fileNameHB))
                {
                    return true;
                }

                retMsg = "没有获取到服务器相应的注册码";
                return false;
            }

            string overFileName = null;

            // Looks for a file that the new code would replace. An SM code checks HB, NX, JX and
            // then SZ, a JX code checks HB and then NX, and `??` takes the first one present.
            // Other codes never prompt.
            if (regCodeEntity.AppCode.StartsWith("SOFSM"))
            {
                overFileName = fileNameHB ?? fileNameNX ?? fileNameJX ?? fileNameSZ;
            }
            else if (regCodeEntity.AppCode.StartsWith("SOFJX"))
            {
                overFileName = fileNameHB ?? fileNameNX;
            }

            if (!string.IsNullOrEmpty(overFileName))
            {
                string str = "当前纳税人识别号、税控号下存在" + overFileName + "将" + regCodeEntity.AppCode + "覆盖，请确认是否可以覆盖";
                // Choosing Cancel keeps the existing file and still returns true, so Prepare
                // carries on without writing the new code.
                if (MessageBox.Show(str, "提示", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.Cancel)
                {
                    return true;
                }
            }

            // Writes the downloaded registration code under the install path. A write failure ends
            // Prepare with the message this call sets.
            bool flag = Linker.Instance.WriteBinaryFile(regCodeEntity, softwarePath, out retMsg);

            if (!flag)
            {
                return false;
            }

            return true;

            #endregion
        }

        /// <summary>
        /// 备份RFHX文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BackupRFHX()
        {
            //对RFHX文件执行改名备份
            try
            {
                // Uses the path stored by Prepare. Before Prepare has run, the directory is built
                // from a null field and resolves relative to the working directory.
                DirectoryInfo Dir = new DirectoryInfo(this.currentSoftwarePath + SOFFile.CacheFolder);

                FileInfo[] rfhxs = Dir.GetFiles("*.RFHX");

                foreach (FileInfo fin in rfhxs)
                {
                    // Only SM, JX and HB files are backed up, so other registration files stay
                    // active.
                    if (!fin.Name.StartsWith("SOFSM") && !fin.Name.StartsWith("SOFJX") && !fin.Name.StartsWith("SOFHB"))
                    {
                        continue;
                    }

                    string fileName = fin.FullName + "bak";

                    // An older backup of the same name is deleted first, so MoveTo does not fail
                    // on an existing target.
                    System.IO.File.Delete(fileName);
                    fin.MoveTo(fileName);
                }
            }
            catch
            {
                // Any exception ends the loop silently. Files already renamed stay renamed, and
                // the rest stay in place.
                return;
            }
        }

        /// <summary>
        /// 还原RFHX文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RestoreRFHX()
        {
            //对备份的RFHX文件执行改名还原
            try
            {
                // This reverses BackupRFHX for the same three prefixes. Like BackupRFHX, it
                // depends on currentSoftwarePath, which Prepare sets.
                DirectoryInfo Dir = new DirectoryInfo(this.currentSoftwarePath + SOFFile.CacheFolder);

                FileInfo[] rfhxs = Dir.GetFiles("*.RFHXbak");

                foreach (FileInfo fin in rfhxs)
                {
                    if (!fin.Name.StartsWith("SOFSM") && !fin.Name.StartsWith("SOFJX") && !fin.Name.StartsWith("SOFHB"))
                    {
                        continue;
                    }

                    // Removes the trailing "bak", so "X.RFHXbak" becomes "X.RFHX". Any current
                    // file of that name is deleted first, which means the backup replaces it.
                    string fileName = fin.FullName.Substring(0, fin.FullName.Length - "bak".Length);

                    System.IO.File.Delete(fileName);
                    fin.MoveTo(fileName);
                }
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// 检测并生成Check_PropertyClass.IW5
        /// </summary>
        /// <param name="softwarePath"></param>
        /// <param name="retMsg"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool GenerateCommodityCode(string softwarePath, out string retMsg)
        {
            // Builds the table file only once. If the file already exists, the database is not
            // read.
            retMsg = string.Empty;

            try
            {
                string fileName = softwarePath + SOFFile.CheckPropertyClass;

                // 判断文件是否存在，存在则不操作
                if (File.Exists(fileName))
                {
                    return true;
                }

                string sql = "SELECT * FROM SOFP_PClass";
                string dbAbsPath = softwarePath + SOFFile.CheckPropertyClassDB;
                string dbPassword = "opw";

                // 如果文件不存在则创建
                DataTable dt = SQLiteHelper.Instance.Query(sql, dbAbsPath, dbPassword);

                // The output starts with two comment lines and the column header row, and then has
                // one line per database row, all joined with the shared column separator.
                StringBuilder sb = new StringBuilder();
                sb.Append("/*商品名称和税收分类编码一一对应关系支持导入(编码|名称)和导出功能*/");
                sb.Append(Catalog.TempShellEnter);
                sb.Append("/*税收分类编码|商品名称|税率*/");
                sb.Append(Catalog.TempShellEnter);
                sb.Append(ExcelHelper.Instance.HeaderRow);
                sb.Append(Catalog.TempShellEnter);
                foreach (DataRow dr in dt.Rows)
                {
                    string isLeaf = dr["IsLeaf"].ToString().Trim();
                    string pClass = dr["PClass"].ToString().Trim();
                    string class1No = dr["Class1No"].ToString().Trim();
                    string class1Name = dr["Class1Name"].ToString().Trim();
                    string class2No = dr["Class2No"].ToString().Trim();
                    string class2Name = dr["Class2Name"].ToString().Trim();
                    string class3No = dr["Class3No"].ToString().Trim();
                    string class3Name = dr["Class3Name"].ToString().Trim();
                    string class4No = dr["Class4No"].ToString().Trim();
                    string class4Name = dr["Class4Name"].ToString().Trim();
                    string class5No = dr["Class5No"].ToString().Trim();
                    string class5Name = dr["Class5Name"].ToString().Trim();
                    string class6No = dr["Class6No"].ToString().Trim();
                    string class6Name = dr["Class6Name"].ToString().Trim();
                    string className = dr["ClassName"].ToString().Trim();
                    string aliasName = dr["AliasName"].ToString().Trim();
                    string taxRate = dr["TaxRate"].ToString().Trim();
                    string remark = string.Empty;

                    // Rows whose IsLeaf is "0000" produce a short line: PClass, Class1No and a
                    // trailing separator. All other rows produce seventeen fields, ending with the
                    // remark, which is always empty.
                    if (isLeaf == "0000")
                    {
                        sb.Append(pClass);
                        sb.Append(ExcelHelper.Instance.ColumnSeperator);
                        sb.Append(class1No);
                        sb.Append(ExcelHelper.Instance.ColumnSeperator);
                        sb.Append(Catalog.TempShellEnter);
                    }
                    else
                    {
                        sb.Append(pClass);
                        sb.Append(ExcelHelper.Instance.ColumnSeperator);
                        sb.Append(class1No);
                        sb.Append(ExcelHelper.Instance.ColumnSeperator);
                        sb.Append(class1Name);
                        sb.Append(ExcelHelper.Instance.ColumnSeperator);
                        sb.Append(class2No);
                        sb.Append(ExcelHelper.Instance.ColumnSeperator);
                        sb.Append(class2Name);
                        sb.Append(ExcelHelper.Instance.ColumnSeperator);
                        sb.Append(class3No);
                        sb.Append(ExcelHelper.Instance.ColumnSeperator);
                        sb.Append(class3Name);
                        sb.Append(ExcelHelper.Instance.ColumnSeperator);
                        sb.Append(class4No);
                        sb.Append(ExcelHelper.Instance.ColumnSeperator);
                        sb.Append(class4Name);
                        sb.Append(ExcelHelper.Instance.ColumnSeperator);
                        sb.Append(class5No);
                        sb.Append(ExcelHelper.Instance.ColumnSeperator);
                        sb.Append(class5Name);
                        sb.Append(ExcelHelper.Instance.ColumnSeperator);
                        sb.Append(class6No);
                        sb.Append(ExcelHelper.Instance.ColumnSeperator);
                        sb.Append(class6Name);
                        sb.Append(ExcelHelper.Instance.ColumnSeperator);
                        sb.Append(className);
                        sb.Append(ExcelHelper.Instance.ColumnSeperator);
                        sb.Append(aliasName);
                        sb.Append(ExcelHelper.Instance.ColumnSeperator);
                        sb.Append(taxRate);
                        sb.Append(ExcelHelper.Instance.ColumnSeperator);
                        sb.Append(remark);
                        sb.Append(Catalog.TempShellEnter);
                    }
                }

                // Passing false makes the writer create the file or truncate it. Encoding.Default
                // writes the text in the system's ANSI code page.
                using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.Default))
                {
                    sw.Write(sb.ToString());
                }
            }
            catch
            {
                // Any exception, from the query or the write, fails the step with an empty
                // message.
                retMsg = "";
                return false;
            }

            return true;
        }

        /// <summary>
        /// 修复进程获取问题
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FixGetParentProcessInfo()
        {
            // The flag is set before the background work starts, so a process runs the command at
            // most once, even if that run fails.
            if (this.isGetParentProcessInfoFixed)
            {
                return;
            }

            this.isGetParentProcessInfoFixed = true;

            BackgroundWorker backgroundWorker = new BackgroundWorker();

            // 防止跨线程调用UI线程
            backgroundWorker.DoWork += (s, e) =>
            {
                try
                {
                    // Writes a reg add command into cmd's standard input. The command sets a
                    // per-user DWORD value to 1 and forces an overwrite. Any failure is swallowed.
                    string CMDLine = string.Empty;
                    string commandStr = string.Empty;

                    commandStr += @"reg add ""HKCU\Software\Microsoft\Internet Explorer\Main"" /v DisableFirstRunCustomize /t REG_DWORD /d 1 /f";

                    commandStr += @"";
                    CMDLine = commandStr;

                    Process p = new Process();
                    p.StartInfo.FileName = "cmd.exe";
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.RedirectStandardInput = true;
                    p.StartInfo.RedirectStandardOutput = true;
                    p.StartInfo.RedirectStandardError = false;
                    p.StartInfo.CreateNoWindow = true;
                    p.Start();
                    p.StandardInput.AutoFlush = true;
                    p.StandardInput.WriteLine(CMDLine);
                    p.StandardInput.Close();
                    p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    p.Close();
                }
                catch
                {

                }
            };

            // Returns immediately. The caller does not wait for the registry change and is not
            // told how it ended.
            backgroundWorker.RunWorkerAsync();
        }
        #endregion

        #region 私有函数

        /// <summary>
        /// The constructor is public and does nothing, so other instances can be created besides
        /// the shared one. Each such instance has its own path and fix flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EnvironmentBLL()
        {

        }

        /// <summary>
        /// 解决C++DLL调用问题
        /// </summary>
        /// <param name="n"></param>
        /// <param name="mask"></param>
        /// <returns></returns>
        [DllImport("msvcr100.dll", EntryPoint = "_controlfp", CallingConvention = CallingConvention.Cdecl)]
        private static extern int _controlfp(int n, int mask);

        #endregion
    }
}
