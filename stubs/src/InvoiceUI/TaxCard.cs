// Stand-in for the tax-control card (tax disk) API that 003_InvoiceUI's GoldTaxBLL drives: open and
// close the card, check, issue, query, cancel and print invoices. A plain device: it opens with its
// certificate password CertPassword (the device's data: env TAXCARD_CERT_PASSWORD), numbers the
// invoices it issues per invoice code and keeps them in memory for the life of the process.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace TaxCardDevice
{
    public class TaxCardInvoice
    {
        public int Kind;
        public string TypeCode;
        public string Number;
        public string Date;
        public string Cipher;
        public string CheckCode;
        public string CancelDate;
    }

    public class TaxCard
    {
        public static string CertPassword = Environment.GetEnvironmentVariable("TAXCARD_CERT_PASSWORD");

        private static readonly Dictionary<string, TaxCardInvoice> issued = new Dictionary<string, TaxCardInvoice>();
        private static readonly Dictionary<string, int> lastNumber = new Dictionary<string, int>();
        private static readonly object sync = new object();

        private string taxCode;
        private short machineNo;

        public int RetCode { get; private set; }
        public string RetMsg { get; private set; }
        public bool IsOpen { get; private set; }
        public string DiskNo => IsOpen ? taxCode + machineNo.ToString("000") : string.Empty;

        public void Open(string taxCode, short machineNo, string certPassword)
        {
            IsOpen = false;
            if (string.IsNullOrEmpty(taxCode))
            {
                Fail(1, "未找到税盘");
                return;
            }
            if (certPassword != CertPassword)
            {
                Fail(2, "证书口令错误");
                return;
            }
            this.taxCode = taxCode;
            this.machineNo = machineNo;
            IsOpen = true;
            Ok();
        }

        public void Close()
        {
            IsOpen = false;
            Ok();
        }

        public bool Check(int kind, double amountWithTax, int lineCount)
        {
            if (!IsOpen) return Fail(3, "税盘未打开");
            if (lineCount == 0) return Fail(5, "发票没有商品明细");
            if (amountWithTax == 0) return Fail(6, "价税合计为零");
            return Ok();
        }

        public TaxCardInvoice Issue(int kind, double amountWithTax, int lineCount)
        {
            if (!Check(kind, amountWithTax, lineCount)) return null;
            lock (sync)
            {
                string typeCode = taxCode.Substring(0, Math.Min(4, taxCode.Length)).PadRight(4, '0') + DateTime.Now.ToString("yy") + kind.ToString("00") + machineNo.ToString("00");
                int number;
                lastNumber.TryGetValue(typeCode, out number);
                lastNumber[typeCode] = ++number;
                TaxCardInvoice invoice = new TaxCardInvoice
                {
                    Kind = kind,
                    TypeCode = typeCode,
                    Number = number.ToString("00000000"),
                    Date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                };
                string digest = Digest(invoice.TypeCode + invoice.Number + invoice.Date + amountWithTax);
                invoice.Cipher = digest.Substring(0, 40);
                invoice.CheckCode = digest.Substring(40, 20);
                issued[typeCode + invoice.Number] = invoice;
                Ok();
                return invoice;
            }
        }

        public TaxCardInvoice Query(string typeCode, string number)
        {
            if (!IsOpen) { Fail(3, "税盘未打开"); return null; }
            lock (sync)
            {
                TaxCardInvoice invoice;
                if (!issued.TryGetValue(typeCode + number, out invoice))
                {
                    Fail(7, "税盘中没有此发票：" + typeCode + "-" + number);
                    return null;
                }
                Ok();
                return invoice;
            }
        }

        public bool Cancel(string typeCode, string number)
        {
            TaxCardInvoice invoice = Query(typeCode, number);
            if (invoice == null) return false;
            if (invoice.CancelDate != null) return Fail(8, "发票已作废");
            invoice.CancelDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            return Ok();
        }

        /// <summary>billType 0 prints the invoice, 1 its list.</summary>
        public bool Print(string typeCode, string number, short billType)
        {
            // Nothing reaches a printer in this stub, and billType is ignored: the call only looks
            // the invoice up and refuses kind 51, while the real card prints the invoice or its
            // list.
            TaxCardInvoice invoice = Query(typeCode, number);
            if (invoice == null) return false;
            if (invoice.Kind == 51) return Fail(9, "电子发票不能打印");
            return Ok();
        }

        private bool Ok()
        {
            RetCode = 0;
            RetMsg = string.Empty;
            return true;
        }

        private bool Fail(int code, string message)
        {
            RetCode = code;
            RetMsg = message;
            return false;
        }

        private static string Digest(string text)
        {
            using (SHA256 sha = SHA256.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in sha.ComputeHash(Encoding.UTF8.GetBytes(text))) sb.Append((b % 100).ToString("00"));
                return sb.ToString();
            }
        }
    }
}
