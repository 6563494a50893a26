/*
 * Holds string constants shared by the invoicing code: registry keys and value names, file names,
 * setup.ini section and key texts, a timestamp format, and test values. CompanyInfoKey ends with a
 * backslash so that the tax code and machine number can be appended directly. The SOFBilling keys
 * include their trailing '=', so the value of a setup.ini line is whatever follows the key.
 */
namespace InvoiceUI.Common
{
    /// <summary>
    /// 开票软件的注册表位置与临时目录
    /// </summary>
    internal static class Catalog
    {
        /// <summary>
        /// HKLM下开票软件当前使用的安装信息
        /// </summary>
        public const string SoftwareKey = @"SOFTWARE\SOF\Billing";

        /// <summary>
        /// HKLM下各纳税人的安装信息，其下为 {税号}\{机器号}
        /// </summary>
        public const string CompanyInfoKey = @"SOFTWARE\SOF\Company\";

        /// <summary>
        /// Scheme prefix that gets a host name appended to it.
        /// </summary>
        public const string HttpHead = "http://";

        /// <summary>
        /// 运行控件安装包的下载目录（程序目录下）
        /// </summary>
        public const string TempShellFolder = @"TempShell\";

        /// <summary>
        /// Windows line break, CR followed by LF.
        /// </summary>
        public const string TempShellEnter = "\r\n";
    }

    /// <summary>
    /// 开票软件安装信息的注册表值名
    /// </summary>
    internal static class Node
    {
        /// <summary>
        /// Each registry value name is spelled the same as its constant.
        /// </summary>
        public const string CompanyName = "CompanyName";
        public const string MachineNo = "MachineNo";
        public const string KeyNumber = "KeyNumber";
        public const string KeyfreeNumber = "KeyfreeNumber";
        public const string InstallPath = "InstallPath";

        /// <summary>
        /// 开票软件版本 a.b.c.d
        /// </summary>
        public const string CheckDeviceID = "CheckDeviceID";
    }

    /// <summary>
    /// 开票软件目录下的文件（相对安装目录 InstallPath）
    /// </summary>
    internal static class SOFFile
    {
        /// <summary>
        /// These file names are relative to InstallPath; except for SOFRCAFile, combine them with
        /// that registry value before opening.
        /// </summary>
        public const string InterfaceFile = "SOFInterface.dll";
        public const string SetupIni = "setup.ini";
        /// <summary>
        /// 在本程序目录下
        /// </summary>
        public const string SOFRCAFile = "SOFRCA.exe";
        /// <summary>
        /// 注册码文件(.RFHX)所在目录：安装目录本身，下载的注册码也写在这里
        /// </summary>
        public const string CacheFolder = "";
        public const string CheckPropertyClass = "Check_PropertyClass.IW5";
        public const string CheckPropertyClassDB = "SOFPClass.db";
    }

    /// <summary>
    /// setup.ini 中组件节的节名
    /// </summary>
    internal static class SOFluser
    {
        public const string SOFName = "SOFluser";
    }

    /// <summary>
    /// setup.ini 组件节的四个键；Name 为 NameValue 的节，其 Address 为运行控件版本
    /// </summary>
    internal static class SOFBilling
    {
        public const string NameKey = "Name=";
        public const string AddressKey = "Address=";
        public const string PathKey = "Path=";
        public const string EnabledKey = "Enabled=";
        public const string NameValue = "SOFBilling";
    }

    internal static class DateFormat
    {
        /// <summary>
        /// Fourteen fixed-width digits from year down to second with no separators, so strings in
        /// this format sort in time order.
        /// </summary>
        public const string YMDHMS1 = "yyyyMMddHHmmss";
    }

    /// <summary>
    /// 授权测试（EnvironmentBLL.AuthorityCheckTest）所用的授权码与税号
    /// </summary>
    internal static class CX
    {
        public const string code = "000000";
        public const string taxCode = "000000000000000";
    }
}
