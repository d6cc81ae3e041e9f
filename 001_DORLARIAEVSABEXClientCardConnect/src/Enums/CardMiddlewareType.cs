namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Enums
{
    /// <summary>
    /// Values differ from EvsabexCardType; use ToCardMiddlewareType to convert.
    /// </summary>
    public enum CardMiddlewareType
    {
        None = 0,
        Nxp = 1,
        SigMan = 2,
        SigCardChunghwa = 3
    }
}
