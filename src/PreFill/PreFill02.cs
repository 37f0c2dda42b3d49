namespace Dradatix.Core.PreFill {
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RequestPreFillReport {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://dradatix.gov.au/comn/sbdm.02.data", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
        public Dradatix.Core.Services.StandardBusinessDocumentMessageType StandardBusinessDocumentMessage;
        
        public RequestPreFillReport() {
        }
        
        public RequestPreFillReport(Dradatix.Core.Services.StandardBusinessDocumentMessageType StandardBusinessDocumentMessage) {
            this.StandardBusinessDocumentMessage = StandardBusinessDocumentMessage;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ResponsePreFillReport {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://dradatix.gov.au/comn/sbdm.02.data", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
        public Dradatix.Core.Services.StandardBusinessDocumentMessageType StandardBusinessDocumentMessage;
        
        public ResponsePreFillReport() {
        }
        
        public ResponsePreFillReport(Dradatix.Core.Services.StandardBusinessDocumentMessageType StandardBusinessDocumentMessage) {
            this.StandardBusinessDocumentMessage = StandardBusinessDocumentMessage;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class PreFill02Client : System.ServiceModel.ClientBase<Dradatix.Core.PreFill.IPreFill02> {
        
        public PreFill02Client(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PreFill02Client(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PreFill02Client(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Dradatix.Core.PreFill.ResponsePreFillReport PreFillReport(Dradatix.Core.PreFill.RequestPreFillReport request) {
            return base.Channel.PreFillReport(request);
        }
    }
}
