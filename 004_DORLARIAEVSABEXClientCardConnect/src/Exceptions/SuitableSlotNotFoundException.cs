/*
 * Error for when no slot fits the requested application type; the type's ToString text is
 * formatted into the localized resource message.
 */
using DORLARIA.EVSABEX.ClientCardConnector.Common.Enums;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Properties;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Exceptions
{
    public class SuitableSlotNotFoundException : MiddlewareException
    {
        public SuitableSlotNotFoundException(ApplicationType type) : base(string.Format(Resources.SuitableSlotNotFoundException, type.ToString()))
        {
        }
    }
}
