/*
 * Signs an invoice, uploads it to a tax platform web service, and stores the returned invoice XML
 * and URL on the invoice object. Signature is the entry point: it screens the invoice kind and
 * status, validates globalInfo and creates a PKCS#7 signature. SendRequest then builds the invoice
 * XML once with GetContentXML, encrypts and Base64-encodes it, wraps it in the envelope from
 * GetRequestXML and calls the service up to twice. The reply's content element is Base64-decoded,
 * GZip-decompressed and PKCS#7-decrypted, and the invoice and URL parts are cut out by plain
 * string search. Outcomes found by these checks are reported through the invoice's Message, Status
 * and Code fields rather than by a return value.
 */
using System;
using System.Linq;
using System.Security;
using System.Text;
using InvoiceUI.Helper;
using InvoiceUI.Model;

namespace InvoiceUI.BLL
{
    /// <summary>
    /// Holds no per-call state apart from the static singleton, so all callers share one object
    /// through Instance.
    /// </summary>
    internal class SignatureBLL
    {
        /// <summary>
        /// Created once during type initialization, so every read of Instance returns this same
        /// object.
        /// </summary>
        private static SignatureBLL instance = new SignatureBLL();
        public static SignatureBLL Instance { get { return instance; } }
        #region 411
        /// <summary>
        /// 数字签名，上传至平台，获取带有发票号码的发票XML
        /// </summary>
        /// <param name="globalInfo"></param>
        public void Signature(PlatformGlobalInfo globalInfo, InvoiceInfo invoiceInfo)
        {
            //如果当前发票票种不需要上传平台，直接返回发票状态
            if (invoiceInfo.Kind != 51 || invoiceInfo.Status == 11)
            {
                // Returns without touching any field, so an invoice of another kind, or a kind-51
                // invoice already in status 11, keeps its current status and message.
                return;
            }
            //验证报文信息
            string message;
            // IsValid fills message with the reason for a failure, and that text becomes the
            // invoice message.
            bool isValid = globalInfo.IsValid(out message);
            if (!isValid)
            {
                invoiceInfo.Message = message;
                // Status 14 with code 4099 is the failure marking used by every failure path in
                // this method except an empty reply.
                invoiceInfo.Status = 14;
                invoiceInfo.Code = 4099;
                return;
            }
            //Step1：PKCS#7签名
            if (!PKCS7.Instance.CreateSig(globalInfo))
            {
                // Only the boolean result of CreateSig is checked, and a signing failure gets the
                // same message as a failed decrypt further down.
                invoiceInfo.Message = "签名错误！";
                invoiceInfo.Status = 14;
                invoiceInfo.Code = 4099;
                return;
            }
            //Step2：发送数据
            string retMessage = SendRequest(globalInfo, invoiceInfo);
            // SendRequest returns null when both attempts threw. Status 13 is set here with no
            // Message or Code, which keeps a transport failure apart from a platform rejection.
            if (string.IsNullOrEmpty(retMessage))
            {
                invoiceInfo.Status = 13;
                return;
            }
            //Step3：解析平台返回XML
            #region
            int startPosition = retMessage.IndexOf("<content>");
            int endPosition = retMessage.IndexOf("</content>");
            // If either content tag is missing, the reply is treated as an error, and any readable
            // error text is taken from Base64Content instead.
            if (startPosition < 0 || endPosition < 0)
            {
                startPosition = retMessage.IndexOf("<Base64Content>");
                endPosition = retMessage.IndexOf("</Base64Content>");
                if (startPosition >= 0 && endPosition >= 0)
                {
                    // The text between the tags starts after the opening tag, and its length is
                    // end minus start minus the tag length. For example, with the tag at 10 and
                    // the closing tag at 40, the 15-character opening tag gives text starting at
                    // 25 with length 15.
                    string messageBase64 = retMessage.Substring(startPosition + "<Base64Content>".Length, endPosition - startPosition - "<Base64Content>".Length);
                    // FromBase64String throws FormatException on text that is not valid Base64,
                    // and nothing here catches it.
                    byte[] bytes = Convert.FromBase64String(messageBase64);
                    string message9999 = Encoding.UTF8.GetString(bytes);
                    if (!string.IsNullOrEmpty(message9999))
                    {
                        // When the decoded text contains the ready marker, only the part after the
                        // marker is kept as the message; otherwise the whole text is kept.
                        if (message9999.Contains("发票就绪:"))
                        {
                            invoiceInfo.Message = message9999.Substring(message9999.IndexOf("发票就绪:") + "发票就绪:".Length);
                        }
                        else
                        {
                            invoiceInfo.Message = message9999;
                        }
                    }
                }
                // Status 14 is set even when no Base64Content is found, and in that case Message
                // keeps whatever value it had before.
                invoiceInfo.Status = 14;
                invoiceInfo.Code = 4099;
                return;
            }
            // Uses the same cut as above with the 9-character content tag.
            string base64Content = retMessage.Substring(startPosition + "<content>".Length, endPosition - startPosition - "<content>".Length);
            // Reverses the request encoding in the order Base64, then GZip, then PKCS#7.
            byte[] binaryContent = Convert.FromBase64String(base64Content);
            //Gzip解压
            byte[] gzipContent = GZip.Instance.Decompress(binaryContent);
            //PKCS#7解密
            byte[] retContent = PKCS7.Instance.Decrypt(gzipContent);
            // A null from Decrypt counts as failure, while the result of Decompress is used
            // without any check.
            if (retContent == null)
            {
                invoiceInfo.Message = "签名错误！";
                invoiceInfo.Status = 14;
                invoiceInfo.Code = 4099;
                return;
            }
            // The decrypted bytes are read as UTF-8, and the invoice and URL values are the raw
            // text between the first pair of each tag.
            string invoiceXML = Encoding.UTF8.GetString(retContent);
            int startPosition2 = invoiceXML.IndexOf("<invoice>");
            int endPosition2 = invoiceXML.IndexOf("</invoice>");
            invoiceInfo.InvoiceFile = invoiceXML.Substring(startPosition2 + "<invoice>".Length, endPosition2 - startPosition2 - "<invoice>".Length);
            int startPosition1 = invoiceXML.IndexOf("<URL>");
            int endPosition1 = invoiceXML.IndexOf("</URL>");
            invoiceInfo.InvoiceURL = invoiceXML.Substring(startPosition1 + "<URL>".Length, endPosition1 - startPosition1 - "<URL>".Length);
            // The backup runs before Status is set to 10, so if BackupInvoiceFile throws, the
            // invoice keeps its earlier status.
            InvoiceBackupBLL.Instance.BackupInvoiceFile(invoiceInfo.TypeCode, invoiceInfo.Number, invoiceInfo.InvoiceFile);
            // Status 10 is set only after InvoiceFile and InvoiceURL have both been stored.
            invoiceInfo.Status = 10;
            #endregion
        }
        #endregion

