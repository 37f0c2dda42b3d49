namespace Dradatix.Core.Services.Model
{
    using System;
    using System.Collections.ObjectModel;
    using System.Xml;
    using System.Xml.XPath;
    using Dradatix.Core.Util;

    /// <summary>
    /// Encapsulates attributes required for a Business Standard Business Document compliant with the standards as 
    /// defined by DRADATIX
    /// </summary>
    /// <remarks>
    /// A standard business document contains the minimum required information as determined by DRADATIX/AUSkey as metadata 
    /// for the information contents (payload), plus one or more Attachments, plus also the next level of attributes 
    /// required for a standard (primitive) business document.
    /// A data carrier element/property is specified to allow the inclusion of:
    /// * A binary information content, possibly with attributes, 
    /// * An XBRL instance document which is text and includes xseLink calls to the underlying XML schemas (so need not 
    ///   be contained)
    /// </remarks>
    public class BusinessDocument : ModelBase
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="BusinessDocument" /> class. Constructor that instantiates an 
        /// empty business document.
        /// </summary>
        /// <remarks>The business document should be used to wrap the instance document</remarks>
        /// <param name="businessDocument">The business document.</param>
        /// <param name="businessDocumentInstance">The business document instance.</param>
        public BusinessDocument(BusinessDocumentType businessDocument, BusinessDocumentInstanceType businessDocumentInstance)
        {
            // Both parts are required. The XmlElement constructors all end here with freshly
            // created header and instance types.
            if (businessDocument == null)
            {
                throw new ArgumentNullException("businessDocument");
            }

            if (businessDocumentInstance == null)
            {
                throw new ArgumentNullException("businessDocumentInstance");
            }

            BusinessDocumentSBDH = businessDocument;
            BusinessDocumentInstance = businessDocumentInstance;

            // Starts empty, so callers can add attachments without a null check.
            Attachments = new Collection<Attachment>();
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="BusinessDocument" /> class. Constructor that passes in an 
        /// instance document and sets the creation DateTime to now.
        /// </summary>
        /// <remarks>The same as calling <see cref="BusinessDocument.BusinessDocument(XmlElement, DateTime)" /> and passing in DateTime.Now.</remarks>
        /// <param name="instanceDocument">The XBRL instance document.</param>
        /// <example>
        /// Instantiating a BusinessDocument with an XBRL instance document.
        /// <code>
        /// <![CDATA[
        /// //Load the instance document from the file system
        /// var instanceDocument = new XmlDocument();
        /// instanceDocument.Load("instance.xml");
        /// 
        /// //Instantiate the business document, using the current date and time as the DateTime.
        /// var businessDocument = new BusinessDocument(instanceDocument.DocumentElement);
        /// ]]>
        /// </code>
        /// Set the business identifier independently.
        /// <code>
        /// <![CDATA[
        /// businessDocument.BusinessGeneratedIdentifier = "2bbfcf1c-2f51-4537-916f-9fff641f898a";
        /// ]]>
        /// </code>
        /// </example>
        public BusinessDocument(XmlElement instanceDocument)
            : this(instanceDocument, DateTime.Now)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="BusinessDocument" /> class. Constructor that passes through 
        /// both the instance document and the date the document was created.
        /// </summary>
        /// <remarks>
        /// * Passes through an instance document and generates a new <see cref="Guid" />
        /// * This is the preferred usage if not using a business provided unique identifier.
        /// * The same as calling <see cref="BusinessDocument.BusinessDocument(XmlElement, DateTime, string)" /> 
        ///   and passing in a generated <see cref="Guid" />.
        /// </remarks>
        /// <param name="instanceDocument">The XBRL instsance document.</param>
        /// <param name="creationDateTime">DateTime the document was created.</param>
        /// <example>
        /// Instantiating a BusinessDocument with an XBRL instance document and DateTime.
        /// <code>
        /// <![CDATA[
        /// //Load the instance document from the file system
        /// var instanceDocument = new XmlDocument();
        /// instanceDocument.Load("instance.xml");
        /// 
        /// //Instantiate the business document, passing in the current date and time as the DateTime.
        /// var businessDocument = new BusinessDocument(instanceDocument.DocumentElement, DateTime.Now);
        /// ]]>
        /// </code>
        /// Set the business identifier independently.
        /// <code>
        /// <![CDATA[
        /// businessDocument.BusinessGeneratedIdentifier = "2bbfcf1c-2f51-4537-916f-9fff641f898a";
        /// ]]>
        /// </code>
        /// </example>
        public BusinessDocument(XmlElement instanceDocument, DateTime creationDateTime)
            : this(instanceDocument, creationDateTime, Guid.NewGuid().ToString())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BusinessDocument" /> class.
        /// </summary>
        /// <remarks>The same as calling <see cref="BusinessDocument.BusinessDocument(XmlElement, DateTime, string, string)"/>, passing
        /// a <c>null</c> government generated identifier.</remarks>
        /// <param name="instanceDocument">The instance document element.</param>
        /// <param name="creationDateTime">The creation date time.</param>
        /// <param name="businessGeneratedIdentifier">The business generated identifier.</param>
        public BusinessDocument(XmlElement instanceDocument, DateTime creationDateTime, string businessGeneratedIdentifier)
            : this(new BusinessDocumentType(), new BusinessDocumentInstanceType())
        {
            // The header and instance types already exist from the chained constructor. A null
            // element is rejected before any property is set.
            if (instanceDocument == null)
            {
                throw new ArgumentNullException("instanceDocument");
            }

            //Business document should declare the time in UTC since agencies can be in different time zones - this is better handled
            //in a central time standard, namely, UTC
            CreationDateTime = creationDateTime;

            setValidationUriFromInstance(instanceDocument);

            // This may be null when a caller passes null. The two shorter constructors always pass
            // a new GUID string.
            BusinessGeneratedIdentifier = businessGeneratedIdentifier;

            // The private setter also re-reads ValidationUri from this element and raises
            // InstanceDocument changed.
            InstanceDocument = instanceDocument;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="BusinessDocument" /> class.
        /// </summary>
        /// <param name="instanceDocument">The XBRL instance document.</param>
        /// <param name="creationDateTime">A DateTime representing the date and time the BusinessDocument object was created.</param>
        /// <param name="businessGeneratedIdentifier">A unique identifier generated by the Business.</param>
        /// <param name="governmentGeneratedIdentifier">A Government generated unique identifier.</param>
        public BusinessDocument(XmlElement instanceDocument, DateTime creationDateTime, string businessGeneratedIdentifier, string governmentGeneratedIdentifier)
            : this(instanceDocument, creationDateTime, businessGeneratedIdentifier)
        {
            // Runs after the chained constructor has already stored the instance and the business
            // identifier.
            GovernmentGeneratedIdentifier = governmentGeneratedIdentifier;
        }

        /// <summary>
        /// Gets the attachments.
        /// </summary>
        /// <value>The attachments.</value>
        public Collection<Attachment> Attachments { get; private set; }

        public BusinessDocumentInstanceType BusinessDocumentInstance { get; private set;  }

        public BusinessDocumentType BusinessDocumentSBDH { get; private set; }

        /// <summary>
        /// Gets or sets the date the document was created in the UTC timezone.
        /// </summary>
        /// <value>
        /// A DateTime object that represents the date that the BusinessDocument was created.
        /// </value>
        public DateTime CreationDateTime
        {
            get
            {
                return BusinessDocumentSBDH.BusinessDocumentCreationDatetime;                
            }

            set
            {
                if (value == BusinessDocumentSBDH.BusinessDocumentCreationDatetime)
                {
                    return;
                }

                // Stored as UTC. A Local or Unspecified value is converted from the machine's time
                // zone, so 10:00 local at UTC+10 becomes 00:00 UTC. A Utc value is kept as it is.
                BusinessDocumentSBDH.BusinessDocumentCreationDatetime = value.ToUniversalTime();

                OnPropertyChanged("CreationDateTime");
            }
        }

        /// <summary>
        /// Gets or sets the gov gen instance doc id.
        /// </summary>
        /// <value>Gov gen instance doc id.</value>
        public string GovernmentGeneratedIdentifier
        {
            get
            {
                return BusinessDocumentSBDH.BusinessDocumentGovernmentGeneratedIdentifierText;
            }

            set
            {
                // These setters return early on an unchanged value, so PropertyChanged fires only
                // on a real change.
                if (value == BusinessDocumentSBDH.BusinessDocumentGovernmentGeneratedIdentifierText)
                {
                    return;
                }

                BusinessDocumentSBDH.BusinessDocumentGovernmentGeneratedIdentifierText = value;
                OnPropertyChanged("GovernmentGeneratedIdentifier");
            }
        }

        /// <summary>
        /// Gets the instance document element.
        /// </summary>
        /// <value>The instance document element.</value>
        public XmlElement InstanceDocument
        {
            get
            {
                return BusinessDocumentInstance.BusinessDocumentInstanceText;
            }

            private set
            {
                // This is a reference comparison. Assigning the same element again neither
                // re-reads the validation URI nor raises the event.
                if (value == BusinessDocumentInstance.BusinessDocumentInstanceText)
                {
                    return;
                }

                BusinessDocumentInstance.BusinessDocumentInstanceText = value;

                // Keeps ValidationUri in step with the schemaRef of the stored instance.
                setValidationUriFromInstance(value);
                OnPropertyChanged("InstanceDocument");
            }
        }

        /// <summary>
        /// Gets the sequence number.
        /// </summary>
        /// <value>The sequence number.</value>
        public string SequenceNumber
        {
            get
            {
                return BusinessDocumentSBDH.BusinessDocumentSequenceNumber;
            }

            // Only this assembly sets the sequence number.
            internal set
            {
                if (value == BusinessDocumentSBDH.BusinessDocumentSequenceNumber)
                {
                    return;
                }

                // The header and the instance carry the same sequence number, so both are updated
                // together.
                BusinessDocumentSBDH.BusinessDocumentSequenceNumber = value;
                BusinessDocumentInstance.BusinessDocumentSequenceNumber = value;

                // DisplayName starts with the sequence number, so listeners bound to it are told
                // to refresh too.
                OnPropertyChanged("DisplayName");
                OnPropertyChanged("SequenceNumber");                
            }
        }

        public string BusinessGeneratedIdentifier
        {
            get
            {
                return BusinessDocumentSBDH.BusinessDocumentBusinessGeneratedIdentifierText;
            }

            set
            {
                if (value == BusinessDocumentSBDH.BusinessDocumentBusinessGeneratedIdentifierText)
                {
                    return;
                }

                BusinessDocumentSBDH.BusinessDocumentBusinessGeneratedIdentifierText = value;
                OnPropertyChanged("BusinessGeneratedIdentifier");
            }
        }

        /// <summary>
        /// When overridden in a derived class, gets the human-readable name for this object.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                // The format is the sequence number, a space, then the business identifier. The
                // government identifier is used instead when the business one is null or empty.
                // For example, sequence "3" with business id "abc" gives "3 abc".
                return BusinessDocumentSBDH != null ? SequenceNumber + " " + (string.IsNullOrEmpty(BusinessGeneratedIdentifier) ? GovernmentGeneratedIdentifier : BusinessGeneratedIdentifier) : string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the validation URI.
        /// </summary>
        /// <value>The validation URI.</value>
        public string ValidationUri
        {
            get
            {
                return BusinessDocumentSBDH.BusinessDocumentValidationUniformResourceIdentifierText;
            }

            set
            {
                if (value == BusinessDocumentSBDH.BusinessDocumentValidationUniformResourceIdentifierText)
                {
                    return;
                }

                BusinessDocumentSBDH.BusinessDocumentValidationUniformResourceIdentifierText = value;
                OnPropertyChanged("ValidationUri");
            }
        }

        /// <summary>
        /// Determines whether instance XML exists
        /// </summary>
        /// <returns><c>True</c> whether XML exists</returns>
        public bool HasBusinessDocumentInstance()
        {
            // Returns false only when the instance type holds no element. The XmlElement
            // constructors reject null, so documents built through them report true.
            if (BusinessDocumentInstance.BusinessDocumentInstanceText == null)
            {
                return false;
            }

            return true;
        }
       #region Attachment Methods

        /// <summary>
        /// Each call wraps the bytes in a new Attachment, so adding the same bytes twice gives two
        /// attachments.
        /// </summary>
        public Attachment AddAttachment(byte[] fileContents)
        {
            var newAttachment = new Attachment(fileContents);
            Attachments.Add(newAttachment);
            return newAttachment;
        }

        /// <summary>
        /// Adds a new attachment to the business document and returns the new attachment
        /// </summary>
        /// <param name="fileContents">Byte array containing the data for the document to be added</param>
        /// <param name="fileName">File Name of the attachment</param>
        /// <param name="description">Description of the attachment</param>
        /// <returns>The newly created Attachment</returns>
        public Attachment AddAttachment(byte[] fileContents, string fileName, string description)
        {
            var newAttachment = new Attachment(fileContents, fileName, description);            
            Attachments.Add(newAttachment);
            return newAttachment;
        }

        /// <summary>
        /// Rejects null, and rejects an attachment that Contains already finds in the collection.
        /// </summary>
        public void AddAttachment(Attachment attachment)
        {
            if (attachment == null)
            {
                throw new ArgumentNullException("attachment");
            }

            if (Attachments.Contains(attachment))
            {
                throw new ArgumentException(@"Attachment already exists on the business document.");
            }

            Attachments.Add(attachment);
        }

        /// <summary>
        /// Builds an attachment from its header and instance types. It is reachable only from
        /// inside this assembly.
        /// </summary>
        internal Attachment AddAttachment(AttachmentType attachment, AttachmentInstanceType attachmentInstance)
        {
            var newAttachment = new Attachment(attachment, attachmentInstance);
            Attachments.Add(newAttachment);
            return newAttachment;
        }

        /// <summary>
        /// Removing an attachment that isn't present, or passing null, does nothing.
        /// </summary>
        public void RemoveAttachment(Attachment attachment)
        {
            Attachments.Remove(attachment);
        }
        #endregion
        /// <summary>
        /// Sets validation URI from instance.
        /// </summary>
        /// <param name="instanceDocument">The document.</param>
        private void setValidationUriFromInstance(IXPathNavigable instanceDocument)
        {
            // Any failure is logged as a warning and leaves ValidationUri unchanged, so
            // construction never fails here. This includes an instance with no
            // xbrli:xbrl/link:schemaRef element.
            try
            {
                // XPath has no default namespace, so both XBRL namespaces must be bound to the
                // prefixes used in the query.
                var namespaces = new XmlNamespaceManager(new NameTable());
                namespaces.AddNamespace("link", "http://www.xbrl.org/2003/linkbase");
                namespaces.AddNamespace("xbrli", "http://www.xbrl.org/2003/instance");

                var navigator = instanceDocument.CreateNavigator();
                // The leading // searches from the document root, not only below the element
                // passed in.
                var schemaRefNode = navigator.SelectSingleNode("//xbrli:xbrl/link:schemaRef", namespaces);

                // href is in the XLink namespace, so it has to be looked up with that namespace
                // rather than by local name alone.
                if (schemaRefNode.MoveToAttribute("href", "http://www.w3.org/1999/xlink"))
                {
                    ValidationUri = schemaRefNode.Value;
                }
            }
            catch (Exception e)
            {
                Logger.Write("Error extracting Validation URI from Instance Document - " + e.Message, Logger.TraceWarning);
            }
        }
    }
}
