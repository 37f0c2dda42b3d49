using System;
using System.Security.Cryptography.X509Certificates;
using Dradatix.Core.Util;

namespace Dradatix.Core.Services.Requester
{
	/// <summary>
	/// Value factory for building requests against the DRADATIX Core Services.
	/// </summary>
	public class DRADATIXCoreServicesRequestFactory
	{
		private SoftwareInformationType _defaultSoftwareInformation;
		private string _defaultSoftwareSubscriptionId;

		/// <summary>
		/// Initialises a new instance of the <see cref="DRADATIXCoreServicesRequestFactory" /> class. 
		/// </summary>
		/// <param name="softwareInformation">Software information.</param>
		public DRADATIXCoreServicesRequestFactory(SoftwareInformationType softwareInformation)
			: this(softwareInformation, false, false, true)
		{

		}

		/// <summary>
		/// Initialises a new instance of the <see cref="DRADATIXCoreServicesRequestFactory" /> class. 
		/// </summary>
		/// <param name="softwareInformation">Software information.</param>
		/// <param name="mtom">Default enable MTOM.</param>
		/// <param name="schemaValidation">Default enable schema validation.</param>
		/// <param name="signing">Default enable signing.</param>
		public DRADATIXCoreServicesRequestFactory(SoftwareInformationType softwareInformation, bool mtom, bool schemaValidation, bool signing)
		{
			// The private setter rejects null software information and empty organisation, product
			// or version.
			defaultSoftwareInformation = softwareInformation;
			defaultRequestFlags = new RequestFlags(mtom, schemaValidation, signing);
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="DRADATIXCoreServicesRequestFactory" /> class. 
		/// </summary>
		/// <param name="softwareInformation">Software information.</param>
		/// <param name="mtom">Default enable MTOM.</param>
		/// <param name="schemaValidation">Default enable schema validation.</param>
		/// <param name="signing">Default enable signing.</param>
		/// <param name="businessCertificate">Default business certificate.</param>
		public DRADATIXCoreServicesRequestFactory(SoftwareInformationType softwareInformation, bool mtom, bool schemaValidation, bool signing, X509Certificate2 businessCertificate)
			: this(softwareInformation, mtom, schemaValidation, signing)
		{
			// The check runs only after the chained constructor has set the software details and
			// flags.
			if (businessCertificate == null)
			{
				throw new ArgumentNullException("businessCertificate");
			}

			DefaultBusinessCertificate = businessCertificate;
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="DRADATIXCoreServicesRequestFactory" /> class. 
		/// </summary>
		/// <param name="softwareInformation">Software information.</param>
		/// <param name="businessCertificate">Default business certificate.</param>
		public DRADATIXCoreServicesRequestFactory(SoftwareInformationType softwareInformation, X509Certificate2 businessCertificate)
			: this(softwareInformation)
		{
			if (businessCertificate == null)
			{
				throw new ArgumentNullException("businessCertificate");
			}

			DefaultBusinessCertificate = businessCertificate;
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="DRADATIXCoreServicesRequestFactory" /> class. 
		/// </summary>
		/// <param name="organisation">Organisation information.</param>
		/// <param name="product">Product name.</param>
		/// <param name="version">Product version.</param>
		public DRADATIXCoreServicesRequestFactory(string organisation, string product, string version) 
			: this(organisation, product, version, false, false, true)	
		{
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="DRADATIXCoreServicesRequestFactory" /> class. 
		/// </summary>
		/// <param name="organisation">Organisation information.</param>
		/// <param name="product">Product name.</param>
		/// <param name="version">Product version.</param>
		/// <param name="mtom">Default enable MTOM.</param>
		/// <param name="schemaValidation">Default enable schema validation.</param>
		/// <param name="signing">Default enable signing.</param>
		public DRADATIXCoreServicesRequestFactory(string organisation, string product, string version, bool mtom, bool schemaValidation, bool signing)
		{
			var sw = new SoftwareInformationType();
			sw.OrganisationNameDetailsOrganisationalNameText = organisation;
			sw.SoftwareInformationProductNameText = product;
			sw.SoftwareInformationProductVersionText = version;

			defaultSoftwareInformation = sw;
			defaultRequestFlags = new RequestFlags(mtom, schemaValidation, signing);
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="DRADATIXCoreServicesRequestFactory" /> class. 
		/// </summary>
		/// <param name="organisation">Organisation information.</param>
		/// <param name="product">Product name.</param>
		/// <param name="version">Product version.</param>
		/// <param name="mtom">Default enable MTOM.</param>
		/// <param name="schemaValidation">Default enable schema validation.</param>
		/// <param name="signing">Default enable signing.</param>
		/// <param name="businessCertificate">Default business certificate.</param>
		public DRADATIXCoreServicesRequestFactory(string organisation, string product, string version, bool mtom, bool schemaValidation, bool signing, X509Certificate2 businessCertificate)
			: this(organisation, product, version, mtom, schemaValidation, signing)
		{
			if (businessCertificate == null)
			{
				throw new ArgumentNullException("businessCertificate");
			}

			DefaultBusinessCertificate = businessCertificate;
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="DRADATIXCoreServicesRequestFactory" /> class. 
		/// </summary>
		/// <param name="organisation">Organisation information.</param>
		/// <param name="product">Product name.</param>
		/// <param name="version">Product version.</param>
		/// <param name="businessCertificate">Default business certificate.</param>
		public DRADATIXCoreServicesRequestFactory(string organisation, string product, string version, X509Certificate2 businessCertificate)
			: this(organisation, product, version)
		{
			if (businessCertificate == null)
			{
				throw new ArgumentNullException("businessCertificate");
			}

			DefaultBusinessCertificate = businessCertificate;
		}

		#region Properties

		/// <summary>
		/// Gets or sets the default business certificate.
		/// </summary>
		public X509Certificate2 DefaultBusinessCertificate
		{
			// The getter is private, so callers can set the certificate but cannot read it back.
			// It stays null unless a certificate constructor or the setter supplies one.
			private get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether to enable MTOM by default.
		/// </summary>
		/// <value>
		///		<c>true</c> if MTOM is to be enabled by default; otherwise, <c>false</c>.
		/// </value>
		public bool DefaultMTOM
		{
			get
			{
				return defaultRequestFlags.MTOM;
			}
			set
			{
				// These setters change the shared flags object in place. If RequestFlags is a
				// reference type, requests already created may see the change.
				if (defaultRequestFlags.MTOM != value)
				{
					defaultRequestFlags.MTOM = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to enable schema validation by default.
		/// </summary>
		/// <value>
		///		<c>true</c> if schema validation is to be enabled by default; otherwise, <c>false</c>.
		/// </value>
		public bool DefaultSchemaValidation
		{
			get
			{
				return defaultRequestFlags.SchemaValidation;
			}
			set
			{
				if (defaultRequestFlags.SchemaValidation != value)
				{
					defaultRequestFlags.SchemaValidation = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to enable signing by default.
		/// </summary>
		/// <value>
		///		<c>true</c> if signing is to be enabled by default; otherwise, <c>false</c>.
		/// </value>
		public bool DefaultSigning
		{
			get
			{
				return defaultRequestFlags.Signing;
			}
			set
			{
				if (defaultRequestFlags.Signing != value)
				{
					defaultRequestFlags.Signing = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the default software subscription identifier.
		/// </summary>
		/// <value>
		/// The default software subscription identifier.
		/// </value>
		public string DefaultSoftwareSubscriptionId
		{
			get
			{
				return _defaultSoftwareSubscriptionId;
			}
			set
			{
				// Once set, the identifier cannot go back to null, so CreateRequest keeps applying
				// it to every later request.
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				// Rejects empty and whitespace-only identifiers. The null case is already handled
				// by the check above.
				if (string.IsNullOrEmpty(value) || value.Trim().Length == 0)
				{
					throw new ArgumentException("value");
				}

				_defaultSoftwareSubscriptionId = value;
			}
		}

		/// <summary>
		/// Gets or sets the default request flags.
		/// </summary>
		private RequestFlags defaultRequestFlags
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the default software information.
		/// </summary>
		private SoftwareInformationType defaultSoftwareInformation
		{
			get
			{
				return _defaultSoftwareInformation;
			}
			set
			{
				if (value == null)
				{
					// The parameter names in these exceptions match the constructor arguments the
					// values came from, not the name of this property.
					throw new ArgumentNullException("softwareInformation");
				}

				if (string.IsNullOrEmpty(value.OrganisationNameDetailsOrganisationalNameText))
				{
					throw new ArgumentNullException("organisation");
				}

				if (string.IsNullOrEmpty(value.SoftwareInformationProductNameText))
				{
					throw new ArgumentNullException("product");
				}

				if (string.IsNullOrEmpty(value.SoftwareInformationProductVersionText))
				{
					throw new ArgumentNullException("version");
				}

				_defaultSoftwareInformation = value;
			}
		}

		#endregion

		/// <summary>
		/// Sets the default request flags.
		/// </summary>
		/// <param name="mtom">if set to <c>true</c> [MTOM].</param>
		/// <param name="schemaValidation">if set to <c>true</c> [schema validation].</param>
		/// <param name="signing">if set to <c>true</c> [signing].</param>
		public void SetDefaultRequestFlags(bool mtom, bool schemaValidation, bool signing)
		{
			// Replaces the flags object rather than changing it, so requests created earlier keep
			// their old flags.
			defaultRequestFlags = new RequestFlags(mtom, schemaValidation, signing);
		}

		/// <summary>
		/// Creates a request for the specified Core Service, agency and message.
		/// </summary>
		/// <param name="coreService">Core service.</param>
		/// <param name="agencyIdentifier">Agency identifier.</param>
		/// <param name="messageType">Message type.</param>
		/// <returns>An <see cref="IRequest" /> instance.</returns>
		public IRequest CreateRequest(ServiceType coreService, string agencyIdentifier, string messageType)
		{
			// The flags object is passed as it is, not copied.
			IRequest request = new Request(coreService, agencyIdentifier, messageType, defaultSoftwareInformation, defaultRequestFlags, DefaultBusinessCertificate);
			// The subscription identifier is applied only after the Request has been built, and
			// only when one has been set.
			if (DefaultSoftwareSubscriptionId != null)
			{
				request.SoftwareSubscriptionId = DefaultSoftwareSubscriptionId;
			}
			return request;
		}

		/// <summary>
		/// Creates a request for the specified Core Service, agency, message and service endpoint.
		/// </summary>
		/// <param name="coreService">Core service.</param>
		/// <param name="agencyIdentifier">Agency identifier.</param>
		/// <param name="messageType">Message type.</param>
		/// <param name="serviceEndpoint">Location of the service.</param>
		/// <returns>An <see cref="IRequest" /> instance.</returns>
		public IRequest CreateRequest(ServiceType coreService, string agencyIdentifier, string messageType, string serviceEndpoint)
		{
			IRequest request = new Request(coreService, agencyIdentifier, messageType, defaultSoftwareInformation, defaultRequestFlags, DefaultBusinessCertificate);
			// Assigned without checks; a null endpoint is passed through to the request.
			request.ServiceEndpoint = serviceEndpoint;
			if (DefaultSoftwareSubscriptionId != null)
			{
				request.SoftwareSubscriptionId = DefaultSoftwareSubscriptionId;
			}

			return request;
		}
	}
}
