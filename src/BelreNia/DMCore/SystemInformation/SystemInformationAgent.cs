using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using BelreNia.DMCore.WMI;

namespace BelreNia.DMCore.SystemInformation
{
    /// <summary>
    /// Facts about this machine that several modules need.
    /// </summary>
    public sealed class SystemInformationAgent
    {
        /// <summary>
        /// The BIOS serial number; null when there is none.
        /// </summary>
        public string GetSerialNumber()
        {
            List<ManagementObject> bioses = WMIRootCim2QueryAgent.GetRows(WMIRootCim2QueryAgent.ClassToQuery.Win32_BIOS);
            return bioses == null
                ? null
                : bioses.Select(bios => bios["SerialNumber"] as string).FirstOrDefault(serial => !string.IsNullOrWhiteSpace(serial));
        }

        /// <summary>
        /// One entry per disk drive; null when the query fails.
        /// </summary>
        public List<DiskInfo> GetDiskData()
        {
            List<ManagementObject> disks = WMIRootCim2QueryAgent.GetRows(WMIRootCim2QueryAgent.ClassToQuery.Win32_DiskDrive);
            return disks == null
                ? null
                : disks.Select(disk => new DiskInfo
                {
                    Model = Convert.ToString(disk["Model"]),
                    Size = Convert.ToString(disk["Size"]),
                    InterfaceType = Convert.ToString(disk["InterfaceType"])
                }).ToList();
        }
    }
}
