/*
 * Serializes a list of encapsulated revocation-list items as a XAdES CRLValues element, with one
 * child per entry in list order. RevocationValues calls GetXmlElement only when IsEmpty reports a
 * non-empty list. Both members read CrlList directly, so setting it to null makes them throw.
 */
using System.Collections.Generic;
using System.Xml;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner.Xades.Elements
{
    class CrlValues : XAdESElement
    {
        #region Properties

        internal CrlValues()
        {
            Id = string.Empty;
            CrlList = new List<EncapsulatedPKIData>();
        }

        internal List<EncapsulatedPKIData> CrlList { get; set; }

        internal string Id { get; set; }

        #endregion

        internal override XmlElement GetXmlElement(XmlDocument xmlDoc)
        {
            XmlElement element = xmlDoc.CreateElement(XAdESProvider.CrlValues, XAdESProvider.XadEsNamespace);

            foreach (EncapsulatedPKIData data in CrlList)
            {
                element.AppendChild(data.GetXmlElement(xmlDoc));
            }

            return element;
        }

        internal override bool IsEmpty()
        {
            if (CrlList.Count > 0)
            {
                return false;
            }
            return true;
        }
    }
}
