namespace DORLARIA.EVSABEX.ClientCardConnector.Middleware.WinSCard
{
    /// <summary>
    /// PC/SC status codes returned by the WinSCard calls.
    /// </summary>
    public enum SCardReturnCode : uint
    {
        Success = 0x00000000,
        NoReadersAvailable = 0x8010002E,
        UnresponsiveCard = 0x80100066,
        RemovedCard = 0x80100069,
        UnknownError = 0x80100014
    }
}
