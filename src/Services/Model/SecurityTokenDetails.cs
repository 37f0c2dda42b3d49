using System;
using System.Xml;
using Dradatix.Core.Util;

namespace Dradatix.Core.Services.Model
{
    /// <summary>
    /// Models incoming security details.<br/>
    /// Includes the assertion, and a <i>proof token</i>.
    /// </summary>
    public class SecurityTokenDetails
    {
        private static readonly string[] supportedDateFormats =
            { "yyyy-MM-ddTHH:mm:ss.fffZ", "yyyy-MM-ddTHH:mm:ssZ" };

        /// <summary>
        /// Create a new SecurityTokenDetails object.
        /// </summary>
        /// <param name="assertion">XML token returned from the STS</param>
        /// <param name="proofToken">Use to sign request.</param>
        /// <param name="expiryDateTime">Token expiry date. Checked first before requests are sent.</param>
        public SecurityTokenDetails(XmlElement assertion, string proofToken, DateTime expiryDateTime)
        {
            // An empty proof token is reported as ArgumentNullException, the same as a null one.
            if (string.IsNullOrEmpty(proofToken))
            {
                throw new ArgumentNullException("proofToken");
            }
            if (assertion == null)
            {
                throw new ArgumentNullException("assertion");
            }
            ProofToken = proofToken;
            Assertion = assertion;
            ExpiryDateTime = expiryDateTime;
        }

        /// <summary>
        /// Create a new SecurityTokenDetails object.
        /// </summary>
        /// <param name="assertion">XML token returned from the STS</param>
        /// <param name="proofToken">Used to sign the request.</param>
        /// <param name="expiryDateTime">Expiry date for the token. Checked first before requests are sent.</param>
        public SecurityTokenDetails(XmlElement assertion, string proofToken, string expiryDateTime)
        {
            if (string.IsNullOrEmpty(proofToken))
            {
                throw new ArgumentNullException("proofToken");
            }
            if (assertion == null)
            {
                throw new ArgumentNullException("assertion");
            }
            if (string.IsNullOrEmpty(expiryDateTime))
            {
                throw new ArgumentNullException("expiryDateTime");
            }
            ProofToken = proofToken;
            Assertion = assertion;
            DateTime expires;
            // When parsing fails, expires stays at DateTime.MinValue. The token is then built
            // anyway, and IsExpired will report it as expired, so the request is refused before
            // sending.
            if (!DateTime.TryParseExact(
                expiryDateTime,
                supportedDateFormats,
                null,
                System.Globalization.DateTimeStyles.None,
                out expires))
            {
                Logger.Write("Could not parse Secure Token expires field.",
                    Logger.TraceWarning);
            }

            ExpiryDateTime = expires;
        }

        /// <summary>
        /// The date and time the token expires.
        /// </summary>
        public DateTime ExpiryDateTime { get; private set; }

        /// <summary>
        /// The proof token.
        /// </summary>
        public string ProofToken { get; private set; }

        /// <summary>
        /// The received token
        /// </summary>
        public XmlElement Assertion { get; private set; }

        /// <summary>
        /// If true then there are no further DRADATIX service creations until a new token is
        /// acquired.
        /// </summary>
        /// <returns>True if the token has expired.</returns>
        public bool IsExpired()
        {
            // Both sides are compared in UTC. The expiry is converted by its Kind: the Z of a parsed
            // one makes it local time, and an unspecified Kind counts as local time.
            DateTime d = DateTime.UtcNow;
            Logger.Write("Now = " + d, Logger.TraceVerbose);
            Logger.Write("Expires = " + ExpiryDateTime, Logger.TraceVerbose);
            // The token counts as valid only strictly before ExpiryDateTime. At the exact expiry
            // instant it is already expired.
            if (d.CompareTo(ExpiryDateTime.ToUniversalTime()) < 0)
            {
                Logger.Write("Token is still valid", Logger.TraceInfo);
                Logger.Exit(Logger.TraceVerbose);
                return false;
            }
            Logger.Write("Token had expired", Logger.TraceInfo);
            return true;
        }
    }
}
