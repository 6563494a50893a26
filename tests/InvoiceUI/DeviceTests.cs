/*
 * Drives GoldTaxBLL against the TaxCard device library in the order the UI's buttons would: open
 * the card, check and issue invoices, query and print one, cancel it, then close the card.
 * TaxCard.CertPassword is static, and OpenCard succeeds only with that same password, so each test
 * sets it first. A failed open leaves the device closed, and the later calls report the failure on
 * the invoice itself rather than throwing.
 */
using System.Collections.Generic;
using InvoiceUI.BLL;
using InvoiceUI.ENUM;
using InvoiceUI.Model;
using TaxCardDevice;
using Xunit;

namespace Tests.InvoiceUITests
{
    // GoldTaxBLL over the tax-card stand-in, as the issue, query/print and cancel buttons drive it.
    public class DeviceTests
    {
        /// <summary>
        /// Builds a one-line paper invoice (Kind 0) of two units; for amount 100 the unit price is
        /// 50 and the tax 13.
        /// </summary>
        private static InvoiceInfo Paper(double amount)
        {
            return new InvoiceInfo { ID = "P1", Kind = 0, PriceKind = 0, InvoiceList = new List<InvoiceList> { new InvoiceList { GoodsName = "纸", Number = 2, Price = amount / 2, Amount = amount, TaxAmount = amount * 0.13 } } };
        }

        /// <summary>
        /// One device instance runs the whole sequence, and the order matters: each step relies on
        /// state left by the previous one, such as the open card, the last issued number or the
        /// cancelled flag.
        /// </summary>
        [Fact]
        public void FailingOpenThenIssueQueryPrintCancel()
        {
            TaxCard.CertPassword = "dev-pw";
            GoldTaxBLL device = new GoldTaxBLL();
            string msg;
            // A wrong password makes OpenCard return false with its reason in msg, and IsAlive
            // stays false.
            Assert.False(device.OpenCard("110101000000001", 1, "wrong", out msg));
            Assert.Equal("证书口令错误", msg);
            Assert.False(device.IsAlive());
            InvoiceInfo invoice = Paper(100);
            // With the card closed, InvoiceCheck and Invoice write the failure into
            // invoice.Message and leave Number unset.
            device.InvoiceCheck(invoice);
            Assert.Equal("税盘未打开", invoice.Message);
            device.Invoice(invoice);
            Assert.Null(invoice.Number);

            Assert.True(device.OpenCard("110101000000001", 1, "dev-pw", out msg));
            Assert.True(device.IsAlive());
            // The expected disk number is the tax code followed by the machine number padded to
            // three digits (1 gives "001").
            Assert.Equal("110101000000001001", device.GetDiskNo());
            device.InvoiceCheck(invoice);
            Assert.Equal((short)RESULT_STATUS.可接收发票并且可操作, invoice.Status);
            device.Invoice(invoice);
            Assert.Equal((short)RESULT_STATUS.发票开具成功_有发票号码, invoice.Status);
            Assert.Equal(4011, invoice.Code);
            InvoiceInfo next = Paper(50);
            device.InvoiceCheck(next);
            device.Invoice(next);
            // Numbers are issued in sequence: the second invoice gets the first one's number plus
            // one.
            Assert.Equal(int.Parse(invoice.Number) + 1, int.Parse(next.Number));

            // Only TypeCode and Number are filled in, so the matching cipher shows that QryInv
            // loads the stored invoice by those two keys.
            InvoiceInfo query = new InvoiceInfo { TypeCode = invoice.TypeCode, Number = invoice.Number };
            device.QryInv(query);
            Assert.Equal(invoice.Cipher, query.Cipher);
            device.PrintInv(query, 0);
            Assert.Equal(5001, query.Code);
            // The device never issued this number, so QryInv finds nothing and PrintInv reports
            // the type code and number it could not find.
            InvoiceInfo missing = new InvoiceInfo { TypeCode = invoice.TypeCode, Number = "99999999" };
            device.QryInv(missing);
            device.PrintInv(missing, 0);
            Assert.Equal("税盘中没有此发票：" + invoice.TypeCode + "-99999999", missing.Message);

            device.CancelInv(invoice);
            Assert.Equal(6011, invoice.Code);
            Assert.NotNull(invoice.CancelDate);
            // Cancelling the same invoice a second time gives a different code from the first
            // cancel.
            device.CancelInv(invoice);
            Assert.Equal(6099, invoice.Code);
            device.CloseCard();
            Assert.False(device.IsAlive());
        }

        [Fact]
        public void XmlInvoiceWaitsForSignatureAndDoesNotPrint()
        {
            TaxCard.CertPassword = "dev-pw";
            GoldTaxBLL device = new GoldTaxBLL();
            string msg;
            device.OpenCard("110101000000002", 2, "dev-pw", out msg);
            InvoiceInfo invoice = Paper(10);
            // Kind 51 makes this an XML invoice: issuing leaves it waiting for a signature, and
            // PrintInv refuses it.
            invoice.Kind = 51;
            device.InvoiceCheck(invoice);
            device.Invoice(invoice);
            Assert.Equal((short)RESULT_STATUS.开票发票待签名, invoice.Status);
            device.PrintInv(invoice, 0);
            Assert.Equal(5011, invoice.Code);
            Assert.Equal("电子发票不能打印", invoice.Message);
        }
    }
}
