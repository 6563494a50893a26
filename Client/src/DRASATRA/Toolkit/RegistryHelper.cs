using System;
using System.IO;
using Microsoft.Win32;

namespace DRASATRA.Toolkit
{
    /// <summary>
    /// Reads a program path from the registry. An entry is "ROOT\key path,value name"; an empty
    /// value name, or one in braces such as "{开票软件}" (a tag the callers look for), reads the
    /// key's default value.
    /// </summary>
    public static class RegistryHelper
    {
        /// <summary>
        /// The string stored under the entry, or "" when the key or value is missing. When the
        /// value names a folder and parameter is given, parameter is the file inside that folder.
        /// </summary>
        public static string GetRegistry(string registryPath, string parameter)
        {
            if (string.IsNullOrEmpty(registryPath))
            {
                return "";
            }
            int comma = registryPath.LastIndexOf(',');
            string keyPath = comma < 0 ? registryPath : registryPath.Substring(0, comma);
            string valueName = comma < 0 ? "" : registryPath.Substring(comma + 1);
            if (valueName.StartsWith("{") && valueName.EndsWith("}"))
            {
                valueName = "";
            }
            int slash = keyPath.IndexOf('\\');
            RegistryKey root = GetRoot(slash < 0 ? keyPath : keyPath.Substring(0, slash));
            if (root == null || slash < 0)
            {
                return "";
            }
            string value = "";
            using (RegistryKey key = root.OpenSubKey(keyPath.Substring(slash + 1)))
            {
                if (key == null)
                {
                    return "";
                }
                object data = key.GetValue(valueName);
                if (data != null)
                {
                    value = data.ToString().Trim('"');
                }
            }
            if (!string.IsNullOrEmpty(parameter) && Directory.Exists(value))
            {
                value = value.TrimEnd('\\') + "\\" + parameter;
            }
            return value;
        }

        private static RegistryKey GetRoot(string name)
        {
            switch (name.ToUpperInvariant())
            {
                case "HKEY_LOCAL_MACHINE":
                case "HKLM":
                    return Registry.LocalMachine;
                case "HKEY_CURRENT_USER":
                case "HKCU":
                    return Registry.CurrentUser;
                case "HKEY_CLASSES_ROOT":
                case "HKCR":
                    return Registry.ClassesRoot;
                case "HKEY_USERS":
                    return Registry.Users;
                default:
                    return null;
            }
        }
    }
}
