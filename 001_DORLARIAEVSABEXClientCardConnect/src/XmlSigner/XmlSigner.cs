using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner.Xades;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.XmlSigner
{
    /// <summary>
    /// Entry point that turns XML text into an enveloped XAdES signed document. It keeps shared
    /// static state in XadEsSigner, so calls are signed one at a time.
    /// </summary>
    public static class XmlSigner
    {
        private static readonly object SignLock = new object();

        public static string Sign(string xmlDocToSign, X509Certificate2 certificate)
        {
            if (xmlDocToSign == null)
            {
                throw new ArgumentException(nameof(xmlDocToSign));
            }


            // Any RSA key is taken, CryptoAPI or CNG. The null check catches certificates that
            // carry no RSA private key.
            if (certificate.GetRSAPrivateKey() == null)
            {
                throw new CryptographicException("keyProvider is null" +
                                                 Marshal.GetLastWin32Error());
            }

            XmlDocument xmlDocument = GetXmlDocument(xmlDocToSign);

            // These three calls must stay in this order. Initializing replaces the properties
            // object, so anything set before it would be lost.
            lock (SignLock)
            {
                XadEsSigner.SubjectName = true;
                XadEsSigner.InitializeQualifyingProperties();
                XadEsSigner.AddSignaturePolicyIdentifier(new Xades.Elements.SignaturePolicyIdentifier { SignaturePolicyImplied = true });



                var x = XadEsSigner.SignXmlFileEnveloped(xmlDocument, certificate, string.Empty);

                return x.InnerXml;
            }
        }

        private static XmlDocument GetXmlDocument(string xmlDocToSign)
        {
            // Whitespace is preserved because the signature covers the document text. Reformatting
            // after signing would break the digest.
            XmlDocument xmlDocument = new XmlDocument { XmlResolver = null, PreserveWhitespace = true };
            xmlDocument.LoadXml(xmlDocToSign);
            return xmlDocument;
        }
    }

}
