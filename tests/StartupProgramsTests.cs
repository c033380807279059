using System.Collections.Generic;
using System.Linq;
using Evritra.Modern.Plugins.BelreNia.DMCore;
using Microsoft.Win32;
using Xunit;

namespace SysInfoModule.Tests
{
    public class StartupProgramsTests : ModuleTest
    {
        private const string RunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";

        private Dictionary<string, object>[] StartupApps(object[] startupCommands, Dictionary<string, object> runValues)
        {
            Dictionary<string, object> machine = Machine();
            machine["Win32_StartupCommand"] = startupCommands;
            // CreateSubKey opens the key if it exists and creates it otherwise.
            using (RegistryKey run = Registry.LocalMachine.CreateSubKey(RunKey))
            {
                foreach (KeyValuePair<string, object> value in runValues)
                    run.SetValue(value.Key, value.Value);
            }

            // The finally removes the key even when an assertion fails.
            try
            {
                DeviceMetricsData data = Run(machine);
                // Exactly one startup_info event must exist, or Single throws.
                DeviceMetricsEvent startup = data.Events.Single(e => e.Name == "startup_info");
                Assert.Equal("Hardware", startup.Category);
                return Section(Payload(data, "startup_info", "startup_blob"), "startup_app_list");
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(RunKey);
            }
        }

        [Fact]
        public void ListsStartupCommandsThenTheRunValuesOfTheRegistry()
        {
            // HKU\S-1-5-21-1001 is reported as HKCU, and the command loses its directory.
            Dictionary<string, object>[] apps = StartupApps(
                Rows(new { Name = "OneDrive", Description = "OneDrive", Command = @"C:\Users\me\OneDrive\OneDrive.exe /background",
                    Location = @"HKU\S-1-5-21-1001\SOFTWARE\Microsoft\Windows\CurrentVersion\Run" }),
                new Dictionary<string, object> { { "SecurityHealth", @"""C:\Program Files\Windows Defender\MSASCuiL.exe"" -hide" } });

            Assert.Equal(2, apps.Length);
            // Startup commands come first, then Run values.
            Assert.Equal(new object[] { "OneDrive", "OneDrive.exe /background", @"HKCU\SOFTWARE\Microsoft\Windows\CurrentVersion\Run", "OneDrive" },
                new[] { apps[0]["name"], apps[0]["command"], apps[0]["location"], apps[0]["description"] });
            // A quoted path is unquoted and cut to its file name. The value's name is both name
            // and description. The location is the WOW6432Node path, as for a 32-bit process
            // writing under HKLM\SOFTWARE.
            Assert.Equal(new object[] { "SecurityHealth", "MSASCuiL.exe -hide", @"HKLM\SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Run", "SecurityHealth" },
                new[] { apps[1]["name"], apps[1]["command"], apps[1]["location"], apps[1]["description"] });
        }

        [Fact]
        public void CommandsAndLocationsAreShortenedByTheModuleRules()
        {
            Dictionary<string, object>[] apps = StartupApps(
                Rows(
                    new { Name = "a", Command = @"""C:\Program Files\App\app.exe"" /min", Location = @"HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\Run" },
                    new { Name = "b", Command = @"C:\Tools\run.bat -q", Location = "Startup" },
                    new { Name = "c", Command = @"C:\Windows\foo.exe", Location = "Common Startup" },
                    new { Name = "d", Command = "", Location = "" },
                    new { Name = "e", Command = @"C:\WINDOWS\system32\CTFMON.EXE /n", Location = "Startup" }),
                new Dictionary<string, object> { { "counter", 7 }, { "empty", "" } });

            // Only the first token loses quotes and directory; arguments stay. For example,
            // "C:\Program Files\App\app.exe" /min gives app.exe /min. An empty command stays
            // empty.
            Assert.Equal(new[] { "app.exe /min", "run.bat -q", "foo.exe", "", "CTFMON.EXE /n" }, apps.Select(a => a["command"]));
            // Startup is kept, while Common Startup and an empty location become unknown. The
            // numeric and empty Run values add no rows.
            Assert.Equal(new[] { @"HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\Run", "Startup", "unknown", "unknown", "Startup" }, apps.Select(a => a["location"]));
        }
    }
}
