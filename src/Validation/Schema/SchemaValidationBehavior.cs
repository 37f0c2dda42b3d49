using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Xml;
using System.Xml.Schema;

namespace Dradatix.Core.Validation.Schema
{
	/// <summary>
	/// WCF behaviour for processing XML messages.
	/// </summary>
	public class SchemaValidationBehavior : IEndpointBehavior
	{
		private XmlSchemaSet _schemaSet = null;
		private XmlDictionaryReaderQuotas _xmlReaderQuotas = null;

		/// <summary>
		/// Initialises a new instance of the <see cref="SchemaValidationBehavior" /> class.
		/// </summary>
		/// <param name="enabled">If set to <c>true</c>, apply the behaviour to any messages processed through the DRADATIX services client.</param>
		/// <param name="schemaSet">XML schemas to apply to messages.</param>
		/// <param name="xmlReaderQuotas">Limits to apply for reading messages.</param>
		public SchemaValidationBehavior(bool enabled, XmlSchemaSet schemaSet, XmlDictionaryReaderQuotas xmlReaderQuotas)
		{
			// Enabled is read only when WCF applies the behaviour. Changing it after the client
			// opens has no effect.
			Enabled = enabled;

			_schemaSet = schemaSet;
			_xmlReaderQuotas = xmlReaderQuotas;
		}

		/// <summary>
		/// Gets or sets a value indicating whether whether this <see cref="SchemaValidationBehavior"/> is enabled.
		/// </summary>
		/// <value>
		///   <c>true</c> if enabled; otherwise, <c>false</c>.
		/// </value>
		public bool Enabled
		{ 
			get; 
			set; 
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
			if (!Enabled)
			{
				return;
			}

			// Each side gets its own inspector, but both share the same schema set and reader
			// quotas.
			SchemaValidationMessageInspector inspector = new SchemaValidationMessageInspector(_schemaSet, _xmlReaderQuotas);
			clientRuntime.MessageInspectors.Add(inspector);
		}

		/// <summary>
		/// Applies the dispatch behaviour.
		/// </summary>
		/// <param name="endpoint">Service endpoint.</param>
		/// <param name="endpointDispatcher">Message dispatcher.</param>
		public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
		{
			// The same instance can also validate on the service side when it is attached to a
			// dispatcher endpoint.
			if (!Enabled)
			{
				return;
			}

			SchemaValidationMessageInspector inspector = new SchemaValidationMessageInspector(_schemaSet, _xmlReaderQuotas);
			endpointDispatcher.DispatchRuntime.MessageInspectors.Add(inspector);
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
