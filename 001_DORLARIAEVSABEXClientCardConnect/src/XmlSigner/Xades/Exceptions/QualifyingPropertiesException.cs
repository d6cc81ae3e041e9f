/*
 * Exception with a fixed message, thrown by XadEsSigner when the qualifying properties are missing
 * or report empty.
 */
using System;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner.Xades.Exceptions
{
    public class QualifyingPropertiesException : ApplicationException
    {
        public QualifyingPropertiesException()
            : base("Pusty lub nie zainicjalizowany obiekt z kwalifikowanymi właściwościami.")
        {
        }
    }

}
