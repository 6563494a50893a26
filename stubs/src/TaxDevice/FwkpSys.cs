// Stand-in for the tax device's invoicing system (FwkpSys) of the device SDK, which no registry
// serves. Opening it for a tax code and machine number succeeds (RetCode 0) only when the disk
// of the GoldTaxDisk stand-in is connected and carries that tax code and machine number.
using MISDA.InvoiceSystem.GoldTax;

namespace MISDA.InvoiceSystem.FwkpSys
{
    public class FwkpSys
    {
        public int RetCode { get; private set; }

        public FwkpSys(string taxCode, int machineNo)
        {
            GoldTaxDisk disk = new GoldTaxDisk();
            if (!disk.GetInfo()) RetCode = 1;
            else RetCode = disk.TaxCode == taxCode && disk.MachineNO == machineNo ? 0 : 2;
        }
    }
}
