/*
 * Starts a Python server process for each fixture instance and waits until it reports that it is
 * listening. It then gives tests endpoints, a factory, tokens, sample instances and the request
 * files the server saved. The one instance made through StandInCollection is shared by the classes
 * in that collection, which xUnit runs one test at a time, and it is disposed after the last test
 * by stopping the process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using Dradatix.Core.Services.Requester;
using Xunit;

namespace Dradatix.Core.Tests
{
    /// <summary>
    /// Runs the stand-in for the core services (stubs/core_services.py) on a localhost port for the
    /// tests, saving each request as received. The default port is the one App.config names.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        public const int DefaultPort = 18443;
        /// <summary>
        /// Computed once, when the class is first used; every path to the script and the
        /// certificate files is built from it.
        /// </summary>
        public static readonly string Root = findRoot();
        /// <summary>
        /// Static, so cert-sync runs only for the first instance in the process.
        /// </summary>
        private static bool trusted;
        private readonly Process process;

        public StandIn() : this(DefaultPort)
        {
        }

        /// <summary>
        /// The internal overload lets a test start another server on its own port, with extra
        /// command-line options appended as given.
        /// </summary>
        internal StandIn(int port, string options = "")
        {
            Port = port;
            // A new temporary folder per instance keeps files from earlier runs out of Saved.
            SavedRequests = Path.Combine(Path.GetTempPath(), "dradatix-requests-" + Guid.NewGuid().ToString("N"));
            var start = new ProcessStartInfo("python3", string.Format("\"{0}\" --port {1} --save-requests \"{2}\" {3}",
                Path.Combine(Root, "stubs", "core_services.py"), port, SavedRequests, options))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            process = Process.Start(start);
            // Standard error is read and discarded asynchronously so the child cannot block on a
            // full pipe.
            process.ErrorDataReceived += (sender, e) => { };
            process.BeginErrorReadLine();
            // The first output line must mention listening. Null means the process ended before
            // printing, and either case fails construction.
            string line = process.StandardOutput.ReadLine();
            if (line == null || !line.Contains("listening"))
            {
                throw new InvalidOperationException("The stand-in did not start on port " + port);
            }
            if (!trusted)
            {
                // Mono trusts the stand-in's self-signed TLS certificate once it is in the user's store.
                Process.Start(new ProcessStartInfo("cert-sync", "--quiet --user \"" + Path.Combine(Root, "stubs", "certs", "localhost.pem") + "\"") { UseShellExecute = false }).WaitForExit();
                trusted = true;
            }
        }

        public int Port { get; private set; }

        public string SavedRequests { get; private set; }

        public static X509Certificate2 BusinessCertificate
        {
            // Each read loads a new certificate from the key file, so two reads never return the
            // same instance.
            get { return new X509Certificate2(Path.Combine(Root, "stubs", "certs", "business.p12"), "business"); }
        }

        public string Endpoint(string service)
        {
            return string.Format("https://localhost:{0}/services/{1}.02.service", Port, service);
        }

        public static DRADATIXCoreServicesRequestFactory Factory()
        {
            return new DRADATIXCoreServicesRequestFactory("Test Business", "Dradatix.Core.Tests", "1.0", BusinessCertificate);
        }

        /// <summary>Signs in with a stand-in token (an unsigned assertion, a random proof token) and sends.</summary>
        public static IResponse Send(IRequest request)
        {
            // The proof token is 16 random bytes in base64, and the expiry is an hour ahead, so
            // the token cannot run out during a test.
            return request.GetResponse(Assertion(), Convert.ToBase64String(Guid.NewGuid().ToByteArray()), DateTime.Now.AddHours(1));
        }

        public static XmlElement Assertion()
        {
            var document = new XmlDocument();
            document.LoadXml("<saml2:Assertion xmlns:saml2='urn:oasis:names:tc:SAML:2.0:assertion' Version='2.0'><saml2:Issuer>test</saml2:Issuer></saml2:Assertion>");
            // Each call parses a new document, so one test's changes to the element never reach
            // another call's result.
            return document.DocumentElement;
        }

        /// <summary>An XBRL instance; with a null schema location it has no link:schemaRef.</summary>
        public static XmlElement Instance(string schemaLocation)
        {
            var document = new XmlDocument();
            document.LoadXml("<xbrli:xbrl xmlns:xbrli='http://www.xbrl.org/2003/instance' xmlns:link='http://www.xbrl.org/2003/linkbase' xmlns:xlink='http://www.w3.org/1999/xlink'>" +
                (schemaLocation == null ? "" : "<link:schemaRef xlink:type='simple' xlink:href='" + schemaLocation + "'/>") +
                "<xbrli:context id='RP'/></xbrli:xbrl>");
            return document.DocumentElement;
        }

        /// <summary>A message type of its own, so that what a test lodges is seen by that test alone.</summary>
        public static string NewMessageType()
        {
            return "ctr." + Guid.NewGuid().ToString("N") + ".request";
        }

        public string[] Saved(string service)
        {
            // Matches names ending in a dash, the service name and any extension, sorted by name;
            // tests take the last entry as the most recent request.
            var files = Directory.GetFiles(SavedRequests, "*-" + service + ".*");
            Array.Sort(files);
            return files;
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                // The process is killed only if still running, and WaitForExit then blocks until
                // it has ended.
                process.Kill();
            }
            process.WaitForExit();
        }

        private static string findRoot()
        {
            // Walks up from the test output folder until a folder holds the server script.
            var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!System.IO.File.Exists(Path.Combine(folder.FullName, "stubs", "core_services.py")))
            {
                folder = folder.Parent;
            }
            return folder.FullName;
        }
    }

    /// <summary>
    /// ICollectionFixture makes xUnit create one StandIn for the collection, pass it to
    /// constructors that ask for it, and dispose it after the collection's last test.
    /// </summary>
    [CollectionDefinition("stand-in")]
    public class StandInCollection : ICollectionFixture<StandIn>
    {
    }
}
