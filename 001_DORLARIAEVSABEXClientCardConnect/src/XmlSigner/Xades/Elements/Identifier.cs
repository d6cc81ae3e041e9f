/*
 * Writes a XAdES Identifier element whose text is Value, adding a Qualifier attribute only when
 * QualifierValue is non-empty.
 */
using System.Xml;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner.Xades.Elements
{
    class Identifier : XAdESElement
    {
        internal string Value { get; set; } = string.Empty;
        internal string QualifierValue { get; set; } = string.Empty;

        internal override XmlElement GetXmlElement(XmlDocument xmlDoc)
        {
            XmlElement main = xmlDoc.CreateElement(XAdESProvider.Identifier, XAdESProvider.XadEsNamespace);

            main.InnerText = this.Value;

            if (this.QualifierValue != string.Empty)
            {
                main.SetAttribute(XAdESProvider.Qualifier, this.QualifierValue);
            }

            return main;
        }

        internal override bool IsEmpty()
        {
            // ObjectIdentifier leaves this element out, and reports itself empty, when Value is
            // the empty string.
            return Value == string.Empty;
        }
    }
}
