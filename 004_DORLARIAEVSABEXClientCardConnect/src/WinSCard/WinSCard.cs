/*
 * Raw P/Invoke declarations for the Windows smart-card API in winscard.dll, plus the constants
 * callers pass to it. Each import returns the API status code instead of throwing, and zero means
 * success. A context from SCardEstablishContext feeds SCardListReaders and SCardConnect, and the
 * card handle from SCardConnect feeds SCardStatus and SCardDisconnect.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;


namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.WinSCard
{
    public static class WinSCard
    {
        /// <summary>
        /// T0 and T1 are bit flags, so OR-ing them gives 0x3, which lets SCardConnect accept either
        /// protocol.
        /// </summary>
        public const uint SCARD_PROTOCOL_T0 = 0x00000001;
        public const uint SCARD_PROTOCOL_T1 = 0x00000002;
        public const uint SCARD_SCOPE_USER = 0x00000000;
        public const uint SCARD_SHARE_SHARED = 0x00000002;
        public const uint SCARD_LEAVE_CARD = 0x00000000;
        public const int MAX_ATR_SIZE = 36;


        /// <summary>
        /// A null reader buffer makes the call return the required length in pcchReaders, so the
        /// buffer can be sized before a second call.
        /// </summary>
        [DllImport("WinScard.dll", SetLastError = false, CharSet = CharSet.Auto)]
        public static extern uint SCardListReaders
        (
            [In] IntPtr hContext,
            [In] byte[] mszGroups,
            [Out] byte[] pmszReaders,
            [In, Out] ref IntPtr pcchReaders
        );

        /// <summary>
        /// pcbAtrLen goes in as the ATR buffer size and comes back as the actual ATR length.
        /// </summary>
        [DllImport("WinScard.dll", SetLastError = false, CharSet = CharSet.Auto)]
        public static extern uint SCardStatus
        (
            [In] IntPtr hCard,
            [Out] StringBuilder szReaderName,
            [In, Out] ref uint pcchReaderLen,
            out uint pdwState,
            out uint pdwProtocol,
            [Out] Byte[] pbAtr,
            [In, Out] ref uint pcbAtrLen
        );

        [DllImport("winscard.dll", SetLastError = true)]
        public static extern uint SCardEstablishContext(
          uint dwScope,
          IntPtr pvReserved1,
          IntPtr pvReserved2,
          ref IntPtr phContext);

        [DllImport("winscard.dll", SetLastError = true)]
        public static extern uint SCardReleaseContext(
          IntPtr hContext);

        [DllImport("winscard.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint SCardConnect(
          IntPtr hContext,
          [MarshalAs(UnmanagedType.LPTStr)] string szReader,
          uint dwShareMode,
          uint dwPreferredProtocols,
          ref IntPtr phCard,
          ref IntPtr pdwActiveProtocol);

        /// <summary>
        /// Passing SCARD_LEAVE_CARD as dwDisposition disconnects without resetting or powering down
        /// the card.
        /// </summary>
        [DllImport("winscard.dll", SetLastError = true)]
        public static extern uint SCardDisconnect(
          IntPtr hCard,
          uint dwDisposition);
    }
}
