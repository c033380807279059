using System;
using System.Linq;
using System.Threading.Tasks;

namespace Evritra.Modern.Plugins.BelreNia.Modules.SysInfoModule
{
    #region Class SysInfoConstants
    /// <summary>
    /// This class provides constant
    /// string variables
    /// </summary>
    internal sealed class SysInfoConstants
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the SysInfoConstants class.
        /// </summary>
        public SysInfoConstants()
        {
        }
        #endregion

        /// <summary>
        /// Names for events to send up.
        /// </summary>
        public static readonly string ReportStartupPrograms = "StartupPrograms";

        /// <summary>
        /// Category and Subcategory go together with each sent event. A changed value files the
        /// data under a different heading.
        /// </summary>
        public static readonly string Category = "Hardware";

        /// <summary>
        /// Pairs with Category above; change both together or neither.
        /// </summary>
        public static readonly string Subcategory = "SystemInfo";

        /// <summary>
        /// Event name for crash reports, sent next to ReportStartupPrograms.
        /// </summary>
        public static readonly string BlueScreen = "BlueScreen";

        /// <summary>
        /// Status text; compare against it, not a retyped literal, so a change here reaches every
        /// check.
        /// </summary>
        public static readonly string OK = "OK";

        /// <summary>
        /// Stores the names and paths
        /// in the config file
        /// </summary>
        #region Class ConfigFile
        internal sealed class ConfigFile
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the ConfigFile class.
            /// </summary>
            public ConfigFile()
            {
            }
            #endregion

