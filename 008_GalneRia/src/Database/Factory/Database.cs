/*
 * Builds provider-specific connection strings for SQL Server, Oracle, Access, Excel and MySQL, and
 * turns a provider type into an object that implements IDataAccess. Each builder checks that its
 * required arguments are non-empty, then joins fixed provider keywords with the caller's values
 * into a semicolon-separated key=value string. When a required argument is missing, a builder
 * returns string.Empty rather than throwing, so callers should check for an empty result.
 * DataAccessFactory takes a connection string, such as one built here, with a DBProviderTypes
 * value and passes it to the matching data access class. GetDBProviderType parses the provider
 * type from text.
 */
using System;


using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace GalneRia.Database.Factory
{
    /*****************************************  
     * 类名: ConnectionStringHelper 
     * 功能: 创建数据库连接字符串帮助类
     *****************************************/
    public sealed class ConnectionStringHelper
    {
        /// <summary>
        /// The class has only static members, so the private constructor stops anyone from creating
        /// an instance.
        /// </summary>
        private ConnectionStringHelper()
        {

        }

        public static string CreateSqlConnectionString(string server, string database, string userId, string password)
        {
            // The four-argument form forwards to the five-argument form and passes "2666" as the
            // timeout string.
            return CreateSqlConnectionString(server, database, userId, password, "2666");
        }

        /// <summary>
        /// Values are joined as they are, without quoting or escaping. A value that contains a
        /// semicolon would therefore split into extra keys.
        /// </summary>
        public static string CreateSqlConnectionString(string server, string database, string userId, string password, string timeout)
        {
            string constr = string.Empty;
            // The password is not checked. Concatenating a null password in C# gives "Password=;",
            // so an empty password is still allowed.
            if (!string.IsNullOrEmpty(server) && !string.IsNullOrEmpty(database) && !string.IsNullOrEmpty(userId))
            {
                constr = @"Provider=SQLOLEDB.1;"
                            + @"Server=" + server + ";"
                            + @"Database=" + database + ";"
                            + @"User Id=" + userId + ";"
                            + @"Password=" + password + ";"
                            + @"Connect Timeout=" + timeout + ";";
            }
            return constr;
        }

        /// <summary>
        /// Builds a Windows-authentication string: Integrated Security=SSPI takes the place of User
        /// Id and Password.
        /// </summary>
        public static string CreateSqlConnectionString(string server, string database)
        {
            string constr = string.Empty;
            if (!string.IsNullOrEmpty(server) && !string.IsNullOrEmpty(database))
            {
                constr = @"Provider=SQLOLEDB.1;"
                            + @"Server=" + server + ";"
                            + @"Database=" + database + ";"
                            + @"Integrated Security=SSPI;";
            }
            return constr;
        }

        /// <summary>
        /// Same checks as the SQL user/password form, but it uses the Data Source key instead of
        /// Server and adds an OLE DB Services setting.
        /// </summary>
        public static string CreateSqlOleDBConnectionString(string dataSource, string database, string userId, string password)
        {
            string constr = string.Empty;
            if (!string.IsNullOrEmpty(dataSource) && !string.IsNullOrEmpty(database) && !string.IsNullOrEmpty(userId))
            {
                constr = @"Provider=SQLOLEDB.1;"
                            + @"Data Source=" + dataSource + ";"
                            + @"Database=" + database + ";"
                            + @"User Id=" + userId + ";"
                            + @"Password=" + password + ";"
                            + @"OLE DB Services=-4;";
            }
            return constr;
        }

        /// <summary>
        /// Windows-authentication form of the Data Source variant. Only dataSource and database are
        /// required.
        /// </summary>
        public static string CreateSqlOleDBConnectionString(string dataSource, string database)
        {
            string constr = string.Empty;
            if (!string.IsNullOrEmpty(dataSource) && !string.IsNullOrEmpty(database))
            {
                constr = @"Provider=SQLOLEDB.1;"
                            + @"Data Source=" + dataSource + ";"
                            + @"Database=" + database + ";"
                            + @"Integrated Security=SSPI;";
            }
            return constr;
        }

        /// <summary>
        /// Only dataSource is required. Authentication comes from Integrated Security=yes, not from
        /// a user and password.
        /// </summary>
        public static string CreateOracleConnectionString(string dataSource)
        {
            string constr = string.Empty;
            if (!string.IsNullOrEmpty(dataSource))
            {
                constr = @"Provider=OraOLEDB.Oracle.1;"
                            + @"Data Source=" + dataSource + ";"
                            + "Integrated Security=yes;";
            }
            return constr;
        }

        /// <summary>
        /// Requires dataSource and userId. The password may be null or empty.
        /// </summary>
        public static string CreateOracleConnectionString(string dataSource, string userId, string password)
        {
            string constr = string.Empty;
            if (!string.IsNullOrEmpty(dataSource) && !string.IsNullOrEmpty(userId))
            {
                constr = @"Provider=OraOLEDB.Oracle.1;"
                            + @"Data Source=" + dataSource + ";"
                            + @"User Id=" + userId + ";"
                            + @"Password=" + password + ";";
            }
            return constr;
        }

        /// <summary>
        /// Builds exactly the same string as the three-argument CreateOracleConnectionString, so
        /// either one can be used.
        /// </summary>
        public static string CreateOracleOleDBConnectionString(string dataSource, string userId, string password)
        {
            string constr = string.Empty;
            if (!string.IsNullOrEmpty(dataSource) && !string.IsNullOrEmpty(userId))
            {
                constr = @"Provider=OraOLEDB.Oracle.1;"
                            + @"Data Source=" + dataSource + ";"
                            + @"User Id=" + userId + ";"
                            + @"Password=" + password + ";";
            }
            return constr;
        }

        /// <summary>
        /// Builds exactly the same string as the single-argument CreateOracleConnectionString.
        /// </summary>
        public static string CreateOracleOleDBConnectionString(string dataSource)
        {
            string constr = string.Empty;
            if (!string.IsNullOrEmpty(dataSource))
            {
                constr = @"Provider=OraOLEDB.Oracle.1;"
                            + @"Data Source=" + dataSource + ";"
                            + @"Integrated Security=yes;";
            }
            return constr;
        }

        /// <summary>
        /// The same name value goes into both DSN and DBQ.
        /// </summary>
        public static string CreateAccessOdbcConnectionString(string name, string userId, string password)
        {
            string constr = string.Empty;
            if (!string.IsNullOrEmpty(name))
            {
                // An empty userId is replaced with "admin" so that UID always has a value. The
                // password is left as given.
                if (string.IsNullOrEmpty(userId))
                {
                    userId = "admin";
                }
                constr = @"DRIVER={Microsoft Access Driver (*.mdb)};"
                            + @"DSN=" + name + @";"
                            + @"DBQ=" + name + @";"
                            + @"UID=" + userId + @";"
                            + @"PWD=" + password + @";";
            }
            return constr;
        }

        /// <summary>
        /// Only dataSource is required. An empty userId falls back to "admin", the same as in the
        /// ODBC Access builder.
        /// </summary>
        public static string CreateAccessOleDBConnectionString(string dataSource, string userId, string password)
        {
            string constr = string.Empty;
            if (!string.IsNullOrEmpty(dataSource))
            {
                if (string.IsNullOrEmpty(userId))
                {
                    userId = "admin";
                }
                constr = @"Provider=Microsoft.Jet.OLEDB.4.0;"
                            + @"Data Source=" + dataSource + @";"
                            + @"User Id=" + userId + @";"
                            + @"Password=" + password + @";";
            }
            return constr;
        }

        /// <summary>
        /// defaultDir is not checked. An empty or null value produces "DBQ=;".
        /// </summary>
        public static string CreateExcelOdbcConnectionString(string name, string defaultDir)
        {
            string constr = string.Empty;
            if (!string.IsNullOrEmpty(name))
            {
                constr = @"DRIVER={Microsoft Excel Driver (*.xls)};"
                            + @"DSN=" + name + @";"
                            + @"DBQ=" + defaultDir + @";";
            }
            return constr;
        }

        /// <summary>
        /// Gets the folder for the two-argument overload from the path passed in as name.
        /// </summary>
        public static string CreateExcelOdbcConnectionString(string name)
        {
            string defaultDir = string.Empty;
            if (string.IsNullOrEmpty(name))
                return string.Empty;
            // The directory that contains name becomes the DBQ value. For example,
            // "C:\data\book.xls" gives "C:\data".
            defaultDir = System.IO.Directory.GetParent(name).ToString();
            return CreateExcelOdbcConnectionString(name, defaultDir);
        }

        /// <summary>
        /// Each empty optional argument gets a default: excelVersion becomes "Excel 8.0",
        /// hasFirstRow becomes "YES" and mix becomes "0". Only dataSource is required.
        /// </summary>
        public static string CreateExcelOleDBConnectionStringFor2003(string dataSource, string excelVersion, string hasFirstRow, string mix)
        {
            string constr = string.Empty;

            if (!string.IsNullOrEmpty(dataSource))
            {
                if (string.IsNullOrEmpty(excelVersion))
                {
                    excelVersion = "Excel 8.0";
                }

                if (string.IsNullOrEmpty(hasFirstRow))
                {
                    hasFirstRow = "YES";
                }
                if (string.IsNullOrEmpty(mix))
                {
                    mix = "0";
                }

                // The doubled quotes in the verbatim strings produce literal quote marks. They
                // wrap the inner options, so their own semicolons stay inside one value. With the
                // defaults, the result is Extended Properties="Excel 8.0;HDR=YES;IMEX=0";
                constr = @"Provider=Microsoft.Jet.OLEDB.4.0;"
                            + @"Data Source=" + dataSource + @";"
                            + @"Extended Properties=""" + excelVersion + ";HDR=" + hasFirstRow + ";"
                            + @"IMEX="+mix+@""";";
            }
            return constr;
        }

        /// <summary>
        /// Same logic as the 2003 builder, but it uses the ACE provider and defaults excelVersion
        /// to "Excel 12.0 XML".
        /// </summary>
        public static string CreateExcelOleDBConnectionStringFor2007(string dataSource, string excelVersion, string hasFirstRow, string mix)
        {
            string constr = string.Empty;

            if (!string.IsNullOrEmpty(dataSource))
            {
                if (string.IsNullOrEmpty(excelVersion))
                {
                    excelVersion = "Excel 12.0 XML";
                }

                if (string.IsNullOrEmpty(hasFirstRow))
                {
                    hasFirstRow = "YES";
                }
                if (string.IsNullOrEmpty(mix))
                {
                    mix = "0";
                }

                // With the defaults, the result is Extended Properties="Excel 12.0
                // XML;HDR=YES;IMEX=0"; with the same quoting as the 2003 form.
                constr = @"Provider=Microsoft.ACE.OLEDB.12.0;"
                            + @"Data Source=" + dataSource + @";"
                            + @"Extended Properties=""" + excelVersion + ";HDR=" + hasFirstRow + ";"
                            + @"IMEX=" + mix + @""";";
            }
            return constr;
        }

        /// <summary>
        /// Requires dataSource and userId. The password may be empty.
        /// </summary>
        public static string CreateMySqlOleDBConnectionString(string dataSource, string userId, string password)
        {
            string constr = string.Empty;
            if (!string.IsNullOrEmpty(dataSource) && !string.IsNullOrEmpty(userId))
            {
                constr = @"Provider=MySqlprov;"
                            + @"Data Source=" + dataSource + ";"
                            + @"User Id=" + userId + ";"
                            + @"Password=" + password + ";";
            }
            return constr;
        }

        /// <summary>
        /// Requires server, database and userId. It adds a fixed "No Schema=false;" at the end.
        /// </summary>
        public static string CreateMySqlConnectionString(string server, string database, string userId, string password)
        {
            string constr = string.Empty;
            if (!string.IsNullOrEmpty(server) && !string.IsNullOrEmpty(database) && !string.IsNullOrEmpty(userId))
            {
                constr = @"Provider=MySqlprov;"
                            + @"Server=" + server + ";"
                            + @"Database=" + database + ";"
                            + @"User Id=" + userId + ";"
                            + @"Password=" + password + ";"
                            + @"No Schema=false;";
            }
            return constr;
        }

        /// <summary>
        /// The parameter order differs from the other builders: userName comes before password and
        /// database. This form has no Provider key.
        /// </summary>
        public static string CreateMySqlClientConnectionString(string server, string userName, string password, string database)
        {
            string constr = string.Empty;
            if (!string.IsNullOrEmpty(server) && !string.IsNullOrEmpty(database) && !string.IsNullOrEmpty(userName))
            {
                constr = @"Server=" + server + ";"
                            + @"User Id=" + userName + ";"
                            + @"Password=" + password + ";"
                            + @"Database=" + database + ";";
            }
            return constr;
        }
    }

    /// <summary>
    /// 数据库访问抽象工厂模式的工程
    ///    
    /// 根据数据提供程序类型和数据库连接字符串返回一个数据访问对象。
    /// </summary>
    public sealed class DataAccessFactory
    {

        /// <summary>
        /// 构造函数，防止对该类进行实例化
        /// </summary>
        private DataAccessFactory()
        {
        }

        /// <summary>
        /// 创建一个专门用来访问数据库的对象，被称为数据库访问类。
        /// </summary>
        /// <param name="connection">数据库连接字符串</param>
        /// <param name="type">数据库类型</param>
        /// <returns>返回数据访问对象</returns>
        public static IDataAccess CreateDataAccess(string connection, DBProviderTypes type)
        {
            // Starts as null. It stays null when no case assigns it, so callers may receive null.
            IDataAccess database = null;

            // Each case passes the connection string unchanged to the CreateConnect method of the
            // chosen class.
            switch (type)
            {
                case DBProviderTypes.SqlProvider:
                    database = SqlDataAccess.CreateConnect(connection);
                    break;
                case DBProviderTypes.OleDBProvider:
                    database = OleDBDataAccess.CreateConnect(connection);
                    break;
                case DBProviderTypes.OracleProvider:
                    database = OracleDataAccess.CreateConnect(connection);
                    break;
                case DBProviderTypes.OdbcProvider:
                    database = OdbcDataAccess.CreateConnect(connection);
                    break;
                case DBProviderTypes.MySqlProvider:
                    database = MySqlDataAccess.CreateConnect(connection);
                    break;
                case DBProviderTypes.SqliteProvider:
                    database = SQLiteDataAccess.CreateConnect(connection);
                    break;
                // XmlDataProvider assigns nothing, so this type returns null.
                case DBProviderTypes.XmlDataProvider:
                    break;
                // Any value without its own case, including an integer cast to DBProviderTypes
                // that is not a defined member, falls back to the SQL Server data access class.
                default:
                    database = SqlDataAccess.CreateConnect(connection);
                    break;
            }
            return database;
        }

        /// <summary>
        /// 从string类型的字符串获得对应的数据库类型
        /// </summary>
        /// <param name="type">传入的字符</param>
        /// <returns>数据库类型对象</returns>
        public static DBProviderTypes GetDBProviderType(string type)
        {
            // The match is case-sensitive because ignoreCase is false. A name that is not a member
            // throws ArgumentException, and null throws ArgumentNullException. A numeric string
            // such as "0" is parsed as the underlying value, even when no member has that value.
            object o = Enum.Parse(typeof(DBProviderTypes), type, false);
            return (DBProviderTypes)o;
        }
    }
}
