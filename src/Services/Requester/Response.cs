namespace Dradatix.Core.Services.Requester
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Dradatix.Core.Services.Model;
    using Dradatix.Core.Util;
    
    /// <summary>
    /// The response encapsulated returned by the server.
    /// </summary>
    /// <remarks>The Business documents are the top level items contains in this Response object</remarks>
    public class Response : IResponse
    {
        /// <summary>
        /// Filled once in the constructor and never reassigned; it is empty when the header lists
        /// no business documents.
        /// </summary>
        public Collection<BusinessDocument> BusinessDocuments { get; private set; }

        #region Properties
        
        /// <summary>
        /// Gets the timestamps of the response
        /// </summary>
        public MessageTimestampType[] Timestamps
        {
            // These accessors go through SBDM and its header with no null checks, so a missing
            // header throws NullReferenceException.
            get { return this.SBDM.StandardBusinessDocumentHeader.MessageTimestamps; }
        }

        /// <summary>
        /// Gets the lodgement receipt for the response.
        /// </summary>
        public LodgementReceiptType LodgementReceipt
        {
            get { return this.SBDM.StandardBusinessDocumentHeader.LodgementReceipt; }
        }

        /// <summary>
        /// Gets the message type of the response.
        /// </summary>
        public string MessageType
        {
            get { return this.SBDM.StandardBusinessDocumentHeader.MessageTypeText; }
        }

        /// <summary>
        /// Gets the message sender of the response.
        /// </summary>
        /// <remarks>
        /// Note the message sender is the message recipient from the requester's perspective 
        /// because the server has returned the response.
        /// </remarks>
        public string Sender
        {
            get { return this.SBDM.StandardBusinessDocumentHeader.Sender.IdentificationDetailsIdentifierDesignationText; }
        }

        /// <summary>
        /// Gets the (reported) message event of the response.
        /// </summary>
        /// <remarks>
        /// This is the message event as reported in the response itself. This should be taken at face value
        /// and not inspected internally for accuracy.
        /// </remarks>
        public MessageEventType MessageEvent
        {
            get { return this.SBDM.StandardBusinessDocumentHeader.MessageEvent; }
        }

        /// <summary>
        /// Gets the message event item maximum severity code of the message event.
        /// </summary>
        /// <remarks>
        /// This is the maximum severity index. The severity list is -
        /// 1 - Critical error (processing cannot continue)
        /// 2 - Error (but processing can continue)
        /// 3 - Warning
        /// 4 - Information only - no action required
        /// </remarks>
        public MessageEventItemSeverityCodeType MaximumSeverityCode
        {
            get { return this.SBDM.StandardBusinessDocumentHeader.MessageEvent.MessageEventMaximumSeverityCode; }
        }
        
        public StandardBusinessDocumentMessageType SBDM { get; internal set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initialise a new instance of the Response class.
        /// </summary>
        /// <param name="sbdm">The SBDM formatted response from the server.</param>
        internal Response(StandardBusinessDocumentMessageType sbdm)
        {
            this.SBDM = sbdm;

            this.BusinessDocuments = new Collection<BusinessDocument>();

            try
            {
                if (this.SBDM.StandardBusinessDocumentHeader.BusinessDocuments != null)
                {
                    // Each document listed in the header must have exactly one body instance with
                    // the same sequence number; the attachments are then matched in the same way.
                    foreach (BusinessDocumentType currentBusinessDocument in this.SBDM.StandardBusinessDocumentHeader.BusinessDocuments)
                    {
                        if (string.IsNullOrEmpty(currentBusinessDocument.BusinessDocumentSequenceNumber))
                        {
                            throw new ArgumentNullException(
                                    "currentBusinessDocument.BusinessDocumentSequenceNumber",
                                    "Argument is null or empty");
                        }

                        // A header that lists documents with no body is treated as malformed
                        // rather than giving documents that have no content.
                        if (this.SBDM.StandardBusinessDocumentBody == null)
                        {
                            throw new InvalidOperationException("SBDH contains business document instance information but no SBDB provided.");
                        }

                        var businessDocuments = this.SBDM.StandardBusinessDocumentBody.BusinessDocumentInstances;
                        // Sequence numbers are compared as integers, so "01" matches "1". A value
                        // that is not a number throws a FormatException, which neither catch block
                        // handles. Single throws InvalidOperationException when the match is
                        // missing or duplicated.
                        var businessDocumentInstance = businessDocuments.Single(bdi => Convert.ToInt32(bdi.BusinessDocumentSequenceNumber) ==
                                                                           Convert.ToInt32(currentBusinessDocument.BusinessDocumentSequenceNumber));

                        BusinessDocument bizDocument = new BusinessDocument(currentBusinessDocument, businessDocumentInstance);

                        this.BusinessDocuments.Add(bizDocument);

                        if (currentBusinessDocument.Attachments != null)
                        {
                            foreach (AttachmentType currentAttachment in currentBusinessDocument.Attachments)
                            {
                                if (string.IsNullOrEmpty(currentAttachment.MessageAttachmentSequenceNumber))
                                {
                                    throw new ArgumentNullException(
                                            "currentAttachment.MessageAttachmentSequenceNumber",
                                            "Argument is null or empty");
                                }

                                // A null AttachmentInstances collection here throws
                                // ArgumentNullException from Single, which gets reported as a
                                // missing sequence number.
                                var attachments = this.SBDM.StandardBusinessDocumentBody.AttachmentInstances;
                                var attachmentInstance = attachments.Single(ai => Convert.ToInt32(ai.MessageAttachmentSequenceNumber) ==
                                                                               Convert.ToInt32(currentAttachment.MessageAttachmentSequenceNumber));

                                bizDocument.AddAttachment(currentAttachment, attachmentInstance);
                            }
                        }
                    }
                }
            }
            catch (InvalidOperationException ioe)
            {
                Logger.Write(ioe.StackTrace, Logger.TraceError);
                throw new InvalidOperationException(
                    "Response SBDM is not well formed.  Missing or duplicate instance for a document or attachment. ",
                    ioe);
            }
            catch (ArgumentNullException ane)
            {
                Logger.Write(ane.StackTrace, Logger.TraceError);
                throw new InvalidOperationException(
                    "Response SBDM is not well formed.  Missing sequence number for a document or attachment.",
                    ane);
            }
        }

        #endregion
    }
}
