/*
 * Groups the signature-level and data-object-level signed properties into a XAdES SignedProperties
 * element with a freshly generated Id. Signature properties are written first, and each child only
 * when it is non-empty. XadEsSigner finds this element by name in the qualifying document and
 * references its Id from the signature.
 */
using System;
using System.Xml;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner.Xades.Elements
{

    class SignedProperties : XAdESElement
    {
        #region Constructors

        internal SignedProperties()
        {
            SignedDataObjectProperties = new SignedDataObjectProperties();

            SignedSignatureProperties = new SignedSignatureProperties();
        }

        #endregion

        #region Properties

        internal SignedDataObjectProperties SignedDataObjectProperties { get; set; }

        internal SignedSignatureProperties SignedSignatureProperties { get; set; }

        #endregion

        #region Implementation of IXadEsElement

        internal override XmlElement GetXmlElement(XmlDocument xmlDoc)
        {
            XmlElement main = xmlDoc.CreateElement(XAdESProvider.Signedproperties, XAdESProvider.XadEsNamespace);

            // The Id is SignedPropertiesId_ followed by a new GUID on each call; the signature's
            // second reference URI is # plus this value.
            main.SetAttribute(XAdESProvider.IdTag, @"SignedPropertiesId_" + Guid.NewGuid().ToString());

            if (!SignedSignatureProperties.IsEmpty())
            {
                main.AppendChild(SignedSignatureProperties.GetXmlElement(xmlDoc));
            }

            if (!SignedDataObjectProperties.IsEmpty())
            {
                main.AppendChild(SignedDataObjectProperties.GetXmlElement(xmlDoc));
            }

            return main;
        }

        internal override bool IsEmpty()
        {
            return (SignedDataObjectProperties.IsEmpty() && SignedSignatureProperties.IsEmpty());
        }

        #endregion
    }
}
