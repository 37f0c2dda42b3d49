/*
 * Sends a pre-lodgement report to the core service through a generated client and turns the reply
 * into the program's response type. The endpoint comes from a property file, with
 * ServiceEndpointDefault passed as the fallback value. submit relies on the client that
 * initialiseClient creates. It sets up handlers, wraps request.SBDM in a RequestPreLodgeReport,
 * calls the service, hands the returned message to onSuccess, and then closes the client.
 */
using Dradatix.Core.PreLodge;
using System.ServiceModel;
using System.Xml.Serialization;
using Dradatix.Core.Util;
using System.ServiceModel.Channels;
using Dradatix.Core.Services.Model;


namespace Dradatix.Core.Services.Requester
{
    internal class PreLodgeQuery : ServiceQuery
    {
        private const string ServiceEndpointDefault = "https://dradatix.gov.au/services/prelodge.02.service";

        public PreLodgeQuery() : base(PropertiesFile.GetProperty("au.gov.dradatix.sdk.csr.PrelodgeEndpoint", ServiceEndpointDefault))
        {
        }

        private PreLodge02Client coreServiceClient { get; set; }

        /// <param name="request"></param>
        /// <returns></returns>
        protected override IResponse submit(IRequest request)
        {
            Logger.Enter(Logger.TraceInfo);
            configureHandlers(coreServiceClient, request);

            IResponse response;
            RequestPreLodgeReport preLodgeRequest = new RequestPreLodgeReport(request.SBDM);
            ResponsePreLodgeReport preLodgeResponse = coreServiceClient.PreLodgeReport(preLodgeRequest);
            response = onSuccess(preLodgeResponse.StandardBusinessDocumentMessage);
            // Close is reached only if the call and onSuccess both return normally; an exception
            // in either skips it.
            coreServiceClient.Close();
            Logger.Exit(Logger.TraceInfo);
            return response;
        }

        protected override void abortClient()
        {
            // The null check lets an abort run safely before initialiseClient has created any
            // client.
            if (coreServiceClient != null)
            {
                coreServiceClient.Abort();
            }
        }

        /// <param name="useMtomBinding">determines that the client should be initialised using either MTOM or and HTTPS bindings</param>
        protected override void initialiseClient(bool useMtomBinding)
        {
            // A named endpoint configuration takes precedence, and a non-empty ServiceEndpoint
            // then overrides its address. Without a configuration name, the client is built from
            // serviceBinding(useMtomBinding) and ServiceEndpointAddress.
            if (!string.IsNullOrEmpty(this.EndpointConfigurationName))
            {
                if (!string.IsNullOrEmpty(this.ServiceEndpoint))
                {
                    this.coreServiceClient = new PreLodge02Client(this.EndpointConfigurationName, this.ServiceEndpointAddress);
                }
                else
                {
                    this.coreServiceClient = new PreLodge02Client(this.EndpointConfigurationName);
                }
            }
            else
            {
                this.coreServiceClient = new PreLodge02Client(serviceBinding(useMtomBinding), this.ServiceEndpointAddress);
            }
        }

    }
}
