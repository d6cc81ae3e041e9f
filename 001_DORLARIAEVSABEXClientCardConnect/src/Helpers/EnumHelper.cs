using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Helpers
{
    /// <summary>
    /// Looks up enum values by their Description attribute, falling back to the member name when a
    /// value has none.
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        ///             Method allows get description attribute attached for enum.
        ///             If there is no description -> name of enum value is returned.
        /// </summary>
        /// <param name="en">enum with description attribute</param>
        /// <returns></returns>
        public static string GetDescription(Enum en)
        {
            // A value that matches no named member (an undefined number, or a combination of
            // flags) gives no member here, so its ToString text is returned unchanged.
            var memInfo = en.GetType().GetMember(en.ToString());
            if (memInfo.Length > 0)
            {
                var attrs = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

                if (attrs.Length > 0)
                    return ((DescriptionAttribute) attrs[0]).Description;
            }

            return en.ToString();
        }

        /// <summary>
        ///             Method allows get all values as string from enum type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<string> GetAllEnumNames(Type type)
        {
            var enumValues = new List<string>();

            string[] enumNames = Enum.GetNames(type);
            foreach (string enumName in enumNames)
            {
                var enu = (Enum) Enum.Parse(type, enumName);
                enumValues.Add(GetDescription(enu));
            }

            return enumValues;
        }

        /// <summary>
        ///             Method allows get number of values for selected enum type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static int GetNumberOfEnumValues(Type type)
        {
            var values = Enum.GetValues(type);
            return values.Length;
        }

        /// <summary>
        ///             Method allows get enum by specified ID
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="enumId"></param>
        /// <returns></returns>
        public static T GetEnumById<T>(int enumId)
        {
            return (T) Enum.ToObject(typeof(T), enumId);
        }

        /// <summary>
        ///             Method allows get enum by specified Name
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="enumCode"></param>
        /// <returns></returns>
        public static T GetEnumByName<T>(string enumCode)
        {
            return (T) Enum.Parse(typeof(T), enumCode);
        }

        /// <summary>
        ///             Method allows get enum by specified Description
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="description"></param>
        /// <returns></returns>
        public static T GetValueFromDescription<T>(string description)
        {
            var type = typeof(T);
            if (!type.IsEnum)
                throw new InvalidOperationException();

            // GetFields also returns the instance value__ field, but it has no Description and its
            // name is never a sensible input, so the loop effectively only matches members.
            foreach (var field in type.GetFields())
            {
                if (Attribute.GetCustomAttribute(field,
                        typeof(DescriptionAttribute)) is DescriptionAttribute attribute)
                {
                    if (attribute.Description == description)
                        return (T) field.GetValue(null);
                }
                else
                {
                    if (field.Name == description)
                        return (T) field.GetValue(null);
                }
            }

            // The error message is in Polish, matching the user-facing texts elsewhere in this
            // library.
            throw new ArgumentException("Wartość " + description + " nie została znaleziona.", nameof(description));
        }
    }
}
