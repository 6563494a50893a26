namespace InvoiceUI.Enum
{
    /// <summary>
    /// 发票种类：InvoiceInfo.Kind 的取值中需按名称区分的部分
    /// </summary>
    public enum InvoiceType
    {
        XML发票 = 51
    }
}
