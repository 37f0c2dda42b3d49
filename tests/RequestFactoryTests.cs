/*
 * Checks what DRADATIXCoreServicesRequestFactory copies into each request it creates (certificate,
 * subscription id, software information and three request flags) and which constructor and setter
 * inputs it rejects.
 */
using System;
using Dradatix.Core.Services;
using Dradatix.Core.Services.Requester;
using Xunit;

namespace Dradatix.Core.Tests
{
    [Collection("stand-in")]
    public class RequestFactoryTests
    {
        [Fact]
        public void CreateRequest_CarriesTheFactoryDefaults()
        {
            // The BusinessCertificate getter loads a new X509Certificate2 on every read, so the
            // instance is kept in a local for the reference check with Assert.Same.
            var certificate = StandIn.BusinessCertificate;
            var factory = new DRADATIXCoreServicesRequestFactory("Org", "Product", "2.1", certificate);
            factory.DefaultSoftwareSubscriptionId = "SSID-1";

            IRequest request = factory.CreateRequest(ServiceType.Lodge, "ato.gov.au", "ctr.lodge");

            Assert.False(request.MTOM);
            Assert.False(request.SchemaValidation);
            Assert.True(request.Signing);
            Assert.Same(certificate, request.BusinessCertificate);
            Assert.Equal("SSID-1", request.SoftwareSubscriptionId);
            SoftwareInformationType software = request.SBDM.StandardBusinessDocumentHeader.SoftwareInformation;
            Assert.Equal("Org", software.OrganisationNameDetailsOrganisationalNameText);
            Assert.Equal("Product", software.SoftwareInformationProductNameText);
            Assert.Equal("2.1", software.SoftwareInformationProductVersionText);

            // The assertions below show the argument order: MTOM, schema validation, signing. The
            // fourth CreateRequest argument replaces the default service endpoint.
            factory.SetDefaultRequestFlags(true, true, false);
            request = factory.CreateRequest(ServiceType.List, "ato.gov.au", "ctr.list", "https://localhost:1/list");
            Assert.True(request.MTOM);
            Assert.True(request.SchemaValidation);
            Assert.False(request.Signing);
            Assert.Equal("https://localhost:1/list", request.ServiceEndpoint);
        }

        [Theory]
        [InlineData(null, "Product", "1.0", "organisation")]
        [InlineData("Org", "", "1.0", "product")]
        [InlineData("Org", "Product", null, "version")]
        public void Factory_RejectsIncompleteSoftwareInformation(string organisation, string product, string version, string parameter)
        {
            // ParamName tells which part was missing. The product case passes an empty string, so
            // an empty value counts as missing just as null does.
            var e = Assert.Throws<ArgumentNullException>(() => new DRADATIXCoreServicesRequestFactory(organisation, product, version));
            Assert.Equal(parameter, e.ParamName);
        }

        [Fact]
        public void Factory_RejectsMissingCertificateAndBlankSubscriptionId()
        {
            Assert.Throws<ArgumentNullException>(() => new DRADATIXCoreServicesRequestFactory("Org", "Product", "1.0", null));
            var factory = new DRADATIXCoreServicesRequestFactory("Org", "Product", "1.0");
            // A subscription id of only spaces is refused with ArgumentException, not
            // ArgumentNullException.
            Assert.Throws<ArgumentException>(() => factory.DefaultSoftwareSubscriptionId = "  ");
        }
    }
}
