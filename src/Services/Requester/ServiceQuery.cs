namespace Dradatix.Core.Services.Requester
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Security.Cryptography.X509Certificates;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Configuration;
    using System.ServiceModel.Description;
    using System.Text;
    using System.Xml;
    using Dradatix.Core.Security;
    using Dradatix.Core.Services.Model;
    using Dradatix.Core.Signing;
    using Dradatix.Core.Util;
    using Dradatix.Core.Validation.Schema;

    /// <summary>
    /// Abstract base class for services that request information from the CoreServices application.
    /// </summary>
    internal abstract class ServiceQuery : IServiceQuery
    {
        /// <summary>
        ///  Default reader quotas - used for TextMessageEncodingBindingElement and MtomMessageEncodingBindingElement
        /// </summary>
        private static readonly XmlDictionaryReaderQuotas _readerQuotas;

        /// <summary>
        /// Holds the https transport binding element
        /// </summary>
        private static readonly HttpsTransportBindingElement _httpsTransport;

        /// <summary>
        /// Holds the tex encoding element
        /// </summary>
        private static readonly TextMessageEncodingBindingElement _textEncoder;

        /// <summary>
        /// Holds the default service binding - HTTPS as per SDK draft
        /// </summary>
        private static readonly CustomBinding _defaultHTTPSBinding;

        /// <summary>
        /// Holds the mtom encoding element
        /// </summary>
        private static readonly MtomMessageEncodingBindingElement _mtomEncoder;

        /// <summary>
        /// Holds the mtom https service binding - HTTPS as per SDK draft
        /// </summary>
        private static readonly CustomBinding _defaultHTTPSMTOMBinding;

        /// <summary>
        /// Holds the service endpoint configuration name
        /// </summary>
        private string _endpointConfigurationName;

        /// <summary>
        /// Holds the endpoint for WCF service calls
        /// </summary>
        private string _serviceEndpoint;

        /// <summary>
        /// The default endpoint.
        /// </summary>
        private string _defaultServiceEndpoint;

        /// <summary>
        /// Initializes static members of the <see cref="ServiceQuery"/> class.
        /// </summary>
        static ServiceQuery()
        {
            // serviceBinding copies MaxBytesPerRead (8192) and MaxNameTableCharCount (32768) from
            // these quotas into the chosen encoder.
            _readerQuotas = new XmlDictionaryReaderQuotas
                {
                    MaxDepth = 32,
                    MaxStringContentLength = 8192,
                    MaxArrayLength = 16384,
                    MaxBytesPerRead = 8192,
                    MaxNameTableCharCount = 32768
                };

            // One transport instance is shared by both bindings, so a change here affects text and
            // MTOM calls alike. In Buffered mode, MaxBufferSize must equal MaxReceivedMessageSize:
            // 20 * 1024 * 1024 = 20,971,520 bytes. The pool is 512 * 1024 = 524,288 bytes.
            _httpsTransport = new HttpsTransportBindingElement
                {
                    ManualAddressing = false,
                    MaxBufferPoolSize = 512 * 1024,
                    MaxReceivedMessageSize = 20 * 1024 * 1024,
                    AllowCookies = false,
                    AuthenticationScheme = AuthenticationSchemes.Anonymous,
                    BypassProxyOnLocal = false,
                    HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,
                    KeepAliveEnabled = true,
                    MaxBufferSize = 20 * 1024 * 1024,
                    ProxyAuthenticationScheme = AuthenticationSchemes.Anonymous,
                    Realm = string.Empty,
                    TransferMode = TransferMode.Buffered,
                    UnsafeConnectionNtlmAuthentication = false,
                    UseDefaultWebProxy = true,
                    RequireClientCertificate = false // Server side only
                };

            // SOAP 1.2 with UTF-8. The MTOM encoder below uses the same message version, so both
            // bindings produce the same envelope.
            _textEncoder = new TextMessageEncodingBindingElement(MessageVersion.Soap12, Encoding.UTF8);

            // TimeSpan(0, 1, 0) is 1 minute for open and close, and TimeSpan(0, 15, 0) is 15
            // minutes for send and receive.
            _defaultHTTPSBinding = new CustomBinding(
                "DRADATIX.SoapBinding", 
                "https://dradatix.gov.au/services", 
                new BindingElement[] { _textEncoder, _httpsTransport })
                            {
                                OpenTimeout = new TimeSpan(0, 1, 0),
                                SendTimeout = new TimeSpan(0, 15, 0),
                                ReceiveTimeout = new TimeSpan(0, 15, 0),
                                CloseTimeout = new TimeSpan(0, 1, 0)
                            };

            // Same message version and encoding as the text encoder, but binary content travels as
            // MIME parts instead of inline base64.
            _mtomEncoder = new MtomMessageEncodingBindingElement(MessageVersion.Soap12, Encoding.UTF8);

            // The timeouts match the text binding.
            _defaultHTTPSMTOMBinding = new CustomBinding(
                "DRADATIX.MtomBinding", 
                "https://dradatix.gov.au/services", 
                new BindingElement[] { _mtomEncoder, _httpsTransport })
                                 {
                                     OpenTimeout = new TimeSpan(0, 1, 0),
                                     SendTimeout = new TimeSpan(0, 15, 0),
                                     ReceiveTimeout = new TimeSpan(0, 15, 0),
                                     CloseTimeout = new TimeSpan(0, 1, 0)
                                 };
        }

        /// <summary>
        /// Executes the service request using the underlying client proxy.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>IResponse from the DRADATIX Core Services Application</returns>
        protected abstract IResponse submit(IRequest request);

        /// <summary>
        /// Aborts the client.
        /// </summary>
        protected abstract void abortClient();

        /// <summary>
        /// Initialises the client.
        /// </summary>
        /// <param name="useMtomBinding">if set to <c>true</c> uses the MTOM binding.</param>
        protected abstract void initialiseClient(bool useMtomBinding);

        /// <summary>
        /// Initialises a new instance of the <see cref="ServiceQuery"/> class. 
        /// Provides an objects to allow the client to request services.
        /// </summary>
        public ServiceQuery()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceQuery"/> class.
        /// </summary>
        /// <param name="defaultServiceEndpoint">The default service endpoint.</param>
        public ServiceQuery(string defaultServiceEndpoint)
        {
            Logger.Write("Setting default endpoint = " + defaultServiceEndpoint, Logger.TraceVerbose);
            _defaultServiceEndpoint = defaultServiceEndpoint;
        }

        /// <summary>
        /// Gets or sets the service endpoint.
        /// </summary>
        public string ServiceEndpoint
        {
            get
            {
                return _serviceEndpoint;
            }

            set
            {
                Logger.Write("Setting endpoint = " + value, Logger.TraceVerbose);
                _serviceEndpoint = value;
            }
        }
        
        /// <summary>
        /// Returns either a overriden service endpoint address, or derives the service endpoint from the
        /// endpoint configuration.
        /// </summary>
        /// <returns>URI endpoint as a string</returns>
        public string EffectiveServiceEndpoint
        {
            get
            {
                string epAddress;

                // Precedence is an explicit ServiceEndpoint first, then the address of the named
                // configuration endpoint, then the default given to the constructor. The result is
                // null if none of these is set.
                if (string.IsNullOrEmpty(ServiceEndpoint))
                {
                    if (string.IsNullOrEmpty(EndpointConfigurationName))
                    {
                        epAddress = _defaultServiceEndpoint;
                    }
                    else
                    {
                        epAddress = serviceEndpointFromEndpointConfiguration();
                    }
                }
                else
                {
                    epAddress = ServiceEndpoint;
                }

                return epAddress;
            }
        }

        /// <summary>
        /// Gets or sets the endpoint configuration name.
        /// </summary>
        public string EndpointConfigurationName
        {
            get
            {
                return _endpointConfigurationName;
            }

            set
            {
                // Setting the current value again skips the configuration lookup.
                if (_endpointConfigurationName != value)
                {
                    try
                    {
                        // The name and element are stored only after the lookup succeeds, so a
                        // failed set keeps the previous configuration.
                        var channelEp = getEndpointElementFromConfiguration(value);
                        Logger.Write("Setting endpoint configuration name = " + value, Logger.TraceVerbose);
                        _endpointConfigurationName = value;
                        endpointConfigurationElement= channelEp;
                    }
                    catch (InvalidOperationException inEx)
                    {
                        // Single throws InvalidOperationException both when no endpoint has this
                        // name and when several do.
                        Logger.Write("Specified endpoint not found in configuration file. " + value, Logger.TraceError);
                        throw new ArgumentException("Specified endpoint not found in configuration file.", inEx);
                    }
                    catch (Exception ex)
                    {
                        // Any other failure, such as a missing system.serviceModel/client section,
                        // is also surfaced as ArgumentException.
                        Logger.Write("Unable to load endpoint from configuration file. " + value + ex.ToString(), Logger.TraceError);
                        throw new ArgumentException("Unable to load endpoint from configuration file.", ex);
                    }
                }
            }
        }

        protected EndpointAddress ServiceEndpointAddress
        {
            get
            {
                // A new EndpointAddress is built on every read from the current effective
                // endpoint.
                return new EndpointAddress(EffectiveServiceEndpoint);
            }
        }

        private ChannelEndpointElement endpointConfigurationElement { get; set; }


        /// <summary>Sends the request.</summary>
        /// <param name="request">The request.</param>
        /// <returns>The response.</returns>
        /// <exception cref="ArgumentException">Throws when service endpoint/endpoint configuration name not set</exception>
        /// <exception cref="DRADATIXTimeoutException">Throws when a timeout occurs while trying to connect to the service endpoint.</exception>
        /// <exception cref="DRADATIXCoreException">Throws when a known error occurs with the DRADATIX Core Services Application that was 
        /// handled by the application in some way</exception>
        /// <exception cref="DRADATIXCommunicationException">Throws when a communication exception occurs while trying to connect to the DRADATIX Core 
        /// Services Application</exception>
        public IResponse SendRequest(IRequest request)
        {
            IResponse response;

            try
            {
                Logger.Enter(Logger.TraceInfo);
                // A fresh client is created for every request, with its binding chosen by the
                // request's MTOM flag.
                initialiseClient(request.MTOM);

                response = submit(request);

                Logger.Exit(Logger.TraceInfo);
            }
            catch (TimeoutException e)
            {
                // Every failure path aborts rather than closes the client before rethrowing,
                // because a faulted channel can't be closed cleanly.
                abortClient();
                DRADATIXTimeoutException exception = new DRADATIXTimeoutException("Timeout occurred calling DRADATIX Core Services.", e);
                // StackTrace forwards to the wrapped exception, so the log shows where the
                // original failure was thrown.
                Logger.Write(exception.StackTrace, Logger.TraceError);
                throw exception;
            }
            catch (FaultException e)
            {
                // FaultException and ProtocolException both derive from CommunicationException.
                // These catches must stay above the CommunicationException catch, or they would
                // never run.
                abortClient();
                DRADATIXCoreException exception = createDRADATIXCoreException(e);
                Logger.Write(exception.StackTrace, Logger.TraceError);
                throw exception;
            }
            catch (Exception e) when (e is ProtocolException || e is XmlException)
            {
                // Mono's text encoder does not check the reply's content type; it fails reading an
                // MTOM reply as XML instead.
                abortClient();
                DRADATIXException m = new DRADATIXException("Response message may include attachments. Check that the MTOM request flag is set.", e);
                Logger.Write(m.StackTrace, Logger.TraceError);
                throw m;
            }
            catch (Exception e) when (e is CommunicationException || e is WebException)
            {
                // Mono reports a failed TLS handshake as a WebException, not a CommunicationException.
                abortClient();
                DRADATIXCommunicationException ex = new DRADATIXCommunicationException("Communication Exception connecting to DRADATIX Core Services.", e);
                Logger.Write(ex.StackTrace, Logger.TraceError);
                throw ex;
            }
            catch (Exception e)
            {
                abortClient();
                Logger.Write(e.StackTrace, Logger.TraceError);
                // A bare throw keeps the original stack trace.
                throw;
            }

            return response;
        }

        /// <summary>
        /// Returns the default service binding.
        /// </summary>
        /// <param name="MTOM">if set to <c>true</c> returns the MTOM binding.</param>
        /// <returns>The service binding.</returns>
        protected static CustomBinding serviceBinding(bool MTOM)
        {
            CustomBinding result;

            if (MTOM)
            {
                result = _defaultHTTPSMTOMBinding;
            }
            else
            {
                result = _defaultHTTPSBinding;
            }

            // Set reader quotas
            var context = new BindingContext(result, new BindingParameterCollection());
            // The returned binding is the shared static instance, so these writes change its
            // encoder for every later caller in the process.
            context.GetInnerProperty<XmlDictionaryReaderQuotas>().MaxBytesPerRead = _readerQuotas.MaxBytesPerRead;
            context.GetInnerProperty<XmlDictionaryReaderQuotas>().MaxNameTableCharCount = _readerQuotas.MaxNameTableCharCount;
            return result;
        }

        protected static void configureHandlers<TChannel>(ClientBase<TChannel> client, IRequest request)
            where TChannel : class
        {
            // The validator gets the binding's own reader quotas, so validation reads the message
            // under the same limits as the channel.
            if (request.SchemaValidation)
            {
                var xmlreaderQuotas = client.Endpoint.Binding.GetProperty<XmlDictionaryReaderQuotas>(new BindingParameterCollection()); 
                client.Endpoint.Behaviors.Add(new SchemaValidationBehavior(true, SchemaFactory.Instance.Schemas, xmlreaderQuotas));
            }
            
            //This call must occur after the schema check
            // due to the EF32D204-4B87-4f9c-932C-631B7C1771F2 invalid digest applying for any use of signing and the DardsListRegisteredAgencies 
            // request
            if (request.Signing)
            {
                addSigningBehaviour(client, request.SecurityTokenDetails, request.BusinessCertificate, request.MTOM);

                // The subscription header is added only to signed requests, and only when an id is
                // supplied.
                if (request.SoftwareSubscriptionId != null)
                {
                    client.Endpoint.Behaviors.Add(
                        new SecurityHeaderBehavior(
                            request.SoftwareSubscriptionId));
                }
            }
        }

        protected static IResponse onSuccess(StandardBusinessDocumentMessageType sbdm)
        {
            return new Response(sbdm);
        }

        /// <summary>
        /// Adds the signing behaviour.
        /// </summary>
        /// <param name="client">The client WCF proxy to use.</param>
        /// <param name="securityDetails">The security details.</param>
        /// <param name="businessCertificate">The business certificate.</param>
        /// <param name="isMtom">if set to <c>true</c> the service call uses MTOM.</param>
        /// <typeparam name="TChannel">The type of the channel.</typeparam>
        private static void addSigningBehaviour<TChannel>(
            ClientBase<TChannel> client, 
            SecurityTokenDetails securityDetails, 
            X509Certificate2 businessCertificate, 
            bool isMtom)
            where TChannel : class
        {
            // The business certificate goes on the client credentials. The signing behaviour
            // receives only the assertion and the proof token.
            client.ClientCredentials.ClientCertificate.Certificate = businessCertificate;
            client.Endpoint.Behaviors.Add(new DradatixSigningMessageBehaviour(securityDetails.Assertion, securityDetails.ProofToken, isMtom));
        }

        /// <summary>
        /// Gets the service endpoint from the endpoint configuration.
        /// </summary>
        /// <returns>The effective service endpoint.</returns>
        private string serviceEndpointFromEndpointConfiguration()
        {
            // Relies on endpointConfigurationElement having been set by the
            // EndpointConfigurationName setter. EffectiveServiceEndpoint calls this only when that
            // name is non-empty.
            return endpointConfigurationElement.Address.ToString();
        }

        /// <summary>
        /// Gets the endpoint element from the configuration.
        /// </summary>
        /// <param name="endpointConfigurationName">The endpoint configuration name.</param>
        /// <returns>The endpoint element with the specified name.</returns>
        private ChannelEndpointElement getEndpointElementFromConfiguration(string endpointConfigurationName)
        {
            ClientSection cs = (ClientSection)
                 System.Configuration.ConfigurationManager.GetSection("system.serviceModel/client");

            var epCollection = cs.Endpoints;

            var epList = epCollection.Cast<ChannelEndpointElement>().ToList();
            return epList.Single(ep => ep.Name == endpointConfigurationName);
        }

        /// <summary>
        /// Factory method to return the most appropriate exception for the underlying error
        /// </summary>
        /// <param name="exceptionFromCore">The exception from core.</param>
        /// <returns>Returns an instance of a concrete DRADATIXCoreException type</returns>
        private DRADATIXCoreException createDRADATIXCoreException(FaultException exceptionFromCore)
        {
            DRADATIXCoreException returnException;
            const string GeneralTextError = "Error calling DRADATIX Core Services.";
            // A receiver fault whose first subcode name is exactly DRADATIX.GEN.FAULT.UNAVAILABLE,
            // compared ordinally and case-sensitively, becomes DRADATIXUnavailableException.
            // Deeper subcodes are not inspected.
            if (exceptionFromCore.Code.IsReceiverFault)
            {
                FaultCode subCode = exceptionFromCore.Code.SubCode;
                if (subCode != null && subCode.Name.Equals("DRADATIX.GEN.FAULT.UNAVAILABLE", StringComparison.Ordinal))
                {
                    returnException = new DRADATIXUnavailableException(GeneralTextError, exceptionFromCore);
                }
                else
                {
                    returnException = new DRADATIXReceiverException(GeneralTextError, exceptionFromCore);
                }
            }
            else if (exceptionFromCore.Code.IsSenderFault)
            {
                // A sender fault maps to DRADATIXSenderException. A code that is neither sender
                // nor receiver gets the base type.
                returnException = new DRADATIXSenderException(GeneralTextError, exceptionFromCore);
            }
            else
            {
                returnException = new DRADATIXCoreException(GeneralTextError, exceptionFromCore);
            }

            return returnException;
        }
    }
}
