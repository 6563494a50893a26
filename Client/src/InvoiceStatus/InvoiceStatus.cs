using System.Windows;
using System.Windows.Controls;
using MISDA.InvoiceSystem.GoldTax;

namespace InvoiceStatus
{
    /// <summary>
    /// The desktop's invoice-status panel: the connected tax disk (company, tax code, machine and
    /// disk number) and whether its invoicing system opens for that tax code and machine.
    /// </summary>
    public class InvoiceStatus
    {
        private readonly TextBlock status = new TextBlock();

        /// <summary>The panel; param is the desktop channel's arguments and is not needed here.</summary>
        public UserControl GetPluginWindow(object[] param)
        {
            status.Margin = new Thickness(10);
            status.TextWrapping = TextWrapping.Wrap;
            RefreshWindow();
            return new UserControl { Content = status };
        }

        /// <summary>Reads the device again and shows what it reports.</summary>
        public void RefreshWindow()
        {
            GoldTaxDisk disk = new GoldTaxDisk();
            if (!disk.GetInfo())
            {
                status.Text = "未检测到税控设备";
                return;
            }
            int retCode = new MISDA.InvoiceSystem.FwkpSys.FwkpSys(disk.TaxCode, disk.MachineNO).RetCode;
            status.Text = disk.CompanyName + "\n税号：" + disk.TaxCode + "\n开票机号：" + disk.MachineNO + "\n设备编号：" + disk.DiskNO
                + "\n开票系统：" + (retCode == 0 ? "正常" : "不可用（" + retCode + "）");
        }
    }
}
