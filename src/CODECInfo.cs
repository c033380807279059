using System;
using System.Runtime.Serialization;

namespace Evritra.Modern.Plugins.BelreNia.Modules.SysInfoModule
{
    /// <summary>
    /// One codec file; only codecs whose status is not OK are reported, unless every entry is asked for.
    /// </summary>
    [Serializable]
    [DataContract]
    internal sealed class CODECInfo
    {
        [DataMember(Name = "status")]
        public string Status { get; set; }

        [DataMember(Name = "filename")]
        public string FileName { get; set; }

        [DataMember(Name = "manufacturer")]
        public string Manufacturer { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "path")]
        public string Path { get; set; }

        [DataMember(Name = "version")]
        public string Version { get; set; }
    }
}
