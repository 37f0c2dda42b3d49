namespace Dradatix.Core.Services.Requester
{
    using System.ServiceModel.Channels;
    using Dradatix.Core.List;
    using Dradatix.Core.Services.Model;
    using Dradatix.Core.Util;

    /// <summary>
    /// Provides methods to request lists of objects from DRADATIX Core Services
    /// </summary>
    internal class ListQuery : ServiceQuery
    {
        /// <summary>
        /// Used when the property au.gov.dradatix.sdk.csr.ListEndpoint is not set.
        /// </summary>
        private const string ServiceEndpointDefault = "https://dradatix.gov.au/services/list.02.service";

        /// <summary>Initialises a new instance of the <see cref="ListQuery" /> class.</summary>
        public ListQuery() : base(PropertiesFile.GetProperty("au.gov.dradatix.sdk.csr.ListEndpoint", ServiceEndpointDefault))
        {
        }

        private List02Client coreServiceClient { get; set; }

        /// <summary>Executes the service request using the underlying client proxy.</summary>
        /// <param name="request">The request.</param>
        /// <returns>IResponse from the DRADATIX Core Services Application</returns>
        protected override IResponse submit(IRequest request)
        {
            Logger.Enter(Logger.TraceInfo);

            // Behaviours must be added before the first call, while the client's channel is still
            // unopened.
            configureHandlers(coreServiceClient, request);

            IResponse response;

            var listRequest = new RequestList(request.SBDM);

            var listResponse = coreServiceClient.List(listRequest);
            response = onSuccess(listResponse.StandardBusinessDocumentMessage);
            
            // The client is closed only on success. On any exception, SendRequest aborts it
            // instead.
            coreServiceClient.Close();

            Logger.Exit(Logger.TraceInfo);

            return response;
        }

        /// <summary>Aborts the client.</summary>
        protected override void abortClient()
        {
            // Null until initialiseClient has run at least once.
            if (coreServiceClient != null)
            {
                coreServiceClient.Abort();
            }
        }

        /// <summary>
        /// Initialises the client.
        /// </summary>
        /// <param name="useMtomBinding">
        /// if set to <c>true</c> uses the MTOM binding.
        /// </param>
        protected override void initialiseClient(bool useMtomBinding)
        {
            // A named configuration supplies the binding, and ServiceEndpoint, if set, overrides
            // only its address. Without a name, the built-in binding for the MTOM flag is used
            // with the effective endpoint.
            if (!string.IsNullOrEmpty(EndpointConfigurationName))
            {
                if (!string.IsNullOrEmpty(ServiceEndpoint))
                {
                    coreServiceClient = new List02Client(EndpointConfigurationName, ServiceEndpointAddress);
                }
                else
                {
                    coreServiceClient = new List02Client(EndpointConfigurationName);
                }
            }
            else
            {
                coreServiceClient = new List02Client(serviceBinding(useMtomBinding), ServiceEndpointAddress);
            }
        }
    }
}
