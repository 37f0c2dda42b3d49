using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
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
            byte[] proofKey = Guid.NewGuid().ToByteArray();

            request.GetResponse(StandIn.Assertion(), Convert.ToBase64String(proofKey), DateTime.Now.AddHours(1));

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
            Assert.True(certificateSignature.CheckSignature(StandIn.BusinessCertificate.PublicKey.Key));
            var proofTokenSignature = new WsseSignedXml(sent);
            proofTokenSignature.LoadXml((XmlElement)signatures[1]);
            Assert.True(proofTokenSignature.CheckSignature(new HMACSHA1(proofKey)));
            Assert.Equal(3, proofTokenSignature.SignedInfo.References.Count);
        }
    }
}
