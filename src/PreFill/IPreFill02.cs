namespace Dradatix.Core.PreFill {
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://dradatix.gov.au/comn/prefill.02.service", ConfigurationName="Dradatix.Core.PreFill.IPreFill02")]
    public interface IPreFill02 {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://dradatix.gov.au/services/prefill.02.service/PreFillReport", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Dradatix.Core.Services.base64Binary))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.FaultContractAttribute(typeof(System.Xml.XmlElement))]
        Dradatix.Core.PreFill.ResponsePreFillReport PreFillReport(Dradatix.Core.PreFill.RequestPreFillReport request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://dradatix.gov.au/services/prefill.02.service/PreFillReport", ReplyAction="*")]
        System.IAsyncResult BeginPreFillReport(Dradatix.Core.PreFill.RequestPreFillReport request, System.AsyncCallback callback, object asyncState);
        
        Dradatix.Core.PreFill.ResponsePreFillReport EndPreFillReport(System.IAsyncResult result);
    }
}
