/*
 * Writes a XAdES SignedSignatureProperties element holding a SigningTime read from the clock at
 * serialization time. IsEmpty reports false, which keeps SignedProperties, and so
 * QualifyingProperties, non-empty.
 */
using System;
using System.Xml;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner.Xades.Elements
{
    class SignedSignatureProperties : XAdESElement
    {
        #region Properties

        internal SignaturePolicyIdentifier SignaturePolicyIdentifier { get; set; }

        #endregion

        #region Implementation of IXadEsElement

        internal override XmlElement GetXmlElement(XmlDocument xmlDoc)
        {
            XmlElement main = xmlDoc.CreateElement(XAdESProvider.SignedSignatureProperties, XAdESProvider.XadEsNamespace);

            XmlElement signingTime = xmlDoc.CreateElement(XAdESProvider.SigningTime, XAdESProvider.XadEsNamespace);
            // Local time is converted to UTC and formatted with milliseconds and a literal Z;
            // 14:05:09.123 UTC renders as the date, then T14:05:09.123Z.
            signingTime.InnerText = DateTime.Now.ToUniversalTime().ToString(@"yyyy-MM-dd'T'HH:mm:ss.fffZ");

            main.AppendChild(signingTime);
            return main;
        }

        internal override bool IsEmpty()
        {
            return false;
        }

        #endregion
    }
}
