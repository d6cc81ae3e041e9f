/*
 * Outcome of a logged event. Success and Fail describe as SUCCESS and FAIL, while None describes
 * as its own name.
 */
using System.ComponentModel;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Logger.Enums
{
    public enum ResultStatusType
    {
        [Description(nameof(ResultStatusType.None))]
        None = 0,

        [Description("SUCCESS")]
        Success = 1,

        [Description("FAIL")]
        Fail = 2
    }
}
