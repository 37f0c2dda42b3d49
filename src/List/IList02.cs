namespace Dradatix.Core.List {
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://dradatix.gov.au/comn/list.02.service", ConfigurationName="Dradatix.Core.List.IList02")]
    public interface IList02 {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://dradatix.gov.au/services/list.02.service/List", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Dradatix.Core.Services.base64Binary))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Xml.XmlElement))]
        Dradatix.Core.List.ResponseList List(Dradatix.Core.List.RequestList request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://dradatix.gov.au/services/list.02.service/List", ReplyAction="*")]
        System.IAsyncResult BeginList(Dradatix.Core.List.RequestList request, System.AsyncCallback callback, object asyncState);
        
        Dradatix.Core.List.ResponseList EndList(System.IAsyncResult result);
    }
}