            /// <summary>
            /// Setting name looked up in the config file. If the file does not hold it, the
            /// NotFoundInConfigFile error code fits that case.
            /// </summary>
            public static readonly string CustomSettingName = "ReportSystemInfoMetrics";
            /// <summary>
            /// Item name under the setting above; the file must spell it the same way.
            /// </summary>
            public static readonly string CustomItemName = "SystemInfo";
            /// <summary>
            /// The CustomParam names below must match the config file's parameter names exactly. A
            /// renamed parameter reads as missing, not as an error.
            /// </summary>
            public static readonly string CustomParamSysInfoBlob = "SysInfoBlob";
            /// <summary>
            /// MTBF parameter; its work is logged under ExceptionThrownInGenerateMTBFMetrics.
            /// </summary>
            public static readonly string CustomParamMTBF = "MTBF";
            public static readonly string CustomParamStartupPrograms = "StartupPrograms";
            /// <summary>
            /// WER parameter; the WER error codes 62 and 64 to 66 cover this path.
            /// </summary>
            public static readonly string CustomParamWERBlob = "WERBlob"; // WER : Windows Error Reporting
            /// <summary>
            /// Kept here because it is read from the config file, not because it is a WMI property.
            /// </summary>
            public static readonly string AppCrash = "AppCrash";
            /// <summary>
            /// Name under which the last warranty transmit date is kept in the settings file.
            /// </summary>
            public static readonly string WarrantySettingName = "SysInfoWarranty";
            /// <summary>
            /// Days between two warranty requests.
            /// </summary>
            public static readonly int WarrantyBetweenRunDay = 30;
        }
        #endregion

        /// <summary>
        /// Strings that provide values
        /// for events being sent up
        /// </summary>
        #region Events
        internal sealed class Events
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the Events class.
            /// </summary>
            public Events()
            {
            }
            #endregion

            /// <summary>
            /// Lower case names are the keys in the sent data; the receiver matches on the exact
            /// text.
            /// </summary>
            public static readonly string OOBEDate = "oobedate";
            /// <summary>
            /// Event name, not a field key; it uses a different casing style from the keys beside
            /// it.
            /// </summary>
            public static readonly string SysInfoEventName = "SysInfoMetrics";
            /// <summary>
            /// Key for the system information blob. It differs from
            /// ConfigFile.CustomParamSysInfoBlob, which names the config entry.
            /// </summary>
            public static readonly string SysInfoBlob = "sysinfo_blob";
            /// <summary>
            /// Same meaning as StartupProgramEvent.StartupAppList but a different value
            /// ("startup_blob" vs "startup_app_list"). Check which one a caller uses before
            /// changing either.
            /// </summary>
            public static readonly string StartupAppList = "startup_blob";
            /// <summary>
            /// Same text as StartupProgramEvent.StartupInfo; changing one alone makes the two
            /// disagree.
            /// </summary>
            public static readonly string StartupInfoEvent = "startup_info";
        }
        #endregion

        /// <summary>
        /// Strings that provide values
        /// for BIOS queries
        /// </summary>
        #region Bios
        internal sealed class Bios
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the Bios class.
            /// </summary>
            public Bios()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for BIOS information in WMI
            /// </summary>
            public static readonly string BIOSVersion = "BIOSVersion";
            /// <summary>
            /// These values must match WMI property names character for character. A mistyped name
            /// is only found when the property is read.
            /// </summary>
            public static readonly string Name = "Name";
            /// <summary>
            /// The controller and SMBIOS versions are read as separate major and minor parts.
            /// BIOSInfo keeps one string for each.
            /// </summary>
            public static readonly string EmbeddedControllerMajorVersion = "EmbeddedControllerMajorVersion";
            public static readonly string EmbeddedControllerMinorVersion = "EmbeddedControllerMinorVersion";
            public static readonly string Manufacturer = "Manufacturer";
            /// <summary>
            /// SMBIOS major part; BIOSInfo.SMBIOSVersion holds one string for the version.
            /// </summary>
            public static readonly string SMBIOSMajorVersion = "SMBIOSMajorVersion";
            public static readonly string SMBIOSMinorVersion = "SMBIOSMinorVersion";
            /// <summary>
            /// System BIOS major part; BIOSInfo.SystemBIOSVersion holds one string.
            /// </summary>
            public static readonly string SystemBiosMajorVersion = "SystemBiosMajorVersion";
            public static readonly string SystemBiosMinorVersion = "SystemBiosMinorVersion";
        }
        #endregion

        #region Codec
        /// <summary>
        /// Strings that provide values
        /// for Codec queries
        /// </summary>
        internal sealed class Codec
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the Codec class.
            /// </summary>
            public Codec()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for Codec information in WMI
            /// </summary>
            public static readonly string FileName = "FileName";
            /// <summary>
            /// As in every nested class here, each value is a WMI property name, so the same text
            /// is repeated across classes. Sharing one field between classes would tie unrelated
            /// queries together.
            /// </summary>
            public static readonly string Manufacturer = "Manufacturer";
            public static readonly string Name = "Name";
            public static readonly string Path = "Path";
            public static readonly string Status = "Status";
            public static readonly string Version = "Version";
        }
        #endregion

        #region ComputerSystem
        /// <summary>
        /// Strings that provide values
        /// for ComputerSystem queries
        /// </summary>
        internal sealed class ComputerSystem
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the ComputerSystem class.
            /// </summary>
            public ComputerSystem()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for ComputerSystem information in WMI
            /// </summary>
            public static readonly string Manufacturer = "Manufacturer";
            /// <summary>
            /// Model and the two names below end up in the system data; failures are logged as
            /// ExceptionThrownInGetSystemData.
            /// </summary>
            public static readonly string Model = "Model";
            public static readonly string SystemFamily = "SystemFamily";
            /// <summary>
            /// A missing property on a machine surfaces at read time, not at query time.
            /// </summary>
            public static readonly string SystemSKUNumber = "SystemSKUNumber";
        }
        #endregion

        #region DMA
        /// <summary>
        /// Strings that provide values
        /// for DMA queries
        /// </summary>
        internal sealed class DMA
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the DMA class.
            /// </summary>
            public DMA()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for DMA information in WMI
            /// </summary>
            public static readonly string MemoryType = "MemoryType";
            /// <summary>
            /// Property names for DMA channel entries.
            /// </summary>
            public static readonly string Name = "Name";
            public static readonly string Status = "Status";
        }
        #endregion

        #region Enclosure
        /// <summary>
        /// Strings that provide values
        /// for Enclosure queries
        /// </summary>
        internal sealed class Enclosure
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the Enclosure class.
            /// </summary>
            public Enclosure()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for Enclosure information in WMI
            /// </summary>
            public static readonly string ChassisTypes = "ChassisTypes";
            /// <summary>
            /// ChassisTypes above is an array property, not a single string;
            /// ExceptionThrownInGetChassisType covers reading it.
            /// </summary>
            public static readonly string Manufacturer = "Manufacturer";
            public static readonly string Name = "Name";
        }
        #endregion

        #region IDE
        /// <summary>
        /// Strings that provide values
        /// for IDE queries
        /// </summary>
        internal sealed class IDE
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the IDE class.
            /// </summary>
            public IDE()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for IDE information in WMI
            /// </summary>
            public static readonly string DeviceID = "DeviceID";
            /// <summary>
            /// DeviceID and PNPDeviceID are separate properties; do not merge them.
            /// </summary>
            public static readonly string Manufacturer = "Manufacturer";
            public static readonly string Name = "Name";
            public static readonly string PNPDeviceID = "PNPDeviceID";
            public static readonly string Status = "Status";
        }
        #endregion

        #region IRQ
        /// <summary>
        /// Strings that provide values
        /// for IRQ queries
        /// </summary>
        internal sealed class IRQ
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the IRQ class.
            /// </summary>
            public IRQ()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for IRQ information in WMI
            /// </summary>
            public static readonly string IRQNumber = "IRQNumber";
            /// <summary>
            /// IRQNumber above is numeric; the others are text.
            /// </summary>
            public static readonly string Name = "Name";
            public static readonly string Status = "Status";
        }
        #endregion

        #region Keyboard
        /// <summary>
        /// Strings that provide values
        /// for Keyboard queries
        /// </summary>
        internal sealed class Keyboard
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the Keyboard class.
            /// </summary>
            public Keyboard()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for Keyboard information in WMI
            /// </summary>
            public static readonly string DeviceID = "DeviceID";
            /// <summary>
            /// Layout is a keyboard layout code string.
            /// </summary>
            public static readonly string Layout = "Layout";
            public static readonly string Name = "Name";
            public static readonly string PNPDeviceID = "PNPDeviceID";
            public static readonly string Status = "Status";
        }
        #endregion

        #region NetworkAdapter
        /// <summary>
        /// Strings that provide values
        /// for NetworkAdapter queries
        /// </summary>
        internal sealed class NetworkAdapter
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the NetworkAdapter class.
            /// </summary>
            public NetworkAdapter()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for NetworkAdapter information in WMI
            /// </summary>
            public static readonly string AdapterType = "AdapterType";
            public static readonly string Name = "Name";
            /// <summary>
            /// Installed is a boolean property.
            /// </summary>
            public static readonly string Installed = "Installed";
            public static readonly string Manufacturer = "Manufacturer";
            public static readonly string PNPDeviceID = "PNPDeviceID";
            public static readonly string ProductName = "ProductName";
            /// <summary>
            /// ServiceName ties the adapter to a driver service entry.
            /// </summary>
            public static readonly string ServiceName = "ServiceName";
        }
        #endregion

        #region OperatingSystem
        /// <summary>
        /// Strings that provide values
        /// for OperatingSystem queries
        /// </summary>
        internal sealed class OperatingSystem
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the OperatingSystem class.
            /// </summary>
            public OperatingSystem()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for OperatingSystem information in WMI
            /// </summary>
            public static readonly string Name = "Name";
            /// <summary>
            /// Version and BuildNumber are separate WMI properties.
            /// </summary>
            public static readonly string Version = "Version";
            public static readonly string BuildNumber = "BuildNumber";
            /// <summary>
            /// Memory sizes are read as raw WMI values; any unit conversion happens where they are
            /// used.
            /// </summary>
            public static readonly string TotalVisibleMemorySize = "TotalVisibleMemorySize";
            public static readonly string FreePhysicalMemory = "FreePhysicalMemory";
            public static readonly string FreeSpaceInPagingFiles = "FreeSpaceInPagingFiles";
            public static readonly string NumberOfUsers = "NumberOfUsers";
            /// <summary>
            /// Locale is a code string, not a display name.
            /// </summary>
            public static readonly string Locale = "Locale";
        }
        #endregion

        #region OpticalDrive
        /// <summary>
        /// Strings that provide values
        /// for OpticalDrive queries
        /// </summary>
        internal sealed class OpticalDrive
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the OpticalDrive class.
            /// </summary>
            public OpticalDrive()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for OpticalDrive information in WMI
            /// </summary>
            public static readonly string DeviceID = "DeviceID";
            public static readonly string Manufacturer = "Manufacturer";
            /// <summary>
            /// MediaType describes the drive's media.
            /// </summary>
            public static readonly string MediaType = "MediaType";
            public static readonly string Name = "Name";
            public static readonly string PNPDeviceID = "PNPDeviceID";
            public static readonly string Status = "Status";
        }
        #endregion

        #region PlugNPlayEntity
        /// <summary>
        /// Strings that provide values
        /// for PlugNPlayEntity queries
        /// </summary>
        internal sealed class PlugNPlayEntity
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the PlugNPlayEntity class.
            /// </summary>
            public PlugNPlayEntity()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for PlugNPlayEntity information in WMI
            /// </summary>
            public static readonly string DeviceID = "DeviceID";
            /// <summary>
            /// HardwareID is an array property, unlike the single-valued DeviceID.
            /// </summary>
            public static readonly string HardwareID = "HardwareID";
            public static readonly string Manufacturer = "Manufacturer";
            public static readonly string Name = "Name";
            /// <summary>
            /// PNPClass and Service group devices by class and driver.
            /// </summary>
            public static readonly string PNPClass = "PNPClass";
            public static readonly string PNPDeviceID = "PNPDeviceID";
            public static readonly string Service = "Service";
            public static readonly string Status = "Status";
        }
        #endregion

        #region ParallelPort
        /// <summary>
        /// Strings that provide values
        /// for ParallelPort queries
        /// </summary>
        internal sealed class ParallelPort
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the ParallelPort class.
            /// </summary>
            public ParallelPort()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for ParallelPort information in WMI
            /// </summary>
            public static readonly string DeviceID = "DeviceID";
            /// <summary>
            /// The same four-name pattern repeats in SerialPort.
            /// </summary>
            public static readonly string Name = "Name";
            public static readonly string PNPDeviceID = "PNPDeviceID";
            public static readonly string Status = "Status";
        }
        #endregion
		
        #region PointingDevice
        /// <summary>
        /// Strings that provide values
        /// for PointingDevice queries
        /// </summary>
        internal sealed class PointingDevice
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the PointingDevice class.
            /// </summary>
            public PointingDevice()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for PointingDevice information in WMI
            /// </summary>
            public static readonly string DeviceID = "DeviceID";
            /// <summary>
            /// HardwareType, InfFileName and PointingType are specific to pointing devices.
            /// </summary>
            public static readonly string HardwareType = "HardwareType";
            public static readonly string InfFileName = "InfFileName";
            public static readonly string Manufacturer = "Manufacturer";
            public static readonly string Name = "Name";
            public static readonly string PNPDeviceID = "PNPDeviceID";
            public static readonly string PointingType = "PointingType";
            public static readonly string Status = "Status";
        }
        #endregion

        #region Processor
        /// <summary>
        /// Strings that provide values
        /// for Processor queries
        /// </summary>
        internal sealed class Processor
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the Processor class.
            /// </summary>
            public Processor()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for Processor information in WMI
            /// </summary>
            public static readonly string AddressWidth = "AddressWidth";
            /// <summary>
            /// The cache sizes and core counts are numeric properties.
            /// </summary>
            public static readonly string Name = "Name";
            public static readonly string NumberOfCores = "NumberOfCores";
            public static readonly string NumberOfLogicalProcessors = "NumberOfLogicalProcessors";
            /// <summary>
            /// L2 and L3 are read separately.
            /// </summary>
            public static readonly string L2CacheSize = "L2CacheSize";
            public static readonly string L3CacheSize = "L3CacheSize";
        }
        #endregion
		
        #region SCSI
        /// <summary>
        /// Strings that provide values
        /// for SCSI queries
        /// </summary>
        internal sealed class SCSI
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the SCSI class.
            /// </summary>
            public SCSI()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for SCSI information in WMI
            /// </summary>
            public static readonly string DeviceID = "DeviceID";
            /// <summary>
            /// DriverName is specific to SCSI controllers.
            /// </summary>
            public static readonly string DriverName = "DriverName";
            public static readonly string Manufacturer = "Manufacturer";
            public static readonly string Name = "Name";
            public static readonly string PNPDeviceID = "PNPDeviceID";
            public static readonly string Status = "Status";
        }
        #endregion
		
        #region SerialPort
        /// <summary>
        /// Strings that provide values
        /// for SerialPort queries
        /// </summary>
        internal sealed class SerialPort
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the SerialPort class.
            /// </summary>
            public SerialPort()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for SerialPort information in WMI
            /// </summary>
            public static readonly string DeviceID = "DeviceID";
            /// <summary>
            /// Mirrors ParallelPort.
            /// </summary>
            public static readonly string Name = "Name";
            public static readonly string PNPDeviceID = "PNPDeviceID";
            public static readonly string Status = "Status";
        }
        #endregion
		
        #region Service
        /// <summary>
        /// Strings that provide values
        /// for Service queries
        /// </summary>
        internal sealed class Service
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the Service class.
            /// </summary>
            public Service()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for Service information in WMI
            /// </summary>
            public static readonly string DisplayName = "DisplayName";
            /// <summary>
            /// State and StartMode are text values; PathName is the executable path with any
            /// arguments.
            /// </summary>
            public static readonly string Name = "Name";
            public static readonly string State = "State";
            public static readonly string StartMode = "StartMode";
            public static readonly string PathName = "PathName";
            /// <summary>
            /// Status is separate from State.
            /// </summary>
            public static readonly string Status = "Status";
        }
        #endregion
		
        #region Sound
        /// <summary>
        /// Strings that provide values
        /// for Sound queries
        /// </summary>
        internal sealed class Sound
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the Sound class.
            /// </summary>
            public Sound()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for Sound information in WMI
            /// </summary>
            public static readonly string DeviceID = "DeviceID";
            public static readonly string Manufacturer = "Manufacturer";
            public static readonly string Name = "Name";
            public static readonly string PNPDeviceID = "PNPDeviceID";
            /// <summary>
            /// ProductName is separate from Name.
            /// </summary>
            public static readonly string ProductName = "ProductName";
            public static readonly string Status = "Status";
        }
        #endregion
		
        #region SystemDrivers
        /// <summary>
        /// Strings that provide values
        /// for SystemDrivers queries
        /// </summary>
        internal sealed class SystemDrivers
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the SystemDrivers class.
            /// </summary>
            public SystemDrivers()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for SystemDrivers information in WMI
            /// </summary>
            public static readonly string DisplayName = "DisplayName";
            /// <summary>
            /// DriverVersion is not a property of every driver class; reading it where it is absent
            /// fails at read time.
            /// </summary>
            public static readonly string DriverVersion = "DriverVersion";
            public static readonly string Name = "Name";
            /// <summary>
            /// PathName leads to the driver file. ExceptionThrownInGetPathToActualDriverFile covers
            /// resolving it.
            /// </summary>
            public static readonly string PathName = "PathName";
            public static readonly string ServiceType = "ServiceType";
            /// <summary>
            /// Started and the two Accept flags below are booleans.
            /// </summary>
            public static readonly string Started = "Started";
            public static readonly string StartMode = "StartMode";
            public static readonly string State = "State";
            public static readonly string Status = "Status";
            public static readonly string AcceptPause = "AcceptPause";
            public static readonly string AcceptStop = "AcceptStop";
            /// <summary>
            /// ErrorControl is a text property.
            /// </summary>
            public static readonly string ErrorControl = "ErrorControl";
        }
        #endregion

        #region SystemDriverPnpEntity
        /// <summary>
        /// Strings that provide data
        /// for SystemDriverPnpEntity queries
        /// </summary>
        internal sealed class SystemDriverPnpEntity
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the SystemDriverPnpEntity class.
            /// </summary>
            public SystemDriverPnpEntity()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for SystemDriverPnpEntity information in WMI
            /// </summary>
            public static readonly string Antecedent = "Antecedent";

            /// <summary>
            /// Antecedent and Dependent are the two ends of a WMI association; each holds an object
            /// path, not a plain name.
            /// </summary>
            public static readonly string Dependent = "Dependent";

        }
        #endregion

        #region PnpSignedDriver
        /// <summary>
        /// Strings that provide values
        /// for PnpSignedDriver queries
        /// </summary>
        internal sealed class PnpSignedDriver
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the PnpSignedDriver class.
            /// </summary>
            public PnpSignedDriver()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for PnpSignedDriver information in WMI
            /// </summary>
            public static readonly string DeviceID = "DeviceID";
            /// <summary>
            /// DriverVersion is matched to a device through DeviceID.
            /// </summary>
            public static readonly string DriverVersion = "DriverVersion";

        }
        #endregion

        #region USBController
        /// <summary>
        /// Strings that provide values
        /// for USBController queries
        /// </summary>
        internal sealed class USBController
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the USBController class.
            /// </summary>
            public USBController()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for USBController information in WMI
            /// </summary>
            public static readonly string DeviceID = "DeviceID";
            /// <summary>
            /// USB controllers expose no PNPDeviceID entry here.
            /// </summary>
            public static readonly string Manufacturer = "Manufacturer";
            public static readonly string Name = "Name";
            public static readonly string Status = "Status";
        }
        #endregion

        #region VideoController
        /// <summary>
        /// Strings that provide values
        /// for VideoController queries
        /// </summary>
        internal sealed class VideoController
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the VideoController class.
            /// </summary>
            public VideoController()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for VideoController information in WMI
            /// </summary>
            public static readonly string AdapterRAM = "AdapterRAM";
            /// <summary>
            /// AdapterRAM above is numeric.
            /// </summary>
            public static readonly string DeviceID = "DeviceID";
            /// <summary>
            /// DriverDate is in WMI datetime format and needs converting before use.
            /// </summary>
            public static readonly string DriverDate = "DriverDate";
            public static readonly string DriverVersion = "DriverVersion";
            public static readonly string InfFileName = "InfFileName";
            public static readonly string Name = "Name";
            public static readonly string PNPDeviceID = "PNPDeviceID";
            public static readonly string Status = "Status";
        }
        #endregion

        #region MemoryController
        /// <summary>
        /// Strings that provide values
        /// for memory queries
        /// </summary>
        internal sealed class MemoryController
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the MemoryController class.
            /// </summary>
            public MemoryController()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for memory information in WMI
            /// </summary>
            public static readonly string BankLabel = "BankLabel";
            public static readonly string Manufacturer = "Manufacturer";
            /// <summary>
            /// The field is called Size, but the WMI property read is "Capacity". Keep the value,
            /// not the field name, in line with WMI.
            /// </summary>
            public static readonly string Size = "Capacity";
        }
        #endregion      

        #region StartupApps
        /// <summary>
        /// Strings that provide values
        /// for StartupApps queries
        /// </summary>
        internal sealed class StartupApps
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the StartupApps class.
            /// </summary>
            public StartupApps()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for StartupApps information in WMI
            /// </summary>
            public static readonly string Command = "Command";
            /// <summary>
            /// Description and Location sit beside Command; ExceptionThrownInGetCommand and
            /// ExceptionThrownInGetLocation cover reading these.
            /// </summary>
            public static readonly string Description = "Description";
            public static readonly string Location = "Location";
            /// <summary>
            /// The startup list may also be read from the registry for the local machine and
            /// current user. Error codes 7 and 14 cover those paths.
            /// </summary>
            public static readonly string Name = "Name";
        }
        #endregion

        #region Process
        /// <summary>
        /// Strings that provide values
        /// for Processes queries
        /// </summary>
        internal sealed class Process
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the Process class.
            /// </summary>
            public Process()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for Process information in WMI
            /// </summary>
            public static readonly string Name = "Name";
        }
        #endregion

        /// <summary>
        /// Event strings
        /// </summary>
        #region StartupProgramEvent
        public sealed class StartupProgramEvent
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the StartupProgramEvent class.
            /// </summary>
            public StartupProgramEvent()
            {
            }
            #endregion

            /// <summary>
            /// Strings to use when sending up info.
            /// </summary>
            public static readonly string StartupInfo = "startup_info";
            /// <summary>
            /// Differs from Events.StartupAppList ("startup_blob"); the two are separate keys.
            /// </summary>
            public static readonly string StartupAppList = "startup_app_list";
        }
        #endregion

        #region Class Warranty
        /// <summary>
        /// These names are not WMI properties; error codes 77 to 79 tie them to the warranty server
        /// request.
        /// </summary>
        internal sealed class Warranty
        {
            #region Constructor

            /// <summary>
            /// Initializes a new instance of the Warranty class.
            /// </summary>
            public Warranty()
            {
            }
            #endregion

            /// <summary>
            /// Values to use when looking 
            /// for Warranty information
            /// </summary>
            public static readonly string Type = "Type";

            /// <summary>
            /// Names must match the keys in the warranty server response.
            /// </summary>
            public static readonly string Category = "Category";

            public static readonly string DeliveryType = "DeliveryType";

            public static readonly string Duration = "Duration";

            /// <summary>
            /// StartDate and EndDate are read as text and must be parsed before comparing.
            /// </summary>
            public static readonly string StartDate = "StartDate";

            public static readonly string EndDate = "EndDate";

        }
        #endregion

        /// <summary>
        /// Error codes for Activity Log events.
        /// </summary>
        #region Enum ErrorCodes
        internal enum ErrorCodes
        {
            /// <summary>
            /// Error code for when the file name is not found in config file.
            /// </summary>
            NotFoundInConfigFile = 1,

            /// <summary>
            /// Error code for when exception is thrown in Process System Information.
            /// </summary>
            ExceptionThrownInProcessSysInfo = 2,

            /// <summary>
            /// Error code for when exception is thrown in Get Device Metrics Data.
            /// </summary>
            ExceptionThrownInGetDeviceMetricsData = 3,

            /// <summary>
            /// Error code for when system information returns an error.
            /// </summary>
            ProcessSysInfoReturnedError = 4,

            /// <summary>
            /// Error code for when exception is thrown in Report System Information Metrics.
            /// </summary>
            ExceptionThrownInReportSysInfoMetrics = 5,

            /// <summary>
            /// Error code for when exception is thrown in Get Startup Programs.
            /// </summary>
            ExceptionThrownInGetStartupPrograms = 6,

            /// <summary>
            /// Error code for when exception is thrown in Get Startup Programs From Local Machine.
            /// </summary>
            ExceptionThrownInGetStartupProgramsFromLocalMachine = 7,

            /// <summary>
            /// Error code for when blue screen occurance date used in GetBlueScreenCount is null.
            /// </summary>
            BlueScreenOccuranceDatesWasNull = 8,

            /// <summary>
            /// Same case as code 8, raised in RemoveBlueScreensAfter instead of GetBlueScreenCount.
            /// Every member has an explicit number that goes into the activity log, so never
            /// renumber, reorder or reuse a value. Add new codes after the last one.
            /// </summary>
            BlueScreenOccuranceDatesWasNullInRemoveBlueScreensAfter = 9,

            /// <summary>
            /// Error code for when exception is thrown in Get First Boot From WMI.
            /// </summary>
            ExceptionOccurredInGetFirstBootFromWMI = 10,

            /// <summary>
            /// Error code for when exception is thrown in Get First Boot From Registry.
            /// </summary>
            ExceptionOccurredInGetFirstBootFromRegistry = 11,

            /// <summary>
            /// Error code for when Get System Information returns null.
            /// </summary>
            GetSystemInformationReturnedNull = 12,

            /// <summary>
            /// Error code for when exception is thrown in Get BIOS Data.
            /// </summary>
            ExceptionThrownInGetBIOSData = 13,

            /// <summary>
            /// Error code for when exception is thrown in Get Startup Programs From 
            /// Current User.
            /// </summary>
            ExceptionThrownInGetStartupProgramsFromCurrentUser = 14,

            /// <summary>
            /// Error code for when exception is thrown in Get Command.
            /// </summary>
            ExceptionThrownInGetCommand = 15,

            /// <summary>
            /// Error code for when getting BIOS information from WMI fails.
            /// </summary>
            BIOSInfoWasNullFromWMI = 16,

            /// <summary>
            /// Error code for when getting Codec information from WMI fails.
            /// </summary>
            CodecInfoWasNullFromWMI = 17,

            /// <summary>
            /// Error code for when exception is thrown in Get Codec Data.
            /// </summary>
            ExceptionThrownInGetCodecData = 18,

            /// <summary>
            /// Error code for when getting ComputerSystem information from WMI fails.
            /// </summary>
            ComputerSystemInfoWasNullFromWMI = 19,

            /// <summary>
            /// Error code for when exception is thrown in Get System Data.
            /// </summary>
            ExceptionThrownInGetSystemData = 20,

            /// <summary>
            /// Error code for when getting DiskInfo information from WMI fails.
            /// </summary>
            DiskInfoWasNullFromWMI = 21,

            /// <summary>
            /// Error code for when exception is thrown in Get Disk Data.
            /// </summary>
            ExceptionThrownInGetDiskData = 22,

            /// <summary>
            /// Error code for when exception is thrown in Get DMA Data.
            /// </summary>
            ExceptionThrownInGetDMAData = 23,

            /// <summary>
            /// Error code for when getting DMA information from WMI fails.
            /// </summary>
            DMAInfoWasNullFromWMI = 24,

            /// <summary>
            /// Error code for when getting Enclosure information from WMI fails.
            /// </summary>
            SystemEnclosureInfoWasNullFromWMI = 25,

            /// <summary>
            /// Error code for when exception is thrown in Get Enclosure Data.
            /// </summary>
            ExceptionThrownInGetEnclosureData = 26,

            /// <summary>
            /// Error code for when getting IDE information from WMI fails.
            /// </summary>
            IDEInfoWasNullFromWMI = 27,

            /// <summary>
            /// Error code for when exception is thrown in Get IDE Data.
            /// </summary>
            ExceptionThrownInGetIDEData = 28,

            /// <summary>
            /// Error code for when getting IRQ information from WMI fails.
            /// </summary>
            IRQInfoWasNullFromWMI = 29,

            /// <summary>
            /// Error code for when exception is thrown in Get IRQ Data.
            /// </summary>
            ExceptionThrownInGetIRQData = 30,

            /// <summary>
            /// Error code for when getting Keyboard information from the WMI fails.
            /// </summary>
            KeyboardInfoWasNullFromWMI = 31,

            /// <summary>
            /// Error code for when exception is thrown in Get Keyboard Data.
            /// </summary>
            ExceptionThrownInGetKeyboardData = 32,

            /// <summary>
            /// Error code for when getting NetworkAdapter information from WMI fails.
            /// </summary>
            NetworkInfoWasNullFromWMI = 33,

            /// <summary>
            /// Error code for when exception is thrown in Get Network Adatper Data.
            /// </summary>
            ExceptionThrownInGetNetworkAdatperData = 34,

            /// <summary>
            /// Error code for when getting OS information from WMI fails.
            /// </summary>
            OSInfoWasNullFromWMI = 35,

            /// <summary>
            /// Error code for when exception is thrown in Get OS Data.
            /// </summary>
            ExceptionThrownInGetOSData = 36,

            /// <summary>
            /// Error code for when exception is thrown in Get Optical Device Data.
            /// </summary>
            ExceptionThrownInGetOpticalDeviceData = 37,

            /// <summary>
            /// Error code for when getting OpticalDevice information from WMI fails.
            /// </summary>
            OpticalDeviceInfoWasNullFromWMI = 38,

            /// <summary>
            /// Error code for when exception is thrown in Get PNP Device Data.
            /// </summary>
            ExceptionThrownIGetPlugAndPlayDeviceDataa = 39,

            /// <summary>
            /// Error code for when getting PNP information from WMI fails.
            /// </summary>
            PNPInfoWasNullFromWMI = 40,

            /// <summary>
            /// Error code for when getting ParallelPort information from WMI fails.
            /// </summary>
            ParallelPortInfoWasNullFromWMI = 41,

            /// <summary>
            /// Error code for when exception is thrown in Get Parallel Port Data.
            /// </summary>
            ExceptionThrownInGetParallelPortData = 42,

            /// <summary>
            /// Error code for when exception is thrown in Get Pointing Device Data.
            /// </summary>
            ExceptionThrownInGetPointingDeviceData = 43,

            /// <summary>
            /// Error code for when getting PointingDevice information from WMI fails.
            /// </summary>
            PointingDeviceInfoWasNullFromWMI = 44,

            /// <summary>
            /// Error code for when getting Process information from WMI fails.
            /// </summary>
            ProcessInfoWasNullFromWMI = 45,

            /// <summary>
            /// Error code for when exception is thrown in Get Process Data.
            /// </summary>
            ExceptionThrownInGetProcessData = 46,

            /// <summary>
            /// Error code for when getting Processor information from WMI fails.
            /// </summary>
            ProcessorInfoWasNullFromWMI = 47,

            /// <summary>
            /// Error code for when exception is thrown in Get Processor Data.
            /// </summary>
            ExceptionThrownInGetProcessorData = 48,

            /// <summary>
            /// Error code for when getting SCSI information from WMI fails.
            /// </summary>
            SCSIInfoWasNullFromWMI = 49,

            /// <summary>
            /// Error code for when exception is thrown in Get SCSI Data.
            /// </summary>
            ExceptionThrownInGetSCSIData = 50,

            /// <summary>
            /// Error code for when exception is thrown in Get Service Data.
            /// </summary>
            ExceptionThrownInGetServiceData = 51,

            /// <summary>
            /// Error code for when getting Service information from WMI fails.
            /// </summary>
            ServiceInfoWasNullFromWMI = 52,

            /// <summary>
            /// Error code for when getting SerialPort information from WMI fails.
            /// </summary>
            SerialPortInfoWasNullFromWMI = 53,

            /// <summary>
            /// Error code for when exception is thrown in Get Serial Data.
            /// </summary>
            ExceptionThrownInGetSerialData = 54,

            /// <summary>
            /// Error code for when getting Sound information from WMI fails.
            /// </summary>
            SoundDevicesInfoWasNullFromWMI = 55,

            /// <summary>
            /// Error code for when exception is thrown in Get Sound Data.
            /// </summary>
            ExceptionThrownInGetSoundData = 56,

            /// <summary>
            /// Error code for when getting SystemDriver information from WMI fails.
            /// </summary>
            SystemDriverInfoWasNullFromWMI = 57,

            /// <summary>
            /// Error code for when exception is thrown in Get System Driver Data.
            /// </summary>
            ExceptionThrownInGetSystemDriverData = 58,

            /// <summary>
            /// Error code for when getting USBController information from WMI fails.
            /// </summary>
            USBControllerInfoWasNullFromWMI = 59,

            /// <summary>
            /// Error code for when getting VideoController information from WMI fails.
            /// </summary>
            VideoControllerInfoWasNullFromWMI = 60,

            /// <summary>
            /// Error code for when exception is thrown in Get Video Data.
            /// </summary>
            ExceptionThrownInGetVideoData = 61,

            /// <summary>
            /// Error code for when report wer blob gets data from wer api returns false
            /// </summary>
            GetWERDataFailed = 62,

            // never-crashed
            ExceptionThrownInReportNeverCrashMetrics = 63,

            /// <summary>
            /// Error code for exception thrown in getwerdata.
            /// </summary>
            ExceptionThrownInGetWERData = 64,

            /// <summary>
            /// Error code for exception thrown in generatewermetrics.
            /// </summary>
            ExceptionThrownInGenerateWERMetrics = 65,

            /// <summary>
            /// Error code for wer data returns null.
            /// </summary>
            WERDataNull = 66,

            /// <summary>
            /// Error code for exception ocurrring in blue screen count.
            /// </summary>
            ExceptionCaughtWhileProcessingBlueScreenData = 67,

            /// <summary>
            /// Error code for when exception is thrown in Generate MTBF Metrics.
            /// </summary>
            ExceptionThrownInGenerateMTBFMetrics = 68,

            /// <summary>
            /// Error code for when exception is caught in ReportStartupApps.
            /// </summary>
            ExceptionThrownInReportStartupApps = 69,

            /// <summary>
            /// Error code for when exception is caught in Get Startup Programs from WMI.
            /// </summary>
            ExceptionThownInGetStartupProgramsFromWMI = 70,

            /// <summary>
            /// Error code for when the WMI query to get startup app data returns null.
            /// </summary>
            StartupAppInfoWasNullFromWMI = 71,

            /// <summary>
            /// Error access management objecta.
            /// </summary>
            ExceptionThownInGetStartupProgramsFromWMIForEachLoop = 72,

            /// <summary>
            /// Exception throw in get location.
            /// </summary>
            ExceptionThrownInGetLocation = 73,

            /// <summary>
            /// Exception throw in GetExtendedDiskInformation.
            /// </summary>
            ExceptionThrownInGetExtendedDiskInformation = 74,

            /// <summary>
            /// Exception throw in FindLogicalDiskFor.
            /// </summary>
            ExceptionThrownInFindLogicalDiskFor = 75,

            /// <summary>
            /// Exception throw in GetFreeSpaceForDrive.
            /// </summary>
            ExceptionThrownInGetFreeSpaceForDrive = 76,

            /// <summary>
            /// Warranty Info was null from HttpRequest
            /// </summary>
            WarrantyInfoWasNullFromHttpRequest = 77,

            /// <summary>
            /// Exception thrown in GetDataFromWarrantyServer
            /// </summary>
            ExceptionThrownInGetDataFromWarrantyServer = 78,

            /// <summary>
            /// Exception thrown in GetRemainingWarrantyData
            /// </summary>
            ExceptionThrownInGetRemainingWarrantyData = 79,

            /// <summary>
            /// Error code for when getting Memory information from WMI fails.
            /// </summary>
            MemoryInfoWasNullFromWmiRequest = 80,

            /// <summary>
            /// Error code for when exception is thrown in Get Memory Data.
            /// </summary>
            ExceptionThrownInGetMemoryFromWmi = 81,

            /// <summary>
            /// Error code for when exception is thrown in Get Chassis Type.
            /// </summary>
            ExceptionThrownInGetChassisType = 82,

            /// <summary>
            /// Error code for exception thrown in GetExtendedDiskInformation for partition collection;
            /// </summary>
            ExceptionThrownInGetExtendedDiskInformationPartitionCollectionLoop = 83,

            /// <summary>
            /// Error code for exception thrown in GetExtendedDiskInformation for physical disk collection loop
            /// </summary>
            ExceptionThrownInGetExtendedDiskInformationPhysicalDiskCollectionLoop = 84,

            /// <summary>
            /// Error code for exception thrown in GetAppCrashData.
            /// </summary>
            ExceptionThrownInGetAppCrashData = 85,

            /// <summary>
            /// Error code for exception thrown in ReportAppCrashMetrics.
            /// </summary>
            ExceptionThrownInReportAppCrashMetrics = 86,

            /// <summary>
            /// Error code for when GetAppCrashData fails.
            /// </summary>
            GetAppCrashDataFailed = 87,

            /// <summary>
            /// Error code for when GetAppHangData fails.
            /// </summary>
            GetAppHangDataFailed = 88,

            /// <summary>
            /// Error code for exception thrown in SetLastTransmitDate.
            /// </summary>
            ExceptionThrownInSetLastTransmitDate = 89,

            /// <summary>
            /// Error code for exception thrown in GetPathToActualDriverFile.
            /// </summary>
            ExceptionThrownInGetPathToActualDriverFile = 90,

            /// <summary>
            /// Error code for exception thrown in GetSignatureTimeStamps.
            /// </summary>
            ExceptionThrownInGetSignatureTimeStamps = 91,                      

            /// <summary>
            /// Error code for when exception is thrown in Get USB Data.
            /// </summary>
            ExceptionThrownInGetUSBData = 92,
        }
        #endregion        
    }
    #endregion
}
