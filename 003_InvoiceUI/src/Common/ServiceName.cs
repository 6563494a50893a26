/*
 * Two operation keys for the authorization service, each spelled the same as its constant.
 */
namespace InvoiceUI.Common
{
    /// <summary>
    /// 授权服务接口名（LinkFunctions 地址表的键）
    /// </summary>
    internal static class ServiceName
    {
        public const string AuthorityCheck = "AuthorityCheck";
        public const string AuthorityComponent = "AuthorityComponent";
    }
}
