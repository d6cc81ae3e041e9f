/*
 * Root of the XAdES property tree. It owns the SignedProperties and UnsignedProperties created in
 * the constructor and serializes them into a QualifyingProperties element whose Target points at a
 * freshly generated signature Id. XadEsSigner calls the overload with unsignedAlso false, so
 * unsigned properties stay out of the signed structure.
 */
using System;
using System.Xml;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner.Xades.Elements
{
    class QualifyingProperties : XAdESElement
    {
        #region Constructors

        internal QualifyingProperties()
        {
            SignedProperties = new SignedProperties();

            UnsignedProperties = new UnsignedProperties();
        }

        #endregion

        #region Properties

        internal SignedProperties SignedProperties { get; set; }

        internal UnsignedProperties UnsignedProperties { get; set; }

        #endregion

        internal override XmlElement GetXmlElement(XmlDocument xmlDoc)
        {
            return GetXmlElement(xmlDoc, true);
        }

        internal XmlElement GetXmlElement(XmlDocument xmlDoc, bool unsignedAlso)
        {
            XmlElement main = xmlDoc.CreateElement(XAdESProvider.Qualifyingproperties, XAdESProvider.XadEsNamespace);

            // A new GUID is drawn on every call, so two serializations of the same object carry
            // different Target values. XadEsSigner reads this Target back from its one
            // serialization to set the Id on the finished Signature.
            main.SetAttribute(XAdESProvider.Target, XAdESProvider.SignaturePrefixRef + Guid.NewGuid());

            if (!SignedProperties.IsEmpty())
            {
                XmlElement signedPropertiesElement = SignedProperties.GetXmlElement(xmlDoc);

                main.AppendChild(signedPropertiesElement);
            }

            if (!UnsignedProperties.IsEmpty())
            {
                if (unsignedAlso)
                {
                    XmlElement unsignedPropertiesElement = UnsignedProperties.GetXmlElement(xmlDoc);

                    main.AppendChild(unsignedPropertiesElement);
                }
            }

            return main;
        }


        internal override bool IsEmpty()
        {
            return SignedProperties.IsEmpty();
        }
    }

}
