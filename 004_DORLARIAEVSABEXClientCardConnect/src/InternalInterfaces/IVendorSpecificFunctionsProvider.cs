/*
 * Vendor hooks for PKCS#11 work: which object class key listing searches, which application a
 * token's info maps to, the certificate templates for each application, and key cleanup after a
 * certificate write in a user session.
 */
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Enums;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.MiddlewareObjects;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces
{
    public interface IVendorSpecificFunctionsProvider
    {
        CKO GetKeyTypeForGetKeys(Session session);
        ApplicationType GetTokenApplication(TokenInfo tokenInfo);
        IObjectTemplatesProvider GetObjectTemplates(ApplicationType applicationType);
        void DeleteKeyAfterWriteCertificate(UserSession session, ObjectHandle keyHandle);
    }
}
