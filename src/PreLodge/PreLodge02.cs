namespace Dradatix.Core.PreLodge {
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RequestPreLodgeReport {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://dradatix.gov.au/comn/sbdm.02.data", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
        public Dradatix.Core.Services.StandardBusinessDocumentMessageType StandardBusinessDocumentMessage;
        
        public RequestPreLodgeReport() {
        }
        
        public RequestPreLodgeReport(Dradatix.Core.Services.StandardBusinessDocumentMessageType StandardBusinessDocumentMessage) {
            this.StandardBusinessDocumentMessage = StandardBusinessDocumentMessage;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ResponsePreLodgeReport {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://dradatix.gov.au/comn/sbdm.02.data", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
        public Dradatix.Core.Services.StandardBusinessDocumentMessageType StandardBusinessDocumentMessage;
        
        public ResponsePreLodgeReport() {
        }
        
        public ResponsePreLodgeReport(Dradatix.Core.Services.StandardBusinessDocumentMessageType StandardBusinessDocumentMessage) {
            this.StandardBusinessDocumentMessage = StandardBusinessDocumentMessage;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class PreLodge02Client : System.ServiceModel.ClientBase<Dradatix.Core.PreLodge.IPreLodge02> {
        
        public PreLodge02Client(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PreLodge02Client(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PreLodge02Client(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Dradatix.Core.PreLodge.ResponsePreLodgeReport PreLodgeReport(Dradatix.Core.PreLodge.RequestPreLodgeReport request) {
            return base.Channel.PreLodgeReport(request);
        }
    }
}
