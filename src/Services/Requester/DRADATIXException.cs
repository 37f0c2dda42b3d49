namespace Dradatix.Core.Services.Requester
{
    using System;
    using System.Collections;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    /// <summary>
    /// Base class for DRADATIX Core Services Exceptions
    /// </summary>
    [Serializable]
    public class DRADATIXException : Exception
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="DRADATIXException"/> class.
        /// </summary>
        internal DRADATIXException()
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="DRADATIXException"/> class.
        /// </summary>
        /// <param name="message">Exception message</param>
        internal DRADATIXException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="DRADATIXException"/> class.
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="inner">An Exception that caused this exception</param>
        internal DRADATIXException(string message, Exception inner)
            : base(message, inner)
        {
            // Only this constructor and the serialization one set underlyingException. Without it
            // the overrides below fall back to this exception's own state.
            underlyingException = inner;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DRADATIXException" /> class.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext" /> that contains contextual information about the source or destination.</param>
        /// <exception cref="T:System.Runtime.Serialization.SerializationException">The class name is null or <see cref="P:System.Exception.HResult" /> is zero (0). </exception>
        protected DRADATIXException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            underlyingException = InnerException;
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>The data.</value>
        public override IDictionary Data
        {
            get
            {
                // Data, StackTrace, HelpLink, Source and ToString all come from the wrapped
                // exception, if there is one. Message stays this exception's own text.
                return underlyingException == null ? base.Data : underlyingException.Data;
            }
        }

        /// <summary>
        /// Returns the <see cref="Exception"/> that is the root cause of one or more subsequent exceptions.
        /// </summary>
        /// <returns>The first exception thrown in a chain of exceptions. If the <see cref="Exception.InnerException"/> property of
        /// the current exception is a null reference (Nothing in Visual Basic), this property returns the current exception.</returns>
        public override Exception GetBaseException()
        {
            // Returns the root of the wrapped chain; this exception itself when nothing is wrapped.
            return underlyingException == null ? base.GetBaseException() : underlyingException.GetBaseException();
        }

        /// <summary>
        /// public method to get object data
        /// </summary>
        /// <param name="info">serialize info</param>
        /// <param name="context">streaming context</param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes this exception's own state; the wrapped exception goes with it as the inner
            // exception, from which the serialization constructor restores it.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Gets or sets a link to the help file associated with this exception.
        /// </summary>
        /// <value>The help link.</value>
        public override string HelpLink
        {
            get
            {
                return underlyingException == null ? base.HelpLink : underlyingException.HelpLink;
            }

            set
            {
                if (underlyingException == null)
                {
                    base.HelpLink = value;
                }
                else
                {
                    underlyingException.HelpLink = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the application or the object that causes the error.
        /// </summary>
        /// <value>The source.</value>
        public override string Source
        {
            get
            {
                return underlyingException == null ? base.Source : underlyingException.Source;
            }

            set
            {
                if (underlyingException == null)
                {
                    base.Source = value;
                }
                else
                {
                    underlyingException.Source = value;
                }
            }
        }

        /// <summary>
        /// Gets a string representation of the frames on the call stack at the time the current exception was thrown.
        /// </summary>
        /// <value>Stack Trace.</value>
        public override string StackTrace
        {
            get
            {
                // Lets loggers that read StackTrace, as SendRequest does, record where the
                // original failure was thrown.
                return underlyingException == null ? base.StackTrace : underlyingException.StackTrace;
            }
        }

        /// <summary>
        /// Creates and returns a string representation of the current exception.
        /// </summary>
        /// <returns>A string representation of the current exception.</returns>
        public override string ToString()
        {
            return underlyingException == null ? base.ToString() : underlyingException.ToString();
        }

        /// <summary>
        /// Gets or sets the underlying exception that will be returned by this DRADATIXException
        /// </summary>
        /// <value>The underlying exception.</value>
        protected Exception underlyingException { get; set; }
    }
}
