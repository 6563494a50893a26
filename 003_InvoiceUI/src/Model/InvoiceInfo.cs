/*
 * Holds one invoice: the two parties' details and signers, the line items, the result of issuing
 * it, and several totals computed from those items. It is read and written with XmlSerializer
 * under the root element "Info". Properties with an XmlElement attribute use that short tag as
 * their element name, and the other public read/write properties use their own names. Get-only
 * properties such as the totals, GoodsName, MessageOrNotes and Function have no setter, so the
 * serializer skips them and they are recomputed on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace InvoiceUI.Model
{
    /// <summary>
    /// Serializable permits formatter-based serialization, and XmlRoot names the document element
    /// that XmlSerializer writes and expects when reading.
    /// </summary>
    [Serializable]
    [XmlRoot("Info")]
    public class InvoiceInfo
    {
        private string _ID;
        private short _kind;

        private string _ClientTaxCode; // GFSH
        private string _ClientName; // GFMC
        private string _ClientAddressPhone; // GFDZDH
        private string _ClientBankAccount; // GFYHZH
        private string _SellerTaxCode; // XFSH
        private string _SellerName; // XFMC
        private string _SellerAddressPhone; // XFDZDH
        private string _SellerBankAccount; // XFYHZH
        private string _Notes; // BZ
        private string _Invoicer; // KPR
        private string _Checker; // FHR
        private string _Cashier; // SKR

        /// <summary>
        /// PriceKind switches how the totals read line Amount: at 1 the tax is subtracted to get
        /// the untaxed total, and at 0 it is added to get the taxed total. Any other value leaves
        /// both totals equal to the plain sum.
        /// </summary>
        private short _PriceKind;
        private short _ListFlag; // QDBZ

        /// <summary>
        /// Only this MX list feeds GoodsName and the totals; the QD list below is carried through
        /// serialization but not used by any computed property here.
        /// </summary>
        private List<InvoiceList> _InvoiceList; // MX
        private List<InvoiceList> _InvoiceList2; // QD

        public string ID { get => _ID; set => _ID = value; }
        public short Kind { get => _kind; set => _kind = value; }
        [XmlElement("GFSH")]
        public string ClientTaxCode { get => _ClientTaxCode; set => _ClientTaxCode = value; }
        [XmlElement("GFMC")]
        public string ClientName { get => _ClientName; set => _ClientName = value; }
        [XmlElement("GFDZDH")]
        public string ClientAddressPhone { get => _ClientAddressPhone; set => _ClientAddressPhone = value; }
        [XmlElement("GFYHZH")]
        public string ClientBankAccount { get => _ClientBankAccount; set => _ClientBankAccount = value; }
        [XmlElement("XFSH")]
        public string SellerTaxCode { get => _SellerTaxCode; set => _SellerTaxCode = value; }
        [XmlElement("XFMC")]
        public string SellerName { get => _SellerName; set => _SellerName = value; }
        [XmlElement("XFDZDH")]
        public string SellerAddressPhone { get => _SellerAddressPhone; set => _SellerAddressPhone = value; }
        [XmlElement("XFYHZH")]
        public string SellerBankAccount { get => _SellerBankAccount; set => _SellerBankAccount = value; }
        [XmlElement("BZ")]
        public string Notes { get => _Notes; set => _Notes = value; }
        [XmlElement("KPR")]
        public string Invoicer { get => _Invoicer; set => _Invoicer = value; }
        [XmlElement("FHR")]
        public string Checker { get => _Checker; set => _Checker = value; }
        [XmlElement("SKR")]
        public string Cashier { get => _Cashier; set => _Cashier = value; }

        public short PriceKind { get => _PriceKind; set => _PriceKind = value; }
        [XmlElement("QDBZ")]
        public short ListFlag { get => _ListFlag; set => _ListFlag = value; }

        /// <summary>
        /// XmlElement on a list writes each item as a repeated MX element directly under Info, with
        /// no wrapping element, and collects the repeated elements back into the list when reading.
        /// </summary>
        [XmlElement("MX")]
        public List<InvoiceList> InvoiceList { get => _InvoiceList; set => _InvoiceList = value; }
        [XmlElement("QD")]
        public List<InvoiceList> InvoiceList2 { get => _InvoiceList2; set => _InvoiceList2 = value; }

        /// <summary>
        /// Takes only the first item's goods name; a null or empty list yields an empty string
        /// rather than null.
        /// </summary>
        public string GoodsName
        {
            get
            {
                if (this.InvoiceList != null && this.InvoiceList.Count > 0)
                {
                    return this.InvoiceList[0].GoodsName;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// A null list gives 0, and so does an empty one, because Sum over no items returns 0.
        /// </summary>
        public double Amount
        {
            get
            {
                if (this.InvoiceList != null)
                {
                    return this.InvoiceList.Sum(x => x.Amount);
                }
                return 0;
            }
        }

        public double TaxAmount
        {
            get
            {
                if (this.InvoiceList != null)
                {
                    return this.InvoiceList.Sum(x => x.TaxAmount);
                }
                return 0;
            }
        }
        /// <summary>
        /// With two items having Amount 100 and 50 and TaxAmount 13 and 6.5, this gives 150 - 19.5
        /// = 130.5 when PriceKind is 1, and 150 when PriceKind is 0.
        /// </summary>
        public double AmountWithoutTax
        {
            get
            {
                if (this.InvoiceList != null)
                {
                    return this.InvoiceList.Sum(x => x.Amount)
                        - (this.PriceKind == 1 ? this.InvoiceList.Sum(x => x.TaxAmount) : 0);
                }
                return 0;
            }
        }

        /// <summary>
        /// With the same two items, this gives 150 + 19.5 = 169.5 when PriceKind is 0, and 150 when
        /// PriceKind is 1.
        /// </summary>
        public double AmountWithTax
        {
            get
            {
                if (this.InvoiceList != null)
                {
                    return this.InvoiceList.Sum(x => x.Amount)
                        + (this.PriceKind == 0 ? this.InvoiceList.Sum(x => x.TaxAmount) : 0);
                }
                return 0;
            }
        }

        /// <summary>
        /// These fields hold the values tied to issuing the invoice, such as its number, date,
        /// check code and file, plus the Status, Code and Message of the result.
        /// </summary>
        private string _TypeCode;
        private string _Number;
        private string _Date;
        private string _CancelDate;
        private string _Info;
        private string _cipher;
        private string _CheckCode;
        private string _SignatureContent;
        private string _InvoiceFile;
        private string _InvoiceURL;
        private short _Status;
        private short _Code;
        private string _Message;

        public string TypeCode { get => _TypeCode; set => _TypeCode = value; }
        public string Number { get => _Number; set => _Number = value; }
        public string Date { get => _Date; set => _Date = value; }
        public string CancelDate { get => _CancelDate; set => _CancelDate = value; }
        public string Info { get => _Info; set => _Info = value; }
        public string Cipher { get => _cipher; set => _cipher = value; }
        public string CheckCode { get => _CheckCode; set => _CheckCode = value; }
        public string SignatureContent { get => _SignatureContent; set => _SignatureContent = value; }
        public string InvoiceFile { get => _InvoiceFile; set => _InvoiceFile = value; }
        public string InvoiceURL { get => _InvoiceURL; set => _InvoiceURL = value; }
        public short Status { get => _Status; set => _Status = value; }
        public short Code { get => _Code; set => _Code = value; }
        public string Message { get => _Message; set => _Message = value; }
        /// <summary>
        /// A non-empty Message always wins; otherwise Notes is returned as is, so the result can be
        /// null.
        /// </summary>
        public string MessageOrNotes {
            get
            {
                if (!string.IsNullOrEmpty(this.Message))
                {
                    return this.Message;
                }
                return this.Notes;
            }
        }

        /// <summary>
        /// Maps Kind and Status pairs to 1, 2, 3, or 0 for no match. The first test never includes
        /// Kind 51, so the branches cannot overlap. For example, Kind 2 with Status 21 gives 1,
        /// Kind 51 with Status 13 gives 3, and Kind 51 with Status 20 gives 0.
        /// </summary>
        public short Function
        {
            get
            {
                if ((this.Kind == 0 || this.Kind == 2 || this.Kind == 12) && (this.Status == 10 || this.Status == 20 || this.Status == 21 || this.Status == 22))
                {
                    return 1;
                }
                if (this.Kind == 51 && this.Status == 10)
                {
                    return 2;
                }
                if (this.Kind == 51 && this.Status == 13)
                {
                    return 3;
                }
                return 0;
            }
        }

        /// <summary>
        /// Neither property has an XmlElement attribute, so both serialize under their property
        /// names.
        /// </summary>
        private string _BMBBBH;
        private string _DiskNo;
        public string BMBBBH { get => _BMBBBH; set => _BMBBBH = value; }
        public string DiskNo { get => _DiskNo; set => _DiskNo = value; }
    }
}
