using DORLARIA.EVSABEX.ClientCardConnector.Common.Logger.Enums;
using System;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Logger.Services
{
    /// <summary>
    /// Service used for logging
    /// </summary>
    public interface ILoggerService
    {
        /// <summary>
        /// Technical exception log - Error
        /// </summary>
        /// <param name="className">Class name</param>
        /// <param name="methodName">Method name</param>
        /// <param name="exception">Exception</param>
        /// <param name="parameters">Required access method parameters</param>
        void Error(string className, string methodName, Exception exception, params object[] parameters);

        /// <summary>
        /// Technical exception log - Error
        /// </summary>
        /// <param name="className">Class name</param>
        /// <param name="methodName">Method name</param>
        /// <param name="message">Event name/explanation</param>
        /// <param name="parameters">Required access method parameters</param>
        void Error(string className, string methodName,  string message, object[] parameters = null);

        /// <summary>
        /// Technical exception log - Info
        /// </summary>
        /// <param name="className">Class name</param>
        /// <param name="methodName">Method name</param>
        /// <param name="message">Event name/explanation</param>
        void Info(string className, string methodName, string message, object[] parameters = null);

        /// <summary>
        /// Technical exception log - Info
        /// </summary>
        /// <param name="className">Class name</param>
        /// <param name="methodName">Method name</param>
        void Info(string className, string methodName, object[] parameters = null);

        /// <summary>
        /// Technical exception log - Debug
        /// </summary>
        /// <param name="className">Class name</param>
        /// <param name="methodName">Method name</param>
        /// <param name="message">Event name/explanation</param>
        void Debug(string className, string methodName, string message, object[] parameters = null);

        /// <summary>
        /// Technical exception log - Debug
        /// </summary>
        /// <param name="className">Class name</param>
        /// <param name="methodName">Method name</param>
        void Debug(string className, string methodName, object[] parameters = null);

        /// <summary>
        /// Technical exception log - Warning
        /// </summary>
        /// <param name="className">Class name</param>
        /// <param name="methodName">Method name</param>
        /// <param name="message">Event name/explanation</param>
        void Warn(string className, string methodName, string message, object[] parameters = null);

        /// <summary>
        /// UI error exception log - Error
        /// </summary>
        /// <param name="message">User-defined error explanation</param>
        void ErrorUi(string message);

        /// <summary>
        /// UI error exception log - Warning
        /// </summary>
        /// <param name="message">User-defined error explanation</param>
        void WarnUi(string message);

        /// <summary>
        /// UI error exception log - Info
        /// </summary>
        /// <param name="message">User-defined error explanation</param>
        void InfoUi(string message);

        /// <summary>
        /// UI error exception log - Debug
        /// </summary>
        /// <param name="message">User-defined error explanation</param>
        void DebugUi(string message);
    }
}
