/*
 * Holds one invoice line item as private fields behind public get/set properties, which
 * XmlSerializer reads and writes through the implicit parameterless constructor. Properties with
 * XmlElement use the short element names given, and the rest use their own property names. No
 * checks or calculations happen here, so values from callers or XML are kept exactly as supplied.
 */
using System.Xml.Serialization;

namespace InvoiceUI.Model
{
  public class InvoiceList
  {
    /// <summary>
    /// Each field backs exactly one property below and is touched only through it.
    /// </summary>
    private string gf;
    private string gg;
    private string gh;
    private string gi;
    private double gj;
    private double gk;
    private double gl;
    private double gm;
    private double gn;
    private short go;
    private string gp;
    private string gq;
    private short gr;
    private string gs;

    [XmlElement("SPMC")]
    public string GoodsName
    {
      get
      {
        return this.gf;
      }
      set
      {
        this.gf = value;
      }
    }

    /// <summary>
    /// Without an XmlElement attribute, XmlSerializer names this element TaxItem, and FPHXZ, FLBM,
    /// LSLVBS, XSYH and YHSM follow the same rule.
    /// </summary>
    public string TaxItem
    {
      get
      {
        return this.gg;
      }
      set
      {
        this.gg = value;
      }
    }

    [XmlElement("GGXH")]
    public string Standard
    {
      get
      {
        return this.gh;
      }
      set
      {
        this.gh = value;
      }
    }

    [XmlElement("JLDW")]
    public string Unit
    {
      get
      {
        return this.gi;
      }
      set
      {
        this.gi = value;
      }
    }

    [XmlElement("SL")]
    public double Number
    {
      get
      {
        return this.gj;
      }
      set
      {
        this.gj = value;
      }
    }

    [XmlElement("DJ")]
    public double Price
    {
      get
      {
        return this.gk;
      }
      set
      {
        this.gk = value;
      }
    }

    /// <summary>
    /// Amount is stored as given and never derived here, so Number 2 and Price 3.5 leave Amount at
    /// 0 until it is set.
    /// </summary>
    [XmlElement("JE")]
    public double Amount
    {
      get
      {
        return this.gl;
      }
      set
      {
        this.gl = value;
      }
    }

    [XmlElement("SLV")]
    public double TaxRate
    {
      get
      {
        return this.gm;
      }
      set
      {
        this.gm = value;
      }
    }

    [XmlElement("SE")]
    public double TaxAmount
    {
      get
      {
        return this.gn;
      }
      set
      {
        this.gn = value;
      }
    }

    /// <summary>
    /// As a short, an XML value outside -32768 to 32767 makes deserialization fail instead of
    /// wrapping.
    /// </summary>
    public short FPHXZ
    {
      get
      {
        return this.go;
      }
      set
      {
        this.go = value;
      }
    }

    public string FLBM
    {
      get
      {
        return this.gp;
      }
      set
      {
        this.gp = value;
      }
    }

    public string LSLVBS
    {
      get
      {
        return this.gq;
      }
      set
      {
        this.gq = value;
      }
    }

    public short XSYH
    {
      get
      {
        return this.gr;
      }
      set
      {
        this.gr = value;
      }
    }

    public string YHSM
    {
      get
      {
        return this.gs;
      }
      set
      {
        this.gs = value;
      }
    }
  }
}
