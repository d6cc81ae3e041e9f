/*
 * Wraps an NLog logger to write one line per call: the class and method names, the parameters
 * flattened by ReflectionHelper.GetLogProperties, and a level tag before the message. The Ui
 * methods skip formatting and only prefix text coming from the GUI. Each method writes exactly one
 * entry at the level its name gives.
 */
using NLog;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Logger.Helpers;
using DORLARIA.EVSABEX.ClientCardConnector.Common.Logger.Services;
using System;

namespace DORLARIA.EVSABEX.ClientCardConnector.Common.Logger.Services
{
    public class LoggerService : ILoggerService
    {
        private readonly NLog.ILogger _logger;

        public LoggerService(NLog.ILogger logger)
        {
            _logger = logger;
        }

        public void Error(string className, string methodName, Exception exception, params object[] parameters)
        {
            // Logs exception.ToString(), which includes type, message and stack trace; a null
            // exception throws NullReferenceException here.
            Error(className, methodName, exception.ToString(), parameters);
        }

        public void Error(string className, string methodName, string message, object[] parameters = null)
        {
            var param = ReflectionHelper.GetLogProperties(parameters);
            // Example: Error("Card", "Read", "timeout", new object[] { 3 }) writes "Card.Read(3,
            // ). ERROR: timeout".
            _logger.Error(className + "." + methodName + "(" + param + "). ERROR: " + message);
        }

        public void Info(string className, string methodName, string message, object[] parameters = null)
        {
            var param = ReflectionHelper.GetLogProperties(parameters);
            // Info and Error put parameters inside the parentheses; with no parameters the text
            // reads "CALL: A.B(). INFO: msg".
            _logger.Info("CALL: " + className + "." + methodName + "(" + param + "). INFO: " + message);
        }

        public void Info(string className, string methodName, object[] parameters = null)
        {
            var param = ReflectionHelper.GetLogProperties(parameters);
            _logger.Info("CALL: " + className + "." + methodName + "(" + param + ")");
        }

        public void Debug(string className, string methodName, string message, object[] parameters = null)
        {
            var param = ReflectionHelper.GetLogProperties(parameters);
            // Debug places parameters after the message under PARAMS instead of inside the
            // parentheses.
            _logger.Debug("CALL: " + className + "." + methodName + "(). " + "INFO: " + message + ". PARAMS: " + param);
        }

        public void Debug(string className, string methodName, object[] parameters = null)
        {
            var param = ReflectionHelper.GetLogProperties(parameters);
            // This overload drops the parentheses entirely, giving "CALL: A.B. PARAMS: 1, ".
            _logger.Debug("CALL: " + className + "." + methodName + ". PARAMS: " + param);
        }

        public void Warn(string className, string methodName, string message, object[] parameters = null)
        {
            var param = ReflectionHelper.GetLogProperties(parameters);

            _logger.Warn(className + "." + methodName + "(" + param + "). WARNING: " + message);
        }

        public void ErrorUi(string message)
        {
            _logger.Error("ERROR from GUI: " + message);
        }

        public void WarnUi(string message)
        {
            _logger.Warn("WARN from GUI: " + message);
        }

        public void InfoUi(string message)
        {
            _logger.Info("INFO from GUI: " + message);
        }

        public void DebugUi(string message)
        {
            _logger.Debug("DEBUG from GUI: " + message);
        }
    }
}
