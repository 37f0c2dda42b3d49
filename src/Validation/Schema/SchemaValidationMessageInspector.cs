using System;
using System.IO;
using System.ServiceModel;
using System.Text;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Xml;
using System.Xml.Schema;
using Dradatix.Core.Util;

namespace Dradatix.Core.Validation.Schema
{
	/// <summary>
	/// Validates the body of each message against the schema set, on the client (outgoing
	/// requests, incoming replies) and on a dispatcher (incoming requests, outgoing replies).
	/// Faults are not validated. An invalid message throws an XmlSchemaValidationException that
	/// names the schema error.
	/// </summary>
	public class SchemaValidationMessageInspector : IClientMessageInspector, IDispatchMessageInspector
	{
		private XmlSchemaSet _schemaSet;
		private XmlDictionaryReaderQuotas _xmlReaderQuotas;

		/// <summary>
		/// Initialises a new instance of the <see cref="SchemaValidationMessageInspector" /> class.
		/// </summary>
		/// <param name="schemaSet">XML schemas to apply to messages.</param>
		/// <param name="xmlReaderQuotas">Limits to apply for reading messages.</param>
		public SchemaValidationMessageInspector(XmlSchemaSet schemaSet, XmlDictionaryReaderQuotas xmlReaderQuotas)
		{
			_schemaSet = schemaSet;
			_xmlReaderQuotas = xmlReaderQuotas ?? XmlDictionaryReaderQuotas.Max;
		}

		object IClientMessageInspector.BeforeSendRequest(ref Message request, IClientChannel channel)
		{
			validateMessage(ref request);
			return null;
		}

		void IClientMessageInspector.AfterReceiveReply(ref Message reply, object correlationState)
		{
			validateMessage(ref reply);
		}

		object IDispatchMessageInspector.AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
		{
			validateMessage(ref request);
			return null;
		}

		void IDispatchMessageInspector.BeforeSendReply(ref Message reply, object correlationState)
		{
			validateMessage(ref reply);
		}

		/// <summary>
		/// The message can be read only once, so it is buffered: one copy is validated and a
		/// fresh copy replaces the caller's message.
		/// </summary>
		private void validateMessage(ref Message message)
		{
			if (message == null || message.IsFault || message.IsEmpty)
			{
				return;
			}

			Logger.Enter(Logger.TraceInfo);
			MessageBuffer buffer = message.CreateBufferedCopy(Int32.MaxValue);
			message = buffer.CreateMessage();

			var body = new MemoryStream();
			using (Message copy = buffer.CreateMessage())
			using (XmlDictionaryReader bodyReader = copy.GetReaderAtBodyContents())
			using (XmlWriter writer = XmlWriter.Create(body, new XmlWriterSettings { OmitXmlDeclaration = true, Encoding = new UTF8Encoding(false) }))
			{
				writer.WriteNode(bodyReader, true);
			}

			var settings = new XmlReaderSettings { ValidationType = ValidationType.Schema, Schemas = _schemaSet };
			using (XmlDictionaryReader quotaReader = XmlDictionaryReader.CreateTextReader(body.ToArray(), _xmlReaderQuotas))
			using (XmlReader validatingReader = XmlReader.Create(quotaReader, settings))
			{
				try
				{
					while (validatingReader.Read())
					{
					}
				}
				catch (XmlSchemaValidationException e)
				{
					Logger.Write("Schema validation failed: " + e.Message, Logger.TraceError);
					throw;
				}
			}
			Logger.Exit(Logger.TraceInfo);
		}
	}
}
