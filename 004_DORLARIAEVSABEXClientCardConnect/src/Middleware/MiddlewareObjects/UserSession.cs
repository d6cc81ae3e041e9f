/*
 * Wraps an open PKCS#11 session that has been logged in. The login is either as the normal user,
 * with a PIN from an IPinProvider, or as a vendor-defined user, with an admin PIN. Callers create
 * it through the slot extensions and run key generation, object creation, deletion and key lookups
 * through it. The wrapper owns the session, and disposing it logs out when needed and closes the
 * session.
 */
using System;
using System.Collections.Generic;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Interfaces;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Extensions;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.MiddlewareObjects
{
    public sealed class UserSession : IDisposable
    {
        private readonly bool _needLogin;
        private readonly Session _session;

        public UserSession(Session session, IPinProvider pinProvider)
        {
            _session = session;

            var sessionInfo = _session.GetSessionInfo();
            // Under PKCS#11 the login state is shared by a token's sessions, so a session already
            // in a user state needs no login here. It is then also not logged out on Dispose.
            _needLogin = sessionInfo.State == CKS.CKS_RO_PUBLIC_SESSION || sessionInfo.State == CKS.CKS_RW_PUBLIC_SESSION;

            if (_needLogin)
            {
                // The PIN provider is only asked for a PIN when a login is needed.
                var pin = pinProvider.Provide();
                session.Login(CKU.CKU_USER, pin);
            }
        }

        public UserSession(Session session, string userAdminPin)
        {
            _session = session;

            var sessionInfo = _session.GetSessionInfo();

            // vendor-defined user type
            session.Login((CKU)0x80000001, userAdminPin);
        }

        /// <summary>
        /// Logs out only when this instance performed the user login. The admin constructor leaves
        /// _needLogin false, so its sessions are closed without Logout.
        /// </summary>
        public void Dispose()
        {
            if (_needLogin)
            {
                _session.Logout();
            }

            _session.Dispose();
        }

        public void GenerateKeyPair(Mechanism mechanism, List<ObjectAttribute> publicKeyAttributes, List<ObjectAttribute> privateKeyAttributes, out ObjectHandle publicKeyObjectHandle, out ObjectHandle privateKeyObjectHandle)
        {
            _session.GenerateKeyPair(mechanism, publicKeyAttributes, privateKeyAttributes, out publicKeyObjectHandle, out privateKeyObjectHandle);
        }

        public Dictionary<CKA, ObjectAttribute> GetAttributeValueDictionary(ObjectHandle objectHandle, List<CKA> attributes)
        {
            return _session.GetAttributeValueDictionary(objectHandle, attributes);
        }

        public void CreateObject(List<ObjectAttribute> objectAttributes)
        {
            _session.CreateObject(objectAttributes);
        }

        public void DestroyObject(ObjectHandle objectHandle)
        {
            _session.DestroyObject(objectHandle);
        }

        public List<ObjectHandle> FindKeys(CKO ckoPublicKey)
        {
            return _session.FindKeys(ckoPublicKey);
        }
    }
}
