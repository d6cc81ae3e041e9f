/*
 * Wraps the native WinSCard smart-card calls so that failures become exceptions. Each method
 * passes its arguments to the matching WinSCard function and throws WinScardException with the
 * mapped return code whenever that code is not Success. Results reach callers only through ref and
 * out parameters and caller-supplied buffers. ReturnCode maps any value outside SCardReturnCode to
 * UnknownError, so the exception never carries an undefined enum value.
 */
#region

using System;
using System.Text;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Exceptions;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces;

#endregion

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.WinSCard
{
    public class WinSCardAdapter : IWinSCardAdapter
    {
        #region Public methods

        public void SCardEstablishContext(
            uint dwScope,
            IntPtr pvReserved1,
            IntPtr pvReserved2,
            ref IntPtr phContext)
        {
            SCardReturnCode returnValue =
                ReturnCode(WinSCard.SCardEstablishContext(dwScope, pvReserved1, pvReserved2, ref phContext));
            if (returnValue != SCardReturnCode.Success)
                throw new WinScardException(returnValue);
        }

        /// <summary>
        /// pcchReaders carries the buffer length in and the length written out, which is the native
        /// size-query pattern.
        /// </summary>
        public void SCardListReaders(IntPtr hContext, byte[] mszGroups, byte[] pmszReaders, ref IntPtr pcchReaders)
        {
            SCardReturnCode returnValue =
                ReturnCode(WinSCard.SCardListReaders(hContext, mszGroups, pmszReaders, ref pcchReaders));
            if (returnValue != SCardReturnCode.Success)
                throw new WinScardException(returnValue);
        }

        public void SCardConnect(
            IntPtr hContext,
            string szReader,
            uint dwShareMode,
            uint dwPreferredProtocols,
            ref IntPtr phCard,
            ref IntPtr pdwActiveProtocol)
        {
            SCardReturnCode returnValue = ReturnCode(WinSCard.SCardConnect(
                hContext,
                szReader,
                dwShareMode,
                dwPreferredProtocols,
                ref phCard,
                ref pdwActiveProtocol));
            if (returnValue != SCardReturnCode.Success)
                throw new WinScardException(returnValue);
        }

        /// <summary>
        /// dwDisposition tells the reader what to do with the card on disconnect, such as leaving
        /// or resetting it.
        /// </summary>
        public void SCardDisconnect(IntPtr hCard, uint dwDisposition)
        {
            SCardReturnCode returnValue = ReturnCode(WinSCard.SCardDisconnect(hCard, dwDisposition));
            if (returnValue != SCardReturnCode.Success)
                throw new WinScardException(returnValue);
        }

        public void SCardReleaseContext(IntPtr hContext)
        {
            SCardReturnCode returnValue = ReturnCode(WinSCard.SCardReleaseContext(hContext));
            if (returnValue != SCardReturnCode.Success)
                throw new WinScardException(returnValue);
        }

        public void SCardStatus(
            IntPtr hCard,
            string szReaderName,
            ref uint pcchReaderLen,
            out uint pdwState,
            out uint pdwProtocol,
            byte[] pbAtr,
            ref uint pcbAtrLen)
        {
            // The StringBuilder is built from szReaderName with capacity pcchReaderLen for the
            // native call to fill, but the name it writes is not passed back. Only the lengths,
            // state, protocol and ATR bytes return. A pcchReaderLen above int.MaxValue casts to a
            // negative capacity and throws.
            SCardReturnCode returnValue = ReturnCode(WinSCard.SCardStatus(
                hCard,
                new StringBuilder(szReaderName, (int) pcchReaderLen),
                ref pcchReaderLen,
                out pdwState,
                out pdwProtocol,
                pbAtr,
                ref pcbAtrLen));
            if (returnValue != SCardReturnCode.Success)
                throw new WinScardException(returnValue);
        }

        #endregion

        #region Private static methods

        private static SCardReturnCode ReturnCode(uint returnValue)
        {
            // Enum.IsDefined with a uint argument requires SCardReturnCode's underlying type to be
            // uint; otherwise it throws ArgumentException.
            if (Enum.IsDefined(typeof(SCardReturnCode), returnValue))
                return (SCardReturnCode)returnValue;

            return SCardReturnCode.UnknownError;
        }

        #endregion
    }
}
