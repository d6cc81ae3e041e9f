/*
 * Base for PKCS#11 objects found on a card, pairing an object handle with the ID of its slot; only
 * derived classes can construct it.
 */
#region

using Net.Pkcs11Interop.HighLevelAPI;

#endregion

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Pkcs11
{
    public class Pkcs11Object
    {
        #region Constructors

        protected Pkcs11Object(ObjectHandle handle, ulong slotId)
        {
            SlotId = slotId;
            Handle = handle;
        }

        #endregion

        #region Public properties

        public ObjectHandle Handle { get; }

        public ulong SlotId { get; }

        #endregion
    }
}
