using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Xml;
using Dradatix.Core.Services.Model;
using Dradatix.Core.Util;

namespace Dradatix.Core.Services.Requester
{

    /// <summary>
    ///  Encapsulates a request to one of the DRADATIX Services.
    /// </summary>
    public class Request : IRequest
    {
        private string _agencyIdentifier;
        private string _messageType;
        private StandardBusinessDocumentMessageType _sbdm;
        private SoftwareInformationType _softwareInformation;
        private string _softwareSubscriptionId;

        /// <summary>
        /// Defaults are MTOM off, schema validation off and signing on. The SBDM is marked dirty so
        /// that the first read of SBDM builds it.
        /// </summary>
        private Request()
        {
            bool mtom = false;
            bool schemaValidation = false;
            bool signing = true;
            requestFlags = new RequestFlags(mtom, schemaValidation, signing);
            BusinessDocuments = new Collection<BusinessDocument>();
            hasChangedSinceSBDMBuilt = true;
        }

        /// <summary>
        /// Create a preconfigured request.
        /// </summary>
        /// <param name="coreService">The Service to use.</param>
        /// <param name="agencyIdentifier">The Gateway to use.</param>
        /// <param name="messageType">The target message type to use.</param>
        private Request(ServiceType coreService, string agencyIdentifier, string messageType)
            : this()
        {
            this.coreService = coreService;
            AgencyIdentifier = agencyIdentifier;
            MessageType = messageType;
            // The service query is created from coreService, so coreService must be assigned
            // before this call. An unmatched ServiceType leaves serviceQuery null, and the
            // endpoint properties would then throw.
            createServiceQuery();
        }

        internal Request(
            ServiceType coreService,
            string agencyIdentifier,
            string messageType,
            SoftwareInformationType softwareInformation,
            RequestFlags requestFlags,
            X509Certificate2 businessCertificate)
            : this(coreService, agencyIdentifier, messageType)
        {
            SoftwareInformation = softwareInformation;
            // This replaces the default flags with the caller's object itself, not a copy. Later
            // changes to MTOM, SchemaValidation or Signing therefore also change that shared
            // object.
            this.requestFlags = requestFlags;
            BusinessCertificate = businessCertificate;
        }

        /// <summary>
        /// The agency identifier value to supply in the outgoing message.
        /// This is the value which identifies the
        /// recipient.
        /// </summary>
        public string AgencyIdentifier
        {
            get { return _agencyIdentifier; }
            set
            {
                // Setting an equal value does not mark the SBDM dirty, so it is not rebuilt.
                if (value == _agencyIdentifier)
                {
                    return;
                }
                _agencyIdentifier = value;
                hasChangedSinceSBDMBuilt = true;
            }
        }

        /// <summary>
        /// The certificate for the business requesting the DRADATIX service (usually an SSA).
        /// This will be used to sign the request.
        /// </summary>
        public X509Certificate2 BusinessCertificate { get; set; }

        /// <summary>
        /// All logical documents included in this request.
        /// </summary>
        public Collection<BusinessDocument> BusinessDocuments { get; private set; }

        /// <summary>
        /// The SBDH MessageTimestamps element. Contains the timestamps at various points in
        /// the processing of the message.
        /// </summary>
        public MessageTimestampType[] MessageTimestamps
        {
            // Reading this may rebuild the SBDM. Each rebuild stamps a fresh UtcNow timestamp.
            get { return SBDM.StandardBusinessDocumentHeader.MessageTimestamps; }
        }

        /// <summary>
        /// The message type value to supply in the outgoing message.
        /// This value is matched against the valid
        /// message types that a service can
        /// provide. This value is obtained from the
        /// List Service for services which list data providers.
        /// </summary>
        public string MessageType
        {
            get { return _messageType; }
            set
            {
                if (value == _messageType)
                {
                    return;
                }
                _messageType = value;
                hasChangedSinceSBDMBuilt = true;
            }
        }

        /// <summary>
        /// The name of the endpoint configuration in your App/Web.Config. This is used to specify the service endpoint you are connecting to.
        /// If this is not set then the endpoint configuration must be set in the App/Web.config located in the .Requester/ directory.
        /// </summary>
        public string EndpointConfigurationName
        {
            internal get { return serviceQuery.EndpointConfigurationName; }
            set { serviceQuery.EndpointConfigurationName = value; }
        }

