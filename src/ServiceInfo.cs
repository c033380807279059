using System;
using System.Runtime.Serialization;

namespace Evritra.Modern.Plugins.BelreNia.Modules.SysInfoModule
{
    /// <summary>
    /// One system service.
    /// </summary>
    [Serializable]
    [DataContract]
    internal sealed class ServiceInfo
    {
        /// <summary>
        /// Services carry no deviceid or pnpdeviceid. They are told apart by name, with displayname
        /// alongside.
        /// </summary>
        [DataMember(Name = "displayname")]
        public string DisplayName { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "state")]
        public string State { get; set; }

        [DataMember(Name = "startmode")]
        public string StartMode { get; set; }

        /// <summary>
        /// pathname is kept as a plain string, exactly as read.
        /// </summary>
        [DataMember(Name = "pathname")]
        public string PathName { get; set; }

        [DataMember(Name = "status")]
        public string Status { get; set; }
    }
}
