/*
 * Catalogues the auditable events the logger records. Every member carries an EventType attribute
 * with a Polish display name, a ResultStatusType outcome, a LogPriorityType level and the UserType
 * the event belongs to. Most operations appear as a Fail member and a Success member side by side,
 * so callers choose the outcome by choosing which member to log. Values are assigned explicitly
 * from 0 to 69 with no gaps. Because of that, reordering or inserting declarations does not shift
 * any existing number.
 */
using DORLARIA.EVSABEX.ClientCardConnector.Common.Logger.Attributes;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Logger.Enums
{
    public enum EventType
    {
        /// <summary>
        /// None is what default(EventType) yields. Its attribute sets status, priority and user
        /// type all to None, so an event that was never assigned carries no outcome, no level and
        /// no owner.
        /// </summary>
        [EventType(name: "Brak operacji", status: ResultStatusType.None, priority: LogPriorityType.None, type: UserType.None)]
        None = 0,

        /// <summary>
        /// The account-creation pairs tie the user type to the kind of account. Company events go
        /// under CompanyAdmin and private events under PrivateClient, all at Medium priority. A
        /// caller must therefore know the account kind as well as the outcome to pick the right
        /// member.
        /// </summary>
        [EventType(name: "Niepowodzenie operacji zakładania konta firmowego przez użytkownika", status: ResultStatusType.Fail, priority: LogPriorityType.Medium, type: UserType.CompanyAdmin)] FailCreateCompanyClient = 1,

        [EventType(name: "Założenie konta firmowego przez użytkownika", status: ResultStatusType.Success, priority: LogPriorityType.Medium, type: UserType.CompanyAdmin)] SuccessCreateCompanyClient = 2,

        [EventType(name: "Niepowodzenie operacji zakładania konta prywatnego przez użytkownika", status: ResultStatusType.Fail, priority: LogPriorityType.Medium, type: UserType.PrivateClient)] FailCreatePrivateClient = 3,

        [EventType(name: "Założenie konta prywatnego przez użytkownika", status: ResultStatusType.Success, priority: LogPriorityType.Medium, type: UserType.PrivateClient)] SuccessCreatePrivateClient = 4,

        /// <summary>
        /// Failed activation has a single member under System. Success is split into a
        /// PrivateClient member (6) and a CompanyAdmin member (7). A failure is logged the same way
        /// for both account kinds, while a success needs the account kind to pick between 6 and 7.
        /// </summary>
        [EventType(name: "Niepowodzenie aktywacji konta przez użytkownika", status: ResultStatusType.Fail, priority: LogPriorityType.Medium, type: UserType.System)] FailActiveClient = 5,

        [EventType(name: "Aktywacja konta prywatnego przez użytkownika", status: ResultStatusType.Success, priority: LogPriorityType.Medium, type: UserType.PrivateClient)] SuccessActivePrivateClient = 6,

        [EventType(name: "Aktywacja konta firmowego przez użytkownika", status: ResultStatusType.Success, priority: LogPriorityType.Medium, type: UserType.CompanyAdmin)] SuccessActiveCompanyClient = 7,

        /// <summary>
        /// Startup and both login outcomes are High priority, unlike the Medium account events
        /// above. Login by login and password is filed under System rather than under a particular
        /// user role.
        /// </summary>
        [EventType(name: "Niepowodzenie operacji Start-upu aplikacji", status: ResultStatusType.Fail, priority: LogPriorityType.High, type: UserType.System)] FailStartup = 8,

        [EventType(name: "Start-up aplikacji", status: ResultStatusType.Success, priority: LogPriorityType.High, type: UserType.System)] SuccessStartup = 9,

        [EventType(name: "Nieudana próba zalogowania użytkownika loginem i hasłem", status: ResultStatusType.Fail, priority: LogPriorityType.High, type: UserType.System)] FailLoginClient = 10,

        [EventType(name: "Zalogowanie użytkownika loginem i hasłem", status: ResultStatusType.Success, priority: LogPriorityType.High, type: UserType.System)] SuccessLoginClient = 11,

        /// <summary>
        /// The certificate-login members at values 12 to 15 and at 62 to 63 reuse identical name
        /// strings. They differ only in UserType (Inspector, HelplineOperator, Administrator). A
        /// report that shows just the name cannot tell which role attempted the login unless it
        /// also reads the user type.
        /// </summary>
        [EventType(name: "Nieudana próba zalogowania do EVSABEX certyfikatem", status: ResultStatusType.Fail, priority: LogPriorityType.High, type: UserType.Inspector)] FailLoginInspector = 12,

        [EventType(name: "Zalogowanie do EVSABEX certyfikatem", status: ResultStatusType.Success, priority: LogPriorityType.High, type: UserType.Inspector)] SuccessLoginInspector = 13,

        [EventType(name: "Nieudana próba zalogowania do EVSABEX certyfikatem", status: ResultStatusType.Fail, priority: LogPriorityType.High, type: UserType.HelplineOperator)] FailLoginHelplineOperator = 14,

        [EventType(name: "Zalogowanie do EVSABEX certyfikatem", status: ResultStatusType.Success, priority: LogPriorityType.High, type: UserType.HelplineOperator)] SuccessLoginHelplineOperator = 15,

        /// <summary>
        /// The archive login is the only role-specific login by login and password rather than by
        /// certificate. It is filed under ArchiveInspector at High priority.
        /// </summary>
        [EventType(name: "Nieudana próba zalogowania do EVSABEX Archiwum loginem i hasłem", status: ResultStatusType.Fail, priority: LogPriorityType.High, type: UserType.ArchiveInspector)] FailLoginArchiveInspector = 16,

        [EventType(name: "Zalogowanie do EVSABEX Archiwum loginem i hasłem", status: ResultStatusType.Success, priority: LogPriorityType.High, type: UserType.ArchiveInspector)] SuccessLoginArchiveInspector = 17,

        /// <summary>
        /// Automatic creation of the subscriber account is owned by CompanyOrder. The automatic
        /// creation of the authorized-to-order account at values 24 and 25 is owned by
        /// CompanyAdmin. Both are Medium priority.
        /// </summary>
        [EventType(name: "Automatyczne utworzenie konta Subskrybenta", status: ResultStatusType.Success, priority: LogPriorityType.Medium, type: UserType.CompanyOrder)] SuccessCreateSubscriberAccount = 18,

        [EventType(name: "Zakończona niepowodzeniem operacja automatycznego tworzenia konta Subskrybenta", status: ResultStatusType.Fail, priority: LogPriorityType.Medium, type: UserType.CompanyOrder)] FailCreateSubsriberAccount = 19,

        /// <summary>
        /// These activation events sit under System. They are separate from the per-account-kind
        /// activation members at values 5 to 7, so the two groups can be logged independently.
        /// </summary>
        [EventType(name: "Aktywacja konta Użytkownika", status: ResultStatusType.Success, priority: LogPriorityType.Medium, type: UserType.System)] SuccessActivationAccount = 20,

        [EventType(name: "Zakończona niepowodzeniem operacja aktywacji konta Użytkownika", status: ResultStatusType.Fail, priority: LogPriorityType.Medium, type: UserType.System)] FailActivationAccount = 21,

        [EventType(name: "Wysłanie żądania certyfikacyjnego", status: ResultStatusType.Success, priority: LogPriorityType.Medium, type: UserType.System)] SuccessSendCertificateRequest = 22,

        [EventType(name: "Zakończona niepowodzeniem operacja wysłania żądania certyfikacyjnego", status: ResultStatusType.Fail, priority: LogPriorityType.Medium, type: UserType.System)] FailSendCertificateRequest = 23,

        [EventType(name: "Zakończona niepowodzeniem próba automatycznego utworzenia konta Upoważnionego do Zamówień", status: ResultStatusType.Fail, priority: LogPriorityType.Medium, type: UserType.CompanyAdmin)] FailCreateAuthorizedToOrderAccount = 24,

        [EventType(name: "Automatyczne utworzenie konta Upoważnionego do Zamówień", status: ResultStatusType.Success, priority: LogPriorityType.Medium, type: UserType.CompanyAdmin)] SucccessCreateAuthorizedToOrderAccount = 25,

        /// <summary>
        /// Password change and password reset are High priority, matching logins. The document and
        /// agreement events that follow are Medium.
        /// </summary>
        [EventType(name: "Zmiana hasła z poziomu profilu", status: ResultStatusType.Success, priority: LogPriorityType.High, type: UserType.System)] SuccessChangePasswordForClient = 26,

        [EventType(name: "Niepowodzenie zmiany hasła z poziomu profilu", status: ResultStatusType.Fail, priority: LogPriorityType.High, type: UserType.System)] FailChangePasswordForClient = 27,

        /// <summary>
        /// Generating the certificate report, the components protocol, the archive protocol and the
        /// subscription agreement all belong to Inspector. A single pair at values 36 and 37 then
        /// records the removal of three of these documents together, not one by one.
        /// </summary>
        [EventType(name: "Wygenerowanie i pobranie pliku Raportu z zawartości certyfikatu", status: ResultStatusType.Success, priority: LogPriorityType.Medium, type: UserType.Inspector)] SuccessGenerateCertificateRequestReport = 28,

        [EventType(name: "Niepowodzenie operacji wygenerowania i pobrania pliku Raportu z zawartości certyfikatu", status: ResultStatusType.Fail, priority: LogPriorityType.Medium, type: UserType.Inspector)] FailGenerateCertificateRequestReport = 29,

        [EventType(name: "Wygenerowanie i pobranie pliku Protokołu przekazania komponentów", status: ResultStatusType.Success, priority: LogPriorityType.Medium, type: UserType.Inspector)] SuccessGenerateComponentsProtocol = 30,

        [EventType(name: "Niepowodzenie operacji wygenerowania i pobrania pliku Protokołu przekazania komponentów", status: ResultStatusType.Fail, priority: LogPriorityType.Medium, type: UserType.Inspector)] FailGenerateComponentsProtocol = 31,

        [EventType(name: "Wygenerowanie i pobranie pliku Protokołu archiwum", status: ResultStatusType.Success, priority: LogPriorityType.Medium, type: UserType.Inspector)] SuccessGenerateArchiveProtocol = 32,

        [EventType(name: "Niepowodzenie operacji wygenerowania i pobrania pliku Protokołu archiwum", status: ResultStatusType.Fail, priority: LogPriorityType.Medium, type: UserType.Inspector)] FailGenerateArchiveProtocol = 33,

        [EventType(name: "Wygenerowanie i pobranie pliku Umowy Subskrybenta", status: ResultStatusType.Success, priority: LogPriorityType.Medium, type: UserType.Inspector)] SuccessGenerateSubscriptionAgreement = 34,

        [EventType(name: "Niepowodzenie operacji wygenerowania i pobrania pliku Umowy Subskrybenta", status: ResultStatusType.Fail, priority: LogPriorityType.Medium, type: UserType.Inspector)] FailGenerateSubscriptionAgreement = 35,

        [EventType(name: "Usunięcie Raportu z zawartości certyfikatu, Protokołu przekazania komponentów, Umowy Subskrybenta", status: ResultStatusType.Success, priority: LogPriorityType.Medium, type: UserType.Inspector)] SuccessRemoveAttachments = 36,

        [EventType(name: "Niepowodzenie operacji usunięcia Raportu z zawartości certyfikatu, Protokołu przekazania komponentów i Umowy Subskrybenta", status: ResultStatusType.Fail, priority: LogPriorityType.Medium, type: UserType.Inspector)] FailRemoveAttachments = 37,

        /// <summary>
        /// Deactivation and password reset both fall under System. The deactivation pair is Medium
        /// and the reset pair High, so the two differ in priority although they share an owner.
        /// </summary>
        [EventType(name: "Dezaktywacja konta", status: ResultStatusType.Success, priority: LogPriorityType.Medium, type: UserType.System)] SuccessDeactivated = 38,

        [EventType(name: "Niepowodzenie operacji dezaktywacji konta", status: ResultStatusType.Fail, priority: LogPriorityType.Medium, type: UserType.System)] FailDeactivate = 39,

        [EventType(name: "Reset hasła", status: ResultStatusType.Success, priority: LogPriorityType.High, type: UserType.System)] SuccessResetPassword = 40,

        [EventType(name: "Niepowodzenie operacji resetu hasła", status: ResultStatusType.Fail, priority: LogPriorityType.High, type: UserType.System)] FailResetPassword = 41,

        /// <summary>
        /// The framework-agreement pairs for generate, download and delete are all System-owned at
        /// Medium priority. Each step of the agreement's lifecycle therefore gets its own success
        /// and failure member.
        /// </summary>
        [EventType(name: "Wygenerowanie pliku Umowy ramowej", status: ResultStatusType.Success, priority: LogPriorityType.Medium, type: UserType.System)] SuccessGenerateAgreement = 42,

        [EventType(name: "Niepowodzenie operacji generowania pliku Umowy ramowej", status: ResultStatusType.Fail, priority: LogPriorityType.Medium, type: UserType.System)] FailGenerateAgreement = 43,

        [EventType(name: "Pobranie pliku Umowy ramowej", status: ResultStatusType.Success, priority: LogPriorityType.Medium, type: UserType.System)] SuccessDownloadAgreement = 44,

        [EventType(name: "Niepowodzenie operacji pobrania pliku Umowy ramowej", status: ResultStatusType.Fail, priority: LogPriorityType.Medium, type: UserType.System)] FailDownloadAgreement = 45,

        [EventType(name: "Usunięcie pliku niepodpisanej Umowy ramowej", status: ResultStatusType.Success, priority: LogPriorityType.Medium, type: UserType.System)] SuccessDeleteAgreement = 46,

        [EventType(name: "Niepowodzenie operacji usunięcia pliku niepodpisanej Umowy ramowej", status: ResultStatusType.Fail, priority: LogPriorityType.Medium, type: UserType.System)] FailDeleteAgreement = 47,

        /// <summary>
        /// Each of the three logger-start pairs (security, business, application) uses one name for
        /// both outcomes. Only the ResultStatusType separates the Success member from the Fail
        /// member in each pair.
        /// </summary>
        [EventType(name: "Logi bezpieczeństwa: zapis poziomu logowania", status: ResultStatusType.Success, priority: LogPriorityType.Medium, type: UserType.System)] SucccessSecurityLoggerStart = 48,

        [EventType(name: "Logi bezpieczeństwa: zapis poziomu logowania", status: ResultStatusType.Fail, priority: LogPriorityType.Medium, type: UserType.System)] FailSecurityLoggerStart = 49,

        [EventType(name: "Logi biznesowe: zapis poziomu logowania", status: ResultStatusType.Success, priority: LogPriorityType.Medium, type: UserType.System)] SucccessBusinessLoggerStart = 50,

        [EventType(name: "Logi biznesowe: zapis poziomu logowania", status: ResultStatusType.Fail, priority: LogPriorityType.Medium, type: UserType.System)] FailBusinessLoggerStart = 51,

        [EventType(name: "Logi aplikacji: zapis poziomu logowania", status: ResultStatusType.Success, priority: LogPriorityType.Medium, type: UserType.System)] SucccessApplicationLoggerStart = 52,

        [EventType(name: "Logi aplikacji: zapis poziomu logowania", status: ResultStatusType.Fail, priority: LogPriorityType.Medium, type: UserType.System)] FailApplicationLoggerStart = 53,

        /// <summary>
        /// This certificate-embedding failure has no matching Success member, so a successful
        /// embedding has no event of its own here. The receiving pair that follows covers a
        /// separate step of the certificate flow.
        /// </summary>
        [EventType(name: "Niepowodzenie operacji osadzania certyfikatu", status: ResultStatusType.Fail, priority: LogPriorityType.Medium, type: UserType.System)] InspectorUploadCertificateFail = 54,

        [EventType(name: "Odebranie certyfikatu z EJBCA", status: ResultStatusType.Success, priority: LogPriorityType.Medium, type: UserType.System)] SuccessReceivingCertificateFromEJBCA = 55,

        [EventType(name: "Niepowodzenie operacji odbioru certyfikatu z EJBCA", status: ResultStatusType.Fail, priority: LogPriorityType.Medium, type: UserType.System)] FailReceivingCertificateFromEJBCA = 56,

        /// <summary>
        /// The access-permission and payment-redirect pairs are High priority under System. They
        /// rank with logins and password changes rather than with document events.
        /// </summary>
        [EventType(name: "Niepowodzenie próby dostępu do zasobu", status: ResultStatusType.Fail, priority: LogPriorityType.High, type: UserType.System)] FailAccessPermission = 57,

        [EventType(name: "Powodzenie próby dostępu do zasobu", status: ResultStatusType.Success, priority: LogPriorityType.High, type: UserType.System)] SuccessAccessPermission = 58,

        [EventType(name: "Niepowodzenie operacji przekierowania do zewnętrznego systemu płatności", status: ResultStatusType.Fail, priority: LogPriorityType.High, type: UserType.System)] FailRedirectToPaymentSystem = 59,

        [EventType(name: "Przekierowanie do zewnętrznego systemu płatności", status: ResultStatusType.Success, priority: LogPriorityType.High, type: UserType.System)] SuccessRedirectToPaymentSystem = 60,

        /// <summary>
        /// SuccessLogOff has no Fail counterpart, so logging off can only be recorded as a success.
        /// </summary>
        [EventType(name: "Wylogowanie się z EVSABEX", status: ResultStatusType.Success, priority: LogPriorityType.High, type: UserType.System)] SuccessLogOff = 61,

        [EventType(name: "Nieudana próba zalogowania do EVSABEX certyfikatem", status: ResultStatusType.Fail, priority: LogPriorityType.High, type: UserType.Administrator)] FailLoginAdministrator = 62,

        [EventType(name: "Zalogowanie do EVSABEX certyfikatem", status: ResultStatusType.Success, priority: LogPriorityType.High, type: UserType.Administrator)] SuccessLoginAdministrator = 63,

        /// <summary>
        /// The four existing-account registration members share one name and vary on two axes.
        /// Outcome sets the priority: Medium for Success, High for Fail. Account kind sets the
        /// owner: CompanyAdmin or PrivateClient. Picking the right member needs both facts, e.g. a
        /// failed private attempt maps to value 67.
        /// </summary>
        [EventType(name: "Próba rejestracji konta istniejącego", status: ResultStatusType.Success, priority: LogPriorityType.Medium, type: UserType.CompanyAdmin)] SuccessExixstingAccountRegistrationCompany = 64,

        [EventType(name: "Próba rejestracji konta istniejącego", status: ResultStatusType.Success, priority: LogPriorityType.Medium, type: UserType.PrivateClient)] SuccessExixstingAccountRegistrationPrivate = 65,

        [EventType(name: "Próba rejestracji konta istniejącego", status: ResultStatusType.Fail, priority: LogPriorityType.High, type: UserType.CompanyAdmin)] FailExixstingAccountRegistrationCompany = 66,

        [EventType(name: "Próba rejestracji konta istniejącego", status: ResultStatusType.Fail, priority: LogPriorityType.High, type: UserType.PrivateClient)] FailExixstingAccountRegistrationPrivate = 67,

        /// <summary>
        /// These two members are a generation-only counterpart of the Inspector
        /// generate-and-download pair at values 34 and 35, owned by CompanySubscriber, so the
        /// acting role decides which pair is logged. Value 69 is the last one; giving a new member
        /// the next explicit number keeps the range free of gaps.
        /// </summary>
        [EventType(name: "Niepowodzenie operacji wygenerowania pliku Umowy Subskrybenta", status: ResultStatusType.Fail, priority: LogPriorityType.Medium, type: UserType.CompanySubscriber)] FailGenerateSubscriptionAgreementCompanySubscriber = 68,

        [EventType(name: "Wygenerowanie pliku Umowy Subskrybenta", status: ResultStatusType.Success, priority: LogPriorityType.Medium, type: UserType.CompanySubscriber)] SuccessGenerateSubscriptionAgreementCompanySubscriber = 69
    }
}
