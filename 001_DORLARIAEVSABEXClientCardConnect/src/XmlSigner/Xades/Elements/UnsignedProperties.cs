/*
 * Wraps UnsignedSignatureProperties in a XAdES UnsignedProperties element and takes its emptiness
 * from that child alone. QualifyingProperties therefore leaves the whole unsigned branch out when
 * there are no timestamps, certificate values, revocation values or countersignatures. The child
 * is written only when it is non-empty.
 */
using System.Xml;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner.Xades.Elements
{
    class UnsignedProperties : XAdESElement
    {
        #region Constructors

        internal UnsignedProperties()
        {
            UnsignedSignatureProperties = new UnsignedSignatureProperties();
        }

        #endregion

        #region Properties

        internal UnsignedSignatureProperties UnsignedSignatureProperties { get; set; }

        #endregion

        #region Implementation of IXadEsElement

        internal override XmlElement GetXmlElement(XmlDocument xmlDoc)
        {
            XmlElement main = xmlDoc.CreateElement(XAdESProvider.UnsignedProperties, XAdESProvider.XadEsNamespace);

            if (UnsignedSignatureProperties.IsEmpty() == false)
            {
                main.AppendChild(this.UnsignedSignatureProperties.GetXmlElement(xmlDoc));
            }

            return main;
        }

        internal override bool IsEmpty()
        {
            return UnsignedSignatureProperties.IsEmpty();
        }

        #endregion
    }

}
