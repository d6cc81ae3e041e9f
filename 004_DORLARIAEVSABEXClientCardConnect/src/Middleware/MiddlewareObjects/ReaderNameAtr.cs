/*
 * Pairs a reader name with the ATR string of the card in that reader.
 */
namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.Middleware.MiddlewareObjects
{
    public class ReaderNameAtr
    {
        public string ReaderName { get; set; }
        public string CardAtr { get; set; }
    }
}
