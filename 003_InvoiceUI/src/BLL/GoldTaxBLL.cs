/*
 * Wraps one tax-card device object behind a shared Instance and maps each device call onto an
 * InvoiceInfo. Inputs come from the invoice's kind, amount, line count, type code and number, and
 * results are written back into that same object as Code, Status, Message and the issued fields.
 * Issuing depends on an earlier InvoiceCheck, because Invoice does nothing unless Status is
 * 可接收发票并且可操作. On a device failure the device's RetMsg becomes Message; on success Message is
 * cleared.
 */
using InvoiceUI.Enum;
using InvoiceUI.ENUM;
using InvoiceUI.Model;
using TaxCardDevice;

namespace InvoiceUI.BLL
{
    /// <summary>
    /// 税控设备（金税盘）操作：打开/关闭证书，校验、开具、查询、作废、打印发票，并把结果写回 InvoiceInfo
    /// </summary>
    internal class GoldTaxBLL
    {
        /// <summary>
        /// Created once when the type loads, so callers that go through Instance share one device
        /// object and its open or closed state.
        /// </summary>
        private static GoldTaxBLL instance = new GoldTaxBLL();
        public static GoldTaxBLL Instance => instance;

        private readonly TaxCard card = new TaxCard();

        /// <summary>
        /// 设备是否已打开并在运行
        /// </summary>
        public bool IsAlive()
        {
            return card.IsOpen;
        }

        /// <summary>
        /// Success is judged only by RetCode 0, and retMsg is copied in both cases so the caller
        /// can show the device's reason.
        /// </summary>
        public bool OpenCard(string taxCode, short machineNo, string certPassWord, out string retMsg)
        {
            card.Open(taxCode, machineNo, certPassWord);
            retMsg = card.RetMsg;
            return card.RetCode == 0;
        }

        public void CloseCard()
        {
            card.Close();
        }

        public string GetDiskNo()
        {
            return card.DiskNo;
        }

        /// <summary>
        /// 发票校验：通过则为“可接收发票并且可操作”，否则 Message 为设备的说明
        /// </summary>
        public void InvoiceCheck(InvoiceInfo invoiceInfo)
        {
            // A null InvoiceList is checked as zero lines. A failed check leaves Status unchanged
            // and only sets Message.
            if (card.Check(invoiceInfo.Kind, invoiceInfo.AmountWithTax, invoiceInfo.InvoiceList == null ? 0 : invoiceInfo.InvoiceList.Count))
            {
                invoiceInfo.Status = (short)RESULT_STATUS.可接收发票并且可操作;
                invoiceInfo.Message = null;
            }
            else
            {
                invoiceInfo.Message = card.RetMsg;
            }
        }

        /// <summary>
        /// 开具：只开具校验通过的发票；XML发票开具后待签名
        /// </summary>
        public void Invoice(InvoiceInfo invoiceInfo)
        {
            // Invoices that did not pass InvoiceCheck return here without changing Code, Message
            // or Status.
            if (invoiceInfo.Status != (short)RESULT_STATUS.可接收发票并且可操作)
            {
                return;
            }
            TaxCardInvoice issued = card.Issue(invoiceInfo.Kind, invoiceInfo.AmountWithTax, invoiceInfo.InvoiceList.Count);
            // A null result means the device refused to issue, and Code 4099 marks that failure.
            if (issued == null)
            {
                invoiceInfo.Code = 4099;
                invoiceInfo.Message = card.RetMsg;
                return;
            }
            Fill(invoiceInfo, issued);
            invoiceInfo.Code = 4011;
            invoiceInfo.Message = null;
            // XML invoices (Kind 51) wait for a signature with status 12, and every other kind
            // finishes at status 10.
            invoiceInfo.Status = (short)(invoiceInfo.Kind == (int)InvoiceType.XML发票 ? RESULT_STATUS.开票发票待签名 : RESULT_STATUS.发票开具成功_有发票号码);
        }

        /// <summary>
        /// 按发票代码、号码查询
        /// </summary>
        public void QryInv(InvoiceInfo invoiceInfo)
        {
            TaxCardInvoice found = card.Query(invoiceInfo.TypeCode, invoiceInfo.Number);
            if (found == null)
            {
                invoiceInfo.Message = card.RetMsg;
                return;
            }
            Fill(invoiceInfo, found);
            invoiceInfo.Message = null;
            invoiceInfo.Status = (short)RESULT_STATUS.发票开具成功_有发票号码;
        }

        public void CancelInv(InvoiceInfo invoiceInfo)
        {
            if (!card.Cancel(invoiceInfo.TypeCode, invoiceInfo.Number))
            {
                invoiceInfo.Code = 6099;
                invoiceInfo.Message = card.RetMsg;
                return;
            }
            // After a successful cancel, the record is queried again so the cancel date comes from
            // the device's own copy.
            invoiceInfo.CancelDate = card.Query(invoiceInfo.TypeCode, invoiceInfo.Number).CancelDate;
            invoiceInfo.Code = 6011;
            invoiceInfo.Message = null;
        }

        /// <summary>
        /// 打印：billType 0 发票，1 清单；失败 Code 为 5011，Message 为设备的说明
        /// </summary>
        public void PrintInv(InvoiceInfo invoiceInfo, short billType)
        {
            // The device reports printing only as true or false. True gives 5001, false gives
            // 5011, and only the failing case carries RetMsg.
            invoiceInfo.Code = (short)(card.Print(invoiceInfo.TypeCode, invoiceInfo.Number, billType) ? 5001 : 5011);
            invoiceInfo.Message = invoiceInfo.Code == 5011 ? card.RetMsg : null;
        }

        /// <summary>
        /// Shared by issuing and querying, so both leave the same six fields set from the device's
        /// record.
        /// </summary>
        private static void Fill(InvoiceInfo invoiceInfo, TaxCardInvoice issued)
        {
            invoiceInfo.TypeCode = issued.TypeCode;
            invoiceInfo.Number = issued.Number;
            invoiceInfo.Date = issued.Date;
            invoiceInfo.Cipher = issued.Cipher;
            invoiceInfo.CheckCode = issued.CheckCode;
            invoiceInfo.CancelDate = issued.CancelDate;
        }
    }
}
