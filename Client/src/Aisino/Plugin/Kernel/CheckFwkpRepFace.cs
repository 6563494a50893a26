using MISDA.InvoiceSystem.GoldTax;

namespace Aisino.Plugin.Kernel
{
    /// <summary>
    /// 开票软件设备检查: whether the tax device of a code is one the invoicing software works with
    /// now, that is, the connected tax-control disk (the device SDK's GoldTaxDisk) carries that code
    /// as its disk number or tax code.
    /// </summary>
    public class CheckFwkpRepFace
    {
        public bool CheckDoExistSpecificNewFWKP(string code)
        {
            GoldTaxDisk disk = new GoldTaxDisk();
            return disk.GetInfo() && (code == disk.DiskNO || code == disk.TaxCode);
        }
    }
}
