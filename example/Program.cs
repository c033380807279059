using System;
using System.Collections.Generic;
using Evritra.Modern.Plugins.BelreNia.DMCore;
using Evritra.Modern.Plugins.BelreNia.Modules.SysInfoModule;

namespace SysInfoHost
{
    /// <summary>
    /// The host's part: creates the SysInfo module, asks it for its metrics and prints them.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            SysInfoProcessor module = new SysInfoProcessor("SysInfo");
            // Main is not async, so Result blocks until collection ends; a faulted task surfaces
            // here as an AggregateException.
            DeviceMetricsData data = module.CollectDeviceMetricsData().Result;
            // A null result still leaves its error codes on the module.
            if (data == null)
            {
                Console.WriteLine("No metrics data came back");
            }
            else
            {
                Console.WriteLine("ReturnCode: {0}", data.ReturnCode);
                foreach (DeviceMetricsEvent metricsEvent in data.Events)
                {
                    Console.WriteLine("Event {0}/{1}/{2}", metricsEvent.Category, metricsEvent.Subcategory, metricsEvent.Name);
                    foreach (KeyValuePair<string, string> info in metricsEvent.CustomInfo)
                    {
                        Console.WriteLine("  {0} = {1}", info.Key, info.Value);
                    }
                }
            }

            // Printed on both paths, so a null result still shows why.
            Console.WriteLine("Error codes: {0}", string.Join(", ", module.ErrorReporting.Errors));
        }
    }
}