        /// <summary>
        /// The Standard Business Document
        /// represented by the request. Provides the underlying Xml reader required to generate WCF
        /// calls.
        /// </summary>
        public StandardBusinessDocumentMessageType SBDM
        {
            get
            {
                // The SBDM is rebuilt lazily, only after a tracked setter has changed something.
                // Changes made directly to a BusinessDocument or Attachment that is already in the
                // collection do not set the flag.
                if (hasChangedSinceSBDMBuilt)
                {
                    buildSBDM();
                }
                return _sbdm;
            }
        }

        /// <summary>
        /// Contains the XML token returned from the STS and the secret token used to
        /// sign
        /// the request.
        /// </summary>
        public SecurityTokenDetails SecurityTokenDetails { get; set; }

        /// <summary>
        /// The URL to submit the request to for processing. Used to override the default Service Provider Endpoint.
        /// <para> This should be set to blank in general use which will invoke the default DRADATIX Service Provider endpoint.</para>
        /// This is primarily used to override the endpoint for use in testing.
        /// </summary>
        public string ServiceEndpoint
        {
            get { return serviceQuery.EffectiveServiceEndpoint; }
            set { serviceQuery.ServiceEndpoint = value; }
        }

        /// <summary>
        /// If true then attachments will be tansmitted as MTOM format encoding.
        /// defaults to false.
        /// </summary>
        public bool MTOM
        {
            get { return requestFlags.MTOM; }
            set
            {
                if (requestFlags.MTOM != value)
                {
                    requestFlags.MTOM = value;
                }
            }
        }

        /// <summary>
        /// If true the instance document is schema validated against the corresponding schema
        /// held
        /// in the SchemaManager before being sent.
        /// Defaults to false.
        /// </summary>
        public bool SchemaValidation
        {
            get { return requestFlags.SchemaValidation; }
            set
            {
                if (requestFlags.SchemaValidation != value)
                {
                    requestFlags.SchemaValidation = value;
                }
            }
        }

        /// <summary>
        /// If true the outgoing business-document is authenticated and signed with a WSS
        /// digital certificate, also incoming message is verified. Defaults to true.
        /// </summary>
        public bool Signing
        {
            get { return requestFlags.Signing; }
            set
            {
                if (requestFlags.Signing != value)
                {
                    requestFlags.Signing = value;
                }
            }
        }

        /// <summary>
        /// The SoftwareInformation element for the request
        /// </summary>
        public SoftwareInformationType SoftwareInformation
        {
            get { return _softwareInformation; }
            set
            {
                if (_softwareInformation != value)
                {
                    _softwareInformation = value;
                    hasChangedSinceSBDMBuilt = true;
                }
            }
        }

        /// <summary>
        /// Null, empty or whitespace-only values are rejected. Changing the id does not mark the
        /// SBDM dirty, because the id is not part of the SBDM.
        /// </summary>
        public string SoftwareSubscriptionId
        {
            get { return _softwareSubscriptionId; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if ((string.IsNullOrEmpty(value)) || (value.Trim().Length == 0))
                {
                    throw new ArgumentException("value");
                }
                _softwareSubscriptionId = value;
            }
        }

        private ServiceType coreService { get; set; }

        private RequestFlags requestFlags { get; set; }

        private bool hasChangedSinceSBDMBuilt { get; set; }

        private string validationMessage { get; set; }

        /// <summary>
        /// Returns false on the first failing check and leaves the reason in validationMessage. The
        /// token and certificate checks apply only when Signing is on.
        /// </summary>
        private bool isOKToSend
        {
            get
            {
                validationMessage = string.Empty;
                if (string.IsNullOrEmpty(AgencyIdentifier))
                {
                    validationMessage = "Agency Identifier not set.";
                    return false;
                }
                if (string.IsNullOrEmpty(MessageType))
                {
                    validationMessage = "Message Type not set.";
                    return false;
                }
                if (Signing)
                {
                    if (SecurityTokenDetails == null)
                    {
                        validationMessage = "Security Token Details not set.";
                        return false;
                    }
                    // Expiry is compared in UTC in SecurityTokenDetails.IsExpired.
                    if (SecurityTokenDetails.IsExpired())
                    {
                        validationMessage = "Security Token Expired.";
                        return false;
                    }
                    if (BusinessCertificate == null)
                    {
                        validationMessage = "Business Certificate not set.";
                        return false;
                    }
                }
                if (SoftwareInformation == null)
                {
                    validationMessage = "Software Information not set.";
                    return false;
                }
                if (string.IsNullOrEmpty(SoftwareInformation.OrganisationNameDetailsOrganisationalNameText))
                {
                    validationMessage = "Software Information - Organisation Name not set.";
                    return false;
                }
                if (string.IsNullOrEmpty(SoftwareInformation.SoftwareInformationProductNameText))
                {
                    validationMessage = "Software Information - Product Name not set.";
                    return false;
                }
                if (string.IsNullOrEmpty(SoftwareInformation.SoftwareInformationProductVersionText))
                {
                    validationMessage = "Software Information - Product Version not set.";
                    return false;
                }
                return true;
            }
        }

