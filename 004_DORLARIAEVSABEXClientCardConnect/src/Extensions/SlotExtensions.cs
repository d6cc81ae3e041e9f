/*
 * Opens a session on a slot and wraps it in a UserSession. The login uses either a PIN from an
 * IPinProvider or a given admin PIN. If login in the UserSession constructor throws a
 * Pkcs11Exception, the raw session is disposed. An error whose text contains CKR_DATA_LEN_RANGE is
 * then reported as BadPinException, and any other error is rethrown unchanged.
 */
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Exceptions;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Interfaces;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.MiddlewareObjects;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Extensions
{
    public static class SlotExtensions
    {
        public static UserSession OpenUserSession(this Slot slot, SessionType sessionType, IPinProvider pinProvider)
        {
            var session = slot.OpenSession(sessionType);
            try
            {
                return new UserSession(session, pinProvider);
            }
            catch(Pkcs11Exception ex)
            {
                // The UserSession was never built, so its Dispose cannot close this session, and
                // it is closed here instead.
                session?.Dispose();
                if (ex.ToString().Contains("CKR_DATA_LEN_RANGE"))
                {
                    throw new BadPinException();
                }

                throw;
            }
        }

        public static UserSession OpenUserAdminSession(this Slot slot, SessionType sessionType, string adminPin)
        {
            var session = slot.OpenSession(sessionType);
            try
            {
                return new UserSession(session, adminPin);
            }
            catch (Pkcs11Exception ex)
            {
                session?.Dispose();
                // The error mapping matches OpenUserSession, so a bad admin PIN also surfaces as
                // BadPinException.
                if (ex.ToString().Contains("CKR_DATA_LEN_RANGE"))
                {
                    throw new BadPinException();
                }

                throw;
            }
        }
    }
}
