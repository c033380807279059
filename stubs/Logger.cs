// Stand-in for the host's log (Evritra.Modern.Utilities.Services.Logging.Logger): writes each
// entry to standard error.
using System;

namespace Evritra.Modern.Utilities.Services.Logging
{
    public static class Logger
    {
        public enum LogSeverity
        {
            Info,
            Error
        }

        /// <summary>
        /// Logs the text; it is formatted with the args only when args are given.
        /// </summary>
        public static void Log(LogSeverity severity, string format, params object[] args)
        {
            string text = args != null && args.Length > 0 ? string.Format(format, args) : format;
            Console.Error.WriteLine("[{0}] {1}", severity, text);
        }
    }
}
