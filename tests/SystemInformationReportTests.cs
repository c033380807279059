using System.Collections.Generic;
using System.Linq;
using Evritra.Modern.Plugins.BelreNia.DMCore;
using Xunit;

namespace SysInfoModule.Tests
{
    public class SystemInformationReportTests : ModuleTest
    {
        [Fact]
        public void ReportsEverySectionOfTheMachine()
        {
            DeviceMetricsData data = Run(Machine());

            Assert.Equal(0, data.ReturnCode);
            DeviceMetricsEvent report = data.Events.Single(e => e.Name == "SysInfoMetrics");
            Assert.Equal("Hardware", report.Category);
            Assert.Equal("SystemInfo", report.Subcategory);
            // InstallDate 20230115093000.000000+060 gives oobedate 2023-01-15, the date part
            // alone.
            Assert.Equal("2023-01-15", report.CustomInfo["oobedate"]);
            Dictionary<string, object> payload = Payload(data, "SysInfoMetrics", "sysinfo_blob");
            // 26 sections. sys_warranty is empty because the base class marks the warranty as just
            // asked.
            Assert.Equal(26, payload.Count);
            Assert.All(payload.Where(section => section.Key != "sys_warranty"), section => Assert.NotEmpty((object[])section.Value));
            Assert.Empty(Errors);
        }

        [Fact]
        public void SectionsFollowTheModuleRules()
        {
            Dictionary<string, object> machine = Machine();
            machine["Win32_Process"] = Rows(new { Name = "svchost.exe" }, new { Name = "explorer.exe" }, new { Name = "svchost.exe" });
            machine["Win32_CodecFile"] = Rows(new { Name = "fine", Status = "OK" }, new { Name = "broken", Status = "Error" }, new { Name = "unknown" });

            Dictionary<string, object> payload = SysInfo(machine);

            // Grouped by name with counts, in first-seen order: svchost.exe twice, then
            // explorer.exe.
            Assert.Equal(new[] { "svchost.exe:2", "explorer.exe:1" }, Section(payload, "sys_process").Select(p => p["name"] + ":" + p["count"]));
            // Any status but OK is listed, a missing status included.
            Assert.Equal(new[] { "broken", "unknown" }, Section(payload, "sys_codec_bad").Select(c => c["name"]));
            // Array values are joined with a trailing comma: {a, b} gives "a,b,".
            Assert.Equal("a,b,", Section(payload, "sys_bios")[0]["biosversion"]);
            // Only the first chassis type is kept: {10, 9} gives "10".
            Assert.Equal("10", Section(payload, "sys_enclosure")[0]["chassistypes"]);
        }

        [Fact]
        public void AnEnclosureWithoutChassisTypesIsReportedAsType2()
        {
            Dictionary<string, object> machine = Machine();
            machine["Win32_SystemEnclosure"] = Rows(new { Name = "Enclosure" });

            Dictionary<string, object> payload = SysInfo(machine);

            Assert.Equal("2", Section(payload, "sys_enclosure")[0]["chassistypes"]);
            // A missing ChassisTypes logs 82 and falls back to type 2.
            Assert.Equal(new[] { 82 }, Errors);
        }

        [Fact]
        public void ReturnCodeFollowsTheRunInterval()
        {
            // A report kept as sent just now falls inside the 7-day interval. Code 5, yet both
            // events still come.
            Settings.SetLastTransmitDate("ReportSystemInfoMetrics");
            DeviceMetricsData data = Run(Machine());
            Assert.Equal(5, data.ReturnCode);
            Assert.Equal(2, data.Events.Count);

            ChangeConfig("RunIntervalDays=\"7\"", "RunIntervalDays=\"0\"");
            // With an interval of 0, the same kept date no longer holds the run back.
            Assert.Equal(0, Run(Machine()).ReturnCode);
        }

        [Fact]
        public void AFailedQueryLeavesItsSectionEmptyAndLogsItsCodes()
        {
            Dictionary<string, object> machine = Machine();
            machine.Remove("Win32_Keyboard");
            machine.Remove("Win32_DiskDrive");

            Dictionary<string, object> payload = SysInfo(machine);

            // A failed keyboard query leaves an empty section, but a failed disk query leaves
            // null.
            Assert.Empty(Section(payload, "sys_keyboard"));
            Assert.Null(Section(payload, "sys_disk"));
            // Each query failure logs its own codes, in this order.
            Assert.Equal(new[] { 22, 31, 65537 }, Errors);
        }
    }
}
