/*
 * Sends a lodge report to the service through a Lodge02Client held in a private property.
 * initialiseClient must create that client before submit runs, since submit uses it without a null
 * check. submit wraps the request's SBDM, configures handlers on the client, calls LodgeReport,
 * passes the returned message to onSuccess, then closes the client.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using Dradatix.Core.Lodge;
using Dradatix.Core.Util;

namespace Dradatix.Core.Services.Requester
{
	internal class LodgeQuery : ServiceQuery
	{
		private const string ServiceEndpointDefault = "https://dradatix.gov.au/services/lodge.02.service";

		#region Constructor(s)
		/// <summary>
		/// The endpoint is the LodgeEndpoint app setting when it is non-empty, otherwise the
		/// constant default.
		/// </summary>
		public LodgeQuery()
            : base(PropertiesFile.GetProperty("au.gov.dradatix.sdk.csr.LodgeEndpoint", ServiceEndpointDefault))
		{
		}

		#endregion Constructor(s)

		#region Properties

		/// <summary>
		/// Gets or sets the core service client.
		/// </summary>
		private Lodge02Client coreServiceClient
		{
			get;
			set;
		}
		#endregion Properties

		#region ServiceQuery Members

		protected override IResponse submit(IRequest request)
		{
			Logger.Enter(Logger.TraceInfo);

			IResponse resp;

			RequestLodgeReport req = new RequestLodgeReport(request.SBDM);
			configureHandlers(coreServiceClient, request);
			ResponseLodgeReport lodgeResp = coreServiceClient.LodgeReport(req);
			resp = onSuccess(lodgeResp.StandardBusinessDocumentMessage);

			// Close is reached only if LodgeReport and onSuccess return without throwing; on
			// failure the client stays open for abortClient.
			coreServiceClient.Close();

			Logger.Exit(Logger.TraceInfo);

			return resp;
		}

		protected override void abortClient()
		{
			// The client is null if abortClient runs before initialiseClient.
			if (coreServiceClient != null)
			{
				coreServiceClient.Abort();
			}
		}

		/// <summary>
		/// Initialises the client.
		/// </summary>
		/// <param name="useMtomBinding">If set to <c>true</c>, use MTOM binding.</param>
		protected override void initialiseClient(bool useMtomBinding)
		{
			// A named endpoint configuration wins, and a set ServiceEndpoint replaces only its
			// address. Without a configuration name, the binding is built in code from
			// useMtomBinding.
			if (!string.IsNullOrEmpty(EndpointConfigurationName))
			{
				if (!string.IsNullOrEmpty(ServiceEndpoint))
				{
					coreServiceClient = new Lodge02Client(EndpointConfigurationName, ServiceEndpointAddress);
				}
				else
				{
					coreServiceClient = new Lodge02Client(EndpointConfigurationName);
				}
			}
			else
			{
				coreServiceClient = new Lodge02Client(serviceBinding(useMtomBinding), ServiceEndpointAddress);
			}
		} 
		#endregion ServiceQuery Members
	}
}
