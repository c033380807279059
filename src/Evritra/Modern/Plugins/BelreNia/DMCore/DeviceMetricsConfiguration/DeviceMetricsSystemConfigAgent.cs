using System.IO;
using System.Xml.Linq;

namespace Evritra.Modern.Plugins.BelreNia.DMCore.DeviceMetricsConfiguration
{
    /// <summary>
    /// Reads DeviceMetricsConfig.xml in the module's folder, anew on each call, so a changed file
    /// takes effect at the next run.
    /// </summary>
    public sealed class DeviceMetricsSystemConfigAgent
    {
        private static readonly DeviceMetricsSystemConfigAgent instance = new DeviceMetricsSystemConfigAgent();

        private readonly string configFile = Path.Combine(
            Path.GetDirectoryName(typeof(DeviceMetricsSystemConfigAgent).Assembly.Location), "DeviceMetricsConfig.xml");

        private DeviceMetricsSystemConfigAgent()
        {
        }

        public static DeviceMetricsSystemConfigAgent Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// True when the config marks this machine as a test machine (DogFooding="true").
        /// </summary>
        public static bool AreWeDogfooding()
        {
            return (bool?)instance.Load().Attribute("DogFooding") ?? false;
        }

        /// <summary>
        /// The CustomSetting of that name, or null when the config file lacks it.
        /// </summary>
        public CustomSetting GetCustomSetting(string name)
        {
            XElement setting = CustomSetting.Named(Load().Elements("CustomSetting"), name);
            return setting == null ? null : new CustomSetting(setting);
        }

        private XElement Load()
        {
            return XDocument.Load(configFile).Root;
        }
    }
}
