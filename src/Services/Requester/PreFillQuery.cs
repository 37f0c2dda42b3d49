using Dradatix.Core.PreFill;
using Dradatix.Core.Util;

namespace Dradatix.Core.Services.Requester
{
    /// <summary>
    /// Sends a pre-fill request through the PreFill02 client; the shared request handling comes
    /// from ServiceQuery.
    /// </summary>
    internal class PreFillQuery : ServiceQuery
    {
        private const string ServiceEndpointDefault = "https://dradatix.gov.au/services/prefill.02.service";

        /// <summary>
        /// The configured PrefillEndpoint property wins, and the default address is used only when
        /// that property is not found.
        /// </summary>
        public PreFillQuery() : base(PropertiesFile.GetProperty("au.gov.dradatix.sdk.csr.PrefillEndpoint", ServiceEndpointDefault))
        {
        }

        private PreFill02Client coreServiceClient { get; set; }

        /// <param name="request"></param>
        /// <returns></returns>
        protected override IResponse submit(IRequest request)
        {
            Logger.Enter(Logger.TraceInfo);
            configureHandlers(coreServiceClient, request);

            var preFillRequest = new RequestPreFillReport(request.SBDM);
            ResponsePreFillReport preFillResponse = coreServiceClient.PreFillReport(preFillRequest);
            IResponse response = onSuccess(preFillResponse.StandardBusinessDocumentMessage);
            coreServiceClient.Close();
            Logger.Exit(Logger.TraceInfo);
            return response;
        }

        protected override void abortClient()
        {
            if (coreServiceClient != null)
            {
                coreServiceClient.Abort();
            }
        }

        /// <param name="useMtomBinding">determines that the client should be initialised using either MTOM or and HTTPS bindings</param>
        protected override void initialiseClient(bool useMtomBinding)
        {
            if (!string.IsNullOrEmpty(EndpointConfigurationName))
            {
                if (!string.IsNullOrEmpty(ServiceEndpoint))
                {
                    coreServiceClient = new PreFill02Client(EndpointConfigurationName, ServiceEndpointAddress);
                }
                else
                {
                    coreServiceClient = new PreFill02Client(EndpointConfigurationName);
                }
            }
            else
            {
                coreServiceClient = new PreFill02Client(serviceBinding(useMtomBinding), ServiceEndpointAddress);
            }
        }
    }
}
