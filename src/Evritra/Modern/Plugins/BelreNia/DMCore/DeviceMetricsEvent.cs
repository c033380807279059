using System.Collections.Generic;

namespace Evritra.Modern.Plugins.BelreNia.DMCore
{
    /// <summary>
    /// One metric event: where it is filed (category, subcategory), its name and its values.
    /// </summary>
    public sealed class DeviceMetricsEvent
    {
        public DeviceMetricsEvent(string category, string subcategory, string name, Dictionary<string, string> customInfo)
        {
            Category = category;
            Subcategory = subcategory;
            Name = name;
            CustomInfo = customInfo;
        }

        public string Category { get; private set; }

        public string Subcategory { get; private set; }

        public string Name { get; private set; }

        public Dictionary<string, string> CustomInfo { get; private set; }
    }
}
