/*
 * Sets up the request base address and wraps the calls that fetch and store a registration
 * license. On first use the constructor reads the ADDR column from the first row of T_BASEINFO in
 * a local SQLite file, falls back to a fixed URL, and passes the result to LinkFunctions.
 * DownloadRegCodeFile sends the tax code, its encrypted form and the machine number to GetRegCode
 * and unpacks the reply envelope into a RegisterCode. WriteBinaryFile decodes that object's Base64
 * license into a file that must lie inside the given directory. Failures come back as null or
 * false, with the reason in retMsg.
 */
using InvoiceUI.Model;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;

namespace InvoiceUI.Common
{
    class Linker
    {
        static Linker instance = new Linker();
        public static Linker Instance => instance;

        Linker()
        {
            string column = "ADDR";
            // The database lives under the application's base directory; without that file the
            // fixed address below is used.
            string path = AppDomain.CurrentDomain.BaseDirectory + "rpttools/addr0/addr.db";
            string sql = "select * from T_BASEINFO";
            string ADDR = "https://invoice-service.example/api";//基础信息获取固定地址
            if (File.Exists(path))
            {
                DataTable dataTable = SQLiteHelper.Instance.Query(sql, path, string.Empty);
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    // Only the first row's ADDR value replaces the default; an empty or null table
                    // keeps the default.
                    ADDR = dataTable.Rows[0]["ADDR"].ToString();
                }
            }
            // Runs once, on first use of Linker, so LinkFunctions has a base address before any
            // request goes through Linker.
            LinkFunctions.Instance.SetBaseAddress(ADDR);
        }

        public string PostRequest(string interfaceName, string request, params string[] parameters)
        {
            return LinkFunctions.Instance.PostRequest(interfaceName, request, parameters);
        }

        public RegisterCode DownloadRegCodeFile(string taxCode,string machineNO,out string retMsg)
        {
            retMsg = string.Empty;
            try
            {
                // The tax code is sent both plain and encrypted by DESEncrypt; with the machine
                // number these fill the three GetRegCode placeholders in order.
                string encryptString = DESEncrypt.Instance.EncryptString(taxCode);
                string result = LinkFunctions.Instance.GetRequest("GetRegCode", taxCode, encryptString, machineNO);
                AuthorityReturnInfo retInfo = JsonHelper.Instance.Deserialize<AuthorityReturnInfo>(result);
                // A code other than "200" returns null with the server message; a "200" reply
                // without data returns null with an empty retMsg.
                if (retInfo.code != "200")
                {
                    retMsg = retInfo.message;
                    return null;
                }
                else
                {
                    if (retInfo.data == null)
                    {
                        return null;
                    }
                    // data is turned back into text and parsed a second time, this time into
                    // RegisterCode.
                    RegisterCode regCode = JsonHelper.Instance.Deserialize<RegisterCode>(retInfo.data.ToString());
                    return regCode;
                }
            }
            catch (Exception ex)
            {
                // Network, format and parse errors all become a null result carrying the exception
                // message.
                retMsg = ex.Message;
                return null;
            }
        }


        public bool WriteBinaryFile(RegisterCode regCode, string localPath,out string retMsg)
        {
            retMsg = string.Empty;
            if (regCode!=null)
            {
                try
                {
                    // Both paths are resolved in full so the check below compares real locations:
                    // localPath C:\lic with name a.lic gives C:\lic\a.lic and passes, while
                    // ..\a.lic resolves to C:\a.lic and is rejected.
                    string baseDir = Path.GetFullPath(localPath + @"\");
                    if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        baseDir += Path.DirectorySeparatorChar;
                    }
                    string targetFile = Path.GetFullPath(localPath + @"\" + regCode.LicenseFileName);
                    // The target must lie inside baseDir and add a name to it; an empty name
                    // resolves to the directory itself and fails the length test.
                    if (!targetFile.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) || targetFile.Length <= baseDir.Length)
                    {
                        retMsg = "Invalid license file name: " + regCode.LicenseFileName;
                        return false;
                    }
                    // FileMode.Create replaces an existing file of the same name.
                    FileStream fileStream = new FileStream(targetFile, FileMode.Create, FileAccess.Write);
                    //实例化写操作对象
                    BinaryWriter binaryWriter = new BinaryWriter(fileStream);
                    //进行二进制转换
                    byte[] bit = Convert.FromBase64String(regCode.LicenseFile);
                    //循环写入字节
                    for (int i = 0; i < bit.Length; i++)
                    {
                        binaryWriter.Write(bit[i]);
                    }
                    fileStream.Close();
                    binaryWriter.Close();
                }
                catch(Exception ex)
                {
                    retMsg = ex.Message;
                    return false;
                }
            }
            // A null regCode writes nothing and still returns true.
            return true;
        }
    }
}
