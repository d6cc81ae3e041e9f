/*
 * Ranks log priority. Each Description is built with nameof, so its text always equals the member
 * name. High is numbered lower than Medium and Low.
 */
using System.ComponentModel;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Logger.Enums
{
    public enum LogPriorityType
    {
        [Description(nameof(LogPriorityType.None))]
        None = 0,

        [Description(nameof(LogPriorityType.High))]
        High = 1,

        [Description(nameof(LogPriorityType.Medium))]
        Medium = 2,

        [Description(nameof(LogPriorityType.Low))]
        Low = 3
    }
}
