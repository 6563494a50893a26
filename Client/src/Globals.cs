using System;
using System.Configuration;

/// <summary>
/// 全局设置 of the licence check.
/// </summary>
public static class Globals
{
    /// <summary>
    /// 授权查询地址: the appSettings key "RegInfoCheckURL".
    /// </summary>
    public static string RegInfoCheckURL
    {
        get { return ConfigurationManager.AppSettings["RegInfoCheckURL"] ?? string.Empty; }
    }

    /// <summary>
    /// 税号与注册文件中的税号是否相同: the same code, or a 15-character code that is the
    /// 18-character code of the same taxpayer less its first two characters and check character.
    /// </summary>
    public static bool IsTaxcodeEqualRFHX(string taxCode, string rfhxTaxCode)
    {
        if (string.IsNullOrEmpty(taxCode) || string.IsNullOrEmpty(rfhxTaxCode))
        {
            return false;
        }
        if (taxCode.Equals(rfhxTaxCode, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }
        string longCode = taxCode.Length == 18 ? taxCode : rfhxTaxCode;
        string shortCode = taxCode.Length == 18 ? rfhxTaxCode : taxCode;
        return longCode.Length == 18 && shortCode.Length == 15 && longCode.Substring(2, 15).Equals(shortCode, StringComparison.OrdinalIgnoreCase);
    }
}
