using System.ComponentModel;
using System.Windows;


namespace InvoiceUI.InvWS
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class eiInterface
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "eiInterface", Namespace = "http://ws.alritec.com", Order = 0)]
        public InvoiceUI.InvWS.eiInterfaceBody Body;

        public eiInterface()
        {
        }

        public eiInterface(InvoiceUI.InvWS.eiInterfaceBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://ws.alritec.com")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class eiInterfaceBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string requestDownLoadXML;
        
        public eiInterfaceBody()
        {
        }
        
        public eiInterfaceBody(string requestDownLoadXML)
        {
            this.requestDownLoadXML = requestDownLoadXML;
        }
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class eiInterfaceResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="eiInterfaceResponse", Namespace="http://ws.alritec.com", Order=0)]
        public InvoiceUI.InvWS.eiInterfaceResponseBody Body;
        
        public eiInterfaceResponse()
        {
        }
        
        public eiInterfaceResponse(InvoiceUI.InvWS.eiInterfaceResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://ws.alritec.com")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class eiInterfaceResponseBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string @return;
        
        public eiInterfaceResponseBody()
        {
        }
        
        public eiInterfaceResponseBody(string @return)
        {
            this.@return = @return;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class EInvWebServiceClient : System.ServiceModel.ClientBase<IEInvWebService>, IEInvWebService
    {
        
        public EInvWebServiceClient()
        {
        }
        
        public EInvWebServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }
        
        public EInvWebServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public EInvWebServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public EInvWebServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        InvoiceUI.InvWS.eiInterfaceResponse IEInvWebService.eiInterface(InvoiceUI.InvWS.eiInterface request)
        {
            return base.Channel.eiInterface(request);
        }
        
        public string eiInterface(string requestDownLoadXML)
        {
            InvoiceUI.InvWS.eiInterface inValue = new InvoiceUI.InvWS.eiInterface();
            inValue.Body = new InvoiceUI.InvWS.eiInterfaceBody();
            inValue.Body.requestDownLoadXML = requestDownLoadXML;
            InvoiceUI.InvWS.eiInterfaceResponse retVal = ((InvoiceUI.InvWS.IEInvWebService)(this)).eiInterface(inValue);
            return retVal.Body.@return;
        }
    }
}
