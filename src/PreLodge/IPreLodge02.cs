namespace Dradatix.Core.PreLodge {
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://dradatix.gov.au/comn/prelodge.02.service", ConfigurationName="Dradatix.Core.PreLodge.IPreLodge02")]
    public interface IPreLodge02 {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://dradatix.gov.au/services/prelodge.02.service/PreLodgeReport", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Dradatix.Core.Services.base64Binary))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Xml.XmlElement))]
        Dradatix.Core.PreLodge.ResponsePreLodgeReport PreLodgeReport(Dradatix.Core.PreLodge.RequestPreLodgeReport request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://dradatix.gov.au/services/prelodge.02.service/PreLodgeReport", ReplyAction="*")]
        System.IAsyncResult BeginPreLodgeReport(Dradatix.Core.PreLodge.RequestPreLodgeReport request, System.AsyncCallback callback, object asyncState);
        
        Dradatix.Core.PreLodge.ResponsePreLodgeReport EndPreLodgeReport(System.IAsyncResult result);
    }
}
