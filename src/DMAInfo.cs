using System;
using System.Runtime.Serialization;

namespace Evritra.Modern.Plugins.BelreNia.Modules.SysInfoModule
{
    /// <summary>
    /// One DMA channel; only channels whose status is not OK are reported, unless every entry is asked for.
    /// </summary>
    [Serializable]
    [DataContract]
    internal sealed class DMAInfo
    {
        [DataMember(Name = "status")]
        public string Status { get; set; }

        [DataMember(Name = "memorytype")]
        public string MemoryType { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }
    }
}
