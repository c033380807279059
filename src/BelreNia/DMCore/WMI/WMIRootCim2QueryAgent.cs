using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using Evritra.Modern.Utilities.Services.Logging;

namespace BelreNia.DMCore.WMI
{
    /// <summary>
    /// Runs SELECT * FROM one WMI class in root\CIMV2; dispose it when the collection has been read.
    /// </summary>
    public sealed class WMIRootCim2QueryAgent : IDisposable
    {
        /// <summary>
        /// The classes to query; a Win32_ member's name is its WMI class.
        /// </summary>
        public enum ClassToQuery
        {
            Win32_BIOS,
            Win32_CDROMDrive,
            Win32_CodecFile,
            Win32_ComputerSystem,
            Win32_DiskDrive,
            Win32_DMAChannel,
            Win32_IDEController,
            Win32_IRQResource,
            Win32_Keyboard,
            Win32_NetworkAdapter,
            Win32_OperatingSystem,
            Win32_ParallelPort,
            Win32_PhysicalMemory,
            Win32_PnPEntity,
            Win32_PointingDevice,
            Win32_Process,
            Win32_Processor,
            Win32_SCSIController,
            Win32_SerialPort,
            Win32_Service,
            Win32_SoundDevice,
            Win32_StartupCommand,
            Win32_SystemDriver,
            Win32_SystemEnclosure,
            Win32_USBController,
            Win32_VideoController,
            /// <summary>
            /// This member and the next are not named after their WMI class; ClassName maps them. A
            /// new member needs a case there unless its name is the class name.
            /// </summary>
            SysDriverPnpEntity,
            PnpSignedDriver
        }

        public enum ErrorCodes
        {
            NoError = 0,
            QueryFailed = 1
        }

        private readonly ClassToQuery classToQuery;
        /// <summary>
        /// Kept as fields so that Dispose can release them after the caller has read the rows.
        /// </summary>
        private ManagementObjectSearcher searcher;
        private ManagementObjectCollection collection;

        public WMIRootCim2QueryAgent(ClassToQuery classToQuery)
        {
            this.classToQuery = classToQuery;
        }

        /// <summary>
        /// The instances of the class; null, with errorCode set, when the query fails.
        /// </summary>
        public ManagementObjectCollection GetManagementCollection(ref ErrorCodes errorCode)
        {
            // errorCode is written only on failure, so callers must set it to NoError first. Any
            // exception is logged and becomes QueryFailed.
            try
            {
                // The class name comes only from ClassName, never from a caller's string.
                searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM " + ClassName(classToQuery));
                collection = searcher.Get();
                return collection;
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "WMI query of " + classToQuery + " failed, error: " + exception.Message);
                errorCode = ErrorCodes.QueryFailed;
                return null;
            }
        }

        public void Dispose()
        {
            // Either field is still null if Dispose runs before a query or after the searcher
            // failed.
            if (collection != null)
                collection.Dispose();
            if (searcher != null)
                searcher.Dispose();
        }

        /// <summary>
        /// Reads all the instances of the class at once; null when the query fails.
        /// </summary>
        internal static List<ManagementObject> GetRows(ClassToQuery classToQuery)
        {
            // The code is discarded here; a failure reaches callers only as null.
            ErrorCodes errorCode = ErrorCodes.NoError;
            using (WMIRootCim2QueryAgent agent = new WMIRootCim2QueryAgent(classToQuery))
            {
                ManagementObjectCollection rows = agent.GetManagementCollection(ref errorCode);
                // ToList reads every row before the using block disposes the collection and
                // searcher.
                return rows == null ? null : rows.Cast<ManagementObject>().ToList();
            }
        }

        private static string ClassName(ClassToQuery classToQuery)
        {
            switch (classToQuery)
            {
                // For example, SysDriverPnpEntity queries Win32_SystemDriverPNPEntity.
                case ClassToQuery.SysDriverPnpEntity:
                    return "Win32_SystemDriverPNPEntity";
                case ClassToQuery.PnpSignedDriver:
                    return "Win32_PnPSignedDriver";
                default:
                    // Win32_ members are their own class names, e.g. Win32_BIOS.
                    return classToQuery.ToString();
            }
        }
    }
}
