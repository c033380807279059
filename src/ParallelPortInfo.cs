using System;
using System.Runtime.Serialization;

namespace Evritra.Modern.Plugins.BelreNia.Modules.SysInfoModule
{
    /// <summary>
    /// One parallel port.
    /// </summary>
    [Serializable]
    [DataContract]
    internal sealed class ParallelPortInfo
    {
        /// <summary>
        /// Lowercase Name values are the keys. There is no manufacturer here, unlike the controller
        /// types.
        /// </summary>
        [DataMember(Name = "deviceid")]
        public string DeviceID { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "pnpdeviceid")]
        public string PNPDeviceID { get; set; }

        [DataMember(Name = "status")]
        public string Status { get; set; }
    }
}
