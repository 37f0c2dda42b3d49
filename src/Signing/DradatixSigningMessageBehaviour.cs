using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Xml;

namespace Dradatix.Core.Signing
{
	/// <summary>
	/// WCF behaviour for processing DRADATIX Validate, Lodge, Notify and Retrieve messages.
	/// </summary>
	public class DradatixSigningMessageBehaviour : IEndpointBehavior
	{
		private XmlElement _assertion;
		private string _proofToken;
        private bool _isMtom;

		/// <summary>
		/// Initialises a new instance of the <see cref="DradatixSigningMessageBehaviour" /> class. 
		/// </summary>
		/// <param name="assertion">SAML assertion</param>
		/// <param name="proofToken">SAML proof token</param>
        public DradatixSigningMessageBehaviour(XmlElement assertion, string proofToken, bool isMtom)
		{
			_assertion = assertion;
			_proofToken = proofToken;
            _isMtom = isMtom;
		}

		#region IEndpointBehavior Members

		/// <summary>
		/// Adds the specified binding parameters.
		/// </summary>
		/// <param name="endpoint">Service endpoint.</param>
		/// <param name="bindingParameters">Binding components.</param>
		public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
		{
		}

		/// <summary>
		/// Applies the client behaviour.
		/// </summary>
		/// <param name="endpoint">Service endpoint.</param>
		/// <param name="clientRuntime">SOAP client message processor.</param>
		public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
		{
			// The signing certificate comes from the endpoint's client credentials, so those must
			// be configured before the client opens.
			ClientCredentials credentials = endpoint.Behaviors.Find<ClientCredentials>();

			if (credentials == null)
			{
				throw new ArgumentException("Client credentials were required and not found.");
			}

			// These checks run when the behaviour is applied, not in the constructor, so a bad
			// assertion or token fails only when the client opens.
			if (string.IsNullOrEmpty(_proofToken))
			{
				throw new InvalidOperationException("Proof token is required and not found.");
			}

			if (_assertion == null)
			{
				throw new InvalidOperationException("Assertion is required and not found.");
			}

			// If ClientCertificate.Certificate was never set, a null certificate is passed to the
			// inspector.
			clientRuntime.MessageInspectors.Add(new DradatixSigningMessageInspector(_assertion, _proofToken, credentials.ClientCertificate.Certificate, _isMtom));
		}

		/// <summary>
		/// Applies the dispatch behaviour.
		/// </summary>
		/// <param name="endpoint">Service endpoint.</param>
		/// <param name="endpointDispatcher">Message dispatcher.</param>
		public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
		{
		}

		/// <summary>
		/// Validates the specified endpoint.
		/// </summary>
		/// <param name="endpoint">Service endpoint.</param>
		public void Validate(ServiceEndpoint endpoint)
		{
		}
		#endregion
	}
}
