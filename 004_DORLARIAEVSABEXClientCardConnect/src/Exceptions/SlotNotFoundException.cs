/*
 * Error for a slot id that matches no slot; the number is formatted into the resource message.
 */
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Properties;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Exceptions
{
    public class SlotNotFoundException : MiddlewareException
    {
        public SlotNotFoundException(ulong slotId) : base(string.Format(Resources.SlotNotFoundException, slotId))
        {
        }
    }
}
