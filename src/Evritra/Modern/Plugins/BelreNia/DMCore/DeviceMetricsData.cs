using System.Collections.Generic;

namespace Evritra.Modern.Plugins.BelreNia.DMCore
{
    /// <summary>
    /// What a module hands the host: its events, and a return code (0 when they are due to be sent).
    /// </summary>
    public sealed class DeviceMetricsData
    {
        public List<DeviceMetricsEvent> Events { get; set; }

        public int ReturnCode { get; set; }
    }
}
