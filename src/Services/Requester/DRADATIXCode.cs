namespace Dradatix.Core.Services.Requester
{
    /// <summary>
    /// DRADATIX Code
    /// </summary>
    public class DRADATIXCode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DRADATIXCode"/> class. (internal use only)
        /// Construct code
        /// </summary>
        /// <param name="value">Code value</param>
        /// <param name="theNamespace">Code namespace</param>
        internal DRADATIXCode(string value, string theNamespace)
        {
            // Only this library creates codes. Value is a SOAP fault code's name and Namespace is
            // its XML namespace, and neither changes after construction.
            Value = value;
            Namespace = theNamespace;
        }

        /// <summary>
        /// Gets the namespace.
        /// </summary>
        /// <value>Namespace.</value>
        public string Namespace { get; private set; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>Value.</value>
        public string Value { get; private set; }
    }
}
