/*
 * Adds a software subscription identifier to every outgoing client request before it is sent.
 * BeforeSendRequest writes the message into an XmlDocument and finds the first wsse:Security
 * element. It appends an ssid-namespaced softwareSubscriptionId element holding the value given to
 * the constructor. It then builds a new Message from the edited document and hands it back through
 * the ref parameter. If no Security element exists, the request fails with DRADATIXException;
 * replies pass through with only trace logging.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Xml;
using System.Xml.XPath;
using Dradatix.Core.Services.Requester;
using Dradatix.Core.Util;

namespace Dradatix.Core.Security
{
    class SecurityHeaderMessageInspector : IClientMessageInspector
    {
        /// <summary>
        /// Static and shared by all instances; it maps the wsse prefix so the XPath query below can
        /// resolve wsse:Security.
        /// </summary>
        public static readonly XmlNamespaceManager NamespaceManager =
            initialiseNamespaceManager();

        private const string WSSE_NS_PREFIX = "wsse";
        private const string WSSE_10_NS =
            "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        private const string WSSE_SECURITY_NAME = "Security";
        private const string SECURITY_HEADER_XPATH = "//wsse:Security";

        private const string SSID_NS_PREFIX = "ssid";
        private const string SSID_NS = "http://dradatix.gov.au/identifier/softwareSubscriptionId";
        private const string SSID_NAME = "softwareSubscriptionId";

        private string _softwareSubscriptionId;
        public SecurityHeaderMessageInspector(string softwareSubscriptionId)
        {
            // Null or empty ids are rejected here, so every request this inspector touches gets a
            // non-empty value.
            if (string.IsNullOrEmpty(softwareSubscriptionId))
            {
                throw new ArgumentException(SSID_NAME);
            }
            _softwareSubscriptionId = softwareSubscriptionId;
        }


        object IClientMessageInspector.BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            Logger.Enter(Logger.TraceInfo);
            Logger.Write("SecurityHeaderMessageInspector", Logger.TraceVerbose);
            var doc = new XmlDocument();
            using (var memoryStream = new MemoryStream())
            {
                using (var xw = XmlWriter.Create(memoryStream))
                {
                    using (var dxw = XmlDictionaryWriter.CreateDictionaryWriter(xw))
                    {
                        request.WriteMessage(dxw);
                        // Flushing pushes the writer's buffered output into the stream, and
                        // rewinding then lets Load read the serialized message from its start.
                        xw.Flush();
                        memoryStream.Position = 0;
                    }
                }
                doc.Load(memoryStream);
            }
            XPathNavigator nav = doc.CreateNavigator();
            // The XPath matches a Security element at any depth, and only the first one in
            // document order receives the new child.
            XPathNavigator securityNav = nav.SelectSingleNode(
                SECURITY_HEADER_XPATH,
                NamespaceManager);
            if (securityNav == null)
            {
                throw new DRADATIXException("An Exception occurred adding SoftwareSubscriptionId to the request message.");
            }
            XmlElement element = securityNav.UnderlyingObject as XmlElement;
            XmlNode softwareSubscriptionIdElement =
                doc.CreateElement(
                SSID_NS_PREFIX,
                SSID_NAME,
                SSID_NS);
            softwareSubscriptionIdElement.InnerText = _softwareSubscriptionId;
            element.AppendChild(softwareSubscriptionIdElement);
            // The replacement message is read from the edited document with the original message
            // version, and int.MaxValue is passed as the header size limit.
            var modifiedRequest = Message.CreateMessage(
                new XmlNodeReader(doc),
                int.MaxValue,
                request.Version);
            // Properties are copied from the old message, which is then closed because
            // WriteMessage has already consumed it; assigning through ref makes the channel send
            // the modified copy.
            modifiedRequest.Properties.CopyProperties(request.Properties);
            request.Close();
            request = modifiedRequest;
            Logger.Exit(Logger.TraceInfo);
            return (null);      // no state object.
        }

        /// <summary>
        /// Replies are left unchanged; this method only records trace entry and exit.
        /// </summary>
        void IClientMessageInspector.AfterReceiveReply(ref Message reply, object correlationState)
        {
            Logger.Enter(Logger.TraceInfo);
            Logger.Exit(Logger.TraceInfo);
        }

        private static XmlNamespaceManager initialiseNamespaceManager()
        {
            XmlNamespaceManager result = new XmlNamespaceManager(new NameTable());
            result.AddNamespace(WSSE_NS_PREFIX, WSSE_10_NS);
            return (result);
        }
    }
}