        #region 添加方法
        /// <summary>
        /// 发送请求并接收返回信息
        /// </summary>
        /// <param name="globalInfo"></param>
        private string SendRequest(PlatformGlobalInfo globalInfo, InvoiceInfo invoiceInfo)
        {
            //① 构造XML文件
            if (invoiceInfo.SignatureContent == null)
            {
                // The XML is built only while SignatureContent is null, so calling Signature again
                // for the same invoice sends the same content and does not run the line rewrites
                // in GetContentXML a second time.
                invoiceInfo.SignatureContent = GetContentXML(globalInfo.TaxCode, invoiceInfo);
            }
            // UTF-8 matches the encoding declared in the header written by GetContentXML.
            byte[] binaryContent = Encoding.UTF8.GetBytes(invoiceInfo.SignatureContent);
            //② PKCS#7加密
            byte[] enContent = PKCS7.Instance.Encrypt(binaryContent);
            //③ Base64加密
            string base64Content = Convert.ToBase64String(enContent);
            //④ 添加报文头
            string requestXML = GetRequestXML(globalInfo, base64Content);

            //⑤ 向平台上传发票，尝试请求两次，连续两次返回失败后，再返回失败信息
            string ret = null;
            // An attempt that throws moves on to the next one, and an attempt that returns
            // anything, even null or empty, ends the loop. After two exceptions ret is still null.
            for (int i = 0; i < 2; i++)
            {
                try
                {
                    // A new client is created for each attempt, so a client whose call threw is
                    // not reused.
                    InvoiceUI.InvWS.EInvWebServiceClient client = new InvWS.EInvWebServiceClient();
                    ret = client.eiInterface(requestXML);

                }
                catch (Exception)
                {
                    continue;
                }
                break;
            }
            return ret;
        }

