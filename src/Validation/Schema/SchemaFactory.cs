using System;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using Dradatix.Core.Util;

namespace Dradatix.Core.Validation.Schema
{
	/// <summary>
	/// Factory for building DRADATIX services XML schemas.
	/// </summary>
	public class SchemaFactory
	{
		/// <summary>
		/// Singleton instance.
		/// </summary>
		private static readonly SchemaFactory _instance = new SchemaFactory();

		/// <summary>
		/// Gets the XML schemas.
		/// </summary>
		public XmlSchemaSet Schemas { get; private set; }

		/// <summary>
		/// Gets the singleton instance.
		/// </summary>
		public static SchemaFactory Instance
		{
			get
			{
				return _instance;
			}
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="SchemaFactory" /> class. 
		/// </summary>
		private SchemaFactory()
		{
			var names = Assembly.GetExecutingAssembly().GetManifestResourceNames();

			XmlSchemaSet schemas = new XmlSchemaSet();
			// With no resolver, includes and imports are not fetched from outside, so every schema
			// a message needs must be embedded in this assembly.
			schemas.XmlResolver = null;

			foreach (var name in names)
			{
				// Every embedded .xsd is loaded, so a schema added as an embedded resource takes
				// part in validation with no code change.
				if (name.EndsWith(".xsd", StringComparison.OrdinalIgnoreCase))
				{
					// A null validation handler makes malformed schema content throw, and the
					// singleton then fails to initialise on first use.
					using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name))
					{
						var schema = XmlSchema.Read(stream, null);

						schemas.Add(schema);
					}
				}
			}

			Schemas = schemas;
		}
	}
}
