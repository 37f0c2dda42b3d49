namespace Dradatix.Core.Services {
    
    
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
    
    /// <summary>
    /// The Standard Business Document Message: a header and, when documents are carried, a body.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("StandardBusinessDocumentMessage", Namespace="http://dradatix.gov.au/comn/sbdm.02.data", IsNullable=false)]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="StandardBusinessDocumentMessageType", Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
    public partial class StandardBusinessDocumentMessageType {
        private StandardBusinessDocumentHeaderType standardBusinessDocumentHeaderField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public StandardBusinessDocumentHeaderType StandardBusinessDocumentHeader {
            get {
                return this.standardBusinessDocumentHeaderField;
            }
            set {
                this.standardBusinessDocumentHeaderField = value;
            }
        }
        
        private StandardBusinessDocumentBodyType standardBusinessDocumentBodyField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public StandardBusinessDocumentBodyType StandardBusinessDocumentBody {
            get {
                return this.standardBusinessDocumentBodyField;
            }
            set {
                this.standardBusinessDocumentBodyField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="StandardBusinessDocumentHeaderType", Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
    public partial class StandardBusinessDocumentHeaderType {
        private string messageTypeTextField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string MessageTypeText {
            get {
                return this.messageTypeTextField;
            }
            set {
                this.messageTypeTextField = value;
            }
        }
        
        private PartyType senderField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public PartyType Sender {
            get {
                return this.senderField;
            }
            set {
                this.senderField = value;
            }
        }
        
        private PartyType receiverField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public PartyType Receiver {
            get {
                return this.receiverField;
            }
            set {
                this.receiverField = value;
            }
        }
        
        private SoftwareInformationType softwareInformationField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public SoftwareInformationType SoftwareInformation {
            get {
                return this.softwareInformationField;
            }
            set {
                this.softwareInformationField = value;
            }
        }
        
        private MessageTimestampType[] messageTimestampsField;
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=4)]
        [System.Xml.Serialization.XmlArrayItemAttribute("MessageTimestamp", IsNullable=false)]
        public MessageTimestampType[] MessageTimestamps {
            get {
                return this.messageTimestampsField;
            }
            set {
                this.messageTimestampsField = value;
            }
        }
        
        private MessageEventType messageEventField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public MessageEventType MessageEvent {
            get {
                return this.messageEventField;
            }
            set {
                this.messageEventField = value;
            }
        }
        
        private LodgementReceiptType lodgementReceiptField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public LodgementReceiptType LodgementReceipt {
            get {
                return this.lodgementReceiptField;
            }
            set {
                this.lodgementReceiptField = value;
            }
        }
        
        private BusinessDocumentType[] businessDocumentsField;
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=7)]
        [System.Xml.Serialization.XmlArrayItemAttribute("BusinessDocument", IsNullable=false)]
        public BusinessDocumentType[] BusinessDocuments {
            get {
                return this.businessDocumentsField;
            }
            set {
                this.businessDocumentsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PartyType", Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
    public partial class PartyType {
        private IdentificationDetailsIdentifierNameTextType identificationDetailsIdentifierNameTextField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public IdentificationDetailsIdentifierNameTextType IdentificationDetailsIdentifierNameText {
            get {
                return this.identificationDetailsIdentifierNameTextField;
            }
            set {
                this.identificationDetailsIdentifierNameTextField = value;
            }
        }
        
        private string identificationDetailsIdentifierDesignationTextField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string IdentificationDetailsIdentifierDesignationText {
            get {
                return this.identificationDetailsIdentifierDesignationTextField;
            }
            set {
                this.identificationDetailsIdentifierDesignationTextField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="SoftwareInformationType", Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
    public partial class SoftwareInformationType {
        private string organisationNameDetailsOrganisationalNameTextField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string OrganisationNameDetailsOrganisationalNameText {
            get {
                return this.organisationNameDetailsOrganisationalNameTextField;
            }
            set {
                this.organisationNameDetailsOrganisationalNameTextField = value;
            }
        }
        
        private string softwareInformationProductNameTextField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string SoftwareInformationProductNameText {
            get {
                return this.softwareInformationProductNameTextField;
            }
            set {
                this.softwareInformationProductNameTextField = value;
            }
        }
        
        private string softwareInformationProductVersionTextField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string SoftwareInformationProductVersionText {
            get {
                return this.softwareInformationProductVersionTextField;
            }
            set {
                this.softwareInformationProductVersionTextField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="MessageTimestampType", Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
    public partial class MessageTimestampType {
        private MessageTimestampGenerationSourceCodeType messageTimestampGenerationSourceCodeField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public MessageTimestampGenerationSourceCodeType MessageTimestampGenerationSourceCode {
            get {
                return this.messageTimestampGenerationSourceCodeField;
            }
            set {
                this.messageTimestampGenerationSourceCodeField = value;
            }
        }
        
        private System.DateTime messageTimestampGenerationDatetimeField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public System.DateTime MessageTimestampGenerationDatetime {
            get {
                return this.messageTimestampGenerationDatetimeField;
            }
            set {
                this.messageTimestampGenerationDatetimeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="MessageEventType", Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
    public partial class MessageEventType {
        private MessageEventItemSeverityCodeType messageEventMaximumSeverityCodeField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public MessageEventItemSeverityCodeType MessageEventMaximumSeverityCode {
            get {
                return this.messageEventMaximumSeverityCodeField;
            }
            set {
                this.messageEventMaximumSeverityCodeField = value;
            }
        }
        
        private MessageEventItemType[] messageEventItemsField;
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayItemAttribute("MessageEventItem", IsNullable=false)]
        public MessageEventItemType[] MessageEventItems {
            get {
                return this.messageEventItemsField;
            }
            set {
                this.messageEventItemsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="MessageEventItemType", Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
    public partial class MessageEventItemType {
        private string messageEventItemErrorCodeField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string MessageEventItemErrorCode {
            get {
                return this.messageEventItemErrorCodeField;
            }
            set {
                this.messageEventItemErrorCodeField = value;
            }
        }
        
        private MessageEventItemSeverityCodeType messageEventItemSeverityCodeField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public MessageEventItemSeverityCodeType MessageEventItemSeverityCode {
            get {
                return this.messageEventItemSeverityCodeField;
            }
            set {
                this.messageEventItemSeverityCodeField = value;
            }
        }
        
        private string messageEventItemShortDescriptionField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string MessageEventItemShortDescription {
            get {
                return this.messageEventItemShortDescriptionField;
            }
            set {
                this.messageEventItemShortDescriptionField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="LodgementReceiptType", Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
    public partial class LodgementReceiptType {
        private string lodgementReceiptIdentifierField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string LodgementReceiptIdentifier {
            get {
                return this.lodgementReceiptIdentifierField;
            }
            set {
                this.lodgementReceiptIdentifierField = value;
            }
        }
        
        private System.DateTime lodgementReceiptDatetimeField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public System.DateTime LodgementReceiptDatetime {
            get {
                return this.lodgementReceiptDatetimeField;
            }
            set {
                this.lodgementReceiptDatetimeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="BusinessDocumentType", Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
    public partial class BusinessDocumentType {
        private string businessDocumentSequenceNumberField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string BusinessDocumentSequenceNumber {
            get {
                return this.businessDocumentSequenceNumberField;
            }
            set {
                this.businessDocumentSequenceNumberField = value;
            }
        }
        
        private System.DateTime businessDocumentCreationDatetimeField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public System.DateTime BusinessDocumentCreationDatetime {
            get {
                return this.businessDocumentCreationDatetimeField;
            }
            set {
                this.businessDocumentCreationDatetimeField = value;
            }
        }
        
        private string businessDocumentValidationUniformResourceIdentifierTextField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string BusinessDocumentValidationUniformResourceIdentifierText {
            get {
                return this.businessDocumentValidationUniformResourceIdentifierTextField;
            }
            set {
                this.businessDocumentValidationUniformResourceIdentifierTextField = value;
            }
        }
        
        private string businessDocumentBusinessGeneratedIdentifierTextField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string BusinessDocumentBusinessGeneratedIdentifierText {
            get {
                return this.businessDocumentBusinessGeneratedIdentifierTextField;
            }
            set {
                this.businessDocumentBusinessGeneratedIdentifierTextField = value;
            }
        }
        
        private string businessDocumentGovernmentGeneratedIdentifierTextField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string BusinessDocumentGovernmentGeneratedIdentifierText {
            get {
                return this.businessDocumentGovernmentGeneratedIdentifierTextField;
            }
            set {
                this.businessDocumentGovernmentGeneratedIdentifierTextField = value;
            }
        }
        
        private AttachmentType[] attachmentsField;
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=5)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Attachment", IsNullable=false)]
        public AttachmentType[] Attachments {
            get {
                return this.attachmentsField;
            }
            set {
                this.attachmentsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="AttachmentType", Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
    public partial class AttachmentType {
        private string messageAttachmentSequenceNumberField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string MessageAttachmentSequenceNumber {
            get {
                return this.messageAttachmentSequenceNumberField;
            }
            set {
                this.messageAttachmentSequenceNumberField = value;
            }
        }
        
        private string messageAttachmentFileNameTextField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string MessageAttachmentFileNameText {
            get {
                return this.messageAttachmentFileNameTextField;
            }
            set {
                this.messageAttachmentFileNameTextField = value;
            }
        }
        
        private string messageAttachmentDescriptionTextField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string MessageAttachmentDescriptionText {
            get {
                return this.messageAttachmentDescriptionTextField;
            }
            set {
                this.messageAttachmentDescriptionTextField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="StandardBusinessDocumentBodyType", Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
    public partial class StandardBusinessDocumentBodyType {
        private BusinessDocumentInstanceType[] businessDocumentInstancesField;
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute("BusinessDocumentInstance", IsNullable=false)]
        public BusinessDocumentInstanceType[] BusinessDocumentInstances {
            get {
                return this.businessDocumentInstancesField;
            }
            set {
                this.businessDocumentInstancesField = value;
            }
        }
        
        private AttachmentInstanceType[] attachmentInstancesField;
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayItemAttribute("AttachmentInstance", IsNullable=false)]
        public AttachmentInstanceType[] AttachmentInstances {
            get {
                return this.attachmentInstancesField;
            }
            set {
                this.attachmentInstancesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="BusinessDocumentInstanceType", Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
    public partial class BusinessDocumentInstanceType {
        private string businessDocumentSequenceNumberField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string BusinessDocumentSequenceNumber {
            get {
                return this.businessDocumentSequenceNumberField;
            }
            set {
                this.businessDocumentSequenceNumberField = value;
            }
        }
        
        private System.Xml.XmlElement businessDocumentInstanceTextField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public System.Xml.XmlElement BusinessDocumentInstanceText {
            get {
                return this.businessDocumentInstanceTextField;
            }
            set {
                this.businessDocumentInstanceTextField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="AttachmentInstanceType", Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
    public partial class AttachmentInstanceType {
        private string messageAttachmentSequenceNumberField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string MessageAttachmentSequenceNumber {
            get {
                return this.messageAttachmentSequenceNumberField;
            }
            set {
                this.messageAttachmentSequenceNumberField = value;
            }
        }
        
        private MessageAttachmentInstanceBinaryObjectType messageAttachmentInstanceBinaryObjectField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public MessageAttachmentInstanceBinaryObjectType MessageAttachmentInstanceBinaryObject {
            get {
                return this.messageAttachmentInstanceBinaryObjectField;
            }
            set {
                this.messageAttachmentInstanceBinaryObjectField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="MessageAttachmentInstanceBinaryObjectType", Namespace="http://dradatix.gov.au/comn/sbdm.02.data")]
    public partial class MessageAttachmentInstanceBinaryObjectType : base64Binary {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MessageAttachmentInstanceBinaryObjectType))]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="base64Binary", Namespace="http://www.w3.org/2005/05/xmlmime")]
    public partial class base64Binary {
        private string contentTypeField;
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.w3.org/2005/05/xmlmime")]
        public string contentType {
            get {
                return this.contentTypeField;
            }
            set {
                this.contentTypeField = value;
            }
        }
        
        private byte[] valueField;
        
        [System.Xml.Serialization.XmlTextAttribute(DataType="base64Binary")]
        public byte[] Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
}
