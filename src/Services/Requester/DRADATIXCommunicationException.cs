namespace Dradatix.Core.Services.Requester
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// DRADATIX Core Communication Exception
    /// </summary>
    [Serializable]
    public class DRADATIXCommunicationException : DRADATIXException
    {
        /// <summary>
        /// Internal Constructor - for internal use only. Not intended for general public usage.
        /// </summary>
        internal DRADATIXCommunicationException()
        {
        }

        /// <summary>
        /// Internal Constructor - for internal use only. Not intended for general public usage.
        /// </summary>
        /// <param name="message">Exception message</param>
        internal DRADATIXCommunicationException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Internal Constructor - for internal use only. Not intended for general public usage.
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="inner">An Exception that caused this exception</param>
        internal DRADATIXCommunicationException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DRADATIXCommunicationException" /> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext" /> that contains contextual information about the source or destination.</param>
        protected DRADATIXCommunicationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
