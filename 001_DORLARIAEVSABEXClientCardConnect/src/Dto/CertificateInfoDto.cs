namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Dto
{
    /// <summary>
    /// Klasa certyfikatu do wysyłania z klienta
    /// </summary>
    public class CertificateInfoDto
    {
        /// <summary>
        /// Skrót certyfikatu
        /// </summary>
        public string CertificateThumbprint { get; set; }

        /// <summary>
        /// Numer seryjny certyfikatu
        /// </summary>
        public string CertificateSerialNumber { get; set; }

        /// <summary>
        /// Nazwa certyfikatu
        /// </summary>
        public string CertificateName { get; set; }
    }
}
