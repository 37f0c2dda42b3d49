namespace Dradatix.Core.Services.Requester
{
    using System;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Xml;

    /// <summary>
    /// DRADATIX Core Services Exception
    /// </summary>
    [Serializable]
    public class DRADATIXCoreException : DRADATIXException
    {
        /// <summary>
        /// Internal Constructor - for internal use only. Not intended for general public usage.
        /// </summary>
        internal DRADATIXCoreException()
        {
        }

        /// <summary>
        /// Internal Constructor - for internal use only. Not intended for general public usage.
        /// </summary>
        /// <param name="message">Exception message</param>
        internal DRADATIXCoreException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Internal Constructor - for internal use only. Not intended for general public usage.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        internal DRADATIXCoreException(string message, FaultException inner)
            : base(message, inner)
        {
            // The fault is converted to a MessageFault once, here, and every property below reads
            // that stored copy.
            soapFault = inner;
            messageFault = soapFault.CreateMessageFault();
            hasMessageFault = !(messageFault == null);
            // Must run last, because faultCode reads messageFault and hasMessageFault, which are
            // assigned just above.
            extractSubCodeHierarchy();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DRADATIXCoreException" /> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext" /> that contains contextual information about the source or destination.</param>
        protected DRADATIXCoreException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets the code.
        /// </summary>
        /// <value>The code.</value>
        public DRADATIXCode Code
        {
            get
            {
                DRADATIXCode code = null;

                // Null when there is no message fault. Otherwise a new DRADATIXCode is built on
                // each read.
                if (hasMessageFault)
                {
                    var faultCode = messageFault.Code;
                    code = new DRADATIXCode(faultCode.Name, faultCode.Namespace);
                }

                return code;
            }
        }

        /// <summary>
        /// Gets the details as a string.
        /// </summary>
        /// <value>The details as a string.</value>
        public string DetailsAsString
        {
            get
            {
                string details = string.Empty;

                // Returns an empty string rather than null when there is no fault or no detail.
                // The detail XML is read again through DetailsAsXml.
                if (hasMessageFault && messageFault.HasDetail)
                {
                    details = DetailsAsXml.InnerXml.Trim();
                }

                return details;
            }
        }

        /// <summary>
        /// Gets the details as an XML.
        /// </summary>
        /// <value>The details as an XML.</value>
        public XmlElement DetailsAsXml
        {
            get
            {
                XmlElement details = null;

                if (hasMessageFault && messageFault.HasDetail)
                {
                    // Reads the fault detail as a raw XmlElement on every call.
                    details = messageFault.GetDetail<XmlElement>();
                }

                return details;
            }
        }

        /// <summary>
        /// Gets the service endpoint that sent the fault.
        /// </summary>
        public string Node
        {
            get
            {
                string node = string.Empty;

                // Empty when there is no message fault. Otherwise it is whatever node the fault
                // carried.
                if (hasMessageFault)
                {
                    node = messageFault.Node;
                }

                return node;
            }
        }

        /// <summary>
        /// Gets the reason.
        /// </summary>
        /// <value>The reason.</value>
        public string ReasonText
        {
            get
            {
                string reasonText = string.Empty; 

                if (hasMessageFault)
                {
                    reasonText = messageFault.Reason.ToString();
                }

                return reasonText;
            }
        }

        /// <summary>
        /// Gets the sub code hierarchy.
        /// </summary>
        /// <value>The sub code hierarchy.</value>
        public Collection<DRADATIXCode> SubCodeHierarchy { get; private set; }

        /// <summary>
        /// Gets or sets the message fault.
        /// </summary>
        /// <value>The message fault.</value>
        private MessageFault messageFault { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [has message fault].
        /// </summary>
        /// <value><c>true</c> if [has message fault]; otherwise, <c>false</c>.</value>
        private bool hasMessageFault { get; set; }

        /// <summary>
        /// Gets or sets the soap fault.
        /// </summary>
        /// <value>The soap fault.</value>
        private FaultException soapFault { get; set; }

        /// <summary>
        /// Gets the fault code.
        /// </summary>
        /// <value>The fault code.</value>
        protected FaultCode faultCode
        {
            get
            {
                FaultCode faultCode = null;

                if (hasMessageFault)
                {
                    faultCode = messageFault.Code;
                }

                return faultCode;
            }
        }

        /// <summary>
        /// Flattens the subcode chain outermost first, excluding the top-level code. For example, a
        /// Receiver code with subcode A, whose own subcode is B, yields [A, B]. The list is empty
        /// when there is no fault or no subcode.
        /// </summary>
        private void extractSubCodeHierarchy()
        {
            Collection<DRADATIXCode> subCodeHierarchy = new Collection<DRADATIXCode>();

            if (faultCode != null)
            {
                var subCode = faultCode.SubCode;

                while (subCode != null)
                {
                    subCodeHierarchy.Add(new DRADATIXCode(subCode.Name, subCode.Namespace));
                    subCode = subCode.SubCode;
                }
            }

            // Only the FaultException constructor runs this, so under the other constructors
            // SubCodeHierarchy stays null.
            SubCodeHierarchy = subCodeHierarchy;
        }
    }
}
