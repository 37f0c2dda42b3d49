namespace Dradatix.Core.Lodge {
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://dradatix.gov.au/comn/lodge.02.service", ConfigurationName="Dradatix.Core.Lodge.ILodge02")]
    public interface ILodge02 {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://dradatix.gov.au/services/lodge.02.service/LodgeReport", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Dradatix.Core.Services.base64Binary))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Xml.XmlElement))]
        Dradatix.Core.Lodge.ResponseLodgeReport LodgeReport(Dradatix.Core.Lodge.RequestLodgeReport request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://dradatix.gov.au/services/lodge.02.service/LodgeReport", ReplyAction="*")]
        System.IAsyncResult BeginLodgeReport(Dradatix.Core.Lodge.RequestLodgeReport request, System.AsyncCallback callback, object asyncState);
        
        Dradatix.Core.Lodge.ResponseLodgeReport EndLodgeReport(System.IAsyncResult result);
    }
}
