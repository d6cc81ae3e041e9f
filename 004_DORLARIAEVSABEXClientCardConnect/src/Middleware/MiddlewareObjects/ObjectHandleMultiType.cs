/*
 * Carries the result of one key search, split into RSA and EC handle lists as FindKeysElipticCurve
 * fills them.
 */
using System.Collections.Generic;
using Net.Pkcs11Interop.HighLevelAPI;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.MiddlewareObjects
{
    public class ObjectHandleMultiType
    {
        public List<ObjectHandle> RsaObjectHandles {get;set;}

        public List<ObjectHandle> EcObjectHandles { get; set; }
    }
}
