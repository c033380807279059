using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Evritra.Modern.Plugins.BelreNia.DMCore.DeviceMetricsConfiguration
{
    /// <summary>
    /// One CustomSetting of the config file: its run interval, the Items it switches (Report="0"
    /// reports the item) and the Params it switches (Report="true" reports the metric).
    /// </summary>
    public sealed class CustomSetting
    {
        private readonly XElement setting;

        internal CustomSetting(XElement setting)
        {
            this.setting = setting;
        }

        public string Name
        {
            get { return (string)setting.Attribute("Name"); }
        }

        public int RunIntervalDays
        {
            get { return (int?)setting.Attribute("RunIntervalDays") ?? 0; }
        }

        /// <summary>
        /// The item's Report value, 0 meaning report it; -1 when the setting has no such item.
        /// </summary>
        public int ReportThisItem(string item)
        {
            XElement element = Named(setting.Elements("Item"), item);
            return element == null ? -1 : (int)element.Attribute("Report");
        }

        /// <summary>
        /// True only for a param of that name whose Report is "true".
        /// </summary>
        public bool DoWeReportThisMetric(string param)
        {
            XElement element = Named(setting.Elements("Param"), param);
            return element != null && (bool?)element.Attribute("Report") == true;
        }

        internal static XElement Named(IEnumerable<XElement> elements, string name)
        {
            return elements.FirstOrDefault(element => (string)element.Attribute("Name") == name);
        }
    }
}
