/*
 * Outcomes of a signing or certificate operation, each tied through a DescriptionAttribute to the
 * text shown for it; most texts are Polish user messages, while Ok and NoCertificateInStore simply
 * repeat their names. EnumHelper.GetDescription reads these texts, and GetValueFromDescription
 * maps a text back to its value.
 */
using System.ComponentModel;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Enums
{
    public enum SignStatus
    {
        /// <summary>
        /// No explicit values are given, so members number from 0 in declaration order and Ok is
        /// also the default of an unset SignStatus.
        /// </summary>
        [Description("Ok")] Ok,

        [Description("NoCertificateInStore")] NoCertificateInStore,

        [Description("Klucz publiczny nie potwierdził poprawności podpisu odnawianym certyfikatem.")]
        PublicKeyVerificationFailure,

        [Description("Proszę o podanie poprawnego numeru PIN do karty na której umieszczony jest odnawiany certyfikat.")]
        WrongPinException,

        [Description("Wystąpił błąd podczas operacji podpisywania danych certyfikatem.")]
        SigningError,

        [Description("Klucz prywatny do Twojego certyfikatu nie istnieje na karcie. Operacja nie może być kontynuowana.")]
        NoPrivateKey,

        [Description("Wystąpił błąd połączenia z kartą, sprawdź czy karta jest poprawnie umieszczona w czytniku.")]
        NoCardInReader,

        [Description("Sprawdź czy oprogramowanie Sigillum Manager jest uruchomione, opcja \"Użyj mechanizmu CSP\" jest zaznaczona i Twoja karta jest poprawnie umieszczona w czytniku. W razie pytań prosimy o kontakt z infolinią.")]
        CspError,

        [Description("Brak uprawnień do odczytu certyfikatu. Uruchom aplikację jako administrator.")]
        GetCertificateAdminPermissionRequired,

        [Description("Brak uprawnień administratora. Uruchom aplikację jako administrator i ponów podpisywanie.")]
        AdminPermissionRequiredTrySign,

        [Description("Wystąpił błąd podczas weryfikacji podpisu.")]
        SignatureVerificationError
    }
}
