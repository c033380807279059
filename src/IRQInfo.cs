using System;
using System.Runtime.Serialization;

namespace Evritra.Modern.Plugins.BelreNia.Modules.SysInfoModule
{
    /// <summary>
    /// One IRQ resource; only resources whose status is not OK are reported, unless every entry is asked for.
    /// </summary>
    [Serializable]
    [DataContract]
    internal sealed class IRQInfo
    {
        [DataMember(Name = "status")]
        public string Status { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "irqnumber")]
        public string IRQNumber { get; set; }
    }
}
