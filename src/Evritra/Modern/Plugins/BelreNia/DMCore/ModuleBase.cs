using System.IO;
using System.Threading.Tasks;
using BelreNia.DMCore.SystemInformation;
using Evritra.Modern.Plugins.BelreNia.DMCore.DebugLogging;
using Evritra.Modern.Plugins.BelreNia.DMCore.DeviceMetricsSettings;
using Evritra.Modern.Plugins.BelreNia.DMCore.ErrorReporting;
using Evritra.Modern.Utilities.Services.Logging;

namespace Evritra.Modern.Plugins.BelreNia.DMCore
{
    /// <summary>
    /// Base of every metrics module: holds the agents that a module works through, and is what the
    /// host creates and asks for the module's metrics. The module's folder, the folder of the module
    /// assembly, holds its config and settings files.
    /// </summary>
    public abstract class ModuleBase
    {
        protected readonly DeviceMetricsSettingsAgent settingsAgent;
        protected readonly ErrorReportingAgent errorReportingAgent;
        protected readonly DebugLoggingAgent debugLoggingAgent;
        protected readonly SystemInformationAgent systemInformationAgent;

        /// <summary>
        /// Initializes a new instance of the ModuleBase class.
        /// </summary>
        /// <param name="moduleName">Name of the module.</param>
        /// <param name="isDebugMode">if set to <c>true</c>, debug messages are logged.</param>
        protected ModuleBase(string moduleName, bool isDebugMode)
        {
            settingsAgent = new DeviceMetricsSettingsAgent(Path.GetDirectoryName(typeof(ModuleBase).Assembly.Location));
            errorReportingAgent = new ErrorReportingAgent(moduleName);
            debugLoggingAgent = new DebugLoggingAgent(isDebugMode);
            systemInformationAgent = new SystemInformationAgent();
        }

        /// <summary>
        /// The error codes that the module logged, for the host to read.
        /// </summary>
        public ErrorReportingAgent ErrorReporting
        {
            get { return errorReportingAgent; }
        }

        /// <summary>
        /// The host's call: collects the module's metrics.
        /// </summary>
        public Task<DeviceMetricsData> CollectDeviceMetricsData()
        {
            return GetDeviceMetricsData();
        }

        /// <summary>
        /// Gathers the module's metrics; null when there is nothing to report.
        /// </summary>
        protected abstract Task<DeviceMetricsData> GetDeviceMetricsData();

        protected void LogMethodEntry(string methodName, bool logToDebug = false)
        {
            Log("Entered " + methodName, logToDebug);
        }

        protected void LogMethodExit(string methodName, bool logToDebug = false)
        {
            Log("Exited " + methodName, logToDebug);
        }

        private void Log(string message, bool logToDebug)
        {
            Logger.Log(Logger.LogSeverity.Info, message);
            if (logToDebug)
            {
                debugLoggingAgent.LogDebug(DebugLoggingAgent.Level.Debug, message);
            }
        }
    }
}
