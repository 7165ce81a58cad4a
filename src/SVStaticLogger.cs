/*
 * Holds a process-wide logger and level threshold in static fields. Entries are forwarded only
 * after SetLoggerInstance has been called and the entry's level passes the threshold.
 */
using NortaVia;

namespace BelraRel
{
    class SVStaticLogger
    {
        internal static void SetLoggerInstance(IGenericLogger a_GenericLoggerInstance)
        {
            genericLoggerInstance = a_GenericLoggerInstance;
        }

        internal static void SetLogLevel(LogLevel a_LogLevel)
        {
            logLevel = a_LogLevel;
        }

        internal static LogLevel GetLogLevel()
        {
            return logLevel;
        }

        /// <summary>
        /// Messages without a level are logged as Debug.
        /// </summary>
        internal static void AddLogEntry(string a_LogMessage)
        {
            AddLogEntry(a_LogMessage, LogLevel.Debug);
        }

        internal static void AddLogEntry(string a_LogMessage, LogLevel a_LogLevel)
        {
            // An entry passes when its level compares at or below the configured one in LogLevel's
            // underlying order. Without an instance, every entry is dropped.
            if (genericLoggerInstance != null && a_LogLevel <= logLevel)
            {
                genericLoggerInstance.AddLogEntry(a_LogMessage);
            }
        }

        private static IGenericLogger genericLoggerInstance = null;
        private static LogLevel logLevel = LogLevel.Debug;
    }
}
