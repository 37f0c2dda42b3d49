namespace Dradatix.Core.Lodge {
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RequestLodgeReport {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://dradatix.gov.au/comn/sbdm.02.data", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
        public Dradatix.Core.Services.StandardBusinessDocumentMessageType StandardBusinessDocumentMessage;
        
        public RequestLodgeReport() {
        }
        
        public RequestLodgeReport(Dradatix.Core.Services.StandardBusinessDocumentMessageType StandardBusinessDocumentMessage) {
            this.StandardBusinessDocumentMessage = StandardBusinessDocumentMessage;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ResponseLodgeReport {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://dradatix.gov.au/comn/sbdm.02.data", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
        public Dradatix.Core.Services.StandardBusinessDocumentMessageType StandardBusinessDocumentMessage;
        
        public ResponseLodgeReport() {
        }
        
        public ResponseLodgeReport(Dradatix.Core.Services.StandardBusinessDocumentMessageType StandardBusinessDocumentMessage) {
            this.StandardBusinessDocumentMessage = StandardBusinessDocumentMessage;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class Lodge02Client : System.ServiceModel.ClientBase<Dradatix.Core.Lodge.ILodge02> {
        
        public Lodge02Client(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public Lodge02Client(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public Lodge02Client(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Dradatix.Core.Lodge.ResponseLodgeReport LodgeReport(Dradatix.Core.Lodge.RequestLodgeReport request) {
            return base.Channel.LodgeReport(request);
        }
    }
}
