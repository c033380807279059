using System;
using System.Runtime.Serialization;

namespace Evritra.Modern.Plugins.BelreNia.Modules.SysInfoModule
{
    /// <summary>
    /// One system enclosure; ChassisTypes holds the first chassis type only, as text.
    /// </summary>
    [Serializable]
    [DataContract]
    internal sealed class EnclosureInfo
    {
        [DataMember(Name = "manufacturer")]
        public string Manufacturer { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "chassistypes")]
        public string ChassisTypes { get; set; }
    }
}
