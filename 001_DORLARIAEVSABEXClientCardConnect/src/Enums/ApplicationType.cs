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
        Any = 4
    }
}
