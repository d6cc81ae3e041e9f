namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Logger.Attributes
{
    using Enums;
    using System;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// The any log event attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EventTypeAttribute : Attribute
    {
        /// <summary>
        /// The _status.
        /// </summary>
        private readonly ResultStatusType _status;

        /// <summary>
        /// The _log priority.
        /// </summary>
        private readonly LogPriorityType _logPriority;

        /// <summary>
        /// The _user type.
        /// </summary>
        private readonly UserType _userType;

        /// <summary>
        /// Initializes a new instance of the <see cref="EventTypeAttribute"/> class.
        /// </summary>
        /// <param name="name">
        /// The description.
        /// </param>
        /// <param name="status">
        /// The status.
        /// </param>
        /// <param name="priority">
        /// The log priority.
        /// </param>
        /// <param name="type">
        /// The user Type.
        /// </param>
        public EventTypeAttribute(
            string name,
            ResultStatusType status,
            LogPriorityType priority,
            UserType type = Enums.UserType.System)
        {
            // The enum arguments are stored raw and resolved to their Description text when read.
            Description = name;
            _status = status;
            _logPriority = priority;
            _userType = type;
        }

        /// <summary>
        /// Gets the user type.
        /// </summary>
        public string UserType => GetAttributeByEnum<DescriptionAttribute>(_userType).Description;

        /// <summary>
        /// Gets the description.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Gets the result status description.
        /// </summary>
        public string ResultStatus => GetAttributeByEnum<DescriptionAttribute>(_status).Description;

        /// <summary>
        /// Gets the operation log priority.
        /// </summary>
        public string LogPriority => GetAttributeByEnum<DescriptionAttribute>(_logPriority).Description;

        /// <summary>
        /// The get.
        /// </summary>
        /// <param name="eventType">
        /// The event type.
        /// </param>
        /// <returns>
        /// The <see cref="T:EventTypeAttribute"/>.
        /// </returns>
        public static EventTypeAttribute Get(EventType eventType)
        {
            return GetAttributeByEnum<EventTypeAttribute>(eventType);
        }

        /// <summary>
        /// The get attribute by enum.
        /// </summary>
        /// <param name="enumValue">
        /// The enum Value.
        /// </param>
        /// <typeparam name="T">
        /// t param
        /// </typeparam>
        /// <returns>
        /// The <see cref="T"/>.
        /// </returns>
        private static T GetAttributeByEnum<T>(Enum enumValue)
            where T : Attribute
        {
            string memberName = Enum.GetName(enumValue.GetType(), enumValue);
            return (T)enumValue.GetType()
                .GetMember(memberName)
                .First()
                .GetCustomAttributes(typeof(T), false)
                .FirstOrDefault();
        }
    }
}
