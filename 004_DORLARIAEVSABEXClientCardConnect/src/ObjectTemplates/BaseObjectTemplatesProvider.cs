/*
 * Builds PKCS#11 attribute templates for creating an X.509 certificate object on a token from a
 * .NET certificate, a label and an ID. Both methods set the same class, certificate type, token,
 * subject, ID, value and label attributes, and only one of them adds CKA_SERIAL_NUMBER. The
 * subject is the DER-encoded subject name and the value is the whole DER certificate.
 */
#region

using System.Collections.Generic;
using System.Text;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using Org.BouncyCastle.Asn1;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces;

#endregion

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.ObjectTemplates
{
    public class BaseObjectTemplatesProvider : IObjectTemplatesProvider
    {
        #region Public methods

        /// <summary>
        /// CKA_SERIAL_NUMBER is built from the ASCII bytes of SerialNumber's hex string, which
        /// DerInteger takes as its big-endian content. For example, the serial string "0A" gives
        /// the bytes 0x30 0x41 and the DER encoding 02 02 30 41. CKA_TOKEN set to true makes the
        /// object persist on the token rather than only in the session.
        /// </summary>
        public List<ObjectAttribute> CertificateWithCkaSerialNumber(System.Security.Cryptography.X509Certificates.X509Certificate2 x509Certificate, string label, byte[] id)
        {
            return new List<ObjectAttribute>
            {
                new ObjectAttribute(CKA.CKA_CLASS, CKO.CKO_CERTIFICATE),
                new ObjectAttribute(CKA.CKA_CERTIFICATE_TYPE, CKC.CKC_X_509),
                new ObjectAttribute(CKA.CKA_TOKEN, true),
                new ObjectAttribute(CKA.CKA_SUBJECT, x509Certificate.SubjectName.RawData),
                new ObjectAttribute(CKA.CKA_ID, id),
                new ObjectAttribute(CKA.CKA_VALUE, x509Certificate.RawData),
                new ObjectAttribute(CKA.CKA_LABEL, label),
                new ObjectAttribute(CKA.CKA_SERIAL_NUMBER, 
                    ((Asn1Encodable)new DerInteger(Encoding.ASCII.GetBytes(x509Certificate.SerialNumber))).GetDerEncoded())
            };
        }

        /// <summary>
        /// Same attributes as CertificateWithCkaSerialNumber, but without CKA_SERIAL_NUMBER.
        /// </summary>
        public List<ObjectAttribute> Certificate(System.Security.Cryptography.X509Certificates.X509Certificate2 x509Certificate, string label, byte[] id)
        {
            return new List<ObjectAttribute>
            {
                new ObjectAttribute(CKA.CKA_CLASS, CKO.CKO_CERTIFICATE),
                new ObjectAttribute(CKA.CKA_CERTIFICATE_TYPE, CKC.CKC_X_509),
                new ObjectAttribute(CKA.CKA_TOKEN, true),
                new ObjectAttribute(CKA.CKA_SUBJECT, x509Certificate.SubjectName.RawData),
                new ObjectAttribute(CKA.CKA_ID, id),
                new ObjectAttribute(CKA.CKA_VALUE, x509Certificate.RawData),
                new ObjectAttribute(CKA.CKA_LABEL, label)
            };
        }

        #endregion
    }
}
