using System;
using System.Runtime.Serialization;

namespace BelreNia.DMCore.SystemInformation
{
    /// <summary>
    /// One disk drive; Size is in bytes, as text.
    /// </summary>
    [Serializable]
    [DataContract]
    public sealed class DiskInfo
    {
        [DataMember(Name = "model")]
        public string Model { get; set; }

        [DataMember(Name = "size")]
        public string Size { get; set; }

        [DataMember(Name = "interfacetype")]
        public string InterfaceType { get; set; }
    }
}
