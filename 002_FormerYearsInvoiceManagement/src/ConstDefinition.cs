/*
 * Holds process-wide static settings that any code can read or assign: the user tax code, the
 * database name, two ini file paths, a version number and two fixed passwords. Nothing validates
 * or locks these values, so the last assignment wins for every reader.
 */
namespace FormerYearsInvoiceManagement
{
    /// <summary>
    /// 包含程序中的常量定义
    /// </summary>
    public class ConstDefinition
    {
        private static string configINIPath = string.Empty;
        private static string configdateINIPath = string.Empty;
        /// <summary>
        /// Stays 0 until fwskVersion is assigned.
        /// </summary>
        private static short fwskVersionValue = 0;
        private static string userTaxcodeValue = string.Empty;
        private static readonly string fwkpDatabasePassword = "<fwkp-db-password>";
        /// <summary>
        /// Read from application settings when the class is first used; if the key is absent, the
        /// ?? gives an empty string. The dbName setter can later replace it.
        /// </summary>
        private static string dbNameValue = System.Configuration.ConfigurationManager.AppSettings["TicketSelect.ConstDefinition"] ?? "";

        /// <summary>
        /// 用户税号
        /// </summary>
        public static string userTaxcode
        {
            get
            {
                return userTaxcodeValue;
            }
            set
            {
                userTaxcodeValue = value;
            }
        }

        /// <summary>
        /// 数据库密码
        /// </summary>
        public static string dbPassword
        {
            get
            {
                // Has no setter and no backing field, so every read returns the same literal.
                // FwkpDatabasePassword instead reads a readonly field.
                return "<db-password>";
            }
        }

        /// <summary>
        /// 数据库名
        /// </summary>
        public static string dbName
        {
            get
            {
                return dbNameValue;
            }
            set
            {
                dbNameValue = value;
            }
        }

        /// <summary>
        /// fwsk的config.ini路径
        /// </summary>
        public static string configINIDirectory
        {
            get
            {
                return configINIPath;
            }
            // Any string is accepted as-is. An unset path reads as an empty string, not null.
            set
            {
                configINIPath = value;
            }
        }

        /// <summary>
        /// fwsk的configdate.ini路径
        /// </summary>
        public static string configdateINIDirectory
        {
            get
            {
                return configdateINIPath;
            }
            set
            {
                configdateINIPath = value;
            }
        }

        #region 商品和服务税收分类编码表使用的全局变量
        /// <summary>
        /// 全税通对象版本
        /// </summary>
        public static short fwskVersion
        {
            get
            {
                return fwskVersionValue;
            }
            // Being a short, the value is limited to -32768 through 32767.
            set
            {
                fwskVersionValue = value;
            }
        }
        #endregion
        
        /// <summary>
        /// FWKP数据库密码
        /// </summary>
        public static string FwkpDatabasePassword
        {
            get
            {
                return fwkpDatabasePassword;
            }
        }

    }
}
