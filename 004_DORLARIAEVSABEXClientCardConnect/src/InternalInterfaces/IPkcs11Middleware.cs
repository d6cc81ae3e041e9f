/*
 * Card operations over PKCS#11 for one supported card type. A caller first finds slots through
 * GetSlots with a reader name, then passes a slot id to list keys, certificates or the token
 * application. Each write method takes a key of the type its matching listing method returns, and
 * obtains the PIN from the supplied provider.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Enums;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Interfaces;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.MiddlewareObjects;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Pkcs11;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces
{
    public interface IPkcs11Middleware
    {
        string GetCardSerialNumber(string readerName);
        MiddlewareKeyInfo GetKeyInfo(Pkcs11Object keyObject);
        MiddlewareElipticCurveKeyInfo GetKeyInfoElipticCurve(Pkcs11Object keyObject);
        List<MiddlewareKey> GetKeys(ulong slotId);
        List<MiddlewareKeyMultiType> GetKeysElipticCurve(ulong slotId);
        List<MiddlewareSlot> GetSlots(string readerName);
        ApplicationType GetTokenApplication(ulong slotId);
        void WriteCertificate(MiddlewareKey matchingKey, X509Certificate2 certificate, IPinProvider pinProvider, CardMiddlewareType cardType, ApplicationType applicationType);
        /// <summary>
        /// Takes keys from GetKeysElipticCurve, just as WriteCertificate takes those from GetKeys.
        /// </summary>
        void WriteCertificateSigMan(MiddlewareKeyMultiType matchingKey, X509Certificate2 certificate, IPinProvider pinProvider, CardMiddlewareType cardType, ApplicationType applicationType);
        List<X509Certificate2> GetCertificates(ulong slotId);
    }
}
