/*
 * Finds which smart-card readers hold a card with a wanted ATR, and reads the ATR from one reader,
 * through a WinSCard adapter. Each public method establishes its own context, uses it to list or
 * connect to readers, and releases it before returning. The private helpers take that context as
 * an argument and never release it. ATRs are compared and returned as uppercase hex strings built
 * from the raw bytes.
 */
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Exceptions;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.MiddlewareObjects;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.WinSCard;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware
{
    public class WinSCardMiddleware : IWinSCardMiddleware
    {
        private readonly IWinSCardAdapter _winSCard;

        public WinSCardMiddleware(IWinSCardAdapter winSCard)
        {
            _winSCard = winSCard;
        }

        /// <summary>
        /// Keeps only readers whose card ATR equals one of atrs, ignoring case, so a lowercase hex
        /// entry matches the uppercase string from GetCardAtrFromCardHandle. If listing fails with
        /// NoReadersAvailable or UnresponsiveCard, the context is released and
        /// CardUnresponsiveOrNoReadersAvailableException is thrown. Any other WinScardException
        /// from listing is caught and leaves the reader list empty, so an empty list is returned.
        /// </summary>
        public List<ReaderNameAtr> GetReaders(string[] atrs)
        {
            IntPtr scardContextHandle = EstablishContext();

            //skonstruowanie listy typu string dla czytnikow
            List<string> readers = new List<string>();
            try
            {
                 readers = GetReaderListFromContext(scardContextHandle).ToList();
            }
            catch (WinScardException e)
            {
                if (e.ApiResult == SCardReturnCode.NoReadersAvailable || e.ApiResult == SCardReturnCode.UnresponsiveCard)
                {
                    ReleaseContext(scardContextHandle);
                    throw new Exceptions.CardUnresponsiveOrNoReadersAvailableException();
                }
            }
            

            var readersAtrs = new List<ReaderNameAtr>();

            foreach (var r in readers)
            {
                try
                {
                    string currentReaderAtr = GetCardAtrFromContext(scardContextHandle, r);

                    if (!String.IsNullOrEmpty(atrs.FirstOrDefault(a => a.Equals(currentReaderAtr, StringComparison.InvariantCultureIgnoreCase))))
                        readersAtrs.Add(new ReaderNameAtr {ReaderName = r, CardAtr = currentReaderAtr});
                }
                catch (WinScardException e)
                {
                    // A card pulled out during the scan is skipped; any other error is rethrown
                    // after the context is released.
                    if (e.ApiResult == SCardReturnCode.RemovedCard)
                    {
                        //ok - ignore card if removed
                    }
                    else
                    {
                        ReleaseContext(scardContextHandle);
                        throw;
                    }
                }
            }
            // Normal exit; the error paths above release the context before throwing.
            ReleaseContext(scardContextHandle);
            return readersAtrs;
        }

        public string GetCardAtr(string readerName)
        {
            // The finally block releases the context whether reading the ATR succeeds or throws.
            IntPtr scardContextHandle = EstablishContext();
            try
            {
                return GetCardAtrFromContext(scardContextHandle, readerName);
            }
            finally
            {
                ReleaseContext(scardContextHandle);
            }
        }

        /// <summary>
        /// Splits a null-separated multi-string and drops empty entries, including those left by
        /// the terminating nulls. A null array gives an empty array.
        /// </summary>
        private static string[] ConvertToStringArray(byte[] array, Encoding decoder)
        {
            if(array == null)
                return new string[0];

            return decoder.GetString(array).Split('\0').Where(s => !String.IsNullOrEmpty(s)).ToArray();
        }

        /// <summary>
        /// Returns the handle the adapter writes into intPtr; the caller must later pass it to
        /// ReleaseContext.
        /// </summary>
        private IntPtr EstablishContext()
        {
            IntPtr intPtr = default;
            _winSCard.SCardEstablishContext(0, IntPtr.Zero, IntPtr.Zero, ref intPtr);
            return intPtr;
        }

        private void ReleaseContext(IntPtr context)
        {
            _winSCard.SCardReleaseContext(context);
        }

        /// <summary>
        /// Connects to the reader, reads the ATR through the card handle and disconnects, so the
        /// card connection does not outlast the call.
        /// </summary>
        private string GetCardAtrFromContext(IntPtr context, string reader)
        {
            IntPtr intPtr1 = default(IntPtr);
            IntPtr intPtr2 = default(IntPtr);

            _winSCard.SCardConnect(context, reader, 2U, 3U, ref intPtr1, ref intPtr2);
            string cardAtrFromCardHandle = GetCardAtrFromCardHandle(reader, intPtr1);
            _winSCard.SCardDisconnect(intPtr1, 0);
            
            return cardAtrFromCardHandle;
        }

        private string[] GetReaderListFromContext(IntPtr context)
        {
            // The first call passes no buffer and reports the needed length in characters. The
            // buffer gets twice that many bytes because the names are decoded as UTF-16, so a
            // reported length of 30 gives a 60-byte buffer.
            IntPtr readersLength = IntPtr.Zero;
            _winSCard.SCardListReaders(context, null, null, ref readersLength);
            byte[] readersNames = new byte[(int) readersLength * 2];
            _winSCard.SCardListReaders(context, null, readersNames, ref readersLength);
            return ConvertToStringArray(readersNames, System.Text.Encoding.Unicode);
        }

        private string GetCardAtrFromCardHandle(string readerName, IntPtr cardHandle)
        {
            // The reader length is the name's length plus 2. The ATR buffer holds at most 36
            // bytes, and SCardStatus sets atrBufferLength to the number of bytes actually written.
            uint readerBufferLength = (uint) ((uint) readerName.Length + 2U);
            uint atrBufferLength = 36;
            byte[] atrBuffer = new byte[36];
            _winSCard.SCardStatus(cardHandle, readerName, ref readerBufferLength, out var _, out var _, atrBuffer, ref atrBufferLength);

            // Trimming keeps unused trailing buffer bytes out of the result; a 4-byte ATR shrinks
            // the buffer to 4 bytes and yields 8 hex characters.
            if (atrBufferLength < atrBuffer.Length)
                Array.Resize(ref atrBuffer, (int)atrBufferLength);
            // Each byte becomes two uppercase hex digits, so bytes 0x0A, 0xFF give "0AFF".
            return atrBuffer.Aggregate(string.Empty, (current, b) => current + $"{b:X2}");
        }
    }
}
