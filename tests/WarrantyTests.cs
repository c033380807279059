using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Web.Script.Serialization;
using Evritra.Modern.Plugins.BelreNia.Modules.SysInfoModule;
using Xunit;

namespace SysInfoModule.Tests
{
    /// <summary>
    /// Runs the warranty stand-in on 127.0.0.1 with one record, and points the module at it.
    /// </summary>
    public class WarrantyTests : ModuleTest
    {
        private readonly string dataFile = Path.GetTempFileName();
        private readonly HttpListener server;

        public WarrantyTests()
        {
            // Drops the just-asked warranty date set by the base class, so the module asks.
            ForgetKeptDates();
            File.WriteAllText(dataFile, new JavaScriptSerializer().Serialize(new[]
            {
                new
                {
                    // Matches the Machine serial "PF2 K7Q4X" once its space is removed.
                    Serial = "PF2K7Q4X",
                    Status = "Active",
                    Warranties = new[]
                    {
                        new { Type = "BASE", Category = "Hardware", DeliveryType = "Depot", Duration = "36", Start = "2020-03-02", End = "2023-03-01" },
                        new { Type = "UPGRADE", Category = "Hardware", DeliveryType = "Onsite", Duration = "60", Start = "2020-03-02", End = "2025-03-01" }
                    }
                }
            }));
            // Port 0 lets the OS pick a free port. The listener is stopped so the server can bind
            // that port.
            TcpListener port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            string address = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port;
            port.Stop();
            // The trailing slash is needed because HttpListener prefixes must end in one.
            server = WarrantyServer.Server.Start(address + "/", dataFile);
            // The module reads the service address from here; the base Dispose clears it.
            Environment.SetEnvironmentVariable("NETWORKAGENT_BASE_URL", address);
        }

        public override void Dispose()
        {
            server.Close();
            File.Delete(dataFile);
            base.Dispose();
        }

        [Fact]
        public void AsksForTheWarrantyOfTheSerialOnceIn30Days()
        {
            Dictionary<string, object>[] warranty = Section(SysInfo(Machine()), "sys_warranty");

            // Records come back in the order the service returned them.
            Assert.Equal(new[] { "BASE", "UPGRADE" }, warranty.Select(w => w["Type"]));
            Assert.Equal(new object[] { "Hardware", "Onsite", "60", "2020-03-02", "2025-03-01" },
                new[] { warranty[1]["Category"], warranty[1]["DeliveryType"], warranty[1]["Duration"], warranty[1]["Start"], warranty[1]["End"] });
            Assert.Empty(Errors);
            // A successful ask keeps now as the warranty date.
            Assert.True(DateTime.Now - Settings.GetLastTransmitDate(SysInfoConstants.ConfigFile.WarrantySettingName) < TimeSpan.FromMinutes(1));

            // The service is gone: a request would log 78.
            server.Stop();
            // Within 30 days the module does not ask again: an empty section and no error.
            Assert.Empty(Section(SysInfo(Machine()), "sys_warranty"));
            Assert.Empty(Errors);
        }

        [Theory]
        [InlineData("XX 99")]
        [InlineData(null)]
        public void AnUnknownOrMissingSerialLogs77(string serial)
        {
            Dictionary<string, object> machine = Machine();
            machine["Win32_BIOS"] = Rows(new { Name = "BIOS 1", BIOSVersion = new[] { "a" }, SerialNumber = serial });

            // An unknown or null serial gives an empty section and logs 77.
            Assert.Empty(Section(SysInfo(machine), "sys_warranty"));
            Assert.Equal(new[] { 77 }, Errors);
            // MinValue means no date was kept, so the next run asks again.
            Assert.Equal(DateTime.MinValue, Settings.GetLastTransmitDate(SysInfoConstants.ConfigFile.WarrantySettingName));
        }
    }
}
