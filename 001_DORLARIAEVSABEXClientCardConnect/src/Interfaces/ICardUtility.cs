using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Dto;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Enums;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Interfaces
{
    /// <summary>
    /// Zestaw funkcji uzyteczych dla obsługi kart.
    /// </summary>
    public interface ICardUtility
    {
        /// <summary>
        /// Pobranie listy czytników kart do których klient ma dostęp.
        /// </summary>
        /// <param name="evsabexCardType">Typ karty</param>
        /// <returns>Lista nazw czytników</returns>
        List<string> GetAllReaders(EvsabexCardType evsabexCardType);

        /// <summary>
        /// Pobiera numer karty z wybranego czytnika.
        /// </summary>
        /// <param name="readerName">Nazwa czytnika.</param>
        /// <returns>Numer karty</returns>
        string GetCardNumber(string readerName);

        /// <summary>
        /// Tells which middleware handles the card in the given reader.
        /// </summary>
        CardMiddlewareType GetCardType(string readerName);

        /// <summary>
        /// Pobranie listy certyfikatów wystawionych na daną kartę.
        /// </summary>
        /// <param name="readerName">Nazwa czytnika w którym znajduje się karta.</param>
        /// <returns>Lista zawierająca dane certyfikatu.</returns>
        List<CertificateInfoDto> GetCertificateInfos(string readerName);

        /// <summary>
        /// Odszukuje poprzez skaner kart, nazwę czytnika z którego pochodzi karta.
        /// </summary>
        /// <param name="cardNumber">Numer karty którego szukamy.</param>
        /// <returns>Nazwa czytnika.</returns>
        string GetReaderNameByCardNumber(string cardNumber);

        /// <summary>
        /// Zapisuje certyfikat na karcie.
        /// </summary>
        /// <param name="readerName">Nazwa czytnika w którym znajduje się karta.</param>
        /// <param name="certificate">Certyfikat w postaci bajtów.</param>
        /// <param name="cardType">Typ ocprogramowania do obsługi karty.</param>
        /// <param name="applicationType">Indetyfikator rodzaju.</param>
        void WriteCertificate(string readerName, byte[] certificate, CardMiddlewareType cardType,
            ApplicationType applicationType);

        /// <summary>
        ///  Odszukuje certyfikat na karcie.
        /// </summary>
        /// <param name="readerName">Nazwa czytnika.</param>
        /// <param name="certificateSerialNumber">Numer seryjny certyfikat (szesnastkowo).</param>
        /// <returns>pasujący certyfikat</returns>
        X509Certificate2 GetCertificateBySerialNumber(string readerName, string certificateSerialNumber);

        /// <summary>
        /// Zapisuje certyfikat na karcie.
        /// </summary>
        /// <param name="readerName">Nazwa czytnika w którym znajduje się karta.</param>
        /// <param name="certificate">Certyfikat w postaci bajtów.</param>
        /// <param name="cardType">Typ ocprogramowania do obsługi karty.</param>
        /// <param name="applicationType">Indetyfikator rodzaju.</param>
        void WriteCertificateSigMan(string readerName, byte[] certificate, CardMiddlewareType cardType,
            ApplicationType applicationType);
    }
}
