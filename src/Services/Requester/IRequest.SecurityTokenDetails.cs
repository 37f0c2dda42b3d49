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
    public partial interface IRequest
    {
        /// <summary>
        /// Stores token details so that they may be send along with the request as the request's SecurityTokenDetails
        /// </summary>
        /// <param name="encryptedAssertion">An XML element containing a single EncryptedAssertion element.</param>
        /// <param name="proofToken">The key for use with the additional security token.</param>
        /// <param name="expiryDateTime">The datetime after which the token can no longer be used.</param>
        void SetSecurityTokenDetails(XmlElement encryptedAssertion, string proofToken, DateTime expiryDateTime);
    }
}
