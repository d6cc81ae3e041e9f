/*
 * Request naming reader, middleware id and card number, with an unsigned default key size for key
 * generation.
 */
namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Dto
{
    public class GenerateKeysRequestDto
    {
        public string ReaderName { get; set; }

        public int MiddlewareId { get; set; }

        public string CardNumber { get; set; }

        public uint DefaultKeySize { get; set; }
    }
}
