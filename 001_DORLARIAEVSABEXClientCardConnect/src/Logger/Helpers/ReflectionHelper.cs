/*
 * Turns method arguments into one log string: strings and value types print via ToString, other
 * objects print their ToString followed by their public non-indexed properties in parentheses.
 * LoggerService passes each call's parameters here, and SensitiveDataAttribute hides a property
 * from the output.
 */
namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Logger.Helpers
{
    using Attributes;
    using System.Reflection;
    using System.Text;

    public static class ReflectionHelper
    {
        /// <summary>
        /// The get log properties.
        /// </summary>
        /// <param name="args">
        /// The args.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string GetLogProperties(params object[] args)
        {
            // LoggerService passes null when a caller omits parameters; that yields an empty list
            // inside the parentheses.
            if (args == null)
            {
                return string.Empty;
            }

            var logMessage = new StringBuilder();
            foreach (object logItem in args)
            {
                // A null argument still writes its separator, so later arguments keep their
                // positions.
                if (logItem == null)
                {
                    logMessage.Append(", ");
                    continue;
                }

                if (logItem.GetType().IsValueType || logItem is string)
                {
                    // Each argument ends with ", ", so the arguments ("abc", 5) give "abc, 5, ".
                    logMessage.Append($"{logItem}, ");
                }
                else
                {
                    PropertyInfo[] type = logItem.GetType().GetProperties();
                    // For a class without a ToString override this prints the full type name, e.g.
                    // "Ns.Dto = (A=1, B=x), ".
                    logMessage.Append($"{logItem} = (");
                    LogProperty(type, logMessage, logItem);
                    logMessage.Append("), ");
                }
            }

            return logMessage.ToString();
        }

        /// <summary>
        /// The log property.
        /// </summary>
        /// <param name="properties">
        /// The properties.
        /// </param>
        /// <param name="logMessage">
        /// The log message.
        /// </param>
        /// <param name="logItem">
        /// The log item.
        /// </param>
        private static void LogProperty(PropertyInfo[] properties, StringBuilder logMessage, object logItem)
        {
            for (int i = 0; i < properties.Length; i++)
            {
                PropertyInfo property = properties[i];
                var siAttribute = property.GetCustomAttribute(typeof(SensitiveDataAttribute));
                if (siAttribute != null)
                {
                    continue;
                }
                string name = property.Name;
                // Indexers need arguments to be read, so they are skipped.
                if (property.GetIndexParameters().Length == 0)
                {
                    // Null values print as empty, e.g. "Name=", and nested objects are not
                    // expanded.
                    object value = property.GetValue(logItem) ?? string.Empty;

                    logMessage.Append(i == properties.Length - 1 ? $"{name}={value}" : $"{name}={value}, ");
                }
            }
        }
    }
}
