using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Web.Script.Serialization;
using Evritra.Modern.Plugins.BelreNia.DMCore;
using Evritra.Modern.Plugins.BelreNia.DMCore.DeviceMetricsSettings;
using Evritra.Modern.Plugins.BelreNia.Modules.SysInfoModule;
using Xunit;

// The tests share the module's folder, the registry and the environment: one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SysInfoModule.Tests
{
    /// <summary>
    /// Runs the module as its host does, against WMI data that each test writes. The config is put
    /// back after each test, and the kept dates start with the warranty just asked, so that only
    /// the warranty tests ask the warranty service.
    /// </summary>
    public abstract class ModuleTest : IDisposable
    {
        /// <summary>
        /// The module reads its config and kept dates from files beside its own assembly, so the
        /// tests edit them there.
        /// </summary>
        protected static readonly string ModuleFolder = Path.GetDirectoryName(typeof(SysInfoProcessor).Assembly.Location);
        private static readonly string ConfigFile = Path.Combine(ModuleFolder, "DeviceMetricsConfig.xml");
        private static readonly string SettingsFile = Path.Combine(ModuleFolder, "DeviceMetricsSettings.xml");

        protected readonly DeviceMetricsSettingsAgent Settings = new DeviceMetricsSettingsAgent(ModuleFolder);
        /// <summary>
        /// Read once per instance; ChangeConfig always edits this text, so changes don't stack, and
        /// Dispose writes it back.
        /// </summary>
        private readonly string config = File.ReadAllText(ConfigFile);
        /// <summary>
        /// GetTempFileName creates the file empty; Run fills it.
        /// </summary>
        private readonly string wmiFile = Path.GetTempFileName();

        protected ModuleTest()
        {
            // Every other kept date starts absent, so the run interval never holds a report back
            // unless a test sets one.
            File.Delete(SettingsFile);
            Settings.SetLastTransmitDate(SysInfoConstants.ConfigFile.WarrantySettingName);
            // Points the module's WMI reads at the JSON that Run writes.
            Environment.SetEnvironmentVariable("WMI_DATA_FILE", wmiFile);
        }

        /// <summary>
        /// Set by Run to the codes of the latest run; null before the first.
        /// </summary>
        protected IReadOnlyList<int> Errors { get; private set; }

        public virtual void Dispose()
        {
            File.WriteAllText(ConfigFile, config);
            File.Delete(SettingsFile);
            File.Delete(wmiFile);
            // Clears the warranty address that WarrantyTests sets, so later tests never reach its
            // server.
            Environment.SetEnvironmentVariable("NETWORKAGENT_BASE_URL", null);
        }

        protected static void ForgetKeptDates()
        {
            File.Delete(SettingsFile);
        }

        protected void ChangeConfig(string from, string to)
        {
            // Replace is ordinal and hits every occurrence. If from is absent, the config is
            // written back unchanged and the test runs on the defaults.
            File.WriteAllText(ConfigFile, config.Replace(from, to));
        }

        protected DeviceMetricsData Run(Dictionary<string, object> wmi)
        {
            // Written before the module is created, so each run sees only this machine.
            File.WriteAllText(wmiFile, new JavaScriptSerializer().Serialize(wmi));
            SysInfoProcessor module = new SysInfoProcessor("SysInfo");
            DeviceMetricsData data = module.CollectDeviceMetricsData().Result;
            // A new module per run, so these are this run's codes alone.
            Errors = module.ErrorReporting.Errors;
            return data;
        }

        /// <summary>
        /// The sysinfo_blob of a run, decoded.
        /// </summary>
        protected Dictionary<string, object> SysInfo(Dictionary<string, object> wmi)
        {
            return Payload(Run(wmi), "SysInfoMetrics", "sysinfo_blob");
        }

        protected static Dictionary<string, object> Payload(DeviceMetricsData data, string eventName, string key)
        {
            // The blob is base64 of gzip-compressed JSON. Single throws unless exactly one event
            // has that name.
            byte[] blob = Convert.FromBase64String(data.Events.Single(e => e.Name == eventName).CustomInfo[key]);
            using (StreamReader reader = new StreamReader(new GZipStream(new MemoryStream(blob), CompressionMode.Decompress)))
            {
                // JavaScriptSerializer gives Dictionary<string, object> for JSON objects and
                // object[] for arrays.
                return (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(reader.ReadToEnd());
            }
        }

        protected static Dictionary<string, object>[] Section(Dictionary<string, object> payload, string name)
        {
            // A section that is JSON null gives null; a key that is not in the payload throws
            // KeyNotFoundException.
            object[] rows = (object[])payload[name];
            return rows == null ? null : rows.Cast<Dictionary<string, object>>().ToArray();
        }

        /// <summary>
        /// Rows() gives an empty array: the class exists with no instances. That is unlike a
        /// removed key, whose query then fails.
        /// </summary>
        protected static object[] Rows(params object[] rows)
        {
            return rows;
        }

        /// <summary>
        /// A machine with one instance of every class that the module queries.
        /// </summary>
        protected static Dictionary<string, object> Machine()
        {
            // All 28 classes of the agent, keyed by WMI class name, so a run logs no codes. The
            // values are worked examples: InstallDate gives oobedate 2023-01-15. SerialNumber "PF2
            // K7Q4X" matches warranty serial PF2K7Q4X.
            return new Dictionary<string, object>
            {
                { "Win32_BIOS", Rows(new { Name = "BIOS 1", BIOSVersion = new[] { "a", "b" }, SerialNumber = "PF2 K7Q4X" }) },
                { "Win32_CodecFile", Rows(new { Name = "codec", Status = "Error" }) },
                { "Win32_ComputerSystem", Rows(new { Model = "M1" }) },
                { "Win32_DiskDrive", Rows(new { Model = "D1", Size = 512 }) },
                { "Win32_DMAChannel", Rows(new { Name = "DMA 2", Status = "Degraded" }) },
                { "Win32_SystemEnclosure", Rows(new { Name = "Enclosure", ChassisTypes = new[] { 10, 9 } }) },
                { "Win32_IDEController", Rows(new { Name = "IDE" }) },
                { "Win32_IRQResource", Rows(new { Name = "IRQ14", Status = "Error" }) },
                { "Win32_Keyboard", Rows(new { Name = "Keyboard" }) },
                { "Win32_NetworkAdapter", Rows(new { Name = "Adapter" }) },
                { "Win32_OperatingSystem", Rows(new { Name = "OS", InstallDate = "20230115093000.000000+060" }) },
                { "Win32_CDROMDrive", Rows(new { Name = "DVD" }) },
                { "Win32_PnPEntity", Rows(new { Name = "Sensor", HardwareID = new[] { "USB\\1" }, Status = "Error" }) },
                { "Win32_ParallelPort", Rows(new { Name = "LPT1" }) },
                { "Win32_PointingDevice", Rows(new { Name = "Touchpad" }) },
                { "Win32_Process", Rows(new { Name = "svchost.exe" }) },
                { "Win32_Processor", Rows(new { Name = "CPU" }) },
                { "Win32_SCSIController", Rows(new { Name = "NVMe" }) },
                { "Win32_SerialPort", Rows(new { Name = "COM1" }) },
                { "Win32_Service", Rows(new { Name = "Audiosrv" }) },
                { "Win32_SoundDevice", Rows(new { Name = "Audio" }) },
                { "Win32_SystemDriver", Rows(new { Name = "disk" }) },
                { "Win32_SystemDriverPNPEntity", Rows() },
                { "Win32_PnPSignedDriver", Rows() },
                { "Win32_USBController", Rows(new { Name = "USB" }) },
                { "Win32_VideoController", Rows(new { Name = "GPU" }) },
                { "Win32_PhysicalMemory", Rows(new { BankLabel = "BANK 0" }) },
                { "Win32_StartupCommand", Rows() },
            };
        }
    }
}
