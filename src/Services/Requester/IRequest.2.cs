using System;
using System.Collections.ObjectModel;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using Dradatix.Core.Services.Model;
using Dradatix.Core.Util;

namespace Dradatix.Core.Services.Requester
{
    /// <summary>
    /// A representation of messages that can be sent to an DRADATIX core service. Note that the use of this interface requires the calling program
    /// to provide an instance-document already validated and in an expected format.
    /// </summary>
    public interface IRequest
    {
        /// <param name="businessDocument"></param>
        void AddBusinessDocument(BusinessDocument businessDocument);

        /// <param name="instanceDocument"></param>
        /// <param name="creationDateTime"></param>
        /// <returns>the root element of the instance document in the request</returns>
        BusinessDocument AddBusinessDocument(XmlElement instanceDocument, DateTime creationDateTime);

        /// <summary>
        /// MessageSenderIdentifier in the reply message.
        /// </summary>
        /// <returns>a business identifier</returns>
        string AgencyIdentifier { get; set; }

        /// <summary>
        /// The business certificate to sign the request. If Signing = true and BusinessCertificate is not set, 
        /// the certificate will be searched for in the certificate store
        /// using the thumbprint listed in the app.config file.
        /// </summary>
        /// <returns></returns>
        X509Certificate2 BusinessCertificate { get; set; }

        /// <summary>
        /// The documents carried in the request, filled by the AddBusinessDocument overloads.
        /// </summary>
        Collection<BusinessDocument> BusinessDocuments { get; }

        /// <summary>
        /// Timestamps of the outgoing message.
        /// </summary>
        MessageTimestampType[] MessageTimestamps { get; }

        /// <summary>
        /// Identifies the kind of message the request carries.
        /// </summary>
        string MessageType { get; set; }

        /// <summary>
        /// Sends this request to the service
        /// </summary>
        /// <returns></returns>
        IResponse GetResponse();

        /// <summary>
        /// Builds the service request for this message, sends it to the service, checks the correctness of the response,
        /// and returns an IResponse containing the response from the service.
        /// This overload should be used when an existing token is to be used for authentication, rather than forcing a new token to be sent with each request.
        /// </summary>
        /// <param name="encryptedAssertion">An XML element containing a single EncryptedAssertion element.</param>
        /// <param name="proofToken">The key for use with the additional security token.</param>
        /// <param name="expiryDateTime">The datetime after which the token can no longer be used.</param>
        /// <returns></returns>
        IResponse GetResponse(XmlElement encryptedAssertion, string proofToken, string expiryDateTime);

        /// <summary>
        /// Builds the service request for this message, sends it to the service, checks the correctness of the response,
        /// and returns an IResponse containing the response from the service.
        /// This overload should be used when an existing token is to be used for authentication, rather than forcing a new token to be sent with each request.
        /// </summary>
        /// <param name="encryptedAssertion">An XML element containing a single Assertion element.</param>
        /// <param name="proofToken">The key for use with the additional security token.</param>
        /// <param name="expiryDateTime">The datetime after which the token can no longer be used.</param>
        /// <returns></returns>
        IResponse GetResponse(XmlElement encryptedAssertion, string proofToken, DateTime expiryDateTime);

        /// <summary>
        /// Builds the service request for this message, sends it to the service, checks the correctness of the response,
        /// and returns an IResponse containing the response from the service.
        /// This overload should be used when an existing token is to be used for authentication, rather than forcing a new token to be sent with each request.
        /// </summary>
        /// <param name="encryptedAssertion">An XML element containing a single Assertion element.</param>
        /// <param name="proofToken">The key for use with the additional security token.</param>
        /// <param name="expiryDateTime">The datetime after which the token can no longer be used.</param>
        /// <param name="privateKey">The private key to use for signing the message</param>
        /// <returns></returns>
        IResponse GetResponse(XmlElement encryptedAssertion, string proofToken, DateTime expiryDateTime, X509Certificate2 privateKey);

        /// <summary>
        /// Indicates whether the message is sent using MTOM encoding.
        /// </summary>
        bool MTOM { get; set; }

        /// <summary>
        /// Indicates whether the message XML is to be validated at the client-side against the message XSD for the given schema types supported by this service
        /// </summary>
        bool SchemaValidation { get; set; }

        /// <summary>
        /// The message sent to the service; PreLodgeQuery wraps this value directly in its service
        /// request.
        /// </summary>
        StandardBusinessDocumentMessageType SBDM { get; }

        /// <summary>
        /// Token details used for authentication, set directly or through SetSecurityTokenDetails
        /// or the token overloads of GetResponse.
        /// </summary>
        SecurityTokenDetails SecurityTokenDetails { get; set; }

        /// <summary>
        /// Details of the calling software sent with the request; SetSoftwareInformation is a
        /// shorthand for setting them.
        /// </summary>
        SoftwareInformationType SoftwareInformation { get; set; }

        /// <summary>
        /// Indicates whether the message XML is to be signed before transmission.
        /// </summary>
        bool Signing { get; set; }

        /// <summary>
        /// Stores token details so that they may be send along with the request as the request's SecurityTokenDetails
        /// </summary>
        /// <param name="encryptedAssertion">An XML element containing a single EncryptedAssertion element.</param>
        /// <param name="proofToken">The key for use with the additional security token.</param>
        /// <param name="expiryDateTime">The datetime after which the token can no longer be used.</param>
        void SetSecurityTokenDetails(XmlElement encryptedAssertion, string proofToken, DateTime expiryDateTime);

        /// <summary>
        /// Specifies the service address. If not null or an empty string, overrides the value 
        /// in the application configuration file for a service address.
        /// </summary>
        string ServiceEndpoint { get; set; }

        /// <summary>
        /// A shorthand way to set the SoftwareInformation property. 
        /// If so desired, these details may be overwritten by programs building their own request.
        /// </summary>
        void SetSoftwareInformation(string organisation, string product, string version);

        /// <summary>
        /// The name of the endpoint configuration in the application configuration file used to create the service client.
        /// </summary>
        string EndpointConfigurationName { set; }

        /// <summary>
        /// Identifier of the software subscription, sent with the request.
        /// </summary>
        string SoftwareSubscriptionId { get; set; }

    }
}
