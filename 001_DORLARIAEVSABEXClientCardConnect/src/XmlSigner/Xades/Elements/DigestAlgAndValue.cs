/*
 * Writes a named XAdES element holding a DigestMethod child with an Algorithm attribute and a
 * DigestValue child with the Base64 digest. The element name comes from the constructor, so one
 * class serves any digest-pair element, such as the SigPolicyHash built by SignaturePolicyId.
 */
using System;
using System.Xml;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner.Xades.Elements
{
    class DigestAlgAndValue : XAdESElement
    {
        readonly string _name;

        internal DigestAlgAndValue(string name)
        {
            _name = name;
            Algorithm = string.Empty;
            DigestValue = null;
        }

        internal string Algorithm { get; set; }

        internal byte[] DigestValue { get; set; }

        internal override XmlElement GetXmlElement(XmlDocument xmlDoc)
        {
            XmlElement main = xmlDoc.CreateElement(_name, XAdESProvider.XadEsNamespace);

            XmlElement algorithm = xmlDoc.CreateElement(XAdESProvider.DigestMethod, XAdESProvider.XadEsNamespace);

            algorithm.SetAttribute(XAdESProvider.Algorithm, Algorithm);

            XmlElement value = xmlDoc.CreateElement(XAdESProvider.DigestValue, XAdESProvider.XadEsNamespace);

            // With no digest bytes the DigestValue element is still written, only empty; for the
            // bytes 1, 2, 3 the text is AQID.
            if (DigestValue != null)
            {
                value.InnerText = Convert.ToBase64String(DigestValue);
            }

            main.AppendChild(algorithm);
            main.AppendChild(value);

            return main;
        }

        internal override bool IsEmpty()
        {
            return false;
        }
    }

}
