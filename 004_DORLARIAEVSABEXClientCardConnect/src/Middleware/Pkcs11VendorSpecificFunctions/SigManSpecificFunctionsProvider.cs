/*
 * Gives the same answers as NxpSpecificFunctionsProvider. Keys are found through their public key
 * objects, and tokens map to TPS. The base object templates are used, and the key object is
 * destroyed after its certificate is written.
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
    public class SigManSpecificFunctionsProvider : IVendorSpecificFunctionsProvider
    {
        public CKO GetKeyTypeForGetKeys(Session session)
        {
            return CKO.CKO_PUBLIC_KEY;
        }

        public ApplicationType GetTokenApplication(TokenInfo tokenInfo)
        {
            // tokenInfo is not read, so every token maps to TPS.
            return ApplicationType.TPS;
        }

        public IObjectTemplatesProvider GetObjectTemplates(ApplicationType applicationType)
        {
            // A new template provider is created on each call, whatever applicationType is.
            return new BaseObjectTemplatesProvider();
        }

        public void DeleteKeyAfterWriteCertificate(UserSession session, ObjectHandle keyHandle)
        {
            session.DestroyObject(keyHandle);
        }
    }
}