        private ServiceQuery serviceQuery { get; set; }

        /// <summary>
        /// Adds a business document object to the request, the business document instance
        /// contains an element whose schema definition was provided by a data provider
        /// by appropriate calls to the List Service (e.g.
        /// Extract from the 'Item' of the 'MessageResponse' with 'UsageType' of 'BUSINESS' and
        /// the element in the 
        ///  'P1:ListResProdSched'[@name="getGenInfoRequest"]./P1:RequestElement').
        /// and whose values were acquired from a Data Provider by a call to the Pre-fill and, or Lodge Service
        /// The business document SBDH contains a metadata element
        /// associated with a data provider (or other logical entity<i>e.g. ATO via iSheds</i>).<br/>
        /// The business document SBDH should contain metadata values that are necessary for the
        /// Business Document Instance to be processed. If necessary the requesting business is expected 
        /// to have communicated with the business entity associated with the business content in order to 
        /// ascertain the values of those metadata.
        /// </summary>
        /// <param name="businessDocument">The business document to add to the request.</param>
        public void AddBusinessDocument(BusinessDocument businessDocument)
        {
            if (businessDocument == null)
            {
                throw new ArgumentNullException("businessDocument");
            }
            // A document that is already in the collection is rejected, to stop it being sent
            // twice under two sequence numbers.
            if (BusinessDocuments.Contains(businessDocument))
            {
                throw new ArgumentException("Business document already exists on the request.");
            }
            BusinessDocuments.Add(businessDocument);
            hasChangedSinceSBDMBuilt = true;
        }

        /// <summary>
        /// Add a new business document to the collection of documents associated with the request.
        /// The document root elements local name must be "StandardBusinessDocumentHeader" or
        /// "BusinessDocumentInstance"
        /// </summary>
        /// <param name="instanceDocument">
        /// A StandardBusinessDocumentHeader or BusinessDocumentInstance element.</param>
        /// <param name="creationDateTime">
        /// A date and time to use as the document creation time.</param>
        /// <returns>This value that was added to the request.</returns>
        public BusinessDocument AddBusinessDocument(XmlElement instanceDocument, DateTime creationDateTime)
        {
            // Unlike the overload above, this one does not check for duplicates.
            var bizDoc = new BusinessDocument(instanceDocument, creationDateTime);
            BusinessDocuments.Add(bizDoc);
            hasChangedSinceSBDMBuilt = true;
            return (bizDoc);
        }

        /// <summary>
        /// Set the security token details on the request.
        /// </summary>
        /// <param name="encryptedAssertion">
        /// The EncryptedAssertion element returned by the STS
        /// </param>
        /// <param name="proofToken">The ProofToken or Secret field from the STS</param>
        /// <param name="expiryDateTime">The expiry time for the token</param>
        public void SetSecurityTokenDetails(XmlElement encryptedAssertion,
                                            string proofToken, DateTime expiryDateTime)
        {
            SecurityTokenDetails =
                new SecurityTokenDetails(encryptedAssertion, proofToken, expiryDateTime);
        }

        /// <summary>
        /// Set the security token details on the request.
        /// </summary>
        /// <param name="encryptedAssertion">The EncryptedAssertion element returned by the STS</param>
        /// <param name="proofToken">The ProofToken or Secret field from the STS</param>
        /// <param name="expiryDateTime">The expiry time for the token as a string (i.e. yyyy-MM-ddTHH:mm:ss.fffZ || yyyy-MM-ddTHH:mm:ssZ)</param>
        public void SetSecurityTokenDetails(
            XmlElement encryptedAssertion,
            string proofToken,
            string expiryDateTime)
        {
            SecurityTokenDetails =
                new SecurityTokenDetails(encryptedAssertion, proofToken, expiryDateTime);
        }

