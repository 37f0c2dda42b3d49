using System.Collections.ObjectModel;
using System.Linq;
using Dradatix.Core.Services.Model;

namespace Dradatix.Core.Services.Requester
{
    /// <summary>
    /// Represents an answer to a service request. Contains the details of what came back from the DRADATIX core service,
    /// including a collection of business documents (report types), and any event that happened and was reported back.
    /// </summary>
    /// <remarks>
    /// Business-documents are stored in a collection. Further property accessor/mutator functions may be written
    /// to specifically access portions of the business-document whose structure would be known in specific implementations.
    /// </remarks>
    public interface IResponse
    {
        /// <summary>
        /// Business documents returned by the service, possibly empty when only events come back.
        /// </summary>
        Collection<BusinessDocument> BusinessDocuments { get; }

        /// <summary>
        /// The highest severity among the returned events, so callers can check for Error without
        /// scanning every event.
        /// </summary>
        MessageEventItemSeverityCodeType MaximumSeverityCode { get; }

        /// <summary>
        /// Events the service reported for this request.
        /// </summary>
        MessageEventType MessageEvent { get; }

        /// <summary>
        /// The kind of message the service returned.
        /// </summary>
        string MessageType { get; }

        /// <summary>
        /// The full message the service returned, from which the other properties are taken.
        /// </summary>
        StandardBusinessDocumentMessageType SBDM { get; }

        /// <summary>
        /// Identifies who sent the reply.
        /// </summary>
        string Sender { get; }

        /// <summary>
        /// Timestamps carried in the reply.
        /// </summary>
        MessageTimestampType[] Timestamps { get; }
        
        /// <summary>
        /// Receipt for a lodgement; replies of other kinds may not carry one.
        /// </summary>
        LodgementReceiptType LodgementReceipt { get; }
    }
}
