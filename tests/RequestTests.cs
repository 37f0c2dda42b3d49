/*
 * Checks how a request builds its SBDM message from its settings and documents, and which missing
 * settings make GetResponse refuse to send. The SBDM is read through the request again after each
 * change, so the tests also show that it follows later edits. The refusal cases run against the
 * lodge endpoint of the shared StandIn and count the saved lodge files before and after, so a
 * refusal that still sent something fails the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dradatix.Core.Services;
using Dradatix.Core.Services.Model;
using Dradatix.Core.Services.Requester;
using Xunit;

namespace Dradatix.Core.Tests
{
    [Collection("stand-in")]
    public class RequestTests
    {
        private readonly StandIn standIn;

        public RequestTests(StandIn standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void Sbdm_HeaderNamesMessageAgencySoftwareAndTime()
        {
            IRequest request = new DRADATIXCoreServicesRequestFactory("Org", "Product", "1.0").CreateRequest(ServiceType.Lodge, "ato.gov.au", "ctr.lodge");

            StandardBusinessDocumentHeaderType header = request.SBDM.StandardBusinessDocumentHeader;

            Assert.Equal("ctr.lodge", header.MessageTypeText);
            Assert.Equal(IdentificationDetailsIdentifierNameTextType.AgencyInternetDomainName, header.Receiver.IdentificationDetailsIdentifierNameText);
            Assert.Equal("ato.gov.au", header.Receiver.IdentificationDetailsIdentifierDesignationText);
            Assert.Equal("Org", header.SoftwareInformation.OrganisationNameDetailsOrganisationalNameText);
            // The difference from DateTime.UtcNow only lands between zero and one minute if the
            // stamp is in UTC and taken at creation; a local time east of UTC would give a
            // negative difference.
            MessageTimestampType stamp = Assert.Single(header.MessageTimestamps);
            Assert.Equal(MessageTimestampGenerationSourceCodeType.BusinessEntity, stamp.MessageTimestampGenerationSourceCode);
            Assert.InRange(DateTime.UtcNow - stamp.MessageTimestampGenerationDatetime, TimeSpan.Zero, TimeSpan.FromMinutes(1));
            // With no documents added, the body is left null rather than empty.
            Assert.Null(request.SBDM.StandardBusinessDocumentBody);
        }

        [Fact]
        public void Sbdm_NumbersDocumentsAndAttachmentsFromOneAndMatchesBodies()
        {
            IRequest request = new DRADATIXCoreServicesRequestFactory("Org", "Product", "1.0").CreateRequest(ServiceType.Lodge, "ato.gov.au", "ctr.lodge");
            // The element-and-date overload returns the new BusinessDocument, while the second
            // document is built first and then added whole.
            BusinessDocument first = request.AddBusinessDocument(StandIn.Instance("http://example.com/a.xsd"), DateTime.Now);
            first.AddAttachment(new byte[] { 1 }, "one.pdf", null);
            first.AddAttachment(new byte[] { 2 }, "two.pdf", null);
            var second = new BusinessDocument(StandIn.Instance("http://example.com/b.xsd"));
            second.AddAttachment(new byte[] { 3 }, "three.pdf", null);
            request.AddBusinessDocument(second);

            StandardBusinessDocumentMessageType sbdm = request.SBDM;

            BusinessDocumentType[] documents = sbdm.StandardBusinessDocumentHeader.BusinessDocuments;
            // Documents are numbered per request from 1. Attachments are numbered across the whole
            // request, so the second document's only attachment is 3, not 1.
            Assert.Equal(new[] { "1", "2" }, documents.Select(d => d.BusinessDocumentSequenceNumber));
            Assert.Equal(new[] { "1", "2" }, documents[0].Attachments.Select(a => a.MessageAttachmentSequenceNumber));
            Assert.Equal("3", Assert.Single(documents[1].Attachments).MessageAttachmentSequenceNumber);
            Assert.Equal(new[] { "1", "2" }, sbdm.StandardBusinessDocumentBody.BusinessDocumentInstances.Select(i => i.BusinessDocumentSequenceNumber));
            // The body holds the very XmlElement that was added, not a copy.
            Assert.Same(second.InstanceDocument, sbdm.StandardBusinessDocumentBody.BusinessDocumentInstances[1].BusinessDocumentInstanceText);
            Assert.Equal(new byte[] { 3 }, sbdm.StandardBusinessDocumentBody.AttachmentInstances.Single(a => a.MessageAttachmentSequenceNumber == "3").MessageAttachmentInstanceBinaryObject.Value);
        }

        [Fact]
        public void Sbdm_IsRebuiltAfterAChange()
        {
            IRequest request = new DRADATIXCoreServicesRequestFactory("Org", "Product", "1.0").CreateRequest(ServiceType.Lodge, "ato.gov.au", "ctr.lodge");
            // Before any document is added, the header's document list is null, not an empty
            // array.
            Assert.Null(request.SBDM.StandardBusinessDocumentHeader.BusinessDocuments);

            request.AddBusinessDocument(new BusinessDocument(StandIn.Instance("http://example.com/a.xsd")));
            // Both changes come after the SBDM was first read, and the next read shows them, so
            // each read reflects the request's current state.
            request.AgencyIdentifier = "abs.gov.au";

            Assert.Single(request.SBDM.StandardBusinessDocumentHeader.BusinessDocuments);
            Assert.Equal("abs.gov.au", request.SBDM.StandardBusinessDocumentHeader.Receiver.IdentificationDetailsIdentifierDesignationText);
        }

        /// <summary>
        /// Each row pairs the exact refusal message with a send that breaks one requirement.
        /// StandIn.Send supplies a token that expires an hour ahead, so any refusal comes from the
        /// change the row makes.
        /// </summary>
        public static IEnumerable<object[]> UnreadyRequests()
        {
            yield return new object[] { "Agency Identifier not set.", new Func<IRequest, IResponse>(r => { r.AgencyIdentifier = null; return StandIn.Send(r); }) };
            yield return new object[] { "Message Type not set.", new Func<IRequest, IResponse>(r => { r.MessageType = ""; return StandIn.Send(r); }) };
            // GetResponse with no arguments sends with no token at all, while the next row passes
            // a token whose expiry is already a minute past.
            yield return new object[] { "Security Token Details not set.", new Func<IRequest, IResponse>(r => r.GetResponse()) };
            yield return new object[] { "Security Token Expired.", new Func<IRequest, IResponse>(r => r.GetResponse(StandIn.Assertion(), "cHJvb2Y=", DateTime.Now.AddMinutes(-1))) };
            yield return new object[] { "Business Certificate not set.", new Func<IRequest, IResponse>(r => { r.BusinessCertificate = null; return StandIn.Send(r); }) };
            yield return new object[] { "Software Information - Product Version not set.", new Func<IRequest, IResponse>(r => { r.SoftwareInformation = new SoftwareInformationType { OrganisationNameDetailsOrganisationalNameText = "Org", SoftwareInformationProductNameText = "Product" }; return StandIn.Send(r); }) };
            // Signing is turned off here, and the row expects the software information message
            // even though no token is passed either.
            yield return new object[] { "Software Information not set.", new Func<IRequest, IResponse>(r => { r.Signing = false; r.SoftwareInformation = null; return r.GetResponse(); }) };
        }

        [Theory]
        [MemberData(nameof(UnreadyRequests))]
        public void GetResponse_RefusesAnUnreadyRequestAndSendsNothing(string reason, Func<IRequest, IResponse> send)
        {
            IRequest request = StandIn.Factory().CreateRequest(ServiceType.Lodge, "ato.gov.au", "ctr.lodge", standIn.Endpoint("lodge"));
            request.AddBusinessDocument(StandIn.Instance("http://example.com/a.xsd"), DateTime.Now);
            int sent = standIn.Saved("lodge").Length;

            var e = Assert.Throws<InvalidOperationException>(() => send(request));

            Assert.Equal(reason, e.Message);
            Assert.Equal(sent, standIn.Saved("lodge").Length);
        }
    }
}
