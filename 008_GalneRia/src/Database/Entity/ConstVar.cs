namespace GalneRia.Database.Entity
{
    /// <summary>
    /// 常量: the configuration file and the element names BaseData reads from its
    /// Alritec.Fwkpt/Configurations section.
    /// </summary>
    public sealed class ConstVar
    {
        /// <summary>
        /// 配置文件名; BaseData appends it to a folder by plain concatenation, so it carries
        /// its own leading separator.
        /// </summary>
        public const string ServerProperties_ConfigFile = @"\ServerProperties.config";
        public const string Connect = "Connect";
        public const string ProviderType = "ProviderType";
        public const string OwnerType = "OwnerType";
        /// <summary>
        /// 下载的临时文件, used when no target file is given.
        /// </summary>
        public static readonly string Temp_DownboldFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Temp_DownloadFile.tmp");

        private ConstVar()
        {
        }
    }
}
