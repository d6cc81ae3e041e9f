/*
 * Serializes a XAdES timestamp element under the name set in Name. It holds an XML-DSig
 * CanonicalizationMethod with the configured Algorithm, followed by the wrapped encapsulated
 * timestamp. Which timestamp kind it represents, signature or archive, depends only on Name.
 */
using System.Xml;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner.Xades.Elements
{
    class XadEsTimeStamp : XAdESElement
    {
        readonly EncapsulatedPKIData _encapsulatedTimeStamp;

        public XadEsTimeStamp(EncapsulatedPKIData encapsulatedTimeStamp)
        {
            _encapsulatedTimeStamp = encapsulatedTimeStamp;
        }

        internal string Algorithm { get; set; }

        internal string Name { get; set; }

        internal override XmlElement GetXmlElement(XmlDocument xmlDoc)
        {
            // Name and Algorithm have no defaults, so both must be assigned before this call.
            XmlElement timeStampElement = xmlDoc.CreateElement(Name, XAdESProvider.XadEsNamespace);

            XmlElement canonicalizationMethod = xmlDoc.CreateElement(XAdESProvider.Canonicalizationmethod, XAdESProvider.XmldsigNamespace);

            canonicalizationMethod.SetAttribute(XAdESProvider.Algorithm, Algorithm);

            timeStampElement.AppendChild(canonicalizationMethod);

            timeStampElement.AppendChild(_encapsulatedTimeStamp.GetXmlElement(xmlDoc));

            return timeStampElement;
        }

        internal override bool IsEmpty()
        {
            return _encapsulatedTimeStamp.IsEmpty();
        }
    }

}
