using DORLARIA.EVSABEX.ClientCardConnector.Common.Dto;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Interfaces
{
    /// <summary>
    /// Interfejs definiujący komunikację z kartą.
    /// </summary>
    public interface ISigningUtility
    {
        /// <summary>
        /// Podpisywanie deklaracji odnowienia zdalnego z podstawieniem certyfikatem.
        /// Używane do wystawiania deklaracji elektronicznej.
        /// </summary>
        /// <param name="result">Obiekt wyniku odnowienia.</param>
        /// <param name="base64Text">Treść deklaracji w formacie base64.</param>
        /// <param name="certificateSerialNumber">Numer seryjny certyfikatu do odszukania.</param>
        /// <returns>wynik odnowienia</returns>
        SignRemoteRenewalResponseDto SignBase64RemoteRenewalSubscriptionAgreement(
            SignRemoteRenewalResponseDto result,
            string base64Text, string certificateSerialNumber);

        /// <summary>
        /// Podpisywanie informacji, informacja ta podpisywana jest certyfikatem
        /// odszukanym na karcie po jego numerze. Podpis jest następnie weryfikowany,
        /// poprzez weryfikację podpisu o danych zaszytych w aplikacji.
        /// </summary>
        /// <param name="base64Text">Tekst, który będzie podpisany</param>
        /// <param name="certificateSerialNumber">Numer seryjny certyfikatu, do odszukania</param>
        /// <returns>bufor podpisu</returns>
        byte[] SignBase64WithVerification(string base64Text, string certificateSerialNumber);

        /// <summary>
        /// Signs the XML as XAdES using the certificate with the given serial number and returns
        /// the signed XML text.
        /// </summary>
        string SignXmlXades(string xml, string certificateSerialNumber);
    }
}