        /// <summary>
        /// 构造发票XML
        /// </summary>
        /// <param name="taxCode"></param>
        /// <param name="invoiceInfo"></param>
        /// <returns></returns>
        private string GetContentXML(string taxCode, InvoiceInfo invoiceInfo)
        {
            // Text fields pass through EscapeXml, while numbers are appended with their default
            // ToString, so decimal separators follow the current culture.
            StringBuilder sb = new StringBuilder();
            //①头部
            sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.Append("<EnterpriseData xmlns=\"http://www.chinatax.gov.cn/eis/model/enterpriseData\"" +
                                      " xmlns:head=\"http://www.chinatax.gov.cn/dataspec/\"" +
                                      " xmlns:ns1=\"http://www.w3.org/2000/09/xmldsig#\"" +
                                      " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"" +
                                      " xmlns:sword=\"http://sword.chinatax.gov.cn/code\">");
            //②发票基本信息
            sb.Append(string.Concat("<ReqSplitExtractFpkj fplxdm=\"", EscapeXml((invoiceInfo.TypeCode + invoiceInfo.Number).PadRight(20, '0').Substring(0, 20)), "\"><head:op>A</head:op>"));
            // The fplxdm attribute above is TypeCode plus Number, padded with '0' and cut to 20
            // characters; "0440" with "123" gives "0440123" followed by 13 zeros. The token is 0
            // for a non-negative Amount and 1 for a negative one, the same split used for ORG_INV
            // below.
            sb.Append(string.Concat("<head:token>", invoiceInfo.Amount >= 0 ? 0 : 1, "</head:token>"));
            sb.Append(string.Concat("<ns1:Signature Id=\"", EscapeXml(invoiceInfo.BMBBBH), "\"></ns1:Signature>"));
            sb.Append(string.Concat("<head:list_flag>", invoiceInfo.ListFlag, "</head:list_flag>"));
            // The remark is written only when ListFlag is nonzero.
            sb.Append(string.Concat("<head:remark>", invoiceInfo.ListFlag == 0 ? string.Empty : "单票多行清单", "</head:remark>"));
            //销方信息
            sb.Append(string.Concat("<head:taxpayerId>", EscapeXml(taxCode), "</head:taxpayerId>"));
            sb.Append(string.Concat("<head:xsfmc>", EscapeXml(invoiceInfo.SellerName), "</head:xsfmc>"));
            sb.Append(string.Concat("<head:xsfdzdh>", EscapeXml(invoiceInfo.SellerAddressPhone), "</head:xsfdzdh>"));
            sb.Append(string.Concat("<head:xsfyhzh>", EscapeXml(invoiceInfo.SellerBankAccount), "</head:xsfyhzh>"));
            //③购方信息
            sb.Append(string.Concat("<head:shxydm>", EscapeXml(invoiceInfo.ClientTaxCode), "</head:shxydm>"));
            sb.Append(string.Concat("<head:mc>", EscapeXml(invoiceInfo.ClientName), "</head:mc>"));
            sb.Append(string.Concat("<head:dzdh>", EscapeXml(invoiceInfo.ClientAddressPhone), "</head:dzdh>"));
            sb.Append(string.Concat("<head:yhzh>", EscapeXml(invoiceInfo.ClientBankAccount), "</head:yhzh>"));
            //④开票人信息
            sb.Append(string.Concat("<KPR>", EscapeXml(invoiceInfo.Invoicer), "</KPR>"));
            //⑤收款人信息
            sb.Append(string.Concat("<SKR>", EscapeXml(invoiceInfo.Cashier), "</SKR>"));
            //⑥复核人信息
            sb.Append(string.Concat("<FHR>", EscapeXml(invoiceInfo.Checker), "</FHR>"));
            //⑦红字信息
            if (invoiceInfo.Amount >= 0)
            {
                // A non-negative amount gets an ORG_INV with an empty hzfpzldm, and the closing
                // tag written further down is shared by all three branches.
                sb.Append("<ORG_INV type=\"\">");
                sb.Append("<head:hzfpzldm></head:hzfpzldm>");
            }
            else
            {
                // For a negative amount, the original invoice number is read from Notes between
                // the two markers, and the code is the text after the second marker, with full-width
                // semicolons trimmed. Example:
                // "贵红字发票号码：12345678；发票代码：044031900111" gives 12345678 and 044031900111. Substring
                // throws if the second marker comes before the first.
                int iStart = invoiceInfo.Notes.IndexOf("贵红字发票号码：");
                int iEnd = invoiceInfo.Notes.IndexOf("发票代码：");
                // If either marker is missing, the same empty block as for a non-negative amount
                // is written.
                if (iStart < 0 || iEnd < 0)
                {
                    sb.Append("<ORG_INV type=\"\">");
                    sb.Append("<head:hzfpzldm></head:hzfpzldm>");
                }
                else
                {
                    // This branch writes SLVBS and YHSM instead of the hzfpzldm element.
                    sb.Append("<ORG_INV type=\"\"><SLVBS>");
                    sb.Append(EscapeXml(invoiceInfo.Notes.Substring(iStart + "贵红字发票号码：".Length, iEnd - iStart - "贵红字发票号码：".Length).Trim("；".ToCharArray())) + "</SLVBS>");
                    sb.Append("<YHSM>");
                    sb.Append(EscapeXml(invoiceInfo.Notes.Substring(iEnd + "发票代码：".Length).Trim("；".ToCharArray())));
                    sb.Append("</YHSM>");
                }
            }
            sb.Append("</ORG_INV>");
            //⑧其他信息
            sb.Append(string.Concat("<head:jshj>", invoiceInfo.AmountWithTax, "</head:jshj>"));
            sb.Append(string.Concat("<head:hjje>", invoiceInfo.AmountWithoutTax, "</head:hjje>"));
            sb.Append(string.Concat("<head:hjse>", invoiceInfo.TaxAmount, "</head:hjse>"));
            sb.Append(string.Concat("<head:bz>", EscapeXml(invoiceInfo.Notes), "</head:bz>"));
            // zfbz is 1 whenever CancelDate is non-empty, whatever its content.
            sb.Append(string.Concat("<head:zfbz>", string.IsNullOrEmpty(invoiceInfo.CancelDate) ? "0" : "1", "</head:zfbz>"));
            sb.Append(string.Concat("<head:jqbh>", EscapeXml(invoiceInfo.DiskNo), "</head:jqbh>"));
            sb.Append(string.Concat("<head:fplxdm>", EscapeXml(invoiceInfo.TypeCode), "</head:fplxdm>"));
            sb.Append(string.Concat("<head:fpqqlsh>", EscapeXml(invoiceInfo.Number), "</head:fpqqlsh>"));
            // DateTime.Parse reads Date using the current culture and throws if it cannot parse
            // it. The output is always eight digits for year, month and day.
            sb.Append(string.Concat("<head:kprq>", DateTime.Parse(invoiceInfo.Date).ToString("yyyyMMdd"), "</head:kprq>"));
            // Each '1' in Cipher becomes '2' and all other characters stay as they are, so "0110"
            // is sent as "0220".
            sb.Append(string.Concat("<head:zsfs>", EscapeXml(invoiceInfo.Cipher.Replace("0", "0").Replace("1", "2")), "</head:zsfs>"));
            sb.Append(string.Concat("<head:jym>", EscapeXml(invoiceInfo.CheckCode), "</head:jym>"));
            sb.Append("<EXTEND_FIELD><YFPXX></YFPXX>");
            sb.Append("</EXTEND_FIELD>");
            //⑨商品明细
            sb.Append("<GOODS>");
            sb.Append(string.Concat("<head:SL>", invoiceInfo.InvoiceList.Count, "</head:SL>"));
            for (int i = 0; i < invoiceInfo.InvoiceList.Count; i++)
            {
                sb.Append("<GOODS_DETAIL>");
                // FPHXZ 4 is rewritten to 1 and 3 to 2 on the line object itself, so the caller's
                // list is changed as well as the XML.
                if (invoiceInfo.InvoiceList[i].FPHXZ == 4)
                {
                    invoiceInfo.InvoiceList[i].FPHXZ = 1;
                }
                else if (invoiceInfo.InvoiceList[i].FPHXZ == 3)
                {
                    invoiceInfo.InvoiceList[i].FPHXZ = 2;
                }
                sb.Append(string.Concat("<head:fphxz>", invoiceInfo.InvoiceList[i].FPHXZ, "</head:fphxz>"));
                sb.Append(string.Concat("<head:spmc>", EscapeXml(invoiceInfo.InvoiceList[i].GoodsName), "</head:spmc>"));
                // Lines with FPHXZ 1, including former 4s, get empty specification, unit, quantity
                // and price, but still send amount, rate and tax.
                sb.Append(string.Concat("<head:ggxh>", invoiceInfo.InvoiceList[i].FPHXZ == 1 ? string.Empty : EscapeXml(invoiceInfo.InvoiceList[i].Standard), "</head:ggxh>"));
                sb.Append(string.Concat("<head:dw>", invoiceInfo.InvoiceList[i].FPHXZ == 1 ? string.Empty : EscapeXml(invoiceInfo.InvoiceList[i].Unit), "</head:dw>"));
                sb.Append(string.Concat("<head:spsl>", invoiceInfo.InvoiceList[i].FPHXZ == 1 ? string.Empty : invoiceInfo.InvoiceList[i].Number.ToString(), "</head:spsl>"));
                // Unit price is derived as amount divided by quantity, for example 100 / 4 = 25;
                // with no quantity the line's price is sent.
                sb.Append(string.Concat("<head:dj>", invoiceInfo.InvoiceList[i].FPHXZ == 1 ? string.Empty : (invoiceInfo.InvoiceList[i].Number == 0 ? invoiceInfo.InvoiceList[i].Price : invoiceInfo.InvoiceList[i].Amount / invoiceInfo.InvoiceList[i].Number).ToString(), "</head:dj>"));
                sb.Append(string.Concat("<head:je>", invoiceInfo.InvoiceList[i].Amount, "</head:je>"));
                // A rate of 1 or more is treated as a percentage, so 13 is sent as 0.01 × 13,
                // about 0.13; a rate of 0.13 is sent unchanged.
                sb.Append(string.Concat("<head:sl>", invoiceInfo.InvoiceList[i].TaxRate >= 1 ? 0.01 * invoiceInfo.InvoiceList[i].TaxRate : invoiceInfo.InvoiceList[i].TaxRate, "</head:sl>"));
                sb.Append(string.Concat("<head:se>", invoiceInfo.InvoiceList[i].TaxAmount, "</head:se>"));
                // PriceKind comes from the invoice, not the line, so every line repeats the same
                // value.
                sb.Append(string.Concat("<head:hsbz>", invoiceInfo.PriceKind, "</head:hsbz>"));
                sb.Append(string.Concat("<head:spbm>", EscapeXml(invoiceInfo.InvoiceList[i].FLBM), "</head:spbm>"));
                // The line remark element is always written empty.
                sb.Append(string.Concat("<head:bz>", string.Empty, "</head:bz>"));
                sb.Append(string.Concat("<head:yhzcbs>", EscapeXml(invoiceInfo.InvoiceList[i].XSYH), "</head:yhzcbs>"));
                sb.Append(string.Concat("<head:lslbs>", EscapeXml(invoiceInfo.InvoiceList[i].LSLVBS), "</head:lslbs>"));
                sb.Append(string.Concat("<head:yhsm>", EscapeXml(invoiceInfo.InvoiceList[i].YHSM), "</head:yhsm>"));
                sb.Append("</GOODS_DETAIL>");
            }
            sb.Append("</GOODS>");
            //⑩结尾
            sb.Append("</ReqSplitExtractFpkj></EnterpriseData>");
            return sb.ToString();            
        }

