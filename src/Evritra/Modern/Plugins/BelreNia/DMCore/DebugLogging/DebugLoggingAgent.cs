using Evritra.Modern.Utilities.Services.Logging;

namespace Evritra.Modern.Plugins.BelreNia.DMCore.DebugLogging
{
    /// <summary>
    /// Debug messages of a module; they reach the log only when debug mode is on.
    /// </summary>
    public sealed class DebugLoggingAgent
    {
        public enum Level
        {
            Debug,
            Info
        }

        private readonly bool enabled;

        public DebugLoggingAgent(bool enabled)
        {
            this.enabled = enabled;
        }

        public void LogDebug(Level level, string message)
        {
            if (enabled)
            {
                Logger.Log(Logger.LogSeverity.Info, "{0}: {1}", level, message);
            }
        }
    }
}
