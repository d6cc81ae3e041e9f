/*
 * Contract for building Pkcs11Interop attribute templates that describe a certificate object from
 * an X509 certificate, a label and an id; the second method is the CKA_SERIAL_NUMBER variant.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Net.Pkcs11Interop.HighLevelAPI;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces
{
    public interface IObjectTemplatesProvider
    {
        List<ObjectAttribute> Certificate(X509Certificate2 x509Certificate, string label, byte[] id);
        List<ObjectAttribute> CertificateWithCkaSerialNumber(X509Certificate2 x509Certificate, string label, byte[] id);
    }
}
