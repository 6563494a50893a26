/*
 * A service contract with one operation that carries the request and reply as message objects.
 * ConfigurationName links it to the client endpoint in the config file.
 */
namespace InvoiceUI.InvWS
{
    /// <summary>
    /// 电子发票平台服务契约（eiInterface）；终结点见 App.config 的 system.serviceModel/client
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://ws.alritec.com", ConfigurationName = "InvoiceUI.InvWS.IEInvWebService, InvoiceUI")]
    public interface IEInvWebService
    {
        /// <summary>
        /// An empty Action with a "*" ReplyAction means any reply action is accepted.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action = "", ReplyAction = "*")]
        InvoiceUI.InvWS.eiInterfaceResponse eiInterface(InvoiceUI.InvWS.eiInterface request);
    }
}
