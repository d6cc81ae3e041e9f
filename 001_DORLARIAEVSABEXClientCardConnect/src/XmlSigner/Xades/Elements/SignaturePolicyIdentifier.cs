/*
 * Writes a XAdES SignaturePolicyIdentifier element. While SignaturePolicyImplied is true, which is
 * the constructor default, the element holds an empty SignaturePolicyImplied child; when the flag
 * is false the element is returned with no children. IsEmpty reports false whatever the flag.
 */
using System.Xml;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner.Xades.Elements
{
    class SignaturePolicyIdentifier : XAdESElement
    {
        #region Properties
        internal SignaturePolicyIdentifier()
        {
            SignaturePolicyImplied = true;
        }

        internal SignaturePolicyId SignaturePolicyId { get; set; }

        internal bool SignaturePolicyImplied { get; set; }

        #endregion

        internal override XmlElement GetXmlElement(XmlDocument xmlDoc)
        {
            XmlElement element = xmlDoc.CreateElement(XAdESProvider.SignaturePolicyIdentifier, XAdESProvider.XadEsNamespace);

            if (SignaturePolicyImplied == true)
            {
                XmlElement spElement = xmlDoc.CreateElement(XAdESProvider.SignaturePolicyImplied, XAdESProvider.XadEsNamespace);
                element.AppendChild(spElement);

                return element;
            }
            return element;
        }
        internal override bool IsEmpty()
        {
            return false;
        }
    }
}
