/*
 * Builds a XAdES object-identifier element under a caller-chosen name (SignaturePolicyId creates
 * one named SigPolicyId) from an Identifier, an optional Description and an optional list of
 * documentation references. Each part is written only when it has content, in the order
 * Identifier, Description, DocumentationReferences. Whether the whole object counts as empty
 * depends on the Identifier alone.
 */
using System.Collections.Generic;
using System.Xml;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner.Xades.Elements
{
    class ObjectIdentifier : XAdESElement
    {
        #region Properties

        internal Identifier Identifier { get; set; } = new Identifier();

        internal string Description { get; set; } = string.Empty;

        internal List<string> DocumentationReferences { get; set; } = new List<string>();

        internal string Name { get; set; }

        #endregion

        #region Constructors

        internal ObjectIdentifier(string name)
        {
            Name = name;
        }

        #endregion

        #region Implementation of IXadEsElement

        internal override XmlElement GetXmlElement(XmlDocument xmlDoc)
        {
            XmlElement main = xmlDoc.CreateElement(Name, XAdESProvider.XadEsNamespace);

            if (!Identifier.IsEmpty())
            {
                main.AppendChild(Identifier.GetXmlElement(xmlDoc));
            }

            if (Description != string.Empty)
            {
                XmlElement description = xmlDoc.CreateElement(XAdESProvider.Description, XAdESProvider.XadEsNamespace);

                description.InnerText = Description;

                main.AppendChild(description);
            }

            // Each string becomes one DocumentationReference child in list order: two entries give
            // the wrapper two children, and with none the wrapper is left out entirely.
            if (DocumentationReferences.Count > 0)
            {
                XmlElement docRefEl = xmlDoc.CreateElement(XAdESProvider.DocumentationReferences, XAdESProvider.XadEsNamespace);

                foreach (string docRef in DocumentationReferences)
                {
                    XmlElement docRefItemEl = xmlDoc.CreateElement(XAdESProvider.DocumentationReference, XAdESProvider.XadEsNamespace);

                    docRefItemEl.InnerText = docRef;

                    docRefEl.AppendChild(docRefItemEl);
                }

                main.AppendChild(docRefEl);
            }

            return main;
        }

        internal override bool IsEmpty()
        {
            // A Description or documentation references without an Identifier value still make
            // this report empty.
            return Identifier.IsEmpty();
        }

        #endregion
    }
}
