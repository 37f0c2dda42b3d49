using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Dradatix.Core.Security
{
    /// <summary>   Behavior wrapper and handler for Security Header. </summary>
    public class SecurityHeaderBehavior : IEndpointBehavior
    {
        /// <summary>   Initializes a new instance of the Dradatix.Core.Security.SecurityHeaderBehavior class. </summary>
        /// <param name="softwareSubscriptionId">   Identifier for the software subscription. </param>
        public SecurityHeaderBehavior(string softwareSubscriptionId)
        {
            // The id is not checked here. A null or empty id throws later, when the inspector is
            // created while ApplyClientBehavior builds the client.
            _softwareSubscriptionId = softwareSubscriptionId;
        }

        /// <remarks>        Implementation of the IEndpoint behavior. </remarks>
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        /// <remarks>        Implementation of the IEndpoint behavior. </remarks>
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Each client runtime gets its own inspector, which adds the subscription id to the
            // security header of every request sent through this endpoint.
            var messageInspector = new SecurityHeaderMessageInspector(_softwareSubscriptionId);
            clientRuntime.MessageInspectors.Add(messageInspector);
        }

        /// <remarks>        Implementation of the IEndpoint behavior. </remarks>
        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        /// <remarks>        Implementation of the IEndpoint behavior. </remarks>
        public void Validate(ServiceEndpoint endpoint)
        {
        }
        private string _softwareSubscriptionId;
    }
}
