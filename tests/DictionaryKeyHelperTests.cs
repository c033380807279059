using System;
using Evritra.Modern.Plugins.BelreNia.Modules.MSInfoModule;
using Xunit;

namespace SysInfoModule.Tests
{
    public class DictionaryKeyHelperTests
    {
        [Fact]
        public void NumbersEachInstanceOfTheKey()
        {
            DictionaryKeyHelper helper = new DictionaryKeyHelper("cpu");

            // Numbering starts at 1 and grows by one per call: cpu_1, then cpu_2.
            Assert.Equal("cpu_1", helper.GetNextInstance());
            Assert.Equal("cpu_2", helper.GetNextInstance());
        }

        [Fact]
        public void RefusesAnEmptyKey()
        {
            // An empty key is refused when the helper is constructed.
            Assert.Throws<ArgumentException>(() => new DictionaryKeyHelper(""));
        }
    }
}
