/*
 * Roles an event can belong to, numbered 0 to 9 without gaps, each with a Polish display label in
 * its Description attribute. None is zero, so it is the value default(UserType) yields, and it
 * carries the label Brak.
 */
using System.ComponentModel;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Logger.Enums
{
    public enum UserType
    {
        [Description("Brak")]
        None = 0,

        [Description("Klient prywatny")]
        PrivateClient = 1,

        [Description("Administrator konta firmowego")]
        CompanyAdmin = 2,

        [Description("Inspektor")]
        Inspector = 3,

        [Description("System")]
        System = 4,

        [Description("Upoważniony do zamówień")]
        CompanyOrder = 5,

        [Description("Subskrybent")]
        CompanySubscriber = 6,

        [Description("Operator infolinii")]
        HelplineOperator = 7,

        [Description("Inspektor archiwum")]
        ArchiveInspector = 8,

        [Description("Administrator")]
        Administrator = 9
    }
}
