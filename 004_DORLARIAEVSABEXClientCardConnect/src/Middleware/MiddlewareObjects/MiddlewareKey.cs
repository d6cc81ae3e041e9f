/*
 * Wraps a PKCS#11 key handle and its slot id. On first access it fetches the key's RSA or EC
 * details from the middleware and keeps them for later reads. MiddlewareSlot uses these details to
 * compare keys with a certificate's public key.
 */
using Net.Pkcs11Interop.HighLevelAPI;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Enums;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.MiddlewareObjects;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Pkcs11;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.MiddlewareObjects
{
    public class MiddlewareKey : Pkcs11Object
    {
        private readonly IPkcs11Middleware _pkcs11Middleware;
        private MiddlewareKeyInfo _keyInfoCache;
        private MiddlewareElipticCurveKeyInfo _keyElipticCurveInfoCache;

        public MiddlewareKey(IPkcs11Middleware pkcs11Middleware, ObjectHandle handle, ulong slotId) : base(handle, slotId)
        {
            _pkcs11Middleware = pkcs11Middleware;
        }

        public MiddlewareKeyInfo KeyInfo
        {
            get
            {
                // The middleware is called once per instance. If it returns null, the next read
                // asks again.
                if (_keyInfoCache == null)
                {
                    _keyInfoCache = _pkcs11Middleware.GetKeyInfo(this);
                }
                return _keyInfoCache;
            }
        }

        public MiddlewareElipticCurveKeyInfo KeyInfoElipticCurve
        {
            get
            {
                // This cache is separate from KeyInfo, and each property calls only its own
                // middleware method, so reading one does not fill the other.
                if (_keyElipticCurveInfoCache == null)
                {
                    _keyElipticCurveInfoCache = _pkcs11Middleware.GetKeyInfoElipticCurve(this);
                }
                return _keyElipticCurveInfoCache;
            }
        }
    }
}
