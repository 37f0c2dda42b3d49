/*
 * Checks which address each request type sends to: the compiled default, a configured property, or
 * a named endpoint configuration. It also checks that an unknown configuration name is refused as
 * soon as it is assigned.
 */
using System;
using Dradatix.Core.Services.Requester;
using Xunit;

namespace Dradatix.Core.Tests
{
    [Collection("stand-in")]
    public class EndpointTests
    {
        private readonly StandIn standIn;

        /// <summary>
        /// xUnit supplies the StandIn shared by the collection, so Saved counts what that one
        /// server has stored.
        /// </summary>
        public EndpointTests(StandIn standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void Endpoint_IsTheDefaultOrTheAppSetting()
        {
            DRADATIXCoreServicesRequestFactory factory = StandIn.Factory();

            // Prefill keeps its default address here, while list, lodge and prelodge take the
            // configured local address on port 18443.
            Assert.Equal("https://dradatix.gov.au/services/prefill.02.service", factory.CreateRequest(ServiceType.Prefill, "ato.gov.au", "m").ServiceEndpoint);
            Assert.Equal("https://localhost:18443/services/list.02.service", factory.CreateRequest(ServiceType.List, "ato.gov.au", "m").ServiceEndpoint);
            Assert.Equal("https://localhost:18443/services/lodge.02.service", factory.CreateRequest(ServiceType.Lodge, "ato.gov.au", "m").ServiceEndpoint);
            Assert.Equal("https://localhost:18443/services/prelodge.02.service", factory.CreateRequest(ServiceType.Prelodge, "ato.gov.au", "m").ServiceEndpoint);
        }

        [Fact]
        public void EndpointConfigurationName_SendsThroughTheConfiguredEndpoint()
        {
            IRequest request = StandIn.Factory().CreateRequest(ServiceType.Lodge, "ato.gov.au", StandIn.NewMessageType());
            // ServiceEndpoint is cleared first so the request is routed by the named
            // configuration. After sending, ServiceEndpoint reports that configuration's address
            // and can still be overwritten.
            request.ServiceEndpoint = null;
            request.EndpointConfigurationName = "LodgeFromConfig";
            request.AddBusinessDocument(StandIn.Instance("http://example.com/report.xsd"), DateTime.Now);
            int sent = standIn.Saved("lodge").Length;

            Assert.NotNull(StandIn.Send(request).LodgementReceipt);
            Assert.Equal(sent + 1, standIn.Saved("lodge").Length);
            Assert.Equal("https://localhost:18443/services/lodge.02.service", request.ServiceEndpoint);
            request.ServiceEndpoint = "https://localhost:1/services/lodge.02.service";
            Assert.Equal("https://localhost:1/services/lodge.02.service", request.ServiceEndpoint);
        }

        [Fact]
        public void UnknownEndpointConfigurationName_IsRefused()
        {
            IRequest request = StandIn.Factory().CreateRequest(ServiceType.Lodge, "ato.gov.au", "m");

            // The name is checked on assignment, so the failure comes before any message is sent.
            Assert.Throws<ArgumentException>(() => request.EndpointConfigurationName = "NoSuchEndpoint");
        }
    }
}
