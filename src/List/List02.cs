namespace Dradatix.Core.List {
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RequestList {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://dradatix.gov.au/comn/sbdm.02.data", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
        public Dradatix.Core.Services.StandardBusinessDocumentMessageType StandardBusinessDocumentMessage;
        
        public RequestList() {
        }
        
        public RequestList(Dradatix.Core.Services.StandardBusinessDocumentMessageType StandardBusinessDocumentMessage) {
            this.StandardBusinessDocumentMessage = StandardBusinessDocumentMessage;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ResponseList {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://dradatix.gov.au/comn/sbdm.02.data", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
        public Dradatix.Core.Services.StandardBusinessDocumentMessageType StandardBusinessDocumentMessage;
        
        public ResponseList() {
        }
        
        public ResponseList(Dradatix.Core.Services.StandardBusinessDocumentMessageType StandardBusinessDocumentMessage) {
            this.StandardBusinessDocumentMessage = StandardBusinessDocumentMessage;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class List02Client : System.ServiceModel.ClientBase<Dradatix.Core.List.IList02> {
        
        public List02Client(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public List02Client(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public List02Client(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Dradatix.Core.List.ResponseList List(Dradatix.Core.List.RequestList request) {
            return base.Channel.List(request);
        }
    }
}
