/*
 * Card types numbered 0, 2 and 4; ToCardMiddlewareType maps them to CardMiddlewareType.
 */
namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Enums
{
    public enum EvsabexCardType
    {
        None = 0,
        NXPCard = 2,
        SigillumEc = 4,
    }
}
