using System;
using System.Runtime.Serialization;

namespace Evritra.Modern.Plugins.BelreNia.Modules.SysInfoModule
{
    /// <summary>
    /// One process name; Count is the number of running processes of that name, as text.
    /// </summary>
    [Serializable]
    [DataContract]
    internal sealed class ProcessInfo
    {
        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "count")]
        public string Count { get; set; }
    }
}
