/*
 * Checks how BusinessDocument builds itself from an instance element: a GUID business identifier,
 * a creation time held in UTC, and a validation URI taken from the instance. It also checks
 * content types and short file names for attachments added as bytes or as Attachment objects, and
 * the rejection of duplicate and null attachments.
 */
using System;
using Dradatix.Core.Services.Model;
using Xunit;

namespace Dradatix.Core.Tests
{
    [Collection("stand-in")] // reads the local time zone, which a token test changes
    public class BusinessDocumentTests
    {
        [Fact]
        public void FromXbrlInstance_TakesGuidUtcTimeAndValidationUri()
        {
            var created = new DateTime(2026, 7, 1, 10, 30, 0, DateTimeKind.Local);
            var instance = StandIn.Instance("http://example.com/report.xsd");

            var document = new BusinessDocument(instance, created);

            Guid id;
            Assert.True(Guid.TryParse(document.BusinessGeneratedIdentifier, out id));
            // The local creation time must be converted, not relabelled, so the stored value
            // equals created.ToUniversalTime() and its Kind is Utc.
            Assert.Equal(DateTimeKind.Utc, document.CreationDateTime.Kind);
            Assert.Equal(created.ToUniversalTime(), document.CreationDateTime);
            Assert.Equal("http://example.com/report.xsd", document.ValidationUri);
            Assert.Same(instance, document.InstanceDocument);
        }

        [Fact]
        public void InstanceWithoutSchemaRef_LeavesValidationUriUnset()
        {
            // With no schema reference the URI stays null, yet the element still counts as a
            // business document instance.
            var document = new BusinessDocument(StandIn.Instance(null));

            Assert.Null(document.ValidationUri);
            Assert.True(document.HasBusinessDocumentInstance());
        }

        [Fact]
        public void Attachments_TakeContentTypeFromExtensionAndShortFileName()
        {
            var document = new BusinessDocument(StandIn.Instance("http://example.com/report.xsd"));

            // The full Windows path is cut to its file name, and the .pdf extension picks
            // application/pdf.
            Attachment pdf = document.AddAttachment(new byte[] { 1, 2 }, @"C:\reports\summary.pdf", "Summary");
            // An unrecognised extension and a missing file name both fall back to
            // application/octet-stream.
            Attachment unknown = document.AddAttachment(new byte[] { 3 }, "data.bin", null);
            Attachment unnamed = document.AddAttachment(new byte[] { 4 });

            Assert.Equal("application/pdf", pdf.ContentType);
            Assert.Equal("summary.pdf", pdf.FileName);
            Assert.Equal("Summary", pdf.Description);
            Assert.Equal("application/octet-stream", unknown.ContentType);
            Assert.Equal("application/octet-stream", unnamed.ContentType);
            Assert.Null(unnamed.FileName);
            // SetContentTypeFromExtension takes the extension without a dot and replaces the
            // current type on each call.
            unnamed.SetContentTypeFromExtension("xlsx");
            Assert.Equal("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", unnamed.ContentType);
            unnamed.SetContentTypeFromExtension("odp");
            Assert.Equal("application/vnd.oasis.opendocument.presentation", unnamed.ContentType);
            unnamed.SetContentTypeFromExtension("ods");
            Assert.Equal("application/vnd.oasis.opendocument.spreadsheet", unnamed.ContentType);
            // Changing content types adds nothing, so the count is still the three attachments
            // added above.
            Assert.Equal(3, document.Attachments.Count);
        }

        [Fact]
        public void AddAndRemoveAttachment()
        {
            var document = new BusinessDocument(StandIn.Instance("http://example.com/report.xsd"));
            var attachment = new Attachment(new byte[] { 1 }, "a.txt", "A");

            document.AddAttachment(attachment);
            // Adding the same Attachment object a second time throws ArgumentException, and a null
            // one throws ArgumentNullException. Only one attachment is left for RemoveAttachment
            // to take out.
            Assert.Throws<ArgumentException>(() => document.AddAttachment(attachment));
            Assert.Throws<ArgumentNullException>(() => document.AddAttachment((Attachment)null));
            document.RemoveAttachment(attachment);

            Assert.Empty(document.Attachments);
        }
    }
}
