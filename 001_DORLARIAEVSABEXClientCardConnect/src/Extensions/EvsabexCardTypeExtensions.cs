namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Extensions
{
    using Enums;
    using System;

    /// <summary>
    /// The card type extensions.
    /// </summary>
    public static class EvsabexCardTypeExtensions
    {
        /// <summary>
        /// The to card middleware type.
        /// </summary>
        /// <param name="cardType">
        /// The card type parameter.
        /// </param>
        /// <returns>
        /// The <see cref="CardMiddlewareType"/>.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Wyjątek, w momencie otrzymania złego typu karty
        /// </exception>
        public static CardMiddlewareType ToCardMiddlewareType(this EvsabexCardType cardType)
        {
            switch (cardType)
            {
                case EvsabexCardType.None:
                {
                    return CardMiddlewareType.None;
                }
                case EvsabexCardType.NXPCard:
                {
                    return CardMiddlewareType.Nxp;
                }
                case EvsabexCardType.SigillumEc:
                {
                    return CardMiddlewareType.SigMan;
                }
            }

            // Any value outside the three listed cases, including an undefined number, ends here.
            throw new ArgumentOutOfRangeException(nameof(cardType), cardType, null);
        }
    }
}
