/*
 * Sends each service type (lodge, prefill, list and prelodge) through the shared StandIn and
 * checks what the library reads back from the replies. The lodge helper seeds data that the
 * prefill and list tests then fetch. Each of those tests keeps its data apart with a fresh message
 * type or a fresh agency domain.
 */
using System;
using System.Linq;
using Dradatix.Core.Services;
using Dradatix.Core.Services.Model;
using Dradatix.Core.Services.Requester;
using Xunit;

namespace Dradatix.Core.Tests
{
    [Collection("stand-in")]
    public class ServiceTests
    {
        private readonly StandIn standIn;

        public ServiceTests(StandIn standIn)
        {
            this.standIn = standIn;
        }

        /// <summary>
        /// Builds a lodge with one document, whose schemaRef names the report schema, and one PDF
        /// attachment, and sends it to the factory's default endpoint.
        /// </summary>
        private static IResponse lodge(string agency, string messageType, byte[] attachment)
        {
            IRequest request = StandIn.Factory().CreateRequest(ServiceType.Lodge, agency, messageType);
            request.AddBusinessDocument(StandIn.Instance("http://example.com/report.xsd"), DateTime.Now)
                .AddAttachment(attachment, "notes.pdf", "Notes");
            return StandIn.Send(request);
        }

        [Fact]
        public void Lodge_ReturnsAReceipt()
        {
            IResponse response = lodge("ato.gov.au", "ctr.lodge", new byte[] { 1, 2, 3 });

            Assert.False(string.IsNullOrEmpty(response.LodgementReceipt.LodgementReceiptIdentifier));
            Assert.Equal("ato.gov.au", response.Sender);
            Assert.Equal("ctr.lodge", response.MessageType);
            Assert.Equal(MessageEventItemSeverityCodeType.Information, response.MaximumSeverityCode);
            // The reply keeps the request's business-entity stamp and adds one from the service
            // after it, in that order.
            Assert.Equal(new[] { MessageTimestampGenerationSourceCodeType.BusinessEntity, MessageTimestampGenerationSourceCodeType.DRADATIXCore },
                response.Timestamps.Select(t => t.MessageTimestampGenerationSourceCode).ToArray());
        }

        [Fact]
        public void PreFill_GivesBackTheLodgedDocumentAndAttachment()
        {
            string messageType = StandIn.NewMessageType();
            lodge("ato.gov.au", messageType, new byte[] { 7, 8, 9 });
            IRequest request = StandIn.Factory().CreateRequest(ServiceType.Prefill, "ato.gov.au", messageType, standIn.Endpoint("prefill"));
            // MTOM is set because the reply carries the lodged attachment.
            request.MTOM = true;

            IResponse response = StandIn.Send(request);

            BusinessDocument document = Assert.Single(response.BusinessDocuments);
            // The validation URI comes back as the href of the lodged instance's schemaRef.
            Assert.Equal("http://example.com/report.xsd", document.ValidationUri);
            Assert.Equal("xbrl", document.InstanceDocument.LocalName);
            Attachment attachment = Assert.Single(document.Attachments);
            Assert.Equal("notes.pdf", attachment.FileName);
            // No content type was given when lodging, yet the reply reports application/pdf for
            // the .pdf file.
            Assert.Equal("application/pdf", attachment.ContentType);
            Assert.Equal(new byte[] { 7, 8, 9 }, attachment.FileContents);
        }

        [Fact]
        public void List_NamesEachLodgementOfTheAgency()
        {
            // A random agency domain means the list holds only the lodgement made just before.
            string agency = "a" + Guid.NewGuid().ToString("N") + ".gov.au";
            string receipt = lodge(agency, "ctr.lodge", new byte[] { 1 }).LodgementReceipt.LodgementReceiptIdentifier;

            IResponse response = StandIn.Send(StandIn.Factory().CreateRequest(ServiceType.List, agency, "ctr.list"));

            BusinessDocument document = Assert.Single(response.BusinessDocuments);
            Assert.Contains(receipt, document.InstanceDocument.InnerText);
            Assert.Contains("ctr.lodge", document.InstanceDocument.InnerText);
        }

        [Fact]
        public void PreLodge_ReportsAnErrorForADocumentWithoutValidationUri()
        {
            IRequest request = StandIn.Factory().CreateRequest(ServiceType.Prelodge, "ato.gov.au", "ctr.lodge");
            request.AddBusinessDocument(StandIn.Instance("http://example.com/report.xsd"), DateTime.Now);
            // The second instance has no schemaRef and so no validation URI.
            request.AddBusinessDocument(StandIn.Instance(null), DateTime.Now);

            IResponse response = StandIn.Send(request);

            Assert.Equal(MessageEventItemSeverityCodeType.Error, response.MaximumSeverityCode);
            // There is one event per document, in document order, and the maximum severity is the
            // worst of them.
            Assert.Equal(new[] { MessageEventItemSeverityCodeType.Information, MessageEventItemSeverityCodeType.Error },
                response.MessageEvent.MessageEventItems.Select(i => i.MessageEventItemSeverityCode).ToArray());
        }
    }
}
