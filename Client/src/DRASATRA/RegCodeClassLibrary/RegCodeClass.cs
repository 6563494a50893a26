using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using DRASATRA.Common.Model;
using Microsoft.Win32;

namespace DRASATRA.RegCodeClassLibrary
{
    /// <summary>
    /// 注册码文件: the .RFHX registration files that the invoicing environment (003) writes, named
    /// &lt;app code, 6 characters&gt;&lt;tax code&gt;&lt;machine number, 3 digits&gt;.RFHX.
    /// </summary>
    public static class RegCodeClass
    {
        private static readonly Regex FileName = new Regex(@"^(?<app>.{6})(?<tax>.+)(?<machine>\d{3})\.RFHX$", RegexOptions.IgnoreCase);

        /// <summary>
        /// 读取 HKEY_LOCAL_MACHINE\key 的值, or "" when the key or value is not there.
        /// </summary>
        public static string GetValueFromRegistry(string key, string valueName)
        {
            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(key))
            {
                object value = regKey == null ? null : regKey.GetValue(valueName);
                return value == null ? string.Empty : value.ToString();
            }
        }

        /// <summary>
        /// 注册文件列表: the .RFHX files among the given ones.
        /// </summary>
        public static List<string> GetRFHXFilePathList(string[] files)
        {
            List<string> list = new List<string>();
            foreach (string file in files)
            {
                if (Path.GetExtension(file).Equals(".RFHX", StringComparison.OrdinalIgnoreCase))
                {
                    list.Add(file);
                }
            }
            return list;
        }

        /// <summary>
        /// 解析注册文件名: app code, tax code and machine number; the end date is left to the
        /// checker that reads the file.
        /// </summary>
        public static RegisterCodeModel ParseRegisterFile(string file)
        {
            Match match = FileName.Match(Path.GetFileName(file));
            if (!match.Success)
            {
                return new RegisterCodeModel { TaxCode = string.Empty, AppCode = string.Empty, ValidEndDate = string.Empty };
            }
            return new RegisterCodeModel
            {
                AppCode = match.Groups["app"].Value,
                TaxCode = match.Groups["tax"].Value,
                MachineNo = int.Parse(match.Groups["machine"].Value),
                ValidEndDate = string.Empty
            };
        }
    }
}
