using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace SysInfoModule.Tests
{
    public class DriverFilesTests : ModuleTest
    {
        /// <summary>
        /// Each instance gets its own random temp folder, deleted with its contents in Dispose.
        /// </summary>
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public override void Dispose()
        {
            Directory.Delete(folder, true);
            base.Dispose();
        }

        /// <summary>
        /// A copy of this compiled assembly, with its TimeDateStamp set to 0x5f5e100 and the
        /// optional header's magic and CheckSum as given.
        /// </summary>
        private string PeFile(string name, uint checkSum, ushort magic = 0x10b)
        {
            byte[] image = File.ReadAllBytes(typeof(DriverFilesTests).Assembly.Location);
            // Offset 0x3C of a PE image holds the file offset of the PE signature.
            int peHeader = BitConverter.ToInt32(image, 0x3C);
            // TimeDateStamp is 8 bytes past the signature: 4 for the signature, then 2 for Machine
            // and 2 for NumberOfSections.
            BitConverter.GetBytes(0x5F5E100u).CopyTo(image, peHeader + 8);
            // The optional header starts 24 bytes past the signature. Its magic is 0x10b for PE32
            // and 0x20b for PE32+.
            BitConverter.GetBytes(magic).CopyTo(image, peHeader + 24);
            // CheckSum is at offset 64 of the optional header in both formats, so one offset
            // serves both magics.
            BitConverter.GetBytes(checkSum).CopyTo(image, peHeader + 24 + 64);
            string path = Path.Combine(folder, name);
            File.WriteAllBytes(path, image);
            return path;
        }

        private Dictionary<string, object>[] Drivers(params string[] paths)
        {
            Dictionary<string, object> machine = Machine();
            // Only Name and PathName are given; the module reads each file at PathName.
            machine["Win32_SystemDriver"] = paths.Select(path => (object)new { Name = Path.GetFileName(path), PathName = path }).ToArray();
            return Section(SysInfo(machine), "sys_systemdrivers");
        }

        [Fact]
        public void ReportsTheChecksumTimestampAndVersionOfEachDriverFile()
        {
            Dictionary<string, object>[] drivers = Drivers(PeFile("signed.sys", 0x1A2B3C), PeFile("unsigned.sys", 0), Path.Combine(folder, "missing.sys"));

            // A zero checksum gives empty checksum and timestamp, though the timestamp was set. A
            // missing file gives empty values too. 0x1A2B3C comes back as lowercase hex "1a2b3c".
            Assert.Equal(new[] { "1a2b3c", "", "" }, drivers.Select(d => d["filechecksum"]));
            Assert.Equal(new[] { "5f5e100", "", "" }, drivers.Select(d => d["signaturetimestamp"]));
            // The copy keeps this assembly's version resource, so version equals its informational
            // version.
            Assert.Equal(typeof(DriverFilesTests).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion, drivers[0]["version"]);
        }

        [Fact]
        public void ReadsPe32PlusHeadersAndListsFilesThatAreNotPe()
        {
            string notPe = Path.Combine(folder, "notes.sys");
            File.WriteAllText(notPe, "not a driver");

            Dictionary<string, object>[] drivers = Drivers(PeFile("wide.sys", 0xBEEF, 0x20b), notPe);

            // The PE32+ checksum is read at the same offset. A text file is still listed, with an
            // empty checksum.
            Assert.Equal(new[] { "beef", "" }, drivers.Select(d => d["filechecksum"]));
        }
    }
}
