namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Enums
{
    /// <summary>
    /// The numeric values are part of the contract; changing them changes what stored or sent
    /// values mean.
    /// </summary>
    public enum KeyType
    {
        /// <summary>
        ///             Metoda szyfrowa certyfikatu typu RSA 2048
        /// </summary>
        Rsa2048 = 0,

        /// <summary>
        ///             Metoda szyfrowa krzywą eliptyczną
        /// </summary>
        EliptictCurve = 1
    }
}
