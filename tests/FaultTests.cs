/*
 * Provokes each kind of failure through lodge requests to the StandIn server, or to local ports
 * with no usable service. Each test checks the exception type the failure maps to, with its code,
 * subcodes, reason and detail. After every failure a normal lodge must still succeed, showing the
 * failed client was aborted. The last test also round-trips a communication exception through
 * BinaryFormatter.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using Dradatix.Core.Services.Requester;
using Xunit;

namespace Dradatix.Core.Tests
{
    [Collection("stand-in")]
    public class FaultTests
    {
        private readonly StandIn standIn;

        public FaultTests(StandIn standIn)
        {
            this.standIn = standIn;
        }

        /// <summary>
        /// Each call uses a fresh message type from NewMessageType and one instance document;
        /// endpoint, when given, replaces the configured address.
        /// </summary>
        private static IRequest lodge(string agency, string endpoint = null)
        {
            IRequest request = StandIn.Factory().CreateRequest(ServiceType.Lodge, agency, StandIn.NewMessageType());
            if (endpoint != null)
            {
                request.ServiceEndpoint = endpoint;
            }
            request.AddBusinessDocument(StandIn.Instance("http://example.com/report.xsd"), DateTime.Now);
            return request;
        }

        /// <summary>After a failure the client is aborted, and the next request goes through.</summary>
        private static void assertNextRequestWorks()
        {
            Assert.NotNull(StandIn.Send(lodge("ato.gov.au")).LodgementReceipt);
        }

        [Fact]
        public void SenderFault_GivesSenderException()
        {
            // No business document is added, which the server rejects as a sender fault with a
            // single NO.DOCUMENT subcode.
            IRequest request = StandIn.Factory().CreateRequest(ServiceType.Lodge, "ato.gov.au", "ctr.lodge");

            var e = Assert.Throws<DRADATIXSenderException>(() => StandIn.Send(request));

            Assert.Equal("Sender", e.Code.Value);
            Assert.Equal("DRADATIX.LODGE.FAULT.NO.DOCUMENT", Assert.Single(e.SubCodeHierarchy).Value);
            Assert.Contains("at least one business document", e.ReasonText);
            assertNextRequestWorks();
        }

        [Fact]
        public void ReceiverFault_GivesReceiverException()
        {
            // The agency example.com is unknown to the server, giving a receiver fault with no
            // detail element. IsNotType checks that the exact type is not the unavailable subtype.
            var e = Assert.Throws<DRADATIXReceiverException>(() => StandIn.Send(lodge("example.com")));

            Assert.IsNotType<DRADATIXUnavailableException>(e);
            Assert.Equal("Receiver", e.Code.Value);
            Assert.Equal("DRADATIX.GEN.FAULT.AGENCY.UNKNOWN", Assert.Single(e.SubCodeHierarchy).Value);
            Assert.Null(e.DetailsAsXml);
            assertNextRequestWorks();
        }

        [Fact]
        public void UnavailableFault_GivesAvailableAfter()
        {
            // A second server on port 18444 reports itself unavailable. It is disposed when the
            // using block ends, and the follow-up request still goes to the shared server on the
            // default port.
            using (var unavailable = new StandIn(18444, "--unavailable-until 2099-01-01T00:00:00Z"))
            {
                var e = Assert.Throws<DRADATIXUnavailableException>(() => StandIn.Send(lodge("ato.gov.au", unavailable.Endpoint("lodge"))));

                Assert.True(e.HasAvailableAfter);
                Assert.Equal(new DateTime(2099, 1, 1, 0, 0, 0, DateTimeKind.Utc), e.AvailableAfter.Value.ToUniversalTime());
                Assert.Equal("DRADATIX.GEN.FAULT.UNAVAILABLE", Assert.Single(e.SubCodeHierarchy).Value);
                Assert.Contains("AvailableAfter", e.DetailsAsXml.OuterXml);
            }
            assertNextRequestWorks();
        }

        [Fact]
        public void SilentServer_GivesTimeoutException()
        {
            // Port 0 lets the operating system pick a free port. The listener accepts connections
            // but never answers, so the call runs until it times out.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                IRequest request = lodge("ato.gov.au");
                // ServiceEndpoint is set after the configuration name, so the silent port is the
                // address the request uses.
                request.EndpointConfigurationName = "LodgeFromConfig";
                request.ServiceEndpoint = "https://localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/services/lodge.02.service";

                Assert.Throws<DRADATIXTimeoutException>(() => StandIn.Send(request));
            }
            finally
            {
                listener.Stop();
            }
            assertNextRequestWorks();
        }

        [Fact]
        public void NoServer_GivesCommunicationException()
        {
            // Starting and stopping a listener yields a port that nothing listens on, so the
            // connection is refused instead of timing out.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var e = Assert.Throws<DRADATIXCommunicationException>(() => StandIn.Send(lodge("ato.gov.au", "https://localhost:" + port + "/services/lodge.02.service")));
            assertNextRequestWorks();

            // Serialized and rebuilt, it keeps its own message and still wraps the cause.
            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, e);
            // The stream is rewound so Deserialize reads from the first written byte.
            stream.Position = 0;
            var copy = (DRADATIXCommunicationException)formatter.Deserialize(stream);
            Assert.Equal(e.Message, copy.Message);
            Assert.Equal(e.InnerException.ToString(), copy.ToString());
        }
    }
}
