/*
 * Checks that a request refused before it is sent still writes its method entry and its refusal
 * reason to System.Diagnostics.Trace, by capturing trace output in a string writer around one
 * call.
 */
using System;
using System.Diagnostics;
using System.IO;
using Dradatix.Core.Services.Requester;
using Xunit;

namespace Dradatix.Core.Tests
{
    [Collection("stand-in")]
    public class LoggerTests
    {
        [Fact]
        public void TraceSwitchOn_WritesWhatTheLibraryDoes()
        {
            var writer = new StringWriter();
            var listener = new TextWriterTraceListener(writer);
            // Trace.Listeners is process-wide, so the finally block removes the listener whatever
            // happens inside the try.
            Trace.Listeners.Add(listener);
            try
            {
                IRequest request = new DRADATIXCoreServicesRequestFactory("Org", "Product", "1.0").CreateRequest(ServiceType.List, null, "ctr.list");
                Assert.Throws<InvalidOperationException>(() => request.GetResponse());
                // Flushing before removal pushes any buffered text into the writer that the
                // assertions read.
                listener.Flush();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }

            Assert.Contains("Entering: GetResponse", writer.ToString());
            Assert.Contains("Request not sent: Agency Identifier not set.", writer.ToString());
        }
    }
}
