/*
 * String constants instead of an enum, so operation types can be compared directly with the
 * request's text.
 */
namespace InvoiceUI.Enum
{
    /// <summary>
    /// 操作类型：RequestData.OperationType 的取值
    /// </summary>
    public static class OPERATIONTYPE
    {
        public const string 开票 = "开票";
        public const string 查询 = "查询";
        public const string 作废发票 = "作废发票";
        public const string 反写红字回传信息 = "反写红字回传信息";
    }
}
