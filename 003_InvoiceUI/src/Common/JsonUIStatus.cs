/*
 * Gives callers a non-null string for any id, so text built from it never contains null.
 */
namespace InvoiceUI.Common
{
    /// <summary>
    /// 编号字符串表。表本身不属于源码（不在本仓库中），所以每个编号都取得空字符串。
    /// </summary>
    internal static class JsonUIStatus
    {
        public static string Get(int id)
        {
            return string.Empty;
        }
    }
}
