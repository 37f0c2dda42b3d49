using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dradatix.Core.Services.Model;
using System.Xml;
using System.Security.Cryptography.X509Certificates;
using Dradatix.Core.Util;

namespace Dradatix.Core.Services.Requester
{
    /// <summary>
    /// Encapsulates a request to one of the DRADATIX Services.
    /// </summary>
    public partial interface IRequest
    {
        /// <summary>
        /// The agency identifier value to supply in the outgoing message. This is the value which
        /// identifies this service request's intended recipient.
        /// </summary>
        string AgencyIdentifier { get; set; }

        /// <summary>
        /// The certificate for the business requesting the DRADATIX service (usually a reporting business).
        /// This will be used to sign the request.
        /// </summary>
        X509Certificate2 BusinessCertificate { get; set; }

        /// <summary>
        /// All logical documents included in this request.
        /// </summary>
        Collection<BusinessDocument> BusinessDocuments { get; }

        /// <summary>
        /// The SBDH MessageTimestamps element. Contains the timestamps at various points in
        /// the processing of the message.
        /// </summary>
        MessageTimestampType[] MessageTimestamps { get; }

        /// <summary>
        /// The message type value to supply in the outgoing message. This value is matched
        /// against the valid message types that a service can provide. This value is obtained
        /// from the List Service for services which list data providers.
        /// </summary>
        string MessageType { get; set; }

        /// <summary>
        /// The name of the endpoint configuration in your App/Web.Config. This is used to specify the service endpoint you are connecting to.
        /// If this is not set then the endpoint configuration must be set in the App/Web.config located in the .Requester/ directory.
        /// </summary>
        string EndpointConfigurationName { set; }

        /// <summary>
        /// The Standard Business Document represented by the request. Provides the underlying Xml reader required to generate WCF calls.
        /// </summary>
        StandardBusinessDocumentMessageType SBDM { get; }

        /// <summary>
        /// Contains the XML token returned from the STS and the proof token used to sign the request.
        /// </summary>
        SecurityTokenDetails SecurityTokenDetails { get; set; }

        /// <summary>
        /// The URL to submit the request to for processing. Used to override the default Service Provider Endpoint.
        /// This should be set to blank in general use which will invoke the default DRADATIX Service Provider endpoint.
        /// This is primarily used to override the endpoint for use in testing.
        /// </summary>
        string ServiceEndpoint { get; set; }

        /// <summary>
        /// If true then attachments will be transmitted as MTOM format encoding.
        /// defaults to false.
        /// </summary>
        bool MTOM { get; set; }

        /// <summary>
        /// If true the instance document is schema validated against the corresponding schema
        /// held in the SchemaManager before being sent.
        /// Defaults to false.
        /// </summary>
        bool SchemaValidation { get; set; }

        /// <summary>
        /// If true the outgoing business-document is authenticated and signed with a WSS
        /// digital certificate, also incoming message is verified. Defaults to true.
        /// </summary>
        bool Signing { get; set; }

        /// <summary>
        /// The SoftwareInformation element for the request
        /// </summary>
        SoftwareInformationType SoftwareInformation { get; set; }

        /// <summary>
        /// The SoftwareSubscriptionId element for the request
        /// </summary>
        string SoftwareSubscriptionId { get; set; }

        /// <summary>
        /// Adds a business document object to the request, the business document instance
        /// contains an element whose schema definition was provided by a data provider
        /// by appropriate calls to the List Service (e.g.
        /// Extract from the 'Item' of the 'MessageResponse' with 'UsageType' of 'BUSINESS' and<br/>
        /// the element in the 
        ///  'P1:ListResProdSched'[@name="getGenInfoRequest"]./P1:RequestElement').<br/>
        /// and whose values were acquired from a Data Provider by a call to the Pre-fill and, or PreLodge Service
        /// The business document SBDH contains a metadata element
        /// associated with a data provider (or other logical entity<i>e.g. ATO via iSheds</i>).<br/>
        /// The business document SBDH should contain metadata values that are necessary for the
        /// Business Document Instance to be processed. If necessary the requesting business is expected 
        /// to have communicated with the business entity associated with the business content in order to 
        /// ascertain the values of those metadata.
        /// </summary>
        /// <param name="businessDocument">The business document to add to the request.</param>
        void AddBusinessDocument(BusinessDocument businessDocument);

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
        BusinessDocument AddBusinessDocument(XmlElement instanceDocument, DateTime creationDateTime);

        /// <summary>
        /// Sends a request to the DRADATIX service provider system.
        /// </summary>
        /// <returns>An IResponse object that is the response to the service provider request.</returns>
        IResponse GetResponse();

        /// <summary>
        /// Set the DRADATIX AuthenticateSPResponse security token details on the request.  If already set, these will
        /// be replaced with the new values passed.
        /// </summary>
        /// <param name="encryptedAssertion">The EncryptedAssertion element returned by the STS</param>
        /// <param name="proofToken">The ProofToken or Secret field from the STS</param>
        /// <param name="expiryDateTime">The expiry time for the token</param>
        /// <returns>An IResponse object that is the response to the service provider request.</returns>
        IResponse GetResponse(XmlElement encryptedAssertion, string proofToken, DateTime expiryDateTime);

        /// <summary>
        /// Set the DRADATIX AuthenticateSPResponse security token details on the request.
        /// </summary>
        /// <param name="encryptedAssertion">The EncryptedAssertion element returned by the STS</param>
        /// <param name="proofToken">The ProofToken or Secret field from the STS</param>
        /// <param name="expiryDateTime">The expiry time for the token as a string (i.e. yyyy-MM-ddTHH:mm:ss.fffZ || yyyy-MM-ddTHH:mm:ssZ)</param>
        /// <returns>An IResponse object that is the response to the service provider request.</returns>
        IResponse GetResponse(XmlElement encryptedAssertion, string proofToken, string expiryDateTime);

        /// <summary>
        /// Set the DRADATIX AuthenticateSPResponse security token details on the request.  If already set, these will
        /// be replaced with the new values passed.
        /// Also sets the Business Certificate to use to sign the request.
        /// </summary>
        /// <param name="encryptedAssertion">The EncryptedAssertion element returned by the STS</param>
        /// <param name="proofToken">The ProofToken or Secret field from the STS</param>
        /// <param name="expiryDateTime">The expiry time for the token</param>
        /// <param name="privateKey">The Business Certificate to use to sign the request</param>
        /// <returns>An IResponse object that is the response to the service provider request.</returns>
        IResponse GetResponse(XmlElement encryptedAssertion, string proofToken, DateTime expiryDateTime, X509Certificate2 privateKey);

        /// <summary>   Sets the software information. </summary>
        /// <param name="organisation"> The organisation. </param>
        /// <param name="product">      The product. </param>
        /// <param name="version">      The version. </param>
        void SetSoftwareInformation(string organisation, string product, string version);
   }
}
