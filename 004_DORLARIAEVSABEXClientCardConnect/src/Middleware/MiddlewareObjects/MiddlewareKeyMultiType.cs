/*
 * A MiddlewareKey that also records whether it is an RSA or an elliptic curve key. MiddlewareSlot
 * reads this tag to choose how each key is compared with a certificate's public key.
 */
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Enums;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Exceptions;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.MiddlewareObjects;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Pkcs11;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.MiddlewareObjects
{
    public class MiddlewareKeyMultiType : MiddlewareKey
    {
        private readonly IPkcs11Middleware _pkcs11Middleware;
        private MiddlewareKeyInfo _keyInfoCache;
        private MiddlewareElipticCurveKeyInfo _keyElipticCurveInfoCache;

        public KeyType MiddlewareKeyType { get; set; }

        /// <summary>
        /// The constructor only stores the algorithm tag, and key details are still loaded lazily
        /// through the base class properties.
        /// </summary>
        public MiddlewareKeyMultiType(IPkcs11Middleware pkcs11Middleware, ObjectHandle handle, ulong slotId, KeyType middlewareKeyAlgorithm) : base(pkcs11Middleware, handle, slotId)
        {
            MiddlewareKeyType = middlewareKeyAlgorithm;
        }
    }
}
