namespace Dradatix.Core.Services {
    using Dradatix.Core.Services.Utility;
    
    
    /// <summary>
    /// Representation of the technical identification type.
    /// A scheme ID
    /// which uniquely identifies a document with the given instance identifier. 
    /// "12345" MUST NOT be used if InstanceIdentifier is not unique.
    /// This information is temporal in nature as the same instance may be submitted at a later occasion.
    ///                 
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="IdentificationDetails.IdentifierName.TextType", Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
    public enum IdentificationDetailsIdentifierNameTextType {
        
        /// <summary>
        /// The identifier issued to Government Entities by the Australian Government
        /// The Internet domain assigned to each agency provides a unique and consistent identifier at an
        /// agency level in Australia. This listing of domain names is managed by Agency for the Digital
        /// Economy (DoFD).
        ///                     
        /// </summary>
        AgencyInternetDomainName,
    }
    
    /// <summary>
    /// The severity code of the event. 
    ///                                 For example, non-conformant, warning or system error.
    ///                                 
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="Message.Event.Item.Severity.CodeType", Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
    public enum MessageEventItemSeverityCodeType {
        
        Error,
        
        Warning,
        
        Information,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="Message.Timestamp.GenerationSource.CodeType", Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
    public enum MessageTimestampGenerationSourceCodeType {
        
        BusinessEntity,
        
        DRADATIXCore,
        
        GovernmentAgency,
        
        VANguard,
    }
}
