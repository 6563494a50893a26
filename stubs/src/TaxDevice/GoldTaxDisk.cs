// Stand-in for the tax-control disk reader (GoldTaxDisk) of the tax device's SDK, which no
// registry serves. The code names it under two namespaces (SELVONO... in 005, MISDA... in 007
// and 012): one class, the other name derives from it. A plain device stand-in: the disk data is
// a setting, a "Key=Value" file named by the environment variable GOLDTAXDISK_FILE (default
// GoldTaxDisk.txt beside the program). No file means no disk is connected.
using System;
using System.Collections.Generic;
using System.IO;

namespace MISDA.InvoiceSystem.GoldTax
{
    public class GoldTaxDisk
    {
        public string TaxCode { get; private set; }
        public string CompanyName { get; private set; }
        public int MachineNO { get; private set; }
        public string RegionZone { get; private set; }
        public string OldTaxCode { get; private set; }
        public string DiskNO { get; private set; }

        internal static string SettingFile
        {
            get
            {
                string file = Environment.GetEnvironmentVariable("GOLDTAXDISK_FILE");
                return string.IsNullOrEmpty(file) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GoldTaxDisk.txt") : file;
            }
        }

        internal static Dictionary<string, string> ReadSetting()
        {
            if (!File.Exists(SettingFile)) return null;
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in File.ReadAllLines(SettingFile))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return values;
        }

        /// <summary>Reads the connected disk; false when no disk (or no tax code) is there.</summary>
        public bool GetInfo()
        {
            Dictionary<string, string> v = ReadSetting();
            string s;
            if (v == null || !v.TryGetValue("TaxCode", out s) || s.Length == 0) return false;
            TaxCode = s;
            CompanyName = v.TryGetValue("CompanyName", out s) ? s : "";
            int machineNo;
            MachineNO = v.TryGetValue("MachineNO", out s) && int.TryParse(s, out machineNo) ? machineNo : 0;
            RegionZone = v.TryGetValue("RegionZone", out s) ? s : "";
            OldTaxCode = v.TryGetValue("OldTaxCode", out s) ? s : "";
            DiskNO = v.TryGetValue("DiskNO", out s) ? s : "";
            return true;
        }
    }
}

namespace SELVONO.InvoiceSystem.GoldTax
{
    public class GoldTaxDisk : MISDA.InvoiceSystem.GoldTax.GoldTaxDisk
    {
    }
}
