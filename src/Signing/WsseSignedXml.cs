namespace Dradatix.Core.Signing
{
    using System.Security.Cryptography.Xml;
    using System.Xml;
    using Dradatix.Core.Util;

    /// <summary>
    /// SignedXml that also resolves Reference URIs against wsu:Id attributes, which the base class
    /// does not recognise as ids.
    /// </summary>
    public class WsseSignedXml : SignedXml
    {
        public WsseSignedXml() : base() { }
        public WsseSignedXml(XmlDocument document) : base(document) { }
        public WsseSignedXml(XmlElement element) : base(element) { }

        /// <summary>
        /// This override provide the fixe required to allow the WSSE wsu:Id attributes to be referenced within a
        /// Reference element within the SignedXml xml.
        /// </summary>
        /// <param name="document">The XML document to check for a wsu:Id attribute.</param>
        /// <param name="idValue">The idValue containing the wsu:Id attribute.</param>
        /// <returns>
        /// The XmlEelement containing the Id attribute value.
        /// </returns>
        public override XmlElement GetIdElement(XmlDocument document, string idValue)
        {
            if (document == null)
            {
                return null;
            }

            XmlElement idElem = base.GetIdElement(document, idValue);

            // The fallback runs only when idValue contains no double quote, because the value is
            // inserted into the XPath literal and a quote would end that literal early.
            if (idElem == null && (idValue == null || idValue.IndexOf('"') < 0))
            {
                // An id held by more than one element resolves to nothing, so a signature can't
                // be checked against one element while another is processed.
                XmlNodeList idElems = document.SelectNodes("//*[@wsu:Id=\"" + idValue + "\"]", DradatixSigningMessageInspector.NamespaceManager);
                idElem = idElems.Count == 1 ? idElems[0] as XmlElement : null;
            }

            return idElem;
        }
    }
}
