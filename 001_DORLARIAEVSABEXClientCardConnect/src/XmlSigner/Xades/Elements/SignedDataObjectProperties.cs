/*
 * IsEmpty reports true, so SignedProperties never calls GetXmlElement, which throws whenever it
 * runs.
 */
using System;
using System.Xml;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner.Xades.Elements
{
    class SignedDataObjectProperties : XAdESElement
    {
        internal override XmlElement GetXmlElement(XmlDocument xmlDoc)
        {
            throw new Exception(@"Ta operacja nie została zaimplementowana.");
        }

        internal override bool IsEmpty()
        {
            return true;
        }
    }

}
