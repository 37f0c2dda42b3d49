namespace Dradatix.Core.Signing
{
    using System;
    using System.IO;
    using System.Security.Cryptography.Xml;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Dispatcher;
    using System.Xml;
    using System.Xml.XPath;
    using Dradatix.Core.Util;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using Dradatix.Core.Services.Requester;

    /// <summary>
    /// Inspects messages (requests/responses) and signs them if necessary.  It uses a Web Service Security Extensions XML digital signature
    /// with an X.509 certificate as the KeyInfo.
    /// </summary>
    public class DradatixSigningMessageInspector : IClientMessageInspector
    {
        #region private constant definitions

        // Fixed strings that identify parts of an SOAP 1.2 message
        private const string SAML2_NS = "urn:oasis:names:tc:SAML:2.0:assertion";
        private const string SAML2_NS_PREFIX = "saml2";
        private const string WSU_NS = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
        private const string WSU_NS_PREFIX = "wsu";
        private const string WSU_ID_ATTRIBUTE_NAME = "Id";
        private const string WSSE_10_NS = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        private const string WSSE_11_NS = "http://docs.oasis-open.org/wss/oasis-wss-wssecurity-secext-1.1.xsd";
        private const string WSSE_NS_PREFIX = "wsse";
        private const string WSSE_BASE_64_BINARY_ENCODING_TYPE = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-soap-message-security-1.0#Base64Binary";
        private const string WSSE_BINARY_SECURITY_TOKEN_NAME = "BinarySecurityToken";
        private const string WSSE_ENCODING_TYPE_ATTRIBUTE = "EncodingType";
        private const string WSSE_KEY_IDENTIFIER_NAME = "KeyIdentifier";
        private const string WSSE_REFERENCE_NAME = "Reference";
        private const string WSSE_SECURITY_NAME = "Security";
        private const string WSSE_SECURITY_TOKEN_REFERENCE_NAME = "SecurityTokenReference";
        private const string WSSE_SUBJECT_KEY_IDENTIFIER_VALUE_TYPE = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509SubjectKeyIdentifier";
        private const string WSSE_URI_ATTRIBUTE = "URI";
        private const string WSSE_VALUE_TYPE_ATTRIBUTE = "ValueType";
        private const string WSSE_X509_V3_VALUE_TYPE = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509v3";
        private const string ID_ATTRIBUTE_NAME = "Id";
        private const string XML_DIG_SIG_NS = "http://www.w3.org/2000/09/xmldsig#";
        private const string XML_DIG_SIG_NS_PREFIX = "ds";
        private const string XML_DIG_SIG_SIGNATURE_NAME = "Signature";
        private const string XML_DIG_SIG_KEYINFO_NAME = "KeyInfo";
        private const string XML_DIG_SIG_X509_DATA = "X509Data";
        private const string XML_DIG_SIG_X509_ISSUER_SERIAL = "X509IssuerSerial";
        private const string XML_DIG_SIG_X509_ISSUER_NAME = "X509IssuerName";
        private const string XML_DIG_SIG_X509_SERIAL_NUMBER = "X509SerialNumber";
        private const string XML_DIG_SIG_X509_CERTIFICATE = "X509Certificate";
        private const string SOAP_1_2_NS = "http://www.w3.org/2003/05/soap-envelope";
        private const string SOAP_NS_PREFIX = "soap";
        private const string SOAP_BODY_NAME = "Body";
        private const string SOAP_ENVELOPE_NAME = "Envelope";
        private const string SOAP_HEADER_NAME = "Header";
        private const string SBDM_NS = "http://dradatix.gov.au/comn/sbdm.02.data";
        private const string SBDM_NS_PREFIX = "sbdm";
        private const string SBDM_MESSAGE_NAME = "StandardBusinessDocumentMessage";

        // Fixed xpath queries
        private const string SOAP_BODY_XPATH = "//soap:Body";
        private const string SOAP_HEADER_XPATH = "//soap:Header";
        private const string SECURITY_HEADER_XPATH = "//wsse:Security";
        private const string SBDM_XPATH = "//sbdm:StandardBusinessDocumentMessage";

        /// <summary>
        /// Predefined XmlNamespaceManager for query xml documents containing WSSE signatures.
        /// </summary>
        public static readonly XmlNamespaceManager NamespaceManager = initialiseNamespaceManager();

        #endregion

        #region Private Members

        private X509Certificate2 _clientCertificate;
        private XmlElement _assertion;
        private string _proofToken;
        private bool _isMtom;

        #endregion

        #region Constructors

        /// <summary>
        /// Initialises a new instance of the DradatixSigningMessageInspector class.
        /// </summary>
        public DradatixSigningMessageInspector()
        {
        }

        /// <summary>
        /// Initialises a new instance of the DradatixSigningMessageInspector class with an assertion, a proof token
        /// and the client certificate used for signing.
        /// </summary>
        /// <param name="assertion">The assertion to embed in the security header.</param>
        /// <param name="proofToken">The base64 encoded proof token used as the symmetric signing key.</param>
        /// <param name="clientCertificate">The client certificate whose private key signs the request.</param>
        /// <param name="isMtom">Whether the outgoing message is MTOM encoded.</param>
        public DradatixSigningMessageInspector(
            XmlElement assertion,
            string proofToken,
            X509Certificate2 clientCertificate,
            bool isMtom)
        {
            if (assertion == null)
            {
                throw new ArgumentNullException("assertion");
            }
            else if (proofToken == null)
            {
                throw new ArgumentNullException("proofToken");
            }
            else if (clientCertificate == null)
            {
                throw new ArgumentNullException("clientCertificate");
            }

            _assertion = assertion;
            _proofToken = proofToken;
            _clientCertificate = clientCertificate;
            _isMtom = isMtom;
        }

        #endregion

        #region Implementation of IClientMessageInspector

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            Logger.Enter(Logger.TraceInfo);

            Logger.Write("DradatixSigningMessageInspector", Logger.TraceVerbose);

            // The correlation state is the Guid returned from BeforeSendRequest, so this cast
            // holds only while that method keeps returning a Guid.
            Guid messageId = (Guid)correlationState;

            // Fault replies pass through untouched; only normal replies are rebuilt, and only they
            // reach the trace exit call.
            if (!reply.IsFault)
            {
                XmlDocument xmlDocument = MessageToXmlDocument(reply);
                XPathNavigator navigator = xmlDocument.CreateNavigator();
                // A non-fault reply is expected to carry a StandardBusinessDocumentMessage;
                // without one the selection yields null and the dereference throws.
                XmlElement sbdm = navigator.SelectSingleNode(SBDM_XPATH, NamespaceManager).UnderlyingObject as XmlElement;

                // Only the wsu-qualified Id is removed; an unqualified Id attribute on the same
                // element is left in place.
                if (sbdm.HasAttribute("Id", WSU_NS))
                {
                    // There seems to be a bug where the STS doesn't respect wsu:Id as an element identifier when
                    // generating its proof key signature.  This simply causes it to ref our URI.
                    sbdm.RemoveAttribute("Id", WSU_NS);
                }

                // Send the modified document out as a new message.
                Message r = Message.CreateMessage(new XmlNodeReader(xmlDocument), Int32.MaxValue, reply.Version);

                // Copy the headers and the properties as they are important for runtimes. The
                // headers read from the document are cleared first, so each is held once.
                r.Headers.Clear();
                r.Headers.CopyHeadersFrom(reply.Headers);
                // The rebuilt message keeps the original headers and properties, so anything that
                // reads them later sees the same values.
                r.Properties.CopyProperties(reply.Properties);

                // Return the message.
                reply = r;

                Logger.Exit(Logger.TraceInfo);
            }
        }



        public object BeforeSendRequest(
            ref Message request,
            IClientChannel channel)
        {
            Logger.Enter(Logger.TraceInfo);

            Logger.Write("DradatixSigningMessageInspector", Logger.TraceVerbose);
            
            // Define variables first before the try block so we can reference them anywhere.
            XmlDocument requestDocument = null;

            try
            {
                requestDocument = MessageToXmlDocument(request);
                XPathNavigator navigator = requestDocument.CreateNavigator();

                // Convert the base64 encoded proof token string into its binary equivalent so we can use it
                // as a symetric signing key when using an AUTH policy assertion.
                byte[] proofTokenBytes = Convert.FromBase64String(_proofToken);

                // Check whether a security header exists to inject the XML signature into it.
                // If it doesn't then create one in the corrct location in the SOAP message.
                XmlElement headerSecurityElement = null;

                // An existing Security header is reused so the assertion, token and both
                // signatures all land in one header rather than in two.
                XPathNavigator securityNavigator = navigator.SelectSingleNode(SECURITY_HEADER_XPATH, NamespaceManager);

                if (securityNavigator == null)
                {
                    XPathNavigator soapHeaderNavigator = navigator.SelectSingleNode(SOAP_HEADER_XPATH, NamespaceManager);
                    XmlElement soapHeaderElement;
                    if (soapHeaderNavigator == null)
                    {
                        // A relative path from the document root, so this finds the Envelope only
                        // when it is the root element with the SOAP 1.2 namespace. The new Header
                        // goes before the Body, where SOAP places it.
                        XmlElement envelope = (navigator.SelectSingleNode(SOAP_NS_PREFIX + ":" + SOAP_ENVELOPE_NAME, NamespaceManager).UnderlyingObject) as XmlElement;
                        soapHeaderElement = requestDocument.CreateElement(SOAP_NS_PREFIX, SOAP_HEADER_NAME, SOAP_1_2_NS);
                        envelope.PrependChild(soapHeaderElement);
                    }
                    else
                    {
                        soapHeaderElement = soapHeaderNavigator.UnderlyingObject as XmlElement;
                    }

                    headerSecurityElement = requestDocument.CreateElement(WSSE_NS_PREFIX, WSSE_SECURITY_NAME, WSSE_10_NS);
                    // A newly created Security element always uses the WS-Security 1.0 namespace,
                    // which is the one the namespace manager maps to the wsse prefix.
                    soapHeaderElement.AppendChild(headerSecurityElement);
                }
                else
                {
                    headerSecurityElement = securityNavigator.UnderlyingObject as XmlElement;
                }

                // Setup the body content to be signed.
                XmlElement bodyContent = navigator.SelectSingleNode(SOAP_BODY_XPATH, NamespaceManager).UnderlyingObject as XmlElement;
                // Each request gets fresh Guid-based ids, so references from one request cannot
                // collide with ids left over from another.
                string soapBodyId = "Body-" + Guid.NewGuid().ToString();
                bodyContent.SetAttribute("Id", WSU_NS, soapBodyId);

                // Setup the assertion content to be used for an X509 signature.
                string assertionId = "Assertion-" + Guid.NewGuid().ToString();
                // The assertion is cloned so the stored element is never modified; without this,
                // the wsu:Id would build up across repeated sends.
                var itemToSign = _assertion.Clone() as XmlElement;
                itemToSign.SetAttribute("Id", WSU_NS, assertionId);

                // Setup the SigningCredentials BinarySecurityToken element with a reference to the XML signature.
                XmlElement binarySecurityTokenElement = requestDocument.CreateElement(WSSE_NS_PREFIX, WSSE_BINARY_SECURITY_TOKEN_NAME, WSSE_10_NS);
                string binarySecurityTokenId = "BinarySecurityToken-" + Guid.NewGuid().ToString();
                XmlAttribute binarySecurityTokenIdAttribute = requestDocument.CreateAttribute("Id", WSU_NS);
                binarySecurityTokenIdAttribute.Value = binarySecurityTokenId;
                binarySecurityTokenElement.SetAttributeNode(binarySecurityTokenIdAttribute);
                binarySecurityTokenElement.SetAttribute(WSSE_ENCODING_TYPE_ATTRIBUTE, WSSE_BASE_64_BINARY_ENCODING_TYPE);
                binarySecurityTokenElement.SetAttribute(WSSE_VALUE_TYPE_ATTRIBUTE, WSSE_X509_V3_VALUE_TYPE);
                binarySecurityTokenElement.InnerText = Convert.ToBase64String(_clientCertificate.GetRawCertData());

                string sbdmId = "sbdm-" + Guid.NewGuid().ToString();

                // The request must contain a StandardBusinessDocumentMessage; its wsu:Id is what
                // the first signature references.
                XmlElement sbdm = navigator.SelectSingleNode(SBDM_XPATH, NamespaceManager).UnderlyingObject as XmlElement;
                sbdm.SetAttribute("Id", WSU_NS, sbdmId);

                // Setup the header security element to hold the assertion, binarysecuritytoken and signature.
                headerSecurityElement.AppendChild(requestDocument.ImportNode(itemToSign, true));
                headerSecurityElement.AppendChild(binarySecurityTokenElement);

                // Normalize the document prior to creating the certificate signature.
                requestDocument.Normalize();
                // Both the signing and the id lookup run on the reloaded document. Every later
                // change must be made to this new instance, not to elements taken from the old
                // one.
                requestDocument = NormalizeXmlDocument(requestDocument);
                
                // Sign the SBDM and the binary security token with the certificate.
                WsseSignedXml signedAssertionXml = new WsseSignedXml(requestDocument);
                string assertionSignatureId = "Signature-" + Guid.NewGuid().ToString();
                signedAssertionXml.Signature.Id = assertionSignatureId;

                // Sign with the private key of the client certificate.
                signedAssertionXml.SigningKey = _clientCertificate.PrivateKey;

                Reference signedAssertionReference = new Reference();
                signedAssertionReference.Uri = "#" + sbdmId;
                signedAssertionReference.DigestMethod = SignedXml.XmlDsigSHA1Url;

                // One exclusive-canonicalisation transform instance is shared by every reference
                // in both signatures.
                var c14nTransform = new XmlDsigExcC14NTransform();
                signedAssertionReference.AddTransform(c14nTransform);
                signedAssertionXml.AddReference(signedAssertionReference);

                // Sign the binary token
                signedAssertionReference = new Reference();
                signedAssertionReference.Uri = "#" + binarySecurityTokenId;
                signedAssertionReference.DigestMethod = SignedXml.XmlDsigSHA1Url;
                signedAssertionReference.AddTransform(c14nTransform);
                signedAssertionXml.AddReference(signedAssertionReference);

                // SHA-1 digests together with RSA-SHA1 and HMAC-SHA1 signatures; the service must
                // accept these exact algorithm URIs.
                signedAssertionXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
                signedAssertionXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA1Url;

                // Set the key info to the referenced binarysecuritytoken.
                signedAssertionXml.KeyInfo = new KeyInfo();
                SecurityTokenReference securityTokenReference = new SecurityTokenReference();
                // This still points at the element created before normalisation. Only its Id
                // attribute is read, and that value survives the reload.
                securityTokenReference.BinarySecurityToken = binarySecurityTokenElement;
                signedAssertionXml.KeyInfo.AddClause(securityTokenReference);

                // Calculate and insert the signature into the envelope
                signedAssertionXml.ComputeSignature();
                XmlElement assertionSignatureElement = signedAssertionXml.GetXml();
                // The Security header is looked up again because normalisation replaced the
                // document, and the earlier reference belongs to the old instance.
                headerSecurityElement = requestDocument.SelectSingleNode(SECURITY_HEADER_XPATH, NamespaceManager) as XmlElement;
                headerSecurityElement.AppendChild(assertionSignatureElement);

                // Normalize the document prior to creating the body signature.
                requestDocument.Normalize();
                // The document is reloaded again so that the appended first signature becomes part
                // of the instance the second signature is computed over.
                requestDocument = NormalizeXmlDocument(requestDocument);

                // Create and add the body signature. This is different to the assertion signature as it uses a symmetric proof-token. 
                signedAssertionXml = new WsseSignedXml(requestDocument);
                signedAssertionXml.Signature.Id = "Signature-" + Guid.NewGuid().ToString();

                signedAssertionReference = new Reference();
                signedAssertionReference.Uri = "#" + soapBodyId;
                signedAssertionReference.DigestMethod = SignedXml.XmlDsigSHA1Url;
                signedAssertionReference.AddTransform(c14nTransform);
                signedAssertionXml.AddReference(signedAssertionReference);

                signedAssertionReference = new Reference();
                signedAssertionReference.Uri = "#" + assertionId;
                signedAssertionReference.DigestMethod = SignedXml.XmlDsigSHA1Url;
                signedAssertionReference.AddTransform(c14nTransform);
                signedAssertionXml.AddReference(signedAssertionReference);

                signedAssertionReference = new Reference();
                signedAssertionReference.Uri = "#" + assertionSignatureId;
                signedAssertionReference.DigestMethod = SignedXml.XmlDsigSHA1Url;
                signedAssertionReference.AddTransform(c14nTransform);
                signedAssertionXml.AddReference(signedAssertionReference);

                signedAssertionXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
                signedAssertionXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigHMACSHA1Url;

                var hmacSha1 = new HMACSHA1(proofTokenBytes);
                signedAssertionXml.ComputeSignature(hmacSha1);
                XmlElement bodySignatureElement = signedAssertionXml.GetXml();
                
                headerSecurityElement = requestDocument.SelectSingleNode(SECURITY_HEADER_XPATH, NamespaceManager) as XmlElement;
                headerSecurityElement.AppendChild(bodySignatureElement);

                Message signedRequest;

                // MTOM requests are re-encoded node by node so BinaryObject content is written as
                // base64 bytes; otherwise the document is wrapped directly.
                if (_isMtom)
                {
                    Logger.Write("MTOM", Logger.TraceVerbose);
                    signedRequest = XmlDocumentToMessage(requestDocument, request.Version);
                }
                else
                {
                    Logger.Write("Not MTOM", Logger.TraceVerbose);
                    signedRequest = Message.CreateMessage(new XmlNodeReader(requestDocument), Int32.MaxValue, request.Version);
                }
                
                // Only properties are copied; headers come from the signed document itself, so
                // copying them again would duplicate them.
                signedRequest.Properties.CopyProperties(request.Properties);
                
                // The original message is closed before being replaced, since its body has already
                // been read in full.
                request.Close();
                request = signedRequest;

                // A new Guid per request is returned; AfterReceiveReply casts its correlation
                // state back to this type.
                Guid correlationState = Guid.NewGuid();

                Logger.Exit(Logger.TraceInfo);

                return correlationState;
            }
            catch (Exception e)
            {
                // The partly built document is logged only when loading it succeeded, so the
                // failing request can be traced.
                if (requestDocument != null)
                {
                    Logger.Write("Request message: " + requestDocument.OuterXml, Logger.TraceVerbose);
                }

                throw new DRADATIXException("An Exception occurred signing the request message.", e);
            }
        }

        #region private nested SecurityTokenReference class definition

        /// <summary>
        /// Key info clause that refers to the BinarySecurityToken by its wsu:Id instead of
        /// embedding the certificate. It can only be written out, never read back.
        /// </summary>
        private class SecurityTokenReference : KeyInfoClause
        {
            public XmlElement BinarySecurityToken { get; set; }

            public override XmlElement GetXml()
            {
                XmlElement secTokenRef = BinarySecurityToken.OwnerDocument.CreateElement(WSSE_NS_PREFIX, WSSE_SECURITY_TOKEN_REFERENCE_NAME, WSSE_10_NS);
                XmlElement refEl = BinarySecurityToken.OwnerDocument.CreateElement(WSSE_NS_PREFIX, WSSE_REFERENCE_NAME, WSSE_10_NS);
                // GetAttribute with no namespace is used here. Because CreateAttribute("Id",
                // WSU_NS) gives the attribute the prefixed name "wsu:Id", this returns the plain
                // Id only when the prefixes line up.
                string id = BinarySecurityToken.GetAttribute("Id");
                refEl.SetAttribute(WSSE_URI_ATTRIBUTE, "#" + id);
                refEl.SetAttribute(WSSE_VALUE_TYPE_ATTRIBUTE, WSSE_X509_V3_VALUE_TYPE);
                secTokenRef.AppendChild(refEl);
                return secTokenRef;
            }

            public override void LoadXml(XmlElement element)
            {
                throw new NotSupportedException();
            }
        }
        #endregion

        #endregion

        #region Static methods

        /// <summary>
        /// With buffering, the caller's message is swapped for a fresh copy, so the original can
        /// still be sent after its body is read. Without buffering, the message is used up.
        /// </summary>
        public static XmlDocument MessageToXmlDocument(
           ref Message messageToOutput,
           bool      bufferMessage)
        {
            XmlDocument document = new XmlDocument();
            if (bufferMessage)
            {
                using (MessageBuffer buffer = messageToOutput.CreateBufferedCopy(Int32.MaxValue))
                using (Message message = buffer.CreateMessage())
                {
                    messageToOutput = buffer.CreateMessage();
                    document.Load(MessageToStream(message));
                }
            }
            else
            {
                document.Load(MessageToStream(messageToOutput));
            }

            return document;
        }

        /// <summary>
        /// Normalizes an XML document (see explanation below).
        /// </summary>
        /// <param name="doc">The XML document to normalize.</param>
        /// <returns>An XML document.</returns>
        /// <remarks>
        /// During WCF request/response processing, a down-level XML document is converted to an up-level XML document
        /// with extensions shimmed for an XML signature that are not supported in down-level XmlDocument versions.
        /// When generating the XML signature on the up-level XmlDocument it references the shimmed attributes.
        /// Saving the XmlDocument to a stream during the outbound message processing however down-levels the newer
        /// XmlDocument again which effectively amputates the part of the XML signature the references a shimmed element.
        /// The simplest way to fix this down-level XmlDocument is to stream it to a newer XmlDocument, save it,
        /// then reload it to a stream.
        /// </remarks>
        public static XmlDocument NormalizeXmlDocument(XmlDocument doc)
        {
            var document = new XmlDocument();

            using (var stream = new MemoryStream())
            {
                // Saving and reloading produces a separate document instance; anything that held
                // nodes of the old one has to look them up again.
                doc.Save(stream);
                stream.Position = 0;
                document.Load(stream);
            }

            return document;
        }
        
        public static XmlDocument MessageToXmlDocument(Message messageToOutput)
        {
            return MessageToXmlDocument(ref messageToOutput, false);
        }

        /// <summary>
        /// Same buffering rule as MessageToXmlDocument: when buffering is on, the caller's message
        /// reference is replaced with an unread copy.
        /// </summary>
        public static System.IO.Stream MessageToStream(
            ref Message messageToOutput, 
            bool        bufferMessage)
        {
            Stream outStream;
            if (bufferMessage)
            {
                using (MessageBuffer buffer = messageToOutput.CreateBufferedCopy(Int32.MaxValue))
                using (Message message = buffer.CreateMessage())
                {
                    messageToOutput = buffer.CreateMessage();
                    outStream = MessageToStream(message);
                }
            }
            else
            {
                outStream = MessageToStream(messageToOutput);
            }
            return outStream;
        }

        public static System.IO.Stream MessageToStream(Message messageToOutput)
        {
            if (messageToOutput == null)
            {
                throw new ArgumentNullException("messageToOutput");
            }

            MemoryStream  messageStream = new MemoryStream();
            XmlWriterSettings xmlWriterSetting = new XmlWriterSettings();
            // A fixed "\n" line ending keeps the serialised text the same on every platform, which
            // matters for content that gets signed.
            xmlWriterSetting.NewLineChars = "\n";

            using (XmlWriter bufferWriter = XmlWriter.Create(messageStream, xmlWriterSetting))
            using (XmlDictionaryWriter writer = XmlDictionaryWriter.CreateDictionaryWriter(bufferWriter))
            {
                messageToOutput.WriteMessage(writer);
                bufferWriter.Flush();
                // Rewound so the caller reads from the start. The stream is not disposed here; it
                // belongs to the caller.
                messageStream.Position = 0;
            }

            return messageStream;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Prefixes used by every XPath query in this class and by WsseSignedXml; wsse is bound to
        /// the 1.0 namespace only.
        /// </summary>
        private static XmlNamespaceManager initialiseNamespaceManager()
        {
            var namespaceManager = new XmlNamespaceManager(new NameTable());
            namespaceManager.AddNamespace(SOAP_NS_PREFIX, SOAP_1_2_NS);
            namespaceManager.AddNamespace(SBDM_NS_PREFIX, SBDM_NS);
            namespaceManager.AddNamespace(SAML2_NS_PREFIX, SAML2_NS);
            namespaceManager.AddNamespace(WSU_NS_PREFIX, WSU_NS);
            namespaceManager.AddNamespace(WSSE_NS_PREFIX, WSSE_10_NS);
            namespaceManager.AddNamespace(XML_DIG_SIG_NS_PREFIX, XML_DIG_SIG_NS);

            return namespaceManager;
        }

        /// <summary>
        /// Returns the wsu:Id of the first SBDM; if there is none it throws. An SBDM without a
        /// wsu:Id gives an empty string.
        /// </summary>
        private static string FindSbdmID(XmlDocument xmlDoc)
        {
            XPathNavigator nav = xmlDoc.CreateNavigator();
            XPathNodeIterator it = nav.Select(SBDM_XPATH, NamespaceManager);
            if (it.MoveNext())
            {
                return it.Current.GetAttribute(WSU_ID_ATTRIBUTE_NAME, WSU_NS);
            }

            throw new ArgumentException("No SBDM Id found.");
        }


        private static Message XmlDocumentToMessage(XmlDocument xmlRequestMessage, MessageVersion messageVersion)
        {
            Message requestMessage;

            using (MemoryStream stream = new MemoryStream())
            {
                using (XmlDictionaryWriter writer = XmlDictionaryWriter.CreateBinaryWriter(stream))
                {
                    using (XmlReader reader = new XmlNodeReader(xmlRequestMessage.DocumentElement))
                    using (XmlDictionaryReader dReader = XmlDictionaryReader.CreateDictionaryReader(reader))
                    {
                        // Moves to the root element first; writeNode then advances the reader by
                        // exactly one node per call until the end of the document.
                        dReader.Read();
                        while (!dReader.EOF)
                        {
                            writeNode(dReader, writer);
                        }
                        writer.Flush();
                    }
                    
                    stream.Position = 0;

                    using (XmlDictionaryReader reader = XmlDictionaryReader.CreateBinaryReader(stream, XmlDictionaryReaderQuotas.Max))
                    {
                        requestMessage = Message.CreateMessage(reader, Int32.MaxValue, messageVersion);
                        // Buffering detaches the message from the binary reader and stream, which
                        // are disposed when these using blocks end.
                        using (MessageBuffer mb = requestMessage.CreateBufferedCopy(Int32.MaxValue))
                        {
                            requestMessage = mb.CreateMessage();
                        }
                    }
                }
            }

            return requestMessage;
        }

        private static void writeNode(XmlReader reader, XmlDictionaryWriter writer)
        {
            bool consumed = false;

            // Any element whose qualified name contains "BinaryObject" has its text decoded from
            // base64 and written as raw bytes, under its own prefix and namespace.
            if (reader.Name.Contains("BinaryObject"))
            {
                // Get the root element and its attributes excluding 'BinaryObject'.  This ensures the attributes
                // and attribute values are preserved.
                writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                writer.WriteAttributes(reader, false);

                int read = 0;
                // The chunk size is a multiple of 3, so a full read always ends on a whole group
                // of base64 characters.
                byte[] chunk = new byte[78000];
                // ReadElementContentAsBase64 moves the reader past the end tag, which is why
                // consumed is set and no extra Read follows.
                while ((read = reader.ReadElementContentAsBase64(chunk, 0, chunk.Length)) > 0)
                {
                    writer.WriteBase64(chunk, 0, read);
                }
                writer.WriteEndElement();
                consumed = true;
            }
            else
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Attribute:
                        break;

                    case XmlNodeType.CDATA:
                        writer.WriteCData(reader.Value);
                        break;
                    case XmlNodeType.Comment:
                        writer.WriteComment(reader.Value);
                        break;
                    case XmlNodeType.EndElement:
                        writer.WriteEndElement();
                        break;
                    case XmlNodeType.Element:
                        writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                        writer.WriteAttributes(reader, false);
                        // An empty element produces no EndElement node, so it has to be closed
                        // here straight away.
                        if (reader.IsEmptyElement)
                        {
                            writer.WriteEndElement();
                        }

                        break;
                    case XmlNodeType.Text:
                        // WriteNode moves the reader forward itself; a further Read would skip the
                        // next node.
                        writer.WriteNode(reader, false);
                        consumed = true;
                        break;
                    default:
                        break;
                }
            }

            if (!consumed)
            {
                reader.Read();
            }
        }

        #endregion
    }
}
