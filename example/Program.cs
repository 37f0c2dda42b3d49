/*
 * Parses the command line into a service type, agency and message type, and builds a request
 * through DRADATIXCoreServicesRequestFactory using a certificate named in the app settings. An XML
 * instance with file attachments is optionally added. It then gets an assertion, proof token and
 * expiry from signIn, passes them to GetResponse, and prints the reply with print. Exit code 0
 * means a response was printed, 1 means a DRADATIXException was reported, and 2 means the
 * arguments were unusable; other exceptions are not caught.
 */
using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using Dradatix.Core.Services;
using Dradatix.Core.Services.Model;
using Dradatix.Core.Services.Requester;

namespace Dradatix.Core.Example
{
    /// <summary>
    /// Sends one request to a core service and prints what comes back:
    /// Example.exe &lt;list|lodge|prefill|prelodge&gt; &lt;agency&gt; &lt;messageType&gt; [instance.xml [attachment ...]]
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            ServiceType service;
            // Parsing ignores case, so "Lodge" and "lodge" select the same ServiceType; with fewer
            // than three arguments the enum is never parsed.
            if (args.Length < 3 || !Enum.TryParse(args[0], true, out service))
            {
                Console.Error.WriteLine("Usage: Example.exe <list|lodge|prefill|prelodge> <agency> <messageType> [instance.xml [attachment ...]]");
                return 2;
            }

            // The certificate and any instance file are loaded outside the try block, so a wrong
            // path or password ends the program with an uncaught exception rather than exit code
            // 1.
            var certificate = new X509Certificate2(
                ConfigurationManager.AppSettings["BusinessCertificateFile"],
                ConfigurationManager.AppSettings["BusinessCertificatePassword"]);
            var factory = new DRADATIXCoreServicesRequestFactory("Example Business", "Dradatix.Core Example", "1.0", certificate);
            IRequest request = factory.CreateRequest(service, args[1], args[2]);
            // Attachments come back from PreFill, and travel MTOM-encoded.
            request.MTOM = service == ServiceType.Prefill || args.Length > 4;

            if (args.Length > 3)
            {
                var instance = new XmlDocument();
                instance.Load(args[3]);
                var document = new BusinessDocument(instance.DocumentElement);
                // Arguments after the instance path become attachments numbered from 1: with four
                // attachment files, args[4] to args[7] are described as Attachment 1 to Attachment
                // 4.
                for (int i = 4; i < args.Length; i++)
                {
                    document.AddAttachment(System.IO.File.ReadAllBytes(args[i]), Path.GetFileName(args[i]), "Attachment " + (i - 3));
                }
                request.AddBusinessDocument(document);
            }

            try
            {
                XmlElement assertion;
                string proofToken;
                string expiry;
                // The three values from signIn go to GetResponse unchanged; a DRADATIXException
                // thrown by either call is reported below with exit code 1.
                signIn(out assertion, out proofToken, out expiry);
                print(request.GetResponse(assertion, proofToken, expiry));
                return 0;
            }
            catch (DRADATIXException e)
            {
                Console.WriteLine("{0}: {1}", e.GetType().Name, e.Message);
                // Only the core exception type carries a fault code, subcodes and reason text;
                // other DRADATIXException types print just their type name and message.
                var coreException = e as DRADATIXCoreException;
                if (coreException != null)
                {
                    Console.WriteLine("Code: {0}", coreException.Code.Value);
                    // Subcodes print one per line in SubCodeHierarchy order, for example
                    // DRADATIX.LODGE.FAULT.NO.DOCUMENT under the code Sender.
                    foreach (DRADATIXCode subCode in coreException.SubCodeHierarchy)
                    {
                        Console.WriteLine("Subcode: {0}", subCode.Value);
                    }
                    Console.WriteLine("Reason: {0}", coreException.ReasonText);
                }
                return 1;
            }
        }

        /// <summary>
        /// STAND-IN for the sign-in service, which a real caller asks for a token: a minimal
        /// saml2:Assertion, a random base64 proof token and an expiry an hour ahead.
        /// </summary>
        private static void signIn(out XmlElement assertion, out string proofToken, out string expiry)
        {
            var document = new XmlDocument();
            // The ID is a new GUID prefixed with an underscore, because an XML ID must not start
            // with a digit. Both timestamps come from UtcNow, so the literal Z in the format is
            // accurate.
            document.LoadXml("<saml2:Assertion xmlns:saml2=\"urn:oasis:names:tc:SAML:2.0:assertion\" Version=\"2.0\" ID=\"_" + Guid.NewGuid() +
                             "\" IssueInstant=\"" + DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ") + "\"><saml2:Issuer>sign-in stand-in</saml2:Issuer></saml2:Assertion>");
            assertion = document.DocumentElement;
            // Thirty-two random bytes from the platform generator encode to a 44-character base64
            // string.
            var key = new byte[32];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(key);
            }
            proofToken = Convert.ToBase64String(key);
            expiry = DateTime.UtcNow.AddHours(1).ToString("yyyy-MM-ddTHH:mm:ssZ");
        }

        private static void print(IResponse response)
        {
            Console.WriteLine("Sender: {0}", response.Sender);
            Console.WriteLine("Message type: {0}", response.MessageType);
            Console.WriteLine("Maximum severity: {0}", response.MaximumSeverityCode);
            // MessageEventItems may be null, in which case no Event lines are printed.
            if (response.MessageEvent.MessageEventItems != null)
            {
                foreach (MessageEventItemType item in response.MessageEvent.MessageEventItems)
                {
                    Console.WriteLine("Event: {0} {1} {2}", item.MessageEventItemSeverityCode, item.MessageEventItemErrorCode, item.MessageEventItemShortDescription);
                }
            }
            if (response.LodgementReceipt != null)
            {
                // The receipt time is converted to UTC first, so the trailing Z that the u format
                // prints is accurate whatever the machine's zone.
                Console.WriteLine("Lodgement receipt: {0} at {1:u}", response.LodgementReceipt.LodgementReceiptIdentifier, response.LodgementReceipt.LodgementReceiptDatetime.ToUniversalTime());
            }
            foreach (BusinessDocument document in response.BusinessDocuments)
            {
                Console.WriteLine("Business document {0}: business id {1}, government id {2}, validation URI {3}",
                    document.SequenceNumber, document.BusinessGeneratedIdentifier, document.GovernmentGeneratedIdentifier, document.ValidationUri);
                // A document without an instance prints an empty Instance line instead of failing
                // on OuterXml.
                Console.WriteLine("  Instance: {0}", document.InstanceDocument == null ? "" : document.InstanceDocument.OuterXml);
                foreach (Attachment attachment in document.Attachments)
                {
                    Console.WriteLine("  Attachment {0}: {1} ({2}, {3} bytes)", attachment.SequenceNumber, attachment.FileName, attachment.ContentType, attachment.FileContents.Length);
                }
            }
        }
    }
}
