/*
 * Marker for properties that ReflectionHelper.LogProperty leaves out of log text.
 */
namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Logger.Attributes
{
    using System;

    [AttributeUsage(AttributeTargets.Property)]
    public class SensitiveDataAttribute : Attribute
    {
    }
}
