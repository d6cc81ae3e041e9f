/*
 * Adds PKCS#11 session helpers. One pairs each requested attribute type with the value the token
 * returns for it. The other two search the token for RSA keys, or for RSA and EC keys, of a public
 * or private class. UserSession forwards its attribute reads and key searches to these helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.MiddlewareObjects;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Extensions
{
    public static class SessionExtensions
    {
        public static Dictionary<CKA, ObjectAttribute> GetAttributeValueDictionary(this Session session, ObjectHandle handle, List<CKA> attributes)
        {
            // Zip pairs the requested types and the returned values by position, so the result
            // relies on GetAttributeValue keeping the request order. ToDictionary throws if the
            // same CKA appears twice in attributes.
            return attributes.Zip(session.GetAttributeValue(handle, attributes), (cka, attribute)=> new { cka, attribute} ).ToDictionary(x => x.cka, x => x.attribute);
        }

        public static List<ObjectHandle> FindKeys(this Session session, CKO keyType)
        {
            // Only the public and private key classes are accepted, and any other CKO value throws
            // before the token is queried.
            if (keyType != CKO.CKO_PUBLIC_KEY && keyType != CKO.CKO_PRIVATE_KEY)
            {
                throw new ArgumentOutOfRangeException(nameof(keyType), keyType, null);
            }

            // The template matches objects of class keyType whose key type is RSA, so EC keys are
            // not returned.
            var toks = new List<ObjectAttribute> {
                new ObjectAttribute(CKA.CKA_CLASS, keyType),
                new ObjectAttribute(CKA.CKA_KEY_TYPE, CKK.CKK_RSA),
                            };

            var findObjects = session.FindAllObjects(toks);
            return findObjects;
        }

        public static ObjectHandleMultiType FindKeysElipticCurve(this Session session, CKO keyType)
        {
            ObjectHandleMultiType objectHandleMultiType = new ObjectHandleMultiType();

            if (keyType != CKO.CKO_PUBLIC_KEY && keyType != CKO.CKO_PRIVATE_KEY)
            {
                throw new ArgumentOutOfRangeException(nameof(keyType), keyType, null);
            }

            var toks = new List<ObjectAttribute> {
                new ObjectAttribute(CKA.CKA_CLASS, keyType),
                new ObjectAttribute(CKA.CKA_KEY_TYPE, CKK.CKK_RSA),
                            };

            // This second template asks for key type EC. The two searches fill separate lists, so
            // callers can tell the algorithms apart.
            var tok2s = new List<ObjectAttribute> {
                new ObjectAttribute(CKA.CKA_CLASS, keyType),
                new ObjectAttribute(CKA.CKA_KEY_TYPE, CKK.CKK_EC),
                            };

            objectHandleMultiType.RsaObjectHandles = session.FindAllObjects(toks);
            objectHandleMultiType.EcObjectHandles = session.FindAllObjects(tok2s);

            return objectHandleMultiType;
        }
    }
}