        /// <summary>   Sets the software information. </summary>
        /// <param name="organisation"> The organisation. </param>
        /// <param name="product">      The product. </param>
        /// <param name="version">      The version. </param>
        public void SetSoftwareInformation(string organisation, string product, string version)
        {
            if (string.IsNullOrEmpty(organisation))
            {
                throw new ArgumentNullException("organisation");
            }
            if (string.IsNullOrEmpty(product))
            {
                throw new ArgumentNullException("product");
            }
            if (string.IsNullOrEmpty(version))
            {
                throw new ArgumentNullException("version");
            }
            var si = new SoftwareInformationType();
            si.OrganisationNameDetailsOrganisationalNameText = organisation;
            si.SoftwareInformationProductNameText = product;
            si.SoftwareInformationProductVersionText = version;
            SoftwareInformation = si;
            hasChangedSinceSBDMBuilt = true;
        }

        /// <summary>
        /// Sends a request to the DRADATIX service provider system.
        /// </summary>
        /// <returns>
        /// An IResponse object that is the response to the service provider request.
        /// </returns>
        public IResponse GetResponse()
        {
            Logger.Enter(Logger.TraceInfo);
            // Validation runs before every send, so a token that expires between sends stops the
            // request with an InvalidOperationException.
            if (!isOKToSend)
            {
                Logger.Write("Request not sent: " + validationMessage,
                              Logger.TraceWarning);
                throw new InvalidOperationException(validationMessage);
            }
            Logger.Exit(Logger.TraceInfo);
            return (serviceQuery.SendRequest(this));
        }

        /// <summary>
        /// Set the DRADATIX AuthenticateSPResponse security token details and contact the DRADATIX service provider system.
        /// <para>These will replace any existing values passed previously.</para>
        /// </summary>
        /// <param name="encryptedAssertion">The EncryptedAssertion element returned by the STS</param>
        /// <param name="proofToken">The ProofToken or Secret field from the STS</param>
        /// <param name="expiryDateTime">The expiry time for the token</param>
        /// <returns>
        /// An IResponse object that is the response to the service provider request.
        /// </returns>
        public IResponse GetResponse(
            XmlElement encryptedAssertion,
            string proofToken,
            DateTime expiryDateTime)
        {
            SetSecurityTokenDetails(encryptedAssertion, proofToken, expiryDateTime);
            return GetResponse();
        }

        /// <summary>
        /// Set the DRADATIX AuthenticateSPResponse security token details and contact the DRADATIX service provider system.
        /// <para>These will replace any existing values passed previously.</para>
        /// </summary>
        /// <param name="encryptedAssertion">The EncryptedAssertion element returned by the STS</param>
        /// <param name="proofToken">The ProofToken or Secret field from the STS</param>
        /// <param name="expiryDateTime">The expiry time for the token as a string (i.e. yyyy-MM-ddTHH:mm:ss.fffZ || yyyy-MM-ddTHH:mm:ssZ)</param>
        /// <returns>An IResponse object that is the response to the service provider request.</returns>
        public IResponse GetResponse(XmlElement encryptedAssertion, string proofToken, string expiryDateTime)
        {
            SetSecurityTokenDetails(encryptedAssertion, proofToken, expiryDateTime);
            return (GetResponse());
        }

        /// <summary>
        /// Set the DRADATIX AuthenticateSPResponse security token details and contact the DRADATIX service provider system.
        /// Also sets the Business Certificate to use to sign the request.
        /// <para>These will replace any existing values passed previously.</para>
        /// </summary>
        /// <param name="encryptedAssertion">The EncryptedAssertion element returned by the STS</param>
        /// <param name="proofToken">The ProofToken or Secret field from the STS</param>
        /// <param name="expiryDateTime">The expiry time for the token</param>
        /// <param name="privateKey">The Business Certificate to use to sign the request</param>
        /// <returns>
        /// An IResponse object that is the response to the service provider request.
        /// </returns>
        public IResponse GetResponse(
            XmlElement encryptedAssertion,
            string proofToken,
            DateTime expiryDateTime,
            X509Certificate2 privateKey)
        {
            // The certificate is assigned before the token is parsed. If the token constructor
            // throws, the new certificate stays on the request.
            BusinessCertificate = privateKey;
            return (GetResponse(encryptedAssertion, proofToken, expiryDateTime));
        }

