/*
 * Interface mirroring the WinSCard imports, so code can depend on it instead of on the native
 * library. Its methods return void where the imports return a uint code, so failures must surface
 * some other way. Calls follow the order context, connect, status, disconnect, release.
 */
using System;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces
{
    public interface IWinSCardAdapter
    {
        void SCardEstablishContext(uint dwScope, IntPtr pvReserved1, IntPtr pvReserved2, ref IntPtr phContext);
        void SCardListReaders(IntPtr hContext, byte[] mszGroups, byte[] pmszReaders, ref IntPtr pcchReaders);
        void SCardConnect(IntPtr hContext, string szReader, uint dwShareMode, uint dwPreferredProtocols, ref IntPtr phCard, ref IntPtr pdwActiveProtocol);
        void SCardDisconnect(IntPtr hCard, uint dwDisposition);
        void SCardReleaseContext(IntPtr hContext);
        void SCardStatus(IntPtr hCard, string szReaderName, ref uint pcchReaderLen, out uint pdwState, out uint pdwProtocol, byte[] pbAtr, ref uint pcbAtrLen);
    }
}
