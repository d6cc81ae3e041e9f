using System;
using System.ComponentModel;
using System.Reflection;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Logger.Helpers
{
    /// <summary>
    /// Logger copy of the description lookup: gives the Description attribute, or the member name
    /// when there is none.
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// Method allows get description attribute attached for enum.
        /// If there is no description -> name of enum value is returned.
        /// </summary>
        /// <param name="en">enum with description attribute</param>
        /// <returns></returns>
        public static string GetDescription(Enum en)
        {
            MemberInfo[] memInfo = en.GetType().GetMember(en.ToString());

            if (memInfo.Length > 0)
            {
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

                if (attrs.Length > 0)
                    return ((DescriptionAttribute)attrs[0]).Description;
            }

            return en.ToString();
        }
    }
}
