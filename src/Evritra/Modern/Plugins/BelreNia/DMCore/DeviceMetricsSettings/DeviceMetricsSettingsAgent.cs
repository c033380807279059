using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Evritra.Modern.Plugins.BelreNia.DMCore.DeviceMetricsSettings
{
    /// <summary>
    /// Keeps the last transmit date of each named setting in DeviceMetricsSettings.xml in the data
    /// folder.
    /// </summary>
    public sealed class DeviceMetricsSettingsAgent
    {
        private readonly string settingsFile;

        public DeviceMetricsSettingsAgent(string dataFolder)
        {
            settingsFile = Path.Combine(dataFolder, "DeviceMetricsSettings.xml");
        }

        /// <summary>
        /// The date kept under that name; DateTime.MinValue when none was ever set.
        /// </summary>
        public DateTime GetLastTransmitDate(string name)
        {
            XElement date = File.Exists(settingsFile) ? Find(XDocument.Load(settingsFile), name) : null;
            return date == null ? DateTime.MinValue : (DateTime)date.Attribute("Date");
        }

        /// <summary>
        /// Keeps now as the last transmit date under that name.
        /// </summary>
        public void SetLastTransmitDate(string name)
        {
            XDocument settings = File.Exists(settingsFile)
                ? XDocument.Load(settingsFile)
                : new XDocument(new XElement("DeviceMetricsSettings"));
            XElement date = Find(settings, name);
            if (date == null)
            {
                date = new XElement("LastTransmitDate", new XAttribute("Name", name));
                settings.Root.Add(date);
            }

            date.SetAttributeValue("Date", DateTime.Now);
            settings.Save(settingsFile);
        }

        private static XElement Find(XDocument settings, string name)
        {
            return settings.Root.Elements("LastTransmitDate").FirstOrDefault(date => (string)date.Attribute("Name") == name);
        }
    }
}
