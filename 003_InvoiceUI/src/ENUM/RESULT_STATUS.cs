namespace InvoiceUI.ENUM
{
    /// <summary>
    /// 发票处理状态：InvoiceInfo.Status 的取值，与 SignatureBLL、InvoiceBackupBLL、InvoiceInfo.Function
    /// 中直接写出的数字一致（10 签名成功，11 不签名，12 待签名，13 平台无应答，14 平台拒绝/配置错误）。
    /// </summary>
    public enum RESULT_STATUS
    {
        发票开具成功_有发票号码 = 10,
        可接收发票并且可操作 = 11,
        开票发票待签名 = 12,
        网络传输失败 = 13,
        发票开具成功_开票后未发送 = 14,
        打开税盘错误 = 15
    }
}
