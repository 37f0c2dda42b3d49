/*
 * Verifies the WS-Security header that signing adds to a request. The header holds the certificate
 * token, the SAML assertion, the subscription id and two XML signatures. One signature is checked
 * with the business certificate's key and the other with an HMAC-SHA1 key made from the proof
 * token. The first test reads the request file the StandIn saved, while the others drive
 * DradatixSigningMessageInspector directly on hand-built SOAP 1.2 messages.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.ServiceModel.Channels;
using System.Xml;
using Dradatix.Core.Services.Requester;
using Dradatix.Core.Signing;
using Xunit;

namespace Dradatix.Core.Tests
{
    [Collection("stand-in")]
    public class SigningTests
    {
        private readonly StandIn standIn;

        public SigningTests(StandIn standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void SignedRequest_CarriesBothSignaturesAndTheSubscriptionId()
        {
            DRADATIXCoreServicesRequestFactory factory = StandIn.Factory();
            factory.DefaultSoftwareSubscriptionId = "SSID-42";
            IRequest request = factory.CreateRequest(ServiceType.Prelodge, "ato.gov.au", "ctr.lodge");
            request.AddBusinessDocument(StandIn.Instance("http://example.com/report.xsd"), DateTime.Now);
            // The proof key is 16 random bytes: the same bytes go to GetResponse in base64 and,
            // raw, into HMACSHA1 for the check.
            byte[] proofKey = Guid.NewGuid().ToByteArray();

            request.GetResponse(StandIn.Assertion(), Convert.ToBase64String(proofKey), DateTime.Now.AddHours(1));

            // PreserveWhitespace keeps the saved text as it was sent, since any whitespace change
            // would break the signature digests.
            var sent = new XmlDocument { PreserveWhitespace = true };
            string[] saved = standIn.Saved("prelodge");
            sent.Load(saved[saved.Length - 1]);
            XmlNamespaceManager ns = DradatixSigningMessageInspector.NamespaceManager;
            XmlElement security = (XmlElement)sent.SelectSingleNode("//wsse:Security", ns);
            Assert.NotNull(security.SelectSingleNode("wsse:BinarySecurityToken", ns));
            Assert.NotNull(security.SelectSingleNode("saml2:Assertion", ns));
            Assert.Equal("SSID-42", security.LastChild.InnerText);
            Assert.Equal("softwareSubscriptionId", security.LastChild.LocalName);

            XmlNodeList signatures = security.SelectNodes("ds:Signature", ns);
            Assert.Equal(2, signatures.Count);
            var certificateSignature = new WsseSignedXml(sent);
            certificateSignature.LoadXml((XmlElement)signatures[0]);
            // Signature order matters: the first is checked against the certificate's public key
            // and the second against the proof key.
            Assert.True(certificateSignature.CheckSignature(StandIn.BusinessCertificate.PublicKey.Key));
            var proofTokenSignature = new WsseSignedXml(sent);
            proofTokenSignature.LoadXml((XmlElement)signatures[1]);
            Assert.True(proofTokenSignature.CheckSignature(new HMACSHA1(proofKey)));
            Assert.Equal(3, proofTokenSignature.SignedInfo.References.Count);

            // A second element under the signed body's wsu:Id, as in a wrapped message, resolves to neither.
            sent.DocumentElement.AppendChild(sent.SelectSingleNode("soap:Envelope/soap:Body", ns).CloneNode(true));
            var wrapped = new WsseSignedXml(sent);
            wrapped.LoadXml((XmlElement)signatures[1]);
            Assert.ThrowsAny<CryptographicException>(() => wrapped.CheckSignature(new HMACSHA1(proofKey)));
        }

        [Fact]
        public void Inspector_SignsAnMtomRequestWithNoHeaderAndKeepsTheBinaryObjectNamespace()
        {
            XmlNamespaceManager ns = DradatixSigningMessageInspector.NamespaceManager;
            byte[] proofKey = Guid.NewGuid().ToByteArray();
            var inspector = new DradatixSigningMessageInspector(StandIn.Assertion(), Convert.ToBase64String(proofKey), StandIn.BusinessCertificate, true);
            // The envelope has a body and no header, so the inspector must create the Security
            // header itself. The binary object sits in the sbdm namespace, which must survive
            // signing.
            Message request = message("<s:Body><p:StandardBusinessDocumentMessage xmlns:p='" + ns.LookupNamespace("sbdm") +
                "'><p:MessageAttachmentInstanceBinaryObject>AQID</p:MessageAttachmentInstanceBinaryObject></p:StandardBusinessDocumentMessage></s:Body>");

            // BeforeSendRequest replaces the message through the ref parameter, so the signed
            // version is read from request afterwards.
            inspector.BeforeSendRequest(ref request, null);

            var sent = new XmlDocument { PreserveWhitespace = true };
            var text = new StringWriter();
            // Writing the message out to text and reloading it checks the signature on the
            // serialized form.
            using (XmlWriter writer = XmlWriter.Create(text))
            {
                request.WriteMessage(writer);
            }
            sent.LoadXml(text.ToString());
            Assert.Equal("AQID", sent.SelectSingleNode("//sbdm:MessageAttachmentInstanceBinaryObject", ns).InnerText);
            var proofTokenSignature = new WsseSignedXml(sent);
            // Index 1 selects the second signature in the Security header, the proof-token one.
            proofTokenSignature.LoadXml((XmlElement)sent.SelectNodes("//wsse:Security/ds:Signature", ns)[1]);
            Assert.True(proofTokenSignature.CheckSignature(new HMACSHA1(proofKey)));
        }

        [Fact]
        public void Inspector_KeepsEachReplyHeaderOnce()
        {
            Message reply = message("<s:Header><h xmlns='urn:test'>1</h></s:Header><s:Body><StandardBusinessDocumentMessage xmlns='" +
                DradatixSigningMessageInspector.NamespaceManager.LookupNamespace("sbdm") + "'/></s:Body>");

            // The reply has exactly one header going in and must still have exactly one after
            // AfterReceiveReply; any Guid serves as correlation state.
            new DradatixSigningMessageInspector().AfterReceiveReply(ref reply, Guid.NewGuid());

            Assert.Single(reply.Headers);
        }

        private static Message message(string content)
        {
            // The envelope uses the SOAP 1.2 namespace to match MessageVersion.Soap12, and
            // int.MaxValue lifts the limit on header size.
            return Message.CreateMessage(XmlReader.Create(new StringReader("<s:Envelope xmlns:s='http://www.w3.org/2003/05/soap-envelope'>" + content + "</s:Envelope>")),
                int.MaxValue, MessageVersion.Soap12);
        }
    }
}
