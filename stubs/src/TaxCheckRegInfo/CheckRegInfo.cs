// Stand-in for the registration checker COM server (TaxCheckRegInfo.CheckRegInfo) that 004's
// licence check creates by CLSID; no registry serves it. The real one decrypts a .RFHX
// registration file and reports its fields. This is a licence component, so the stand-in always
// refuses: whatever file it is given, it reports no valid registration (every field empty).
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
            ExeCheckReg();
        }

        public void ExeCheckReg()
        {
            TaxCode = MachineNum = RegTypeCode = ExpireDate = string.Empty;
        }
    }
}
