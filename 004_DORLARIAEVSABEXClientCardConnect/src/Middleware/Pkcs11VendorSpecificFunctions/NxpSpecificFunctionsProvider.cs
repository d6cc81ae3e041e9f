/*
 * Supplies card-specific choices for one middleware type. Keys are looked up through their public
 * key objects, and every token is treated as belonging to the TPS application. Objects are built
 * from the base templates, and the key object is destroyed once its certificate has been written.
 */
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Enums;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.MiddlewareObjects;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.ObjectTemplates;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.Pkcs11VendorSpecificFunctions;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.Pkcs11VendorSpecificFunctions
{
    public class NxpSpecificFunctionsProvider : IVendorSpecificFunctionsProvider
    {
        public CKO GetKeyTypeForGetKeys(Session session)
        {
            // The session is not consulted, and the public key class is returned in all cases.
            return CKO.CKO_PUBLIC_KEY;
        }

        public ApplicationType GetTokenApplication(TokenInfo tokenInfo)
        {
            return ApplicationType.TPS;
        }

        public IObjectTemplatesProvider GetObjectTemplates(ApplicationType applicationType)
        {
            return new BaseObjectTemplatesProvider();
        }

        /// <summary>
        /// Runs through the caller's UserSession, so that session must still be open and logged in
        /// when this is called.
        /// </summary>
        public void DeleteKeyAfterWriteCertificate(UserSession session, ObjectHandle keyHandle)
        {
            session.DestroyObject(keyHandle);
        }
    }
}
