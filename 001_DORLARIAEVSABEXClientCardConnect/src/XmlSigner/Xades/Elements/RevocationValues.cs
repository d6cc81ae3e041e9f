/*
 * Wraps a CrlValues child in a XAdES RevocationValues element and writes the child only when it
 * holds at least one entry. Emptiness is taken entirely from the CrlValues list, so an empty list
 * makes UnsignedSignatureProperties skip this element.
 */
using System;
using System.Xml;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner.Xades.Elements
{
    class RevocationValues : XAdESElement
    {
        #region Properties

        internal RevocationValues()
        {
            Id = string.Empty;
            CrLvalues = new CrlValues();
        }

        internal CrlValues CrLvalues { get; set; }

        internal String Id { get; set; }

        #endregion

        internal override XmlElement GetXmlElement(XmlDocument xmlDoc)
        {
            XmlElement element = xmlDoc.CreateElement(XAdESProvider.Revocationvalues, XAdESProvider.XadEsNamespace);


            if (!CrLvalues.IsEmpty())
            {
                element.AppendChild((CrLvalues.GetXmlElement(xmlDoc)));
            }

            return element;
        }

        internal override bool IsEmpty()
        {
            return CrLvalues.IsEmpty();
        }
    }

}
