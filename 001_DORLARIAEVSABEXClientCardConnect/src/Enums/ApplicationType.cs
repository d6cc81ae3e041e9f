namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Enums
{
    /// <summary>
    /// Typ rodzaju certyfikatu
    /// </summary>
    public enum ApplicationType
    {
        /// <summary>
        /// Zero means no type was chosen.
        /// </summary>
        None = 0,
        /// <summary>
        /// Kwalifikowany
        /// </summary>
        Qualified = 1,
        /// <summary>
        /// Niekwalifikowany
        /// </summary>
        Unqualified = 2
        ,
        /// <summary>
        /// Pieczęć
        /// </summary>
        ElectronicSeal = 3,
        /// <summary>
        /// Dowolny
        /// </summary>
        Any = 4,
        /// <summary>
        /// Aplikacja TPS na karcie
        /// </summary>
        TPS = 5,
        /// <summary>
        /// Główna aplikacja Sigillum Manager
        /// </summary>
        RootSigMan = 6,
        /// <summary>
        /// Certyfikat kwalifikowany
        /// </summary>
        Cert = 7,
        /// <summary>
        /// Sigillum Manager
        /// </summary>
        SigMan = 8
    }
}
