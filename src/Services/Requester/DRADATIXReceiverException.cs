namespace Dradatix.Core.Services.Requester
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// DRADATIX Reciever Exception
    /// </summary>
    [Serializable]
    public class DRADATIXReceiverException : DRADATIXCoreException
    {
        /// <summary>
        /// Internal Constructor - for internal use only. Not intended for general public usage.
        /// </summary>
        internal DRADATIXReceiverException()
        {
        }

        /// <summary>
        /// Internal Constructor - for internal use only. Not intended for general public usage.
        /// </summary>
        /// <param name="message">Exception message</param>
        internal DRADATIXReceiverException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Internal Constructor - for internal use only. Not intended for general public usage.
        /// </summary>
        /// <param name="message">Exception Message</param>
        /// <param name="inner">inner exception</param>
        internal DRADATIXReceiverException(string message, System.ServiceModel.FaultException inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DRADATIXReceiverException" /> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext" /> that contains contextual information about the source or destination.</param>
        /// <exception cref="T:System.Runtime.Serialization.SerializationException">The class name is null or <see cref="P:System.Exception.HResult" /> is zero (0). </exception>
        protected DRADATIXReceiverException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
