/*
 * Collects unsigned signature material (countersignatures, signature timestamps, certificate
 * values, revocation values and archive timestamps) and writes it into a XAdES
 * UnsignedSignatureProperties element. The constructor and initializer create every container, so
 * GetXmlElement and IsEmpty read them without null checks. Setting any of them to null makes both
 * members throw.
 */
using System.Collections.Generic;
using System.Xml;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner.Xades.Elements
{
    class UnsignedSignatureProperties : XAdESElement
    {
        internal UnsignedSignatureProperties()
        {
            CertificateValues = new CertificateValues();
            RevocationValues = new RevocationValues();
            SignatureTimeStampList = new List<XadEsTimeStamp>();
            ArchiveTimeStampList = new List<XadEsTimeStamp>();
        }

        internal List<XadEsTimeStamp> ArchiveTimeStampList { get; set; }
        
        internal CertificateValues CertificateValues { get; set; }
        internal List<CounterSignature> CounterSignatureList { get; set; } = new List<CounterSignature>();
        internal RevocationValues RevocationValues { get; set; }

        internal List<XadEsTimeStamp> SignatureTimeStampList { get; set; }

        /// <summary>
        /// Children are appended in a fixed order: countersignatures, signature timestamps,
        /// certificate values, revocation values, then archive timestamps. List items are written
        /// without their own IsEmpty check, while the two single containers are written only when
        /// non-empty.
        /// </summary>
        internal override XmlElement GetXmlElement(XmlDocument xmlDoc)
        {
            XmlElement element = xmlDoc.CreateElement(XAdESProvider.UnsignedSignatureProperties, XAdESProvider.XadEsNamespace);

            if (CounterSignatureList.Count > 0)
            {
                foreach (CounterSignature counterSignature in CounterSignatureList)
                {
                    element.AppendChild(counterSignature.GetXmlElement(xmlDoc));
                }
            }

            if (SignatureTimeStampList.Count > 0)
            {
                foreach (XadEsTimeStamp timeStamp in SignatureTimeStampList)
                {
                    element.AppendChild(timeStamp.GetXmlElement(xmlDoc));
                }
            }

            if (!CertificateValues.IsEmpty())
            {
                element.AppendChild(this.CertificateValues.GetXmlElement(xmlDoc));
            }

            if (!this.RevocationValues.IsEmpty())
            {
                element.AppendChild(this.RevocationValues.GetXmlElement(xmlDoc));
            }

            if (ArchiveTimeStampList.Count > 0)
            {
                foreach (XadEsTimeStamp timeStamp in ArchiveTimeStampList)
                {
                    element.AppendChild(timeStamp.GetXmlElement(xmlDoc));
                }
            }

            return element;
        }

        internal override bool IsEmpty()
        {
            // The element is empty only when all five parts are empty; a single signature
            // timestamp makes it non-empty.
            return (SignatureTimeStampList.Count == 0 && ArchiveTimeStampList.Count == 0 && this.RevocationValues.IsEmpty() && this.CertificateValues.IsEmpty() && CounterSignatureList.Count == 0);
        }
    }
}
