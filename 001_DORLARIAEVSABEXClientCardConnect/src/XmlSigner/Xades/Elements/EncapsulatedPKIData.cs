/*
 * Emits an empty XAdES element under the name given to the constructor, adding an Id attribute
 * only when Id is non-empty. IsEmpty reports true in every case, so XadEsTimeStamp.IsEmpty, which
 * forwards to it, reports true as well.
 */
using System.Xml;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner.Xades.Elements
{
    class EncapsulatedPKIData : XAdESElement
    {
        #region Fields

        readonly string _name;

        #endregion

        #region Properties

        private string Id { get; set; } = string.Empty;

        #endregion

        #region Constructors

        internal EncapsulatedPKIData(string name)
        {
            _name = name;
        }

        #endregion

        internal override XmlElement GetXmlElement(XmlDocument xmlDoc)
        {
            XmlElement element = xmlDoc.CreateElement(_name, XAdESProvider.XadEsNamespace);

            if (Id != string.Empty)
            {
                element.SetAttribute(XAdESProvider.IdTag, Id);
            }

            return element;
        }

        internal override bool IsEmpty()
        {
            return true;
        }
    }

}
