// Stand-in for the registration checker COM server (TaxCheckRegInfo.CheckRegInfo) that 004's
// licence check creates by CLSID; no registry serves it. The real one decrypts a .RFHX
// registration file; this one reads the file's fields as text lines "Name=Value" (TaxCode,
// MachineNum, RegTypeCode, ExpireDate as yyyyMMdd). A file that is missing or lacks a field gives
// empty values, as an unreadable file does to the real checker.
using System;
using System.IO;
using System.Text;

namespace TaxCheckRegInfo
{
    public class CheckRegInfo
    {
        public string RegFilePath { get; set; }
        public string TaxCode { get; private set; }
        public string MachineNum { get; private set; }
        public string RegTypeCode { get; private set; }
        public string ExpireDate { get; private set; }

        public CheckRegInfo()
        {
            TaxCode = MachineNum = RegTypeCode = ExpireDate = string.Empty;
        }

        public void ExeCheckReg()
        {
            TaxCode = MachineNum = RegTypeCode = ExpireDate = string.Empty;
            if (string.IsNullOrEmpty(RegFilePath) || !File.Exists(RegFilePath))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(RegFilePath, Encoding.UTF8))
            {
                int eq = line.IndexOf('=');
                if (eq <= 0) continue;
                string value = line.Substring(eq + 1).Trim();
                switch (line.Substring(0, eq).Trim())
                {
                    case "TaxCode": TaxCode = value; break;
                    case "MachineNum": MachineNum = value; break;
                    case "RegTypeCode": RegTypeCode = value; break;
                    case "ExpireDate": ExpireDate = value; break;
                }
            }
        }
    }
}
