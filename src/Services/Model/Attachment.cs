using System;
using Dradatix.Core.Util;

namespace Dradatix.Core.Services.Model
{
    using System.Security.Cryptography;

    /// <summary>
    /// Represents a business file attachment as a MessageAttachmentType, complying
    /// with the SBDH schema. This contains contains metadata pertaining to any
    /// business attachments that a document should have.
    /// </summary>
    public class Attachment : ModelBase
    {
        /// <summary>
        /// Create an Attachment based on the specified file contents.
        /// </summary>
        /// <param name="fileContents">Byte Array of valid file content data</param>
        public Attachment(byte[] fileContents)
            : this(new AttachmentType(), new AttachmentInstanceType())
        {
            if (fileContents == null)
            {
                throw new ArgumentNullException("fileContents");
            }
            // The binary object must exist before FileContents or ContentType are set, because
            // both write through it.
            AttachmentInstance.MessageAttachmentInstanceBinaryObject =
                new MessageAttachmentInstanceBinaryObjectType();
            // No name was supplied, so the default content type is used and FileName stays unset.
            DisplayName = "Unknown";
            this.FileContents = fileContents;
            this.ContentType = File.Instance.DefaultContentType;
        }

        /// <summary>
        /// Create an Attachment object using the supplied fileName, description and byte array as
        /// contents.
        /// </summary>
        /// <param name="fileContents">Byte Array of valid file content data.</param>
        /// <param name="fileName">Short file name.</param>
        /// <param name="description">Expanded human readable description.</param>
        public Attachment(byte[] fileContents, string fileName, string description)
            : this(new AttachmentType(), new AttachmentInstanceType())
        {
            if (fileContents == null)
            {
                throw new ArgumentNullException("fileContents");
            }

            AttachmentInstance.MessageAttachmentInstanceBinaryObject =
                new MessageAttachmentInstanceBinaryObjectType();
            if (!string.IsNullOrEmpty(fileName))
            {
                // Only the part after the last backslash is kept as FileName. For example,
                // "C:\\dir\\a.pdf" becomes "a.pdf". The content type and DisplayName are still
                // taken from the full path.
                FileName = fileName.Substring((fileName.LastIndexOf('\\') + 1));
                ContentType = File.Instance.GetContentType(fileName);
                DisplayName =  fileName;
            }
            else
            {
                ContentType = File.Instance.DefaultContentType;
                DisplayName = "Unknown";
            }
            
            if (!string.IsNullOrEmpty(description))
            {
                Description = description;
            }
            FileContents = fileContents;
        }

        /// <summary>
        /// Create a new Attachment object.
        /// </summary>
        /// <param name="attachment">
        /// An existing attachment SBDH element.
        /// </param>
        /// <param name="attachmentInstance">
        /// An existing content instance element.
        /// </param>
        public Attachment(
            AttachmentType attachment,
            AttachmentInstanceType attachmentInstance)
        {
            if (attachment == null)
            {
                throw new ArgumentNullException("attachment");
            }
            if (attachmentInstance == null)
            {
                throw new ArgumentNullException("attachmentInstance");
            }
            AttachmentSBDH = attachment;
            AttachmentInstance = attachmentInstance;
            // The display text is made up of sequence number, description and (file name). Null
            // parts show as empty text.
            DisplayName = attachment.MessageAttachmentSequenceNumber + " " +
                  attachment.MessageAttachmentDescriptionText + " (" +
                  attachment.MessageAttachmentFileNameText + ")";
        }

        /// <summary>
        /// Gets or sets the short file name of the attachment.
        /// </summary>
        public string FileName
        {
            get { return AttachmentSBDH.MessageAttachmentFileNameText; }
            set
            {
                if (value == AttachmentSBDH.MessageAttachmentFileNameText)
                {
                    return;
                }
                AttachmentSBDH.MessageAttachmentFileNameText = value;
                OnPropertyChanged("FileName");
            }
        }

        /// <summary>
        /// Gets or sets the human readable description of the attachment.
        /// </summary>
        public string Description
        {
            get { return AttachmentSBDH.MessageAttachmentDescriptionText; }
            set
            {
                if (value == AttachmentSBDH.MessageAttachmentDescriptionText)
                {
                    return;
                }
                AttachmentSBDH.MessageAttachmentDescriptionText = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Gets or sets the message attachment sequence number. The SequenceNumber element
        /// is used as a primary key to match files being sent across the Web Service
        /// to their sequence number.
        /// </summary>
        public string SequenceNumber
        {
            get { return AttachmentSBDH.MessageAttachmentSequenceNumber; }
            // The number is kept the same on both the SBDH entry and the body instance, because
            // the two are paired by this value.
            internal set
            {
                if (value == AttachmentSBDH.MessageAttachmentSequenceNumber)
                {
                    return;
                }
                AttachmentSBDH.MessageAttachmentSequenceNumber = value;
                AttachmentInstance.MessageAttachmentSequenceNumber = value;
                OnPropertyChanged("SequenceNumber");
            }
        }

        /// <summary>
        /// Gets or sets the message attachment content type.
        /// </summary>
        public string ContentType
        {
            get 
            {
                return AttachmentInstance.MessageAttachmentInstanceBinaryObject.
                contentType;
            }
            set
            {
                if (value == AttachmentInstance.MessageAttachmentInstanceBinaryObject.
                    contentType)
                {
                    return;
                }
                AttachmentInstance.MessageAttachmentInstanceBinaryObject.
                    contentType = value;
                OnPropertyChanged("ContentType");
            }
        }

        /// <summary>
        /// Gets or sets the message attachment content. The attachment contents are sent
        /// as Base-64 encoding within the XML message.
        /// </summary>
        public byte[] FileContents
        {
            get { return AttachmentInstance.MessageAttachmentInstanceBinaryObject.Value; }
            private set
            {
                // This compares array references, not contents, so an equal copy of the same bytes
                // still counts as a change.
                if (value == AttachmentInstance.MessageAttachmentInstanceBinaryObject.Value)
                {
                    return;
                }
                AttachmentInstance.MessageAttachmentInstanceBinaryObject.Value = value;
                OnPropertyChanged("FileContents");
            }
        }

        /// <summary>
        /// A reference to the attachments SBDH representation.
        /// </summary>
        public AttachmentType AttachmentSBDH { get; private set; }

        /// <summary>
        /// A reference to the attachment body representation.
        /// </summary>
        public AttachmentInstanceType AttachmentInstance { get; private set; }

        /// <summary>
        /// Update the ContentType to match the supplied file extension.
        /// </summary>
        public void SetContentTypeFromExtension(string extension)
        {
            // The extension is given without a dot. For example, "pdf" is looked up as "*.pdf".
            ContentType = File.Instance.GetContentType("*." + extension);
        }

        private void setContentTypeFromFilename()
        {
            ContentType = File.Instance.GetContentType(FileName);
        }
    }
}
