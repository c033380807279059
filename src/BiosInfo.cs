/*
 * Holds BIOS details as plain strings so they can be serialized. The DataContract attributes give
 * each property a fixed lowercase key, and only properties marked DataMember take part. Every
 * property starts out null until it is set.
 */
using System;
using System.Runtime.Serialization;

namespace Evritra.Modern.Plugins.BelreNia.Modules.SysInfoModule
{
    #region Class BIOSInfo
    [Serializable]
    [DataContract]
    internal sealed class BIOSInfo
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the BIOSInfo class.
        /// </summary>
        public BIOSInfo()
        {
        }
        #endregion

        /// <summary>
        /// The Name value, not the property name, is the key written out. Renaming a property
        /// leaves the output unchanged, but editing a Name changes what readers of the data must
        /// expect.
        /// </summary>
        [DataMember(Name = "biosversion")]
        public string BIOSVersion
        {
            get;
            set;
        }

        [DataMember(Name = "biosname")]
        public string BIOSName
        {
            get;
            set;
        }

        [DataMember(Name = "embeddedcontrollerversion")]
        public string EmbeddedControllerVersion
        {
            get;
            set;
        }

        [DataMember(Name = "smbiosversion")]
        public string SMBIOSVersion
        {
            get;
            set;
        }

        [DataMember(Name = "manufacturer")]
        public string Manufacturer
        {
            get;
            set;
        }

        [DataMember(Name = "systembiosversion")]
        public string SystemBIOSVersion
        {
            get;
            set;
        }
    }
    #endregion
}
