namespace ClockInClient.Win.Classes
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using log4net;
    using log4net.Appender;
    using log4net.Config;
    using log4net.Core;

    /// <summary>
    /// Logging manager class.
    /// </summary>
    public class LoggingManager
    {
        #region Fields

        /// <summary>
        /// Holds the loaded loggers.
        /// </summary>
        private static readonly IDictionary<string, ILog> _loggers = new Dictionary<string, ILog>();

        #endregion

        /// <summary>
        /// Gets ModuleName.
        /// </summary>
        private static string ModuleName => typeof(LoggingManager).Namespace;

        /// <summary>
        /// Log format method.
        /// </summary>
        /// <param name="provider"> The string value.</param>
        /// <param name="format"> Format for the message.</param>
        /// <param name="args"> The list of arguments.</param>
        private delegate void LogFormatMethod(IFormatProvider provider, string format, params object[] args);

        /// <summary>
        /// Log method.
        /// </summary>
        /// <param name="message"> Content for the message.</param>
        private delegate void LogMethod(string message);

        #region Debug

        /// <summary>
        /// Logging debugging information.
        /// </summary>
        /// <param name="module"> The name of the module.</param>
        /// <param name="message"> The string value.</param>
        public static void Debug(string module, string message)
        {
            // The logger comes from GetLogger, which may return the same logger for every module.
            ILog logger = GetLogger(module);
            if (logger.IsDebugEnabled)
            {
                SetupPropertiesAndLog(logger.Debug, message);
            }
        }

        /// <summary>
        /// Logging debugging information.
        /// </summary>
        /// <param name="module"> The name of the module.</param>
        /// <param name="message"> The string value.</param>
        /// <param name="args"> The list of arguments.</param>
        public static void DebugFormat(string module, string message, params object[] args)
        {
            ILog logger = GetLogger(module);
            if (logger.IsDebugEnabled)
            {
                SetupPropertiesAndLog(logger.Debug, string.Format(message, args));
            }
        }

        /// <summary>
        /// Logging debugging information.
        /// </summary>
        /// <param name="module"> The name of the module.</param>
        /// <param name="provider"> The string value.</param>
        /// <param name="format"> Format for the message.</param>
        /// <param name="args"> The list of arguments.</param>
        private void DebugFormat(string module, IFormatProvider provider, string format, params object[] args)
        {
            ILog logger = GetLogger(module);
            if (logger.IsDebugEnabled)
            {
                SetupPropertiesAndLogFormat(logger.DebugFormat, provider, format, args);
            }
        }

        #endregion

        #region Info

        /// <summary>
        /// Logging information.
        /// </summary>
        /// <param name="module"> The name of the module.</param>
        /// <param name="message"> The string value.</param>
        public static void Info(string module, string message)
        {
            ILog logger = GetLogger(module);
            if (logger.IsInfoEnabled)
            {
                SetupPropertiesAndLog(logger.Info, message);
            }
        }

        /// <summary>
        /// Logging information.
        /// </summary>
        /// <param name="module"> The name of the module.</param>
        /// <param name="provider"> The string value.</param>
        /// <param name="format"> Format for the message.</param>
        /// <param name="args"> The list of arguments.</param>
        private void InfoFormat(string module, IFormatProvider provider, string format, params object[] args)
        {
            ILog logger = GetLogger(module);
            if (logger.IsInfoEnabled)
            {
                SetupPropertiesAndLogFormat(logger.InfoFormat, provider, format, args);
            }
        }

        /// <summary>
        /// Logging information.
        /// </summary>
        /// <param name="module"> The name of the module.</param>
        /// <param name="message"> The string value.</param>
        /// <param name="args"> The list of arguments.</param>
        public static void InfoFormat(string module, string message, params object[] args)
        {
            ILog logger = GetLogger(module);
            if (logger.IsInfoEnabled)
            {
                SetupPropertiesAndLog(logger.Info, string.Format(message, args));
            }
        }

        #endregion

        #region Warn

        /// <summary>
        /// Logging warining message.
        /// </summary>
        /// <param name="module"> The name of the module.</param>
        /// <param name="message"> The string value.</param>
        public static void Warn(string module, string message)
        {
            ILog logger = GetLogger(module);
            if (logger.IsWarnEnabled)
            {
                SetupPropertiesAndLog(logger.Warn, message);
            }
        }

        /// <summary>
        /// Logging warining message.
        /// </summary>
        /// <param name="module"> The name of the module.</param>
        /// <param name="provider"> The string value.</param>
        /// <param name="format"> Format for the message.</param>
        /// <param name="args"> The list of arguments.</param>
        private void WarnFormat(string module, IFormatProvider provider, string format, params object[] args)
        {
            ILog logger = GetLogger(module);
            if (logger.IsWarnEnabled)
            {
                SetupPropertiesAndLogFormat(logger.WarnFormat, provider, format, args);
            }
        }

        #endregion

        #region Exceptions

        /// <summary>
        /// Logging errors.
        /// </summary>
        /// <param name="module"> The name of the module.</param>
        /// <param name="message"> The string value.</param>
        public static void Error(string module, string message)
        {
            ILog logger = GetLogger(module);
            if (logger.IsErrorEnabled)
            {
                SetupPropertiesAndLog(logger.Error, message);
            }
        }

        /// <summary>
        /// Logging exceptions.
        /// </summary>
        /// <param name="module"> The name of the module.</param>
        /// <param name="methodName"> The name of the method.</param>
        /// <param name="e"> The exception.</param>
        public static void Exception(string module, string methodName, Exception e)
        {
            // provjeri da li imam Log4Net objekt
            ILog logger = GetLogger(module);

            if (logger.IsErrorEnabled)
            {
                // Ispšualaj samo ako je customer preferecija da se loga Error poruke
                StringBuilder strBuilder = new StringBuilder();
                // The message, the stack trace, then each inner exception's message are logged as
                // one entry; inner stack traces are not included.
                strBuilder.AppendLine("Method " + methodName + " throw the excepption");
                strBuilder.AppendLine(e.Message);
                strBuilder.AppendLine(e.StackTrace);

                Exception tmpException = e;

                while (tmpException.InnerException != null)
                {
                    tmpException = tmpException.InnerException;
                    strBuilder.AppendLine(tmpException.Message);
                }

                SetupPropertiesAndLog(logger.Error, strBuilder.ToString());
            }

            // Error-enabled alone is enough to also log the stack trace at Debug level; whether it
            // is written still depends on the logger's level.
            if (logger.IsDebugEnabled || logger.IsErrorEnabled)
            {
                SetupPropertiesAndLog(logger.Debug, e.StackTrace);
            }
        }

        /// <summary>
        /// Logging error messges.
        /// </summary>
        /// <param name="module"> The name of the module.</param>
        /// <param name="provider"> The string value.</param>
        /// <param name="format"> Format for the message.</param>
        /// <param name="args"> The list of arguments.</param>
        private void ErrorFormat(string module, IFormatProvider provider, string format, params object[] args)
        {
            ILog logger = GetLogger(module);
            if (logger.IsErrorEnabled)
            {
                SetupPropertiesAndLogFormat(logger.ErrorFormat, provider, format, args);
            }
        }

        #endregion

        #region Fatal

        /// <summary>
        /// Logging fatal messages.
        /// </summary>
        /// <param name="module"> The name of the module.</param>
        /// <param name="message"> The string value.</param>
        public static void Fatal(string module, string message)
        {
            ILog logger = GetLogger(module);
            if (logger.IsFatalEnabled)
            {
                SetupPropertiesAndLog(logger.Fatal, message);
            }
        }

        /// <summary>
        /// Logging fatal messages.
        /// </summary>
        /// <param name="module"> The name of the module.</param>
        /// <param name="provider"> The string value.</param>
        /// <param name="format"> Format for the message.</param>
        /// <param name="args"> The list of arguments.</param>
        private void FatalFormat(string module, IFormatProvider provider, string format, params object[] args)
        {
            ILog logger = GetLogger(module);
            if (logger.IsFatalEnabled)
            {
                SetupPropertiesAndLogFormat(logger.FatalFormat, provider, format, args);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Initialize properties and log message.
        /// </summary>
        /// <param name="logMethod"> The method to be initialized.</param>
        /// <param name="message"> The string value.</param>
        private static void SetupPropertiesAndLog(LogMethod logMethod, string message)
        {
            // Only forwards the call; no properties are set before logging.
            logMethod(message);
        }

        /// <summary>
        /// Initialize properties and log message.
        /// </summary>
        /// <param name="logMethod"> The method to be initialized.</param>
        /// <param name="provider"> The string value.</param>
        /// <param name="format"> Format for the message.</param>
        /// <param name="args"> The list of arguments.</param>
        private static void SetupPropertiesAndLogFormat(LogFormatMethod logMethod, IFormatProvider provider, string format, params object[] args)
        {
            logMethod(provider, format, args);
        }

        #endregion

        #region Logger
        /// <summary>
        /// Get logger.
        /// </summary>
        /// <param name="module"> The module name.</param>
        private static ILog GetLogger(string module)
        {
            // check log4net repository
            ILog wildcardLogger = log4net.LogManager.Exists("*");
            if (wildcardLogger != null)
            {
                return wildcardLogger;
            }

            // if we already have log for this module - no need create a new one
            if (_loggers.ContainsKey(module))
            {
                return _loggers[module];
            }

            // create a logger object for the module
            ILog logger = log4net.LogManager.GetLogger(module);
            _loggers[module] = logger;

            return logger;
        }

        private static string GetCurrentFileName()
        {
            // Only the first FileAppender in the repository is used; with none configured the name
            // is empty.
            FileAppender fileAppender = log4net.LogManager.GetRepository().GetAppenders().OfType<FileAppender>().FirstOrDefault();
            if (fileAppender == null)
            {
                return string.Empty;
            }

            return fileAppender.File;
        }

        public static string GetCurrentLogFileContent(bool purgeFile = false)
        {
            string fileName = GetCurrentFileName();
            // Shutdown closes the appenders so the log file is no longer held open while it is
            // read or deleted.
            log4net.LogManager.Shutdown();

            // An empty file name, when no FileAppender exists, makes ReadAllText throw; logging is
            // reconfigured all the same.
            string content;
            try
            {
                content = File.ReadAllText(fileName);

                if (purgeFile && File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
            finally
            {
                // Reconfiguration always reads log4net.config from the entry assembly's directory,
                // whatever configuration was used before.
                XmlConfigurator.Configure(new System.IO.FileInfo(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\log4net.config"));
                Info(ModuleName, "Log4net restarted after reading the log file.");
            }

            return content;
        }

        public static void DeleteCurrentLogFile()
        {
            string fileName = GetCurrentFileName();
            log4net.LogManager.Shutdown();

            // If deletion fails the exception propagates, after logging is reconfigured.
            try
            {
                File.Delete(fileName);
            }
            finally
            {
                XmlConfigurator.Configure(new System.IO.FileInfo(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\log4net.config"));
                Info(ModuleName, "Log4net restarted after deleting log file.");
            }
        }
        #endregion
    }
}
