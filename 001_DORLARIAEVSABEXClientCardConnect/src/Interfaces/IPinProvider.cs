namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Interfaces
{
    /// <summary>
    ///             Dostarczanie PINu operatora:
    ///             - z komunikacji z urządzeniem biometrycznym, biometria
    ///             - z formatki klienta
    /// </summary>
    public interface IPinProvider
    {
        /// <summary>
        /// Returns the operator's PIN from whatever source the implementation uses.
        /// </summary>
        string Provide();
    }
}
