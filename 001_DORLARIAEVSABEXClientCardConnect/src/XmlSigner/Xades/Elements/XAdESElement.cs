using System.Xml;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner.Xades.Elements
{
    /// <summary>
    /// Base for every XAdES element. Containers call IsEmpty to decide whether to emit a child.
    /// </summary>
    abstract class XAdESElement
    {
        /// <summary>
        /// Budowa fragmentu dokumentu.
        /// </summary>
        /// <param name="xmlDoc">Nadrzędny dokument.</param>
        /// <returns>Element.</returns>
        internal abstract XmlElement GetXmlElement(XmlDocument xmlDoc);

        /// <summary>
        /// Czy element jest pusty?
        /// </summary>
        /// <returns>J-w.</returns>
        internal abstract bool IsEmpty();
    }

}
