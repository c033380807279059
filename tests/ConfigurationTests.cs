using System.Linq;
using Evritra.Modern.Plugins.BelreNia.DMCore;
using Xunit;

namespace SysInfoModule.Tests
{
    public class ConfigurationTests : ModuleTest
    {
        [Fact]
        public void WithoutTheSettingNothingComesBack()
        {
            // Renaming the setting makes it absent; the run then returns null and logs only error
            // code 1.
            ChangeConfig("ReportSystemInfoMetrics", "ReportOtherMetrics");

            Assert.Null(Run(Machine()));
            Assert.Equal(new[] { 1 }, Errors);
        }

        [Fact]
        public void AnItemNotSetTo0IsNotReported()
        {
            // Every Report="0" in the config becomes "1"; the run still ends with code 5 and no
            // events.
            ChangeConfig("Report=\"0\"", "Report=\"1\"");

            DeviceMetricsData data = Run(Machine());

            Assert.Equal(5, data.ReturnCode);
            Assert.Empty(data.Events);
        }

        [Fact]
        public void AParamSwitchedOffDropsItsEvent()
        {
            // Switching StartupPrograms off leaves SysInfoMetrics as the only event.
            ChangeConfig("\"StartupPrograms\" Report=\"true\"", "\"StartupPrograms\" Report=\"false\"");

            Assert.Equal(new[] { "SysInfoMetrics" }, Run(Machine()).Events.Select(e => e.Name));
        }

        [Fact]
        public void DogFoodingMarksBothEvents()
        {
            DeviceMetricsData data = Run(Machine());
            Assert.All(data.Events, e => Assert.False(e.CustomInfo.ContainsKey("DogFooding")));

            // Off, no event has the DogFooding key; on, both carry "true".
            ChangeConfig("DogFooding=\"false\"", "DogFooding=\"true\"");
            data = Run(Machine());

            Assert.Equal(2, data.Events.Count);
            Assert.All(data.Events, e => Assert.Equal("true", e.CustomInfo["DogFooding"]));
        }
    }
}