        /// <summary>
        /// 添加报文头
        /// </summary>
        /// <param name="base64Content"></param>
        /// <param name="globalInfo"></param>
        /// <returns></returns>
        private string GetRequestXML(PlatformGlobalInfo globalInfo, string base64Content)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version='1.0' encoding='utf-8'?>");
            // The appId attribute is literal text, while the appId element below takes its value
            // from globalInfo.
            sb.Append("<interface xmlns=\"http://www.chinatax.gov.cn/eis/service/\" " +
                                  "class=\"Business\" " +
                                  "method=\"service\" " +
                                  "appId=\"YOUR_APP_ID\" " +
                                  "version=\"V1.0\">");
            sb.Append("<globalInfo>");
            sb.Append(string.Concat("<terminalCode>", EscapeXml(globalInfo.TerminalCode), "</terminalCode>"));
            sb.Append(string.Concat("<appId>", EscapeXml(globalInfo.AppId), "</appId>"));
            sb.Append(string.Concat("<version>", EscapeXml(globalInfo.Version), "</version>"));
            sb.Append(string.Concat("<interfaceCode>", EscapeXml(globalInfo.InterfaceCode), "</interfaceCode>"));
            sb.Append(string.Concat("<requestCode>", EscapeXml(globalInfo.RequestCode), "</requestCode>"));
            sb.Append(string.Concat("<requestTime>", EscapeXml(globalInfo.RequestTime), "</requestTime>"));
            sb.Append(string.Concat("<responseCode>", EscapeXml(globalInfo.ResponseCode), "</responseCode>"));
            sb.Append(string.Concat("<dataExchangeId>", EscapeXml(globalInfo.DataExchangeId), "</dataExchangeId>"));
            sb.Append(string.Concat("<userName>", EscapeXml(globalInfo.UserName), "</userName>"));
            // The element name is spelled passWard as written here, and changing it changes the
            // request the service receives.
            sb.Append(string.Concat("<passWard>", EscapeXml(globalInfo.PassWord), "</passWard>"));
            sb.Append(string.Concat("<taxpayerId>", EscapeXml(globalInfo.TaxpayerId), "</taxpayerId>"));
            sb.Append(string.Concat("<authorizationCode>", EscapeXml(globalInfo.AuthorizationCode), "</authorizationCode>"));
            sb.Append("</globalInfo>");
            sb.Append("<returnStateInfo><returnCode></returnCode><returnMessage></returnMessage></returnStateInfo>");
            sb.Append("<Data>");
            // These description flags are fixed for every request, whatever processing SendRequest
            // applied.
            sb.Append("<dataDescription><zipCode>1</zipCode><encryptCode>1</encryptCode><codeType>0</codeType></dataDescription>");
            // Base64 text contains no XML-special characters, which is why base64Content is
            // written without EscapeXml.
            sb.Append(string.Concat("<content>", base64Content, "</content>"));
            sb.Append("</Data>");
            sb.Append("</interface>");
            return sb.ToString();

        }

        /// <summary>
        /// XML文本转义
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeXml(object value)
        {
            // Null stays null, and string.Concat writes null as an empty string, so a null field
            // produces an empty element. Other values are turned into text with ToString and then
            // escaped.
            return value == null ? null : SecurityElement.Escape(value.ToString());
        }
        #endregion
    }
}