        private void buildSBDM()
        {
            _sbdm = new StandardBusinessDocumentMessageType();
            _sbdm.StandardBusinessDocumentHeader = buildHeader();
            buildBusinessDocuments();
            hasChangedSinceSBDMBuilt = false;
        }

        private StandardBusinessDocumentHeaderType buildHeader()
        {
            var message = new StandardBusinessDocumentHeaderType();
            message.MessageTypeText = MessageType;
            message.Receiver = new PartyType();
            message.Receiver.IdentificationDetailsIdentifierNameText =
                IdentificationDetailsIdentifierNameTextType.AgencyInternetDomainName;
            message.Receiver.IdentificationDetailsIdentifierDesignationText = AgencyIdentifier;
            message.SoftwareInformation = _softwareInformation;
            message.MessageTimestamps = new MessageTimestampType[1];
            message.MessageTimestamps[0] = new MessageTimestampType();
            message.MessageTimestamps[0].MessageTimestampGenerationSourceCode =
                MessageTimestampGenerationSourceCodeType.BusinessEntity;
            message.MessageTimestamps[0].MessageTimestampGenerationDatetime = DateTime.UtcNow;
            return (message);
        }

        /// <summary>
        /// Documents are numbered from 1 in collection order. Attachment numbers also start at 1
        /// but keep counting across all documents. For example, doc1 with 2 attachments and doc2
        /// with 1 gives documents 1 and 2 and attachments 1, 2 and 3. All attachment instances go
        /// in one flat body list that is matched by these numbers.
        /// </summary>
        private void buildBusinessDocuments()
        {
            var documentNumber = 1;
            var attachmentNumber = 1;
            var bdCollection = new List<BusinessDocumentType>();
            var bdiCollection = new List<BusinessDocumentInstanceType>();
            var aiCollection = new List<AttachmentInstanceType>();
            foreach (BusinessDocument businessDocument in BusinessDocuments)
            {
                BusinessDocumentType bd = businessDocument.BusinessDocumentSBDH;
                BusinessDocumentInstanceType bdi = businessDocument.BusinessDocumentInstance;
                // The header entry and the body instance get the same number, which is how they
                // are paired.
                bd.BusinessDocumentSequenceNumber = documentNumber.ToString();
                bdi.BusinessDocumentSequenceNumber = documentNumber.ToString();
                var attachmentCollection = new List<AttachmentType>();
                foreach (Attachment attachment in businessDocument.Attachments)
                {
                    AttachmentType a = attachment.AttachmentSBDH;
                    a.MessageAttachmentSequenceNumber = attachmentNumber.ToString();
                    attachmentCollection.Add(a);
                    AttachmentInstanceType ai = attachment.AttachmentInstance;
                    ai.MessageAttachmentSequenceNumber = attachmentNumber.ToString();
                    aiCollection.Add(ai);
                    attachmentNumber++;
                }
                if (attachmentCollection.Count > 0)
                {
                    bd.Attachments = attachmentCollection.ToArray();
                }
                else
                {
                    // A document with no attachments has its Attachments set to null, not to an
                    // empty array, and any value from an earlier build is cleared.
                    bd.Attachments = null;
                }
                bdCollection.Add(bd);
                bdiCollection.Add(bdi);
                documentNumber++;
            }
            // With no documents, the header has no BusinessDocuments and no body is created.
            if (bdCollection.Count > 0)
            {
                _sbdm.StandardBusinessDocumentHeader.BusinessDocuments = bdCollection.ToArray();
            }
            if (bdiCollection.Count > 0)
            {
                _sbdm.StandardBusinessDocumentBody = new StandardBusinessDocumentBodyType();
                _sbdm.StandardBusinessDocumentBody.BusinessDocumentInstances =
                    bdiCollection.ToArray();
                if (aiCollection.Count > 0)
                {
                    _sbdm.StandardBusinessDocumentBody.AttachmentInstances = aiCollection.ToArray();
                }
            }
        }

        private void createServiceQuery()
        {
            switch (coreService)
            {
                case ServiceType.List:
                    serviceQuery = new ListQuery();
                    break;
                case ServiceType.Lodge:
                    serviceQuery = new LodgeQuery();
                    break;
                case ServiceType.Prefill:
                    serviceQuery = new PreFillQuery();
                    break;
                case ServiceType.Prelodge:
                    serviceQuery = new PreLodgeQuery();
                    break;
            }
        }

    }
}
