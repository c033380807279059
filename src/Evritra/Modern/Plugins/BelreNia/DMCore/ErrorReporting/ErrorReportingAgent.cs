using System.Collections.Generic;
using Evritra.Modern.Utilities.Services.Logging;

namespace Evritra.Modern.Plugins.BelreNia.DMCore.ErrorReporting
{
    /// <summary>
    /// Collects the numeric error codes of one module, in the order they were logged.
    /// </summary>
    public sealed class ErrorReportingAgent
    {
        private readonly string moduleName;
        private readonly List<int> errors = new List<int>();

        public ErrorReportingAgent(string moduleName)
        {
            this.moduleName = moduleName;
        }

        public IReadOnlyList<int> Errors
        {
            get { return errors; }
        }

        public void LogError(int code)
        {
            errors.Add(code);
            Logger.Log(Logger.LogSeverity.Error, "{0}: error code {1}", moduleName, code);
        }
    }
}
