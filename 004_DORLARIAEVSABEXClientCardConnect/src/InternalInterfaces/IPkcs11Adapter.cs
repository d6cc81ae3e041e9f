/*
 * Disposable wrapper over a loaded PKCS#11 library; SlotsType chooses between slots with a token
 * present and all slots.
 */
using System;
using System.Collections.Generic;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces
{
    public interface IPkcs11Adapter : IDisposable
    {
        List<Slot> GetSlotList(SlotsType slotsType);
    }
}
