/*
 * Holds the fixed table of supported cards, built once per instance by SupportedCardListHelper,
 * and answers lookups over it. Callers can get the ATRs of all cards or of one middleware type, or
 * the entry matching an ATR. Lookups hand out entries from the same array, so callers can compare
 * them by reference.
 */
#region

using System;
using System.Linq;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Enums;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.Exceptions;
using DORLARIA.EVSABEX.ClientCardConnector.Middleware.InternalInterfaces;

#endregion

namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.SupportedCardList
{
    public class SupportedCardList : ISupportedCardList
    {
        #region Private fields

        private readonly SupportedCard[] _supportedCards;

        #endregion

        #region Constructors

        public SupportedCardList()
        {
            _supportedCards = SupportedCardListHelper.InitializeSupportedCards();
        }

        #endregion

        #region Public methods

        /// <summary>
        ///     Atrs of Cards for given middleware type
        /// </summary>
        public string[] GetAtrs(CardMiddlewareType middlewareType)
        {
            // ATRs come in table order, and a type with no entries gives an empty array.
            return _supportedCards
                .Where(card => card.MiddlewareType == middlewareType)
                .Select(s => s.Atr)
                .ToArray();
        }

        /// <summary>
        ///     Atrs of supported Cards
        /// </summary>
        public string[] GetAtrs()
        {
            return _supportedCards.Select(s => s.Atr).ToArray();
        }

        /// <summary>
        ///     Corresponding Card for an Atr
        /// </summary>
        public SupportedCard GetByAtr(string atr)
        {
            // Matching ignores case, so a reader reporting lowercase hex still matches. If ATRs
            // repeat, the first entry in table order wins.
            SupportedCard card = _supportedCards.FirstOrDefault(c => c.Atr.Equals(atr, StringComparison.InvariantCultureIgnoreCase));
            // An unknown ATR throws instead of returning null, so callers of GetByAtr never
            // receive null.
            if (card == null)
                throw new AtrNotRecognizedException(atr);

            return card;
        }

        #endregion
    }
}
