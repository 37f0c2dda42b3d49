/*
 * Exercises MTOM on lodge and prefill against the shared StandIn, which xUnit passes to the
 * constructor because the class is in that fixture's collection. One test reads the request file
 * the server saved to confirm that an XOP package went out, signed or not. The other shows that an
 * MTOM reply to a plain request raises an error, and that the same request object succeeds once
 * its MTOM flag is set.
 */
using System;
using System.IO;
using System.Text;
using Dradatix.Core.Services.Requester;
using Xunit;

namespace Dradatix.Core.Tests
{
    [Collection("stand-in")]
    public class MtomTests
    {
        private readonly StandIn standIn;

        public MtomTests(StandIn standIn)
        {
            this.standIn = standIn;
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void MtomRequest_GoesOutAsMtomSignedOrNot(bool signing)
        {
            IRequest request = StandIn.Factory().CreateRequest(ServiceType.Lodge, "ato.gov.au", StandIn.NewMessageType());
            request.MTOM = true;
            request.Signing = signing;
            request.AddBusinessDocument(StandIn.Instance("http://example.com/report.xsd"), DateTime.Now).AddAttachment(new byte[4096], "scan.tif", "Scan");

            IResponse response = StandIn.Send(request);

            Assert.NotNull(response.LodgementReceipt);
            // The saved files come back sorted by name, and the last one is taken as this
            // request's copy; the .mime extension and the xop+xml content type mark it as MTOM.
            string[] saved = standIn.Saved("lodge");
            string sent = saved[saved.Length - 1];
            Assert.EndsWith(".mime", sent);
            Assert.Contains("application/xop+xml", System.IO.File.ReadAllText(sent));
        }

        [Fact]
        public void MtomReplyToTextRequest_TellsToSetTheMtomFlag()
        {
            string messageType = StandIn.NewMessageType();
            IRequest lodge = StandIn.Factory().CreateRequest(ServiceType.Lodge, "ato.gov.au", messageType);
            lodge.AddBusinessDocument(StandIn.Instance("http://example.com/report.xsd"), DateTime.Now).AddAttachment(new byte[] { 1 }, "a.pdf", "A");
            StandIn.Send(lodge);
            IRequest prefill = StandIn.Factory().CreateRequest(ServiceType.Prefill, "ato.gov.au", messageType, standIn.Endpoint("prefill"));

            // The earlier lodge left an attachment under this fresh message type, so the prefill
            // reply carries it as MTOM although the request did not ask for MTOM.
            var e = Assert.Throws<DRADATIXException>(() => StandIn.Send(prefill));

            Assert.Contains("MTOM request flag", e.Message);
            prefill.MTOM = true;
            Assert.Single(StandIn.Send(prefill).BusinessDocuments);
        }
    }
}
