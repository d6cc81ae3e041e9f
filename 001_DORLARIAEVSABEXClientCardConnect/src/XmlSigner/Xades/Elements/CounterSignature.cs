/*
 * Wraps a whole signature document in a XAdES CounterSignature element, deep-importing its root so
 * the nodes belong to the target document.
 */
using System.Xml;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner.Xades.Elements
{
    class CounterSignature : XAdESElement
    {
        internal XmlDocument Signature { get; set; }

        internal override XmlElement GetXmlElement(XmlDocument xmlDoc)
        {
            XmlElement element = xmlDoc.CreateElement(XAdESProvider.CounterSignature, XAdESProvider.XadEsNamespace);

            // UnsignedSignatureProperties appends list entries without checking IsEmpty, so
            // Signature must be set before this runs.
            element.AppendChild(xmlDoc.ImportNode(Signature.DocumentElement, true));

            return element;
        }

        internal override bool IsEmpty()
        {
            return (this.Signature == null);
        }
    }
}
