/*
 * Serializes a list of encapsulated PKI data items as a XAdES CertificateValues element, with one
 * child per list entry in list order. UnsignedSignatureProperties checks IsEmpty before writing
 * it, so an empty list produces no element.
 */
using System.Collections.Generic;
using System.Xml;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner.Xades.Elements
{
    class CertificateValues : XAdESElement
    {
        private List<EncapsulatedPKIData> _encapsulatedX509CertificateList;

        internal CertificateValues()
        {
            Id = string.Empty;
            EncapsulatedX509CertificateList = new List<EncapsulatedPKIData>();
        }

        internal List<EncapsulatedPKIData> EncapsulatedX509CertificateList
        {
            get => _encapsulatedX509CertificateList;
            set => _encapsulatedX509CertificateList = value;
        }

        internal string Id { get; set; }

        internal override XmlElement GetXmlElement(XmlDocument xmlDoc)
        {
            XmlElement element = xmlDoc.CreateElement(XAdESProvider.CertificateValues, XAdESProvider.XadEsNamespace);

            // Each item builds its child in xmlDoc itself, so the children can be appended to this
            // element without importing.
            foreach (EncapsulatedPKIData data in _encapsulatedX509CertificateList)
            {
                element.AppendChild(data.GetXmlElement(xmlDoc));
            }

            return element;
        }

        internal override bool IsEmpty()
        {
            return !(EncapsulatedX509CertificateList.Count > 0);
        }
    }

}
