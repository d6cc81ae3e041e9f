/*
 * Builds a XAdES SignaturePolicyId element containing a SigPolicyHash digest pair. The hash
 * algorithm is overwritten with the SHA-1 URI constant on every serialization, so an Algorithm
 * value set beforehand is replaced; DigestValue is kept as the caller set it.
 */
using System.Xml;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner.Xades.Elements
{
    class SignaturePolicyId : XAdESElement
    {
        #region Propertes

        internal ObjectIdentifier SigPolicyId { get; set; } = new ObjectIdentifier(XAdESProvider.SigPolicyId);

        internal DigestAlgAndValue SigPolicyHash { get; set; } = new DigestAlgAndValue(XAdESProvider.Sigpolicyhash);

        #endregion

        internal override XmlElement GetXmlElement(XmlDocument xmlDoc)
        {
            XmlElement element = xmlDoc.CreateElement(XAdESProvider.SignaturePolicyId, XAdESProvider.XadEsNamespace);

            SigPolicyHash.Algorithm = XAdESProvider.Sha1N;
            element.AppendChild(SigPolicyHash.GetXmlElement(xmlDoc));

            return element;
        }

        internal override bool IsEmpty()
        {
            return false;
        }
    }
}
