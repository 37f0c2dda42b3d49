/*
 * Checks that with schema validation on, an SBDM that fails validation is stopped with
 * XmlSchemaValidationException before anything reaches the lodge endpoint, and that a valid one is
 * sent and its receipt read.
 */
using System;
using System.Xml.Schema;
using Dradatix.Core.Services.Requester;
using Xunit;

namespace Dradatix.Core.Tests
{
    [Collection("stand-in")]
    public class SchemaValidationTests
    {
        private readonly StandIn standIn;

        public SchemaValidationTests(StandIn standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void InvalidSbdm_IsStoppedBeforeItIsSent()
        {
            IRequest request = StandIn.Factory().CreateRequest(ServiceType.Lodge, "ato.gov.au", StandIn.NewMessageType());
            request.SchemaValidation = true;
            // An instance with no schemaRef leaves the document without a validation URI, and the
            // exception message names that element.
            request.AddBusinessDocument(StandIn.Instance(null), DateTime.Now);
            // Counting the saved lodge files before and after shows that the invalid message never
            // went out.
            int sent = standIn.Saved("lodge").Length;

            var e = Assert.Throws<XmlSchemaValidationException>(() => StandIn.Send(request));

            Assert.Contains("BusinessDocumentValidationUniformResourceIdentifierText", e.Message);
            Assert.Equal(sent, standIn.Saved("lodge").Length);
        }

        [Fact]
        public void ValidSbdm_IsSentAndItsReplyRead()
        {
            IRequest request = StandIn.Factory().CreateRequest(ServiceType.Lodge, "ato.gov.au", StandIn.NewMessageType());
            request.SchemaValidation = true;
            request.AddBusinessDocument(StandIn.Instance("http://example.com/a.xsd"), DateTime.Now).AddAttachment(new byte[] { 1, 2, 3 }, "a.pdf", "A");

            IResponse response = StandIn.Send(request);

            Assert.NotNull(response.LodgementReceipt.LodgementReceiptIdentifier);
        }
    }
}
