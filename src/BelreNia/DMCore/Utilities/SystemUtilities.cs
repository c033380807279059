using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management;
using BelreNia.DMCore.WMI;
using Evritra.Modern.Plugins.BelreNia.DMCore.DeviceMetricsConfiguration;
using Evritra.Modern.Plugins.BelreNia.DMCore.DeviceMetricsSettings;

namespace BelreNia.DMCore.Utilities
{
    public static class SystemUtilities
    {
        /// <summary>
        /// The date the operating system was installed, from its CIM datetime
        /// (yyyyMMddHHmmss.ffffff+offset); DateTime.MinValue when it is absent.
        /// </summary>
        public static DateTime GetFirstBoot()
        {
            DateTime firstBoot = DateTime.MinValue;
            List<ManagementObject> systems = WMIRootCim2QueryAgent.GetRows(WMIRootCim2QueryAgent.ClassToQuery.Win32_OperatingSystem);
            string installDate = systems == null || systems.Count == 0 ? null : systems[0]["InstallDate"] as string;
            if (installDate != null && installDate.Length >= 14)
            {
                DateTime.TryParseExact(installDate.Substring(0, 14), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out firstBoot);
            }

            return firstBoot;
        }

        /// <summary>
        /// True when the setting was never transmitted, or last transmitted at least its
        /// RunIntervalDays ago.
        /// </summary>
        public static bool IsItTimeToRunThisModule(DeviceMetricsSettingsAgent settingsAgent, DeviceMetricsSystemConfigAgent configAgent, CustomSetting setting)
        {
            DateTime lastTransmitDate = settingsAgent.GetLastTransmitDate(setting.Name);
            return lastTransmitDate == DateTime.MinValue || DateTime.Now >= lastTransmitDate.AddDays(setting.RunIntervalDays);
        }
    }
}
