/*
 * Collects a Windows hardware and software inventory and turns it into device metrics events.
 * GetDeviceMetricsData checks the module's custom setting, then runs ReportSysInfoMetrics and
 * ReportStartupApps, which each add one event to the same DeviceMetricsData passed by ref. Most of
 * the inventory comes from a fixed chain of collectors that each query one WMI class, copy chosen
 * properties as strings and store an array on SystemData; a warranty lookup over HTTP runs last.
 * Both payloads are serialized to JSON, compressed and Base64 encoded into event fields. Each step
 * catches and logs its own failures, so the rest of the run continues.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using BelreNia.DMCore;
using BelreNia.DMCore.Utilities;
using Evritra.Modern.Utilities.Services.Logging;
using Evritra.Modern.Utilities.Services.Wrappers.Network;
using Microsoft.Win32;
using System.Management;
using BelreNia.DMCore.WMI;
using System.Collections.Concurrent;
using Evritra.Modern.Plugins.BelreNia.DMCore;
using Evritra.Modern.Plugins.BelreNia.DMCore.Serializers;
using Evritra.Modern.Plugins.BelreNia.DMCore.Compressors;
using DeviceMetricsConfiguration = Evritra.Modern.Plugins.BelreNia.DMCore.DeviceMetricsConfiguration;
using DebugLogging = Evritra.Modern.Plugins.BelreNia.DMCore.DebugLogging;


namespace Evritra.Modern.Plugins.BelreNia.Modules.SysInfoModule
{
    /// <summary>
    /// This is a class that represents a module
    /// </summary>
    /// <param name="moduleName">a string that represents the name of the module, you can pass any single word to it</param>
    /// <param name="isDebugMode">Determines if we are to generate additional debug data</param>
    public sealed class SysInfoProcessor : ModuleBase
    {
        /// <summary>
        /// Used to decide of we only display Items that are not working OK
        /// </summary>
        private readonly bool DisplayAll;

        /// <summary>
        /// Used for Disabling Wow64Redirection for x64 machines.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool Wow64DisableWow64FsRedirection(ref IntPtr ptr);

        /// <summary>
        /// Used for Enabling Wow64Redirection for x64. 
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool Wow64RevertWow64FsRedirection(IntPtr ptr);

        /// <summary>
        /// Initializes a new instance of the <see cref="SysInfoProcessor"/> class.
        /// </summary>
        /// <param name="moduleName">Name of the module.</param>
        /// <param name="isDebugMode">if set to <c>true</c> [is debug mode].</param>
        public SysInfoProcessor(string moduleName, bool isDebugMode = false) : base(moduleName, isDebugMode)
        {

        }

        /// <summary>
        /// Checks to see if we have start up apps
        /// </summary>
        /// <returns>deviceMetricsData, metric data object</returns>
        protected override async Task<DeviceMetricsData> GetDeviceMetricsData()
        {
            string functionName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(functionName);
            // Stays null, and is returned as null, when the custom setting is missing or when an
            // exception is thrown before the object below is built.
            DeviceMetricsData metricsData = null;
            try
            {
                debugLoggingAgent.LogDebug(DebugLogging.DebugLoggingAgent.Level.Debug, "SysInfoEnter");

                // Get Configuration
                DeviceMetricsConfiguration.CustomSetting sysInfoSetting =
                    DeviceMetricsConfiguration.DeviceMetricsSystemConfigAgent.Instance.GetCustomSetting(SysInfoConstants.ConfigFile.CustomSettingName);
                // Without a setting, no events are built. The method logs at Info level, records
                // an error code and returns null.
                if (sysInfoSetting != null)
                {
                    // Only a value of zero lets the two report methods run. Any other value is
                    // written to the debug and info logs, and the returned object carries an empty
                    // event list.
                    int report = sysInfoSetting.ReportThisItem(SysInfoConstants.ConfigFile.CustomItemName);
                    metricsData = new DeviceMetricsData();
                    metricsData.Events = new List<DeviceMetricsEvent>();
                    // The return code starts at 5. It changes to 0 only inside
                    // ReportSysInfoMetrics or ReportStartupApps, when an event was added and
                    // IsItTimeToRunThisModule returns true. If neither method reaches that point,
                    // including when reporting is disabled, the caller sees 5 along with whatever
                    // events were collected.
                    metricsData.ReturnCode = 5;
                    if (report == 0)
                    {
                        // Order matters for the event list: the inventory event, when produced,
                        // comes before the startup program event. Both methods receive the same
                        // object by ref and append to its Events list. Either one may set
                        // ReturnCode to 0 independently of the other.
                        ReportSysInfoMetrics(sysInfoSetting, ref metricsData);
                        ReportStartupApps(sysInfoSetting, ref metricsData);
                    }
                    else
                    {
                        debugLoggingAgent.LogDebug(DebugLogging.DebugLoggingAgent.Level.Info, $"SysInfo: reportsysInfoInfoMetrics = {report}");
                        Logger.Log(Logger.LogSeverity.Info, $"Not reporting System Info Metrics: Enabled = {report}");

                    }
                }
                else
                {
                    Logger.Log(Logger.LogSeverity.Info, "ReportSystemInfoMetrics not found");
                    // Not an error
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.NotFoundInConfigFile);
                }

                debugLoggingAgent.LogDebug(DebugLogging.DebugLoggingAgent.Level.Debug, "SysInfoExit");
            }
            catch (Exception exception)
            {
                // An exception can arrive here after metricsData was built, for example from the
                // configuration or logging calls. The method then still returns the partly filled
                // object, with the events added so far; it returns null only if the failure
                // happened before construction.
                Logger.Log(Logger.LogSeverity.Error, "Exception Occurred in " + functionName + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetDeviceMetricsData);

            }

            LogMethodExit(functionName);
            // The method contains no await, so all of its work finishes before the returned task
            // completes. That includes the blocking warranty request further down.
            return metricsData;
        }


        /// <summary>
        /// Reports SysInfo Metrics
        /// </summary>
        /// <param name="sysInfoSetting">Configuration</param>
        /// <param name="metricData">Metric Data</param>
        private void ReportSysInfoMetrics(DeviceMetricsConfiguration.CustomSetting sysInfoSetting, ref DeviceMetricsData metricData)
        {
            string functionName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(functionName);
            try
            {
                // Checks the CustomParamSysInfoBlob switch in the setting. When it is off, the
                // method adds no event and leaves ReturnCode untouched.
                if (sysInfoSetting.DoWeReportThisMetric(SysInfoConstants.ConfigFile.CustomParamSysInfoBlob))
                {

                    // GET THE DATA
                    SystemData sysData = GetSystemInformation(sysInfoSetting);

                    if (sysData != null)
                    {
                        Dictionary<string, string> customInfo = new Dictionary<string, string>();
                        // The first boot date is stored as a separate plain field next to the
                        // compressed blob, not inside the JSON.
                        DateTime oobeDate = SystemUtilities.GetFirstBoot();
                        // The whole SystemData object, with every array the collectors stored,
                        // becomes one JSON string. This string is the only form in which the
                        // inventory leaves this method.
                        string sinfoJsonStr = JsonSerializer.Serialize(sysData);

                        // string.Join with an empty separator and a single string returns that
                        // string unchanged. The pipeline is therefore: JSON text, compressed to
                        // bytes by StringCompressor, then Base64 text that fits in a string-valued
                        // dictionary entry.
                        string compressedBlobJsonStr = Convert.ToBase64String(StringCompressor.Compress(string.Join(
                            "",
                            sinfoJsonStr))); // convert it to a string first

                        // The custom pattern pads month and day to two digits. Day 5 of month 3 is
                        // written as the four-digit year followed by -03-05.
                        customInfo[SysInfoConstants.Events.OOBEDate] = oobeDate.ToString("yyyy-MM-dd");
                        customInfo[SysInfoConstants.Events.SysInfoBlob] = compressedBlobJsonStr;

                        // Report it as a test only
                        if (DeviceMetricsConfiguration.DeviceMetricsSystemConfigAgent.AreWeDogfooding())
                        {
                            // When AreWeDogfooding returns true, the event gains a DogFooding
                            // field with the text true. Otherwise the key is absent, not set to
                            // false.
                            customInfo["DogFooding"] = "true";
                        }


                        // One event carries the whole inventory. It is filed under the shared
                        // Category and Subcategory, with the SysInfoEventName name and the
                        // dictionary built above.
                        DeviceMetricsEvent sysInfoEvent = new DeviceMetricsEvent(SysInfoConstants.Category, SysInfoConstants.Subcategory, SysInfoConstants.Events.SysInfoEventName, customInfo);
                        metricData.Events.Add(sysInfoEvent);

                        // It succeeded in every way, time to set the time to run and possibly other settings, like LastTransmitted etc.
                        if (SystemUtilities.IsItTimeToRunThisModule(settingsAgent, DeviceMetricsConfiguration.DeviceMetricsSystemConfigAgent.Instance, sysInfoSetting))
                        {
                            // ReturnCode becomes 0 only when the event was added and
                            // IsItTimeToRunThisModule returns true for the settings agent,
                            // configuration agent and this setting. Otherwise ReturnCode keeps its
                            // current value.
                            metricData.ReturnCode = 0;
                        }

                    }
                    else
                    {
                        // Logs the GetSystemInformationReturnedNull code. No event is added in
                        // this case, so ReturnCode is not changed here.
                        errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.GetSystemInformationReturnedNull);
                    }
                }

            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + functionName + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInReportSysInfoMetrics);
            }
            LogMethodExit(functionName);
        }


        /// <summary>
        /// This is the sysinfo logic
        /// </summary>
        /// <param name="sysInfoSetting">Configuration Object</param>
        /// <returns>SystemData, system Data Object</returns>
        private SystemData GetSystemInformation(DeviceMetricsConfiguration.CustomSetting sysInfoSetting)
        {
            string functionName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(functionName);
            // The object is built before the try, so the method always returns a non-null
            // SystemData, even when a collector or the outer try fails. Callers get whatever
            // arrays were stored up to that point.
            SystemData sysData = new SystemData();


            try
            {
                // Each collector has its own try and catch, so a failure in one leaves only its
                // field unset and the chain moves on. Most collectors assign their array as the
                // last statement of the try. A WMI query that returns no collection still yields
                // an empty array, while an exception leaves the field as it was.
                GetBIOSData(ref sysData);
                GetCodecData(ref sysData);
                GetSystemData(ref sysData);
                GetDiskData(ref sysData);
                GetDMAData(ref sysData);
                GetEnclosureData(ref sysData);
                GetIDEData(ref sysData);
                GetIRQData(ref sysData);
                GetKeyboardData(ref sysData);
                GetNetworkAdapterData(ref sysData);
                GetOSData(ref sysData);
                GetOpticalDeviceData(ref sysData);
                GetPlugAndPlayDeviceData(ref sysData);
                GetParallelPortData(ref sysData);
                GetPointingDeviceData(ref sysData);
                GetProcessData(ref sysData);
                GetProcessorData(ref sysData);
                GetSCSIData(ref sysData);
                GetSerialData(ref sysData);
                GetServiceData(ref sysData);
                GetSoundData(ref sysData);
                GetSystemDriversData(ref sysData);
                GetUSBData(ref sysData);
                GetVideoData(ref sysData);
                GetMemoryData(ref sysData);
                // The warranty collector runs last and is the only one that takes the setting. It
                // may block on a network request, and it stores an empty array when the transmit
                // interval has not yet passed.
                GetRemainingWarrantyData(sysInfoSetting,ref sysData);
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + functionName + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInProcessSysInfo);
            }
            Logger.Log(Logger.LogSeverity.Info, "Exited {0}", functionName);
            return sysData;
        }

        /// <summary>
        /// Get the Process for the system
        /// </summary>
        /// <param name="sysData">system data object</param>
        private void GetProcessData(ref SystemData sysData)
        {
            // The WMI collectors share one shape: create a WMIRootCim2QueryAgent for a single
            // class, get the instances, copy chosen properties through StringOf, pause 1 ms per
            // row, store the list as an array on SystemData, and dispose the agent in finally. The
            // error code starts at NoError and is passed by ref, so the agent can report why a
            // null collection came back.
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function, true);
            WMIRootCim2QueryAgent wmiAgent = null;
            try
            {
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_Process);
                // A null collection means the query failed. An empty, non-null collection means
                // the class has no instances; it leads to an empty array and no error is logged.
                ManagementObjectCollection managementObjects = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                List<ProcessInfo> sysProcessList = new List<ProcessInfo>();
                if (managementObjects != null)
                {
                    foreach (ManagementObject result in managementObjects)
                    {
                        if (result != null)
                        {
                            // Rows without a name are skipped, whether the property is missing or
                            // holds only whitespace, because StringOf turns both into an empty
                            // string.
                            string processName = StringOf(result[SysInfoConstants.Process.Name]);
                            if (!string.IsNullOrEmpty(processName))
                            {
                                // Processes are grouped by name with a linear search, so the list
                                // holds one entry per distinct name, in the order names were first
                                // seen. The comparison is ordinal and case-sensitive, so names
                                // that differ only in case are counted separately. Each new row
                                // scans the whole list built so far.
                                var oldItem = sysProcessList.Find(r => r.Name.Equals(processName));
                                if (oldItem == null)
                                {
                                    oldItem = new ProcessInfo();

                                    oldItem.Name = processName;
                                    // The count is kept as text because ProcessInfo stores it that
                                    // way. It starts at "1" for the first instance of a name.
                                    oldItem.Count = "1";

                                    sysProcessList.Add(oldItem);
                                }
                                else
                                {
                                    // Add up the count.
                                    int count;
                                    // Each further instance parses the text, adds one and writes
                                    // it back, so three instances of the same name end with Count
                                    // "3". If the text failed to parse, the count for that name
                                    // would stop growing without any error.
                                    if (int.TryParse(oldItem.Count, out count))
                                    {
                                        count = count + 1;

                                        oldItem.Count = count.ToString();
                                    }

                                }
                            }

                        }
                        // The pause adds at least 1 ms per row, so a collection of 300 processes
                        // adds at least 300 ms to this step. The same pause appears in the WMI
                        // loops throughout this class.
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ProcessInfoWasNullFromWMI);
                    // A failed query logs two codes: the collector-specific one, then a combined
                    // value. Shift binds tighter than bitwise or, so WMIQueryErrorOccurred, which
                    // is 1, moves to bit 16 and the agent's code fills the low bits. For example,
                    // an agent code of 3 gives 65536 | 3 = 65539.
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "Process Info was null from WMI");
                }

                // This line is reached on both branches above, so a failed query stores an empty
                // array. Only an exception skips this line and leaves SysProcesses unset.
                sysData.SysProcesses = sysProcessList.ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetProcessData);
            }
            finally
            {
                // Disposing in finally releases the agent whether the query succeeded, returned
                // null or threw. The null check covers a constructor that threw before the
                // variable was assigned.
                if (wmiAgent != null)
                    wmiAgent.Dispose();
            }
            LogMethodExit(function, true);
        }

        /// <summary>
        /// Get the Video controllers of the system
        /// </summary>
        /// <param name="sysData">system data object</param>
        private void GetVideoData(ref SystemData sysData)
        {
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function, true);
            WMIRootCim2QueryAgent wmiAgent = null;
            try
            {
                // Video controllers are copied without any status filter. AdapterRAM and the other
                // values stay as strings, exactly as ToString renders the WMI values.
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_VideoController);
                ManagementObjectCollection managementObjects = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                List<VideoControllerInfo> videoControllerInfoList = new List<VideoControllerInfo>();
                if (managementObjects != null)
                {
                    foreach (ManagementObject result in managementObjects)
                    {
                        if (result != null)
                        {
                            VideoControllerInfo videoControllerInformation = new VideoControllerInfo();
                            videoControllerInformation.AdapterRAM = StringOf(result[SysInfoConstants.VideoController.AdapterRAM]);
                            videoControllerInformation.DeviceID = StringOf(result[SysInfoConstants.VideoController.DeviceID]);
                            videoControllerInformation.DriverDate = StringOf(result[SysInfoConstants.VideoController.DriverDate]);
                            videoControllerInformation.DriverVersion = StringOf(result[SysInfoConstants.VideoController.DriverVersion]);
                            videoControllerInformation.InfFileName = StringOf(result[SysInfoConstants.VideoController.InfFileName]);
                            videoControllerInformation.Name = StringOf(result[SysInfoConstants.VideoController.Name]);
                            videoControllerInformation.PNPDeviceID = StringOf(result[SysInfoConstants.VideoController.PNPDeviceID]);
                            videoControllerInformation.Status = StringOf(result[SysInfoConstants.VideoController.Status]);
                            videoControllerInfoList.Add(videoControllerInformation);
                        }
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.VideoControllerInfoWasNullFromWMI);
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "Video Controller Info was null from WMI");
                }

                sysData.SysVideoController = videoControllerInfoList.ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetVideoData);
            }
            finally
            {
                if (wmiAgent != null)
                    wmiAgent.Dispose();
            }
            LogMethodExit(function, true);
        }

        /// <summary>
        /// Get the Memory Controllers of the system
        /// </summary>
        /// <param name="sysData">system data object</param>
        private void GetMemoryData(ref SystemData sysData)
        {
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function, true);
            WMIRootCim2QueryAgent wmiAgent = null;
            try
            {
                // Win32_PhysicalMemory reports one instance per memory device. The array gets one
                // MemoryControllerInfo for each device, holding its bank label, maker and size.
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_PhysicalMemory);
                ManagementObjectCollection managementObjects = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                List<MemoryControllerInfo> memoryControllerInfoList = new List<MemoryControllerInfo>();
                if (managementObjects != null)
                {
                    foreach (ManagementObject result in managementObjects)
                    {
                        if (result != null)
                        {
                            MemoryControllerInfo memoryControllerInformation = new MemoryControllerInfo();
                            memoryControllerInformation.BankLabel = StringOf(result[SysInfoConstants.MemoryController.BankLabel]);
                            memoryControllerInformation.Manufacturer = StringOf(result[SysInfoConstants.MemoryController.Manufacturer]);
                            memoryControllerInformation.Size = StringOf(result[SysInfoConstants.MemoryController.Size]);
                            memoryControllerInfoList.Add(memoryControllerInformation);
                        }
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.MemoryInfoWasNullFromWmiRequest);
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "Memory Controller Info was null from WMI");
                }

                sysData.SysMemoryController = memoryControllerInfoList.ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetMemoryFromWmi);
            }
            finally
            {
                if (wmiAgent != null)
                    wmiAgent.Dispose();
            }
            LogMethodExit(function, true);
        }

        /// <summary>
        /// Decides whether the warranty request may run. It returns true on first use or once the
        /// interval has passed, and false otherwise or on any error.
        /// </summary>
        public bool IsItToRunTransmittWarranty()
        {
            try
            {
                // Reads the last transmit date stored under WarrantySettingName. Together with
                // SetLastWarrantyTransmitDate, this throttles the warranty request separately from
                // the module's own schedule.
                DateTime lastDateWasTransmitted = settingsAgent.GetLastTransmitDate(SysInfoConstants.ConfigFile.WarrantySettingName);
                // DateTime.MinValue is treated as no recorded transmission, so the first run on a
                // device always allows the request.
                if (lastDateWasTransmitted == DateTime.MinValue) // has never sent an event.
                {
                    return true;
                }

                // With an interval of 7 days and a last send at midnight on day 10, the next
                // allowed day is 17: on day 16 the method falls through to false, and from day 17
                // on it returns true. DateTime.Today has no time part, so a stored time of day
                // pushes this out by a day. A last send at noon on day 10 first allows day 18.
                DateTime nextDateToTransmit = lastDateWasTransmitted.AddDays(SysInfoConstants.ConfigFile.WarrantyBetweenRunDay);
                if (DateTime.Today >= nextDateToTransmit)
                {
                    return true;
                }
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception Occurred in IsItToRunCollectWarranty, error is " + exception.Message);
            }

            // Both a too-recent date and any exception from the settings agent end here, so an
            // error blocks the warranty request rather than forcing it.
            return false;
        }

        /// <summary>
        /// Records the current transmit moment under WarrantySettingName, which restarts the
        /// interval. A failure is only logged, and the stored date stays as it was.
        /// </summary>
        public void SetLastWarrantyTransmitDate()
        {
            try
            {
                // GetDataFromWarrantyServer calls this only after a response with a non-null
                // Warranties list. Failed, null or unparsed responses leave the old date in place,
                // so the request is tried again on a later run.
                settingsAgent.SetLastTransmitDate(SysInfoConstants.ConfigFile.WarrantySettingName);
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception Occurred in SetLastWarrantyTransmitDate, error is " + exception.Message);
            }
        }
        /// <summary>
        /// Fills SysWarranty from the warranty service when the transmit interval allows it.
        /// Otherwise it stores an empty array.
        /// </summary>
        private void GetRemainingWarrantyData(Evritra.Modern.Plugins.BelreNia.DMCore.DeviceMetricsConfiguration.CustomSetting sysInfoSetting, ref SystemData sysData)
        {
            string functionName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(functionName, true);
            try
            {

                List<WarrantyInfo> warrantyInfoList = new List<WarrantyInfo>();
                if (IsItToRunTransmittWarranty())
                {
                    // Task.Run moves the async call to a pool thread, and .Result blocks this
                    // thread until it finishes. A failure surfaces as an AggregateException, which
                    // the catch below logs with its message, leaving SysWarranty unset.
                    warrantyInfoList = Task.Run( async() => { return await GetDataFromWarrantyServer(); }).Result;
                }

                sysData.SysWarranty = warrantyInfoList.ToArray();
            } 
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + functionName + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetRemainingWarrantyData);
            }
            LogMethodExit(functionName, true);
        }
        /// <summary>
        /// Requests this device's warranties by serial number and returns copies of the entries
        /// found. It returns an empty list when there is no serial, no response or an error.
        /// </summary>
        private async Task<List<WarrantyInfo>> GetDataFromWarrantyServer()
        {
            string functionName = "GetDataFromWarrantyServer";
            LogMethodEntry(functionName,true);
            // The {0} placeholder in this request template receives the serial number after
            // whitespace is removed. The rest of the template is used as written.
            string warrantyInfoString = "https://supportapi.example/warranty/{0}?ClientID=DeviceMetrics&Token=YOUR_TOKEN_HERE";
            List<WarrantyInfo> deviceInformationList = new List<WarrantyInfo>();
            
            var agent = new NetworkAgent();

            // A null serial skips the request and returns an empty list. An empty but non-null
            // serial is still sent, with nothing in the placeholder.
            var serialNumber = systemInformationAgent.GetSerialNumber();

            if (serialNumber != null)
            {

                // Regex \s matches spaces, tabs and line breaks, so a serial read as "AB 12\t3" is
                // sent as AB123.
                var warrantyUrl = String.Format(warrantyInfoString, Regex.Replace(serialNumber, @"\s", ""));

                try
                {
                    // The try covers only the request and parsing. Exceptions from reading the
                    // serial or creating the agent above it propagate to GetRemainingWarrantyData,
                    // where the .Result call rethrows them.
                    var requestedInfo = await agent.GetHttpResponseAsStringAsync(
                        new System.Uri(warrantyUrl));
                    if (requestedInfo != null)
                    {
                        // The response is parsed as a WarrantyEverything wrapper. A null wrapper
                        // or a null Warranties list ends processing quietly, with no error code
                        // and no update of the transmit date.
                        WarrantyEverything warrantyEverything = JsonSerializer.Deserialize<WarrantyEverything>(requestedInfo);
                        if (warrantyEverything != null)
                        {
                            if (warrantyEverything.Warranties != null)
                            {
                                // Each non-null entry is copied field by field into a new
                                // WarrantyInfo. Only Type, Category, DeliveryType, Duration,
                                // StartDate and EndDate reach the inventory.
                                foreach (WarrantyInfo result in warrantyEverything.Warranties)
                                {
                                    if (result != null)
                                    {
                                        WarrantyInfo deviceInfo = new WarrantyInfo();
                                        deviceInfo.Type = result.Type;
                                        deviceInfo.Category = result.Category;
                                        deviceInfo.DeliveryType = result.DeliveryType;
                                        deviceInfo.Duration = result.Duration;
                                        deviceInfo.StartDate = result.StartDate;
                                        deviceInfo.EndDate = result.EndDate;
                                        deviceInformationList.Add(deviceInfo);
                                    }

                                    // The 1 ms pause blocks the thread running this async method.
                                    // The loop itself awaits nothing.
                                    Thread.Sleep(1);
                                }
                                // Called once after the loop, even when the list was empty. This
                                // restarts the interval checked by IsItToRunTransmittWarranty.
                                SetLastWarrantyTransmitDate();
                            }
                        }
                    }
                    else
                    {
                        // A null body logs the same code as a missing serial number further down.
                        // The two cases share one error code and differ only in the log text.
                        errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.WarrantyInfoWasNullFromHttpRequest);
                        Logger.Log(Logger.LogSeverity.Error, "Warranty Info was null from HTTP request");
                    }

                }
                catch (Exception ex)
                {
                    Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + functionName + ", error: " + ex.Message);
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetDataFromWarrantyServer);
                }
            }
            else
            {
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.WarrantyInfoWasNullFromHttpRequest);
                Logger.Log(Logger.LogSeverity.Error, "Could not get warranty info, serial number is null.");
            }
            LogMethodExit(functionName, true);

            // Callers always get a list, possibly empty. Failures inside the request try are
            // reported through logs and error codes rather than exceptions.
            return deviceInformationList;
        }

        /// <summary>
        /// Get USB Data in the system
        /// </summary>
        /// <param name="sysData">system data object</param>
        private void GetUSBData(ref SystemData sysData)
        {
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function,true);
            WMIRootCim2QueryAgent wmiAgent = null;
            try
            {
                // USB controllers are copied unfiltered: device ID, maker, name and status for
                // each row.
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_USBController);
                ManagementObjectCollection managementObjects = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                List<USBControllerInfo> usbControllerInfoList = new List<USBControllerInfo>();
                if (managementObjects != null)
                {
                    foreach (ManagementObject result in managementObjects)
                    {
                        if (result != null)
                        {
                            USBControllerInfo usbControllerInformation = new USBControllerInfo();

                            usbControllerInformation.DeviceID = StringOf(result[SysInfoConstants.USBController.DeviceID]);
                            usbControllerInformation.Manufacturer = StringOf(result[SysInfoConstants.USBController.Manufacturer]);
                            usbControllerInformation.Name = StringOf(result[SysInfoConstants.USBController.Name]);
                            usbControllerInformation.Status = StringOf(result[SysInfoConstants.USBController.Status]);

                            usbControllerInfoList.Add(usbControllerInformation);
                        }
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.USBControllerInfoWasNullFromWMI);
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "USB Controller Info was null from WMI");
                }

                sysData.SysUSBController = usbControllerInfoList.ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetUSBData);
            }
            finally
            {
                if (wmiAgent != null)
                    wmiAgent.Dispose();
            }
            LogMethodExit(function,true);
        }

        /// <summary>
        /// Get the system Drivers
        /// </summary>
        /// <param name="sysData">system data object</param>
        private void GetSystemDriversData(ref SystemData sysData)
        {
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function,true);

            WMIRootCim2QueryAgent wmiAgent = null;
            WMIRootCim2QueryAgent wmiAgentSysDriverPnpEntity = null;
            WMIRootCim2QueryAgent wmiAgentPnpSignedDriver = null;
            try
            {
                // Three agents query three classes: the system drivers, the driver-to-device
                // links, and the signed Plug and Play drivers. All three queries run before any
                // row is read.
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_SystemDriver);
                wmiAgentSysDriverPnpEntity = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.SysDriverPnpEntity);
                wmiAgentPnpSignedDriver = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.PnpSignedDriver);
                // The same wmiErrorCode variable is passed to all three calls. After the third
                // call it holds whatever that call left, and that is the value logged if the
                // driver collection came back null.
                ManagementObjectCollection sysDriverInfoCollection = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                ManagementObjectCollection sysDriverPnpInfoCollection = wmiAgentSysDriverPnpEntity.GetManagementCollection(ref wmiErrorCode);
                ManagementObjectCollection pnpSignedDriverInfoCollection = wmiAgentPnpSignedDriver.GetManagementCollection(ref wmiErrorCode);


                // Two lookup tables are filled from the link and signed-driver queries. One maps
                // each dependent reference to its antecedent; the other maps a device ID to its
                // driver version.
                Dictionary<string, string> sysPnpIndex = new Dictionary<string,string>();
                Dictionary<string, string> pnpSignedDriversIndex = new Dictionary<string, string>();

                if (sysDriverPnpInfoCollection != null)
                {
                    foreach (ManagementObject result in sysDriverPnpInfoCollection)
                    {
                        // Both references arrive as WMI object paths. ExtractWMIData keeps the
                        // quoted value after the single equals sign, and a pair is stored only
                        // when both sides extract to non-empty text.
                        string dependent = ExtractWMIData(StringOf(result[SysInfoConstants.SystemDriverPnpEntity.Dependent]));
                        string antecedent = ExtractWMIData(StringOf(result[SysInfoConstants.SystemDriverPnpEntity.Antecedent]));
                        if (!string.IsNullOrEmpty(dependent) && !string.IsNullOrEmpty(antecedent))
                        {
                            // Indexer assignment lets a repeated dependent overwrite the earlier
                            // entry, so the last link read wins; Add would throw on the duplicate
                            // key instead.
                            sysPnpIndex[dependent] = antecedent;
                        }

                        Thread.Sleep(1);
                    }
                }

                if (pnpSignedDriverInfoCollection != null)
                {
                    foreach (ManagementObject result in pnpSignedDriverInfoCollection)
                    {
                        string deviceid = StringOf(result[SysInfoConstants.PnpSignedDriver.DeviceID]);
                        string version = StringOf(result[SysInfoConstants.PnpSignedDriver.DriverVersion]);
                        if (!string.IsNullOrEmpty(deviceid) && !string.IsNullOrEmpty(version))
                        {
                            // Same rule as above: both values must be present, and a repeated
                            // device ID keeps the last version seen. This loop has no 1 ms pause.
                            pnpSignedDriversIndex[deviceid] = version;
                        }
                    }
                }

                List<SystemDriverInfo> sysDriversList = new List<SystemDriverInfo>();
                if (sysDriverInfoCollection != null)
                {
                    foreach (ManagementObject result in sysDriverInfoCollection)
                    {
                        // New builders for each row keep one driver's checksum and timestamp out
                        // of the next row. They stay empty if the header cannot be read or has no
                        // checksum.
                        var timestamp = new StringBuilder();
                        var checksum = new StringBuilder();
                        if (result != null)
                        {
                            SystemDriverInfo systemDriverInformation = new SystemDriverInfo();

                            string currentStatus = StringOf(result[SysInfoConstants.SystemDrivers.Status]);
                            systemDriverInformation.Status = currentStatus;

                            systemDriverInformation.DisplayName = StringOf(result[SysInfoConstants.SystemDrivers.DisplayName]);
                            systemDriverInformation.Name = StringOf(result[SysInfoConstants.SystemDrivers.Name]);
                            systemDriverInformation.PathName = StringOf(result[SysInfoConstants.SystemDrivers.PathName]);
                            systemDriverInformation.ServiceType = StringOf(result[SysInfoConstants.SystemDrivers.ServiceType]);
                            systemDriverInformation.Started = StringOf(result[SysInfoConstants.SystemDrivers.Started]);
                            systemDriverInformation.StartMode = StringOf(result[SysInfoConstants.SystemDrivers.StartMode]);
                            systemDriverInformation.State = StringOf(result[SysInfoConstants.SystemDrivers.State]);
                            // The two Accept flags go through ToBool, so a missing or unparsable
                            // value becomes false instead of throwing.
                            systemDriverInformation.AcceptPause = ToBool(result[SysInfoConstants.SystemDrivers.AcceptPause]);
                            systemDriverInformation.AcceptStop = ToBool(result[SysInfoConstants.SystemDrivers.AcceptStop]);
                            systemDriverInformation.ErrorControl = StringOf(result[SysInfoConstants.SystemDrivers.ErrorControl]);
                            try
                            {
                                IntPtr ptrValue = IntPtr.Zero;
                                // For a 32-bit process on 64-bit Windows, file system redirection
                                // maps System32 paths to the 32-bit folder. Turning it off for
                                // this thread lets the reader open the driver file at the path WMI
                                // reported. The previous state is saved in ptrValue for the
                                // revert.
                                Wow64DisableWow64FsRedirection(ref ptrValue);
                                PeHeaderReader peHeader;
                                try
                                {
                                    // The header reader and FileVersionInfo both open the file
                                    // while redirection is off, so both must stay inside this
                                    // inner try. If reading throws, Version stays unset and the
                                    // catch below logs the message.
                                    peHeader = new PeHeaderReader(systemDriverInformation.PathName);
                                    //get version number from FVI because PE_HEADER does not support version number which is a string.

                                    systemDriverInformation.Version = FileVersionInfo.GetVersionInfo(systemDriverInformation.PathName).ProductVersion;
                                }
                                finally
                                {
                                    // Reverting in finally restores redirection even when reading
                                    // the file throws. Later file access on this thread, including
                                    // the collectors that run after this one, then sees normal
                                    // paths again.
                                    Wow64RevertWow64FsRedirection(ptrValue);
                                }

                                // The checksum and timestamp are read from the header object
                                // already in memory, so this step runs after redirection is
                                // restored.
                                var sigChecksum = GetSignatureChecksum(peHeader);


                                // A timestamp is recorded only when a checksum exists. A driver
                                // whose header checksum is zero ends with both fields empty, even
                                // though its header has a timestamp.
                                if (!string.IsNullOrWhiteSpace(sigChecksum))
                                {
                                    String timeStampStr = GetSignatureTimeStamp(peHeader);
                                    timestamp.Append(timeStampStr);
                                    checksum.Append(sigChecksum);
                                }
                            }
                            catch (Exception ex) {
                                Logger.Log(Logger.LogSeverity.Error, "Exception Occurred when trying to get checksum and timestamp from pe header. error is " + ex.Message);
                            }

                            // Empty strings, not nulls, are stored when no value was found, so
                            // every driver row carries both fields.
                            systemDriverInformation.FileCheckSum = checksum.ToString();
                            systemDriverInformation.SignatureTimeStamp = timestamp.ToString();

                            sysDriversList.Add(systemDriverInformation);
                            
                        }
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.SystemDriverInfoWasNullFromWMI);
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "System Driver Info was null from WMI");
                }

                sysData.SysSystemDrivers = sysDriversList.ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetSystemDriverData);
            }
            finally
            {
                // Each of the three agents is disposed on its own. An agent that was never
                // created, because an earlier constructor threw, is skipped.
                if (wmiAgent != null)
                    wmiAgent.Dispose();
                if (wmiAgentSysDriverPnpEntity != null)
                    wmiAgentSysDriverPnpEntity.Dispose();
                if (wmiAgentPnpSignedDriver != null)
                    wmiAgentPnpSignedDriver.Dispose();
            }
            LogMethodExit(function,true);
        }

        /// <summary>
        /// Returns the PE optional header checksum as hex text, or an empty string when the header
        /// stores zero.
        /// </summary>
        private String GetSignatureChecksum(PeHeaderReader reader)
        {
            String functionName = MethodBase.GetCurrentMethod().Name;
            var ret = "";
            LogMethodEntry(functionName,true);
            uint checkSum = 0;
            // The checksum field lives in the optional header, whose layout differs between 32-bit
            // and 64-bit images. The reader's Is32BitHeader flag picks the matching structure.
            if (reader.Is32BitHeader) checkSum = reader.OptionalHeader32.CheckSum;
            else checkSum = reader.OptionalHeader64.CheckSum;
            // Zero becomes an empty string, which the caller treats as no checksum. Any other
            // value is written as lowercase hex without leading zeros, so 0x0001A2B3 becomes
            // 1a2b3.
            if (checkSum != 0)
                ret = checkSum.ToString("x");

            LogMethodExit(functionName,true);
            return ret;
        }
        private String GetSignatureTimeStamp(PeHeaderReader reader)
        {
            String functionName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(functionName,true);

            var fileHeader = reader.FileHeader;
            // The file header's TimeDateStamp is written as lowercase hex without padding, so a
            // value of 255 becomes ff. It is not converted to a calendar date here.
            var ret = fileHeader.TimeDateStamp.ToString("x");



            LogMethodExit(functionName,true);
            return ret;
        }
        /// <summary>
        /// Get Sound Information of the system
        /// </summary>
        /// <param name="sysData">system data object</param>
        private void GetSoundData(ref SystemData sysData)
        {
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function,true);
            WMIRootCim2QueryAgent wmiAgent = null;
            try
            {
                // Sound devices are listed without a status filter. Each row keeps both the device
                // ID and the Plug and Play ID, along with product name and status.
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_SoundDevice);
                ManagementObjectCollection managementObjects = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                List<SoundInfo> soundInfoList = new List<SoundInfo>();
                if (managementObjects != null)
                {
                    foreach (ManagementObject result in managementObjects)
                    {
                        if (result != null)
                        {
                            SoundInfo soundInformation = new SoundInfo();

                            soundInformation.DeviceID = StringOf(result[SysInfoConstants.Sound.DeviceID]);
                            soundInformation.Manufacturer = StringOf(result[SysInfoConstants.Sound.Manufacturer]);
                            soundInformation.Name = StringOf(result[SysInfoConstants.Sound.Name]);
                            soundInformation.PNPDeviceID = StringOf(result[SysInfoConstants.Sound.PNPDeviceID]);
                            soundInformation.ProductName = StringOf(result[SysInfoConstants.Sound.ProductName]);
                            soundInformation.Status = StringOf(result[SysInfoConstants.Sound.Status]);

                            soundInfoList.Add(soundInformation);
                        }
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.SoundDevicesInfoWasNullFromWMI);
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "Sound Devices Info was null from WMI");
                }

                sysData.SysSoundBoard = soundInfoList.ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetSoundData);
            }
            finally
            {
                if (wmiAgent != null)
                    wmiAgent.Dispose();
            }
            LogMethodExit(function,true);
        }

        /// <summary>
        /// Get System Services
        /// </summary>
        /// <param name="sysData">system data object</param>
        private void GetServiceData(ref SystemData sysData)
        {
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function,true);
            WMIRootCim2QueryAgent wmiAgent = null;
            try
            {
                // Every service is recorded whatever its state, with display name, name, state,
                // start mode, path and status.
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_Service);
                ManagementObjectCollection managementObjects = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                List<ServiceInfo> serviceInfoList = new List<ServiceInfo>();
                if (managementObjects != null)
                {
                    foreach (ManagementObject result in managementObjects)
                    {
                        if (result != null)
                        {
                            ServiceInfo serviceInformation = new ServiceInfo();
                            serviceInformation.DisplayName = StringOf(result[SysInfoConstants.Service.DisplayName]);
                            serviceInformation.Name = StringOf(result[SysInfoConstants.Service.Name]);
                            serviceInformation.State = StringOf(result[SysInfoConstants.Service.State]);
                            serviceInformation.StartMode = StringOf(result[SysInfoConstants.Service.StartMode]);
                            serviceInformation.PathName = StringOf(result[SysInfoConstants.Service.PathName]);
                            serviceInformation.Status = StringOf(result[SysInfoConstants.Service.Status]);
                            serviceInfoList.Add(serviceInformation);
                        }
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ServiceInfoWasNullFromWMI);
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "Service Info was null from WMI");
                }

                sysData.SysServices = serviceInfoList.ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetServiceData);
            }
            finally
            {
                if (wmiAgent != null)
                    wmiAgent.Dispose();
            }
            LogMethodExit(function,true);
        }

        /// <summary>
        /// Get Serial COM port Information
        /// </summary>
        /// <param name="sysData"></param>
        private void GetSerialData(ref SystemData sysData)
        {
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function,true);
            WMIRootCim2QueryAgent wmiAgent = null;
            try
            {
                // Serial ports yield device ID, name, Plug and Play ID and status. A machine with
                // no serial ports produces an empty array and no error.
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_SerialPort);
                ManagementObjectCollection managementObjects = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                List<SerialPortInfo> serialPortInfoList = new List<SerialPortInfo>();
                if (managementObjects != null)
                {
                    foreach (ManagementObject result in managementObjects)
                    {
                        if (result != null)
                        {
                            SerialPortInfo serialPortInformation = new SerialPortInfo();
                            serialPortInformation.DeviceID = StringOf(result[SysInfoConstants.SerialPort.DeviceID]);
                            serialPortInformation.Name = StringOf(result[SysInfoConstants.SerialPort.Name]);
                            serialPortInformation.PNPDeviceID = StringOf(result[SysInfoConstants.SerialPort.PNPDeviceID]);
                            serialPortInformation.Status = StringOf(result[SysInfoConstants.SerialPort.Status]);
                            serialPortInfoList.Add(serialPortInformation);
                        }
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.SerialPortInfoWasNullFromWMI);
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "Serial Port Info was null from WMI");
                }

                sysData.SysSerialPorts = serialPortInfoList.ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetSerialData);
            }
            finally
            {
                if (wmiAgent != null)
                    wmiAgent.Dispose();
            }
            LogMethodExit(function,true);
        }

        /// <summary>
        /// Get Processor Information
        /// </summary>
        /// <param name="sysData"></param>
        private void GetProcessorData(ref SystemData sysData)
        {
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function,true);
            WMIRootCim2QueryAgent wmiAgent = null;
            try
            {
                // Processor counts and cache sizes are kept as the strings WMI renders. A
                // processor with 8 cores stores NumberOfCores as "8", and a missing cache size
                // becomes an empty string.
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_Processor);
                ManagementObjectCollection managementObjects = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                List<ProcessorInfo> processorInfoList = new List<ProcessorInfo>();
                if (managementObjects != null)
                {
                    foreach (ManagementObject result in managementObjects)
                    {
                        if (result != null)
                        {
                            ProcessorInfo processorInformation = new ProcessorInfo();
                            processorInformation.AddressWidth = StringOf(result[SysInfoConstants.Processor.AddressWidth]);
                            processorInformation.Name = StringOf(result[SysInfoConstants.Processor.Name]);
                            processorInformation.NumberOfCores = StringOf(result[SysInfoConstants.Processor.NumberOfCores]);
                            processorInformation.NumberOfLogicalProcessors = StringOf(result[SysInfoConstants.Processor.NumberOfLogicalProcessors]);
                            processorInformation.L2CacheSize = StringOf(result[SysInfoConstants.Processor.L2CacheSize]);
                            processorInformation.L3CacheSize = StringOf(result[SysInfoConstants.Processor.L3CacheSize]);

                            processorInfoList.Add(processorInformation);
                        }

                        Thread.Sleep(1);
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ProcessorInfoWasNullFromWMI);
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "Processor Info was null from WMI");
                }

                sysData.SysProcessors = processorInfoList.ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetProcessorData);
            }
            finally
            {
                if (wmiAgent != null)
                    wmiAgent.Dispose();
            }
            LogMethodExit(function,true);
        }

        /// <summary>
        /// Get SCSI (Small Computer System Interface) Information
        /// </summary>
        /// <param name="sysData"></param>
        private void GetSCSIData(ref SystemData sysData)
        {
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function,true);
            WMIRootCim2QueryAgent wmiAgent = null;
            try
            {
                // SCSI controllers are copied unfiltered, including the driver name, so each row
                // links a controller to the driver that serves it.
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_SCSIController);
                ManagementObjectCollection managementObjects = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                List<SCSIInfo> scsiInfoList = new List<SCSIInfo>();
                if (managementObjects != null)
                {
                    foreach (ManagementObject result in managementObjects)
                    {
                        if (result != null)
                        {
                            SCSIInfo scsiInformation = new SCSIInfo();
                            scsiInformation.DeviceID = StringOf(result[SysInfoConstants.SCSI.DeviceID]);
                            scsiInformation.DriverName = StringOf(result[SysInfoConstants.SCSI.DriverName]);
                            scsiInformation.Manufacturer = StringOf(result[SysInfoConstants.SCSI.Manufacturer]);
                            scsiInformation.Name = StringOf(result[SysInfoConstants.SCSI.Name]);
                            scsiInformation.PNPDeviceID = StringOf(result[SysInfoConstants.SCSI.PNPDeviceID]);
                            scsiInformation.Status = StringOf(result[SysInfoConstants.SCSI.Status]);
                            scsiInfoList.Add(scsiInformation);
                        }
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.SCSIInfoWasNullFromWMI);
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "SCSI Info was null from WMI");
                }

                sysData.SysSCSI = scsiInfoList.ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetSCSIData);
            }
            finally
            {
                if (wmiAgent != null)
                    wmiAgent.Dispose();
            }
            LogMethodExit(function,true);
        }

        /// <summary>
        /// Get Pointing Device information
        /// (ex. mouse, touchpad, wacom etc.)
        /// </summary>
        /// <param name="sysData"></param>
        private void GetPointingDeviceData(ref SystemData sysData)
        {
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function,true);
            WMIRootCim2QueryAgent wmiAgent = null;
            try
            {
                // Pointing devices keep their hardware and pointing type values as the strings WMI
                // renders, with no translation into names.
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_PointingDevice);
                ManagementObjectCollection managementObjects = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                List<PointingDeviceInfo> pointingDeviceInfoList = new List<PointingDeviceInfo>();
                if (managementObjects != null)
                {
                    foreach (ManagementObject result in managementObjects)
                    {
                        if (result != null)
                        {
                            PointingDeviceInfo pointingDeviceInformation = new PointingDeviceInfo();
                            pointingDeviceInformation.DeviceID = StringOf(result[SysInfoConstants.PointingDevice.DeviceID]);
                            pointingDeviceInformation.HardwareType = StringOf(result[SysInfoConstants.PointingDevice.HardwareType]);
                            pointingDeviceInformation.InfFileName = StringOf(result[SysInfoConstants.PointingDevice.InfFileName]);
                            pointingDeviceInformation.Manufacturer = StringOf(result[SysInfoConstants.PointingDevice.Manufacturer]);
                            pointingDeviceInformation.Name = StringOf(result[SysInfoConstants.PointingDevice.Name]);
                            pointingDeviceInformation.PNPDeviceID = StringOf(result[SysInfoConstants.PointingDevice.PNPDeviceID]);
                            pointingDeviceInformation.PointingType = StringOf(result[SysInfoConstants.PointingDevice.PointingType]);
                            pointingDeviceInformation.Status = StringOf(result[SysInfoConstants.PointingDevice.Status]);
                            pointingDeviceInfoList.Add(pointingDeviceInformation);
                        }
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.PointingDeviceInfoWasNullFromWMI);
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "Pointing Device Info was null from WMI");
                }

                sysData.SysPointingDevices = pointingDeviceInfoList.ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetPointingDeviceData);
            }
            finally
            {
                if (wmiAgent != null)
                    wmiAgent.Dispose();
            }
            LogMethodExit(function,true);
        }

        /// <summary>
        /// Gets the BIOS Data using WMI Queries
        /// </summary>
        /// <param name="sysData">System Data.</param>
        private void GetBIOSData(ref SystemData sysData)
        {
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function,true);
            WMIRootCim2QueryAgent wmiAgent = null;
            try
            {
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_BIOS);
                ManagementObjectCollection managementObjects = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                List<BIOSInfo> biosInfoList = new List<BIOSInfo>();
                if (managementObjects != null)
                {
                    foreach (ManagementObject result in managementObjects)
                    {
                        if (result != null)
                        {
                            BIOSInfo biosInformation = new BIOSInfo();
                            // BIOSVersion is a string array in WMI and is cast directly. A null
                            // property gives a null array, which the array overload of StringOf
                            // turns into an empty string; several entries become one comma-joined
                            // string with a trailing comma.
                            string[] biosVersions = (string[])result[SysInfoConstants.Bios.BIOSVersion];
                            biosInformation.BIOSVersion = StringOf(biosVersions);
                            biosInformation.BIOSName = StringOf(result[SysInfoConstants.Bios.Name]);
                            // Each version is built from two numeric properties joined by a dot,
                            // so major 3 and minor 2 give 3.2. When both are missing the result is
                            // a lone dot, and when one is missing the dot sits at that end.
                            biosInformation.EmbeddedControllerVersion = StringOf(result[SysInfoConstants.Bios.EmbeddedControllerMajorVersion]) + "." + StringOf(result[SysInfoConstants.Bios.EmbeddedControllerMinorVersion]);
                            biosInformation.Manufacturer = StringOf(result[SysInfoConstants.Bios.Manufacturer]);
                            biosInformation.SMBIOSVersion = StringOf(result[SysInfoConstants.Bios.SMBIOSMajorVersion]) + "." + StringOf(result[SysInfoConstants.Bios.SMBIOSMinorVersion]);
                            biosInformation.SystemBIOSVersion = StringOf(result[SysInfoConstants.Bios.SystemBiosMajorVersion]) + "." + StringOf(result[SysInfoConstants.Bios.SystemBiosMinorVersion]);
                            biosInfoList.Add(biosInformation);
                        }
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.BIOSInfoWasNullFromWMI);
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "BIOS Info was null from WMI");
                }

                sysData.SysBios = biosInfoList.ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetBIOSData);
            }
            finally
            {
                if (wmiAgent != null)
                    wmiAgent.Dispose();
            }
            LogMethodExit(function,true);
        }

        /// <summary>
        /// Get Codec data for the system
        /// </summary>
        /// <param name="sysData"></param>
        private void GetCodecData(ref SystemData sysData)
        {
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function,true);
            WMIRootCim2QueryAgent wmiAgent = null;
            try
            {
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_CodecFile);
                ManagementObjectCollection managementObjects = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                List<CODECInfo> codecInfoList = new List<CODECInfo>();
                if (managementObjects != null)
                {
                    foreach (ManagementObject result in managementObjects)
                    {
                        if (result != null)
                        {
                            CODECInfo codecInformation = new CODECInfo();
                            string status = StringOf(result[SysInfoConstants.Codec.Status]);
                            // Rows whose Status equals SysInfoConstants.OK are dropped unless
                            // DisplayAll is true, so by default only codecs reporting some other
                            // state are kept. The comparison is ordinal and case-sensitive. A
                            // missing status becomes an empty string and is compared the same way.
                            if (!status.Equals(SysInfoConstants.OK) || DisplayAll)
                            {
                                codecInformation.Status = status;
                                codecInformation.FileName = StringOf(result[SysInfoConstants.Codec.FileName]);
                                codecInformation.Manufacturer = StringOf(result[SysInfoConstants.Codec.Manufacturer]);
                                codecInformation.Name = StringOf(result[SysInfoConstants.Codec.Name]);
                                codecInformation.Path = StringOf(result[SysInfoConstants.Codec.Path]);
                                codecInformation.Version = StringOf(result[SysInfoConstants.Codec.Version]);
                                codecInfoList.Add(codecInformation);
                            }
                        }
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.CodecInfoWasNullFromWMI);
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "Codec Info was null from WMI");
                }

                sysData.SysCodecs = codecInfoList.ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetCodecData);
            }
            finally
            {
                if (wmiAgent != null)
                    wmiAgent.Dispose();
            }
            LogMethodExit(function,true);
        }

        /// <summary>
        /// Get Direct Memory Access (DMA) data for the system
        /// </summary>
        /// <param name="sysData"></param>
        private void GetDMAData(ref SystemData sysData)
        {
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function,true);
            WMIRootCim2QueryAgent wmiAgent = null;
            try
            {
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_DMAChannel);
                ManagementObjectCollection managementObjects = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                List<DMAInfo> dmaInfoList = new List<DMAInfo>();
                if (managementObjects != null)
                {
                    foreach (ManagementObject result in managementObjects)
                    {
                        if (result != null)
                        {
                            DMAInfo dmaInformation = new DMAInfo();
                            string status = StringOf(result[SysInfoConstants.DMA.Status]);
                            // Same status filter as for codecs: DMA channels whose Status equals
                            // SysInfoConstants.OK are dropped unless DisplayAll is true.
                            if (!status.Equals(SysInfoConstants.OK) || DisplayAll)
                            {
                                dmaInformation.Status = status;
                                dmaInformation.MemoryType = StringOf(result[SysInfoConstants.DMA.MemoryType]);
                                dmaInformation.Name = StringOf(result[SysInfoConstants.DMA.Name]);
                                dmaInfoList.Add(dmaInformation);
                            }
                        }
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.DMAInfoWasNullFromWMI);
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "DMA Info was null from WMI");
                }

                sysData.SysDMA = dmaInfoList.ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetDMAData);
            }
            finally
            {
                if (wmiAgent != null)
                    wmiAgent.Dispose();
            }
            LogMethodExit(function,true);
        }

        /// <summary>
        /// Get System computer information.
        /// </summary>
        /// <param name="sysData"></param>
        private void GetSystemData(ref SystemData sysData)
        {
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function,true);
            WMIRootCim2QueryAgent wmiAgent = null;
            try
            {
                // Win32_ComputerSystem normally has a single instance, so this gives a one-element
                // array with maker, model, family and SKU.
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_ComputerSystem);
                ManagementObjectCollection managementObjects = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                List<ComputerInfo> computerInfoList = new List<ComputerInfo>();
                if (managementObjects != null)
                {
                    foreach (ManagementObject result in managementObjects)
                    {
                        if (result != null)
                        {
                            ComputerInfo computerInfo = new ComputerInfo();
                            computerInfo.Manufacturer = StringOf(result[SysInfoConstants.ComputerSystem.Manufacturer]);
                            computerInfo.Model = StringOf(result[SysInfoConstants.ComputerSystem.Model]);
                            computerInfo.SystemFamily = StringOf(result[SysInfoConstants.ComputerSystem.SystemFamily]);
                            computerInfo.SystemSKUNumber = StringOf(result[SysInfoConstants.ComputerSystem.SystemSKUNumber]);
                            computerInfoList.Add(computerInfo);
                        }
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ComputerSystemInfoWasNullFromWMI);
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "Computer Info was null from WMI");
                }

                sysData.SysComputer = computerInfoList.ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetSystemData);
            }
            finally
            {
                if (wmiAgent != null)
                    wmiAgent.Dispose();
            }
            LogMethodExit(function,true);
        }

        /// <summary>
        /// Get Integrated Drive Electronics (IDE) data for the system
        /// </summary>
        /// <param name="sysData">system data object</param>
        private void GetIDEData(ref SystemData sysData)
        {
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function,true);
            WMIRootCim2QueryAgent wmiAgent = null;
            try
            {
                // IDE controllers are copied unfiltered. Their Status is kept as text, so a
                // controller in any state appears in the array.
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_IDEController);
                ManagementObjectCollection managementObjects = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                List<IDEInfo> ideInfoList = new List<IDEInfo>();
                if (managementObjects != null)
                {
                    foreach (ManagementObject result in managementObjects)
                    {
                        if (result != null)
                        {
                            IDEInfo ideInformation = new IDEInfo();
                            ideInformation.DeviceID = StringOf(result[SysInfoConstants.IDE.DeviceID]);
                            ideInformation.Manufacturer = StringOf(result[SysInfoConstants.IDE.Manufacturer]);
                            ideInformation.Name = StringOf(result[SysInfoConstants.IDE.Name]);
                            ideInformation.PNPDeviceID = StringOf(result[SysInfoConstants.IDE.PNPDeviceID]);
                            ideInformation.Status = StringOf(result[SysInfoConstants.IDE.Status]);
                            ideInfoList.Add(ideInformation);
                        }
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.IDEInfoWasNullFromWMI);
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "IDE Info was null from WMI");
                }

                sysData.SysIDE = ideInfoList.ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetIDEData);
            }
            finally
            {
                if (wmiAgent != null)
                    wmiAgent.Dispose();
            }
            LogMethodExit(function,true);
        }

        /// <summary>
        /// Get Enclosure (Chassis) data for the system..
        /// </summary>
        /// <param name="sysData"></param>
        private void GetEnclosureData(ref SystemData sysData)
        {
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function,true);
            WMIRootCim2QueryAgent wmiAgent = null;
            try
            {
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_SystemEnclosure);
                ManagementObjectCollection managementObjects = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                List<EnclosureInfo> enclosureInfoList = new List<EnclosureInfo>();
                if (managementObjects != null)
                {
                    foreach (ManagementObject result in managementObjects)
                    {
                        if (result != null)
                        {
                            EnclosureInfo enclosureInformation = new EnclosureInfo();
                            enclosureInformation.Manufacturer = StringOf(result[SysInfoConstants.Enclosure.Manufacturer]);
                            enclosureInformation.Name = StringOf(result[SysInfoConstants.Enclosure.Name]);
                            try
                            {
                                // ChassisTypes is read as a ushort array and only its first
                                // element is kept, so {9, 10} gives "9". A null property causes a
                                // null reference on indexing, and an empty array causes an index
                                // error; both land in the catch below.
                                enclosureInformation.ChassisTypes = StringOf(((ushort[])result[SysInfoConstants.Enclosure.ChassisTypes])[0]);
                            }
                            catch (Exception exception)
                            {
                                // ChassisType is expected to be array. 
                                // If not, we set value to 2 (Unknown) in case the consumer expect a string value.
                                enclosureInformation.ChassisTypes = "2";
                                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetChassisType);
                            }
                            enclosureInfoList.Add(enclosureInformation);
                        }

                        Thread.Sleep(1);
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.SystemEnclosureInfoWasNullFromWMI);
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "Enclosure Info was null from WMI");
                }

                sysData.SysEnclosure = enclosureInfoList.ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetEnclosureData);
            }
            finally
            {
                if (wmiAgent != null)
                    wmiAgent.Dispose();
            }
            LogMethodExit(function,true);
        }

        /// <summary>
        /// Get IRQ (Interrupt Request) data for the system
        /// </summary>
        /// <param name="sysData"></param>
        private void GetIRQData(ref SystemData sysData)
        {
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function,true);
            WMIRootCim2QueryAgent wmiAgent = null;
            try
            {
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_IRQResource);
                ManagementObjectCollection managementObjects = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                List<IRQInfo> irqInfoList = new List<IRQInfo>();
                if (managementObjects != null)
                {
                    foreach (ManagementObject result in managementObjects)
                    {
                        if (result != null)
                        {
                            IRQInfo irqInformation = new IRQInfo();
                            string status = StringOf(result[SysInfoConstants.IRQ.Status]);
                            // IRQ resources use the same OK filter. The IRQ number is kept as the
                            // string WMI renders.
                            if (!status.Equals(SysInfoConstants.OK) || DisplayAll)
                            {
                                irqInformation.Status = status;
                                irqInformation.Name = StringOf(result[SysInfoConstants.IRQ.Name]);
                                irqInformation.IRQNumber = StringOf(result[SysInfoConstants.IRQ.IRQNumber]);
                                irqInfoList.Add(irqInformation);
                            }
                        }
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.IRQInfoWasNullFromWMI);
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "IRQ Info was null from WMI");
                }

                sysData.SysIRQ = irqInfoList.ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetIRQData);
            }
            finally
            {
                if (wmiAgent != null)
                    wmiAgent.Dispose();
            }
            LogMethodExit(function,true);
        }

        /// <summary>
        /// Get Disk Data
        /// </summary>
        /// <param name="sysData">system data object</param>
        private void GetDiskData(ref SystemData sysData)
        {
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function,true);
            try
            {
               // Disk data comes from systemInformationAgent, not a WMI agent, so there is nothing
               // to dispose and no null-collection branch. If GetDiskData returns null, ToArray
               // throws and the catch leaves SysDisk unset.
               sysData.SysDisk = systemInformationAgent.GetDiskData().ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetDiskData);
            }
            LogMethodExit(function,true);
        }

        /// <summary>
        /// Get Keyboard data
        /// </summary>
        /// <param name="sysData"></param>
        private void GetKeyboardData(ref SystemData sysData)
        {
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function,true);
            WMIRootCim2QueryAgent wmiAgent = null;
            try
            {
                // Keyboards are copied unfiltered. Layout is kept exactly as WMI renders it.
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_Keyboard);
                ManagementObjectCollection managementObjects = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                List<KeyboardInfo> keyboardInfoList = new List<KeyboardInfo>();
                if (managementObjects != null)
                {
                    foreach (ManagementObject result in managementObjects)
                    {
                        if (result != null)
                        {
                            KeyboardInfo keyboardInformation = new KeyboardInfo();
                            keyboardInformation.DeviceID = StringOf(result[SysInfoConstants.Keyboard.DeviceID]);
                            keyboardInformation.Layout = StringOf(result[SysInfoConstants.Keyboard.Layout]);
                            keyboardInformation.Name = StringOf(result[SysInfoConstants.Keyboard.Name]);
                            keyboardInformation.PNPDeviceID = StringOf(result[SysInfoConstants.Keyboard.PNPDeviceID]);
                            keyboardInformation.Status = StringOf(result[SysInfoConstants.Keyboard.Status]);
                            keyboardInfoList.Add(keyboardInformation);
                        }
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.KeyboardInfoWasNullFromWMI);
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "Keyboard Info was null from WMI");
                }

                sysData.SysKeyboard = keyboardInfoList.ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetKeyboardData);
            }
            finally
            {
                if (wmiAgent != null)
                    wmiAgent.Dispose();
            }
            LogMethodExit(function,true);
        }

        /// <summary>
        /// Get Network Adapters data
        /// </summary>
        /// <param name="sysData"></param>
        private void GetNetworkAdapterData(ref SystemData sysData)
        {
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function,true);
            WMIRootCim2QueryAgent wmiAgent = null;
            try
            {
                // All adapters are listed, including those WMI reports as not installed. Installed
                // is kept as the text of the value, for example True or False.
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_NetworkAdapter);
                ManagementObjectCollection managementObjects = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                List<NetworkAdapterInfo> networkAdapterInfoList = new List<NetworkAdapterInfo>();
                if (managementObjects != null)
                {
                    foreach (ManagementObject result in managementObjects)
                    {
                        if (result != null)
                        {
                            NetworkAdapterInfo networkAdapterInformation = new NetworkAdapterInfo();
                            networkAdapterInformation.AdapterType = StringOf(result[SysInfoConstants.NetworkAdapter.AdapterType]);
                            networkAdapterInformation.Name = StringOf(result[SysInfoConstants.NetworkAdapter.Name]);
                            networkAdapterInformation.Installed = StringOf(result[SysInfoConstants.NetworkAdapter.Installed]);
                            networkAdapterInformation.Manufacturer = StringOf(result[SysInfoConstants.NetworkAdapter.Manufacturer]);
                            networkAdapterInformation.PNPDeviceID = StringOf(result[SysInfoConstants.NetworkAdapter.PNPDeviceID]);
                            networkAdapterInformation.ProductName = StringOf(result[SysInfoConstants.NetworkAdapter.ProductName]);
                            networkAdapterInformation.ServiceName = StringOf(result[SysInfoConstants.NetworkAdapter.ServiceName]);
                            networkAdapterInfoList.Add(networkAdapterInformation);
                        }
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.NetworkInfoWasNullFromWMI);
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "NetworkAdapter Info was null from WMI");
                }

                sysData.SysNetwork = networkAdapterInfoList.ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetNetworkAdatperData);
            }
            finally
            {
                if (wmiAgent != null)
                    wmiAgent.Dispose();
            }
            LogMethodExit(function,true);
        }

        /// <summary>
        /// Get Operating System Data
        /// </summary>
        /// <param name="sysData">system data object</param>
        private void GetOSData(ref SystemData sysData)
        {
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function,true);
            WMIRootCim2QueryAgent wmiAgent = null;
            try
            {
                // Memory and paging figures are copied as the strings WMI returns, with no unit
                // conversion, so they keep the units of the Win32_OperatingSystem class.
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_OperatingSystem);
                ManagementObjectCollection managementObjects = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                List<OperatingSystemInfo> operatingSystemInfoList = new List<OperatingSystemInfo>();
                if (managementObjects != null)
                {
                    foreach (ManagementObject result in managementObjects)
                    {
                        if (result != null)
                        {
                            OperatingSystemInfo operatingSystemInformation = new OperatingSystemInfo();
                            operatingSystemInformation.Name = StringOf(result[SysInfoConstants.OperatingSystem.Name]);
                            operatingSystemInformation.Version = StringOf(result[SysInfoConstants.OperatingSystem.Version]);
                            operatingSystemInformation.BuildNumber = StringOf(result[SysInfoConstants.OperatingSystem.BuildNumber]);
                            operatingSystemInformation.TotalVisibleMemorySize = StringOf(result[SysInfoConstants.OperatingSystem.TotalVisibleMemorySize]);
                            operatingSystemInformation.FreePhysicalMemory = StringOf(result[SysInfoConstants.OperatingSystem.FreePhysicalMemory]);
                            operatingSystemInformation.FreeSpaceInPagingFiles = StringOf(result[SysInfoConstants.OperatingSystem.FreeSpaceInPagingFiles]);
                            operatingSystemInformation.NumberOfUsers = StringOf(result[SysInfoConstants.OperatingSystem.NumberOfUsers]);
                            operatingSystemInformation.Locale = StringOf(result[SysInfoConstants.OperatingSystem.Locale]);
                            operatingSystemInfoList.Add(operatingSystemInformation);
                        }
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.OSInfoWasNullFromWMI);
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "OS Info was null from WMI");
                }

                sysData.SysOperatingSystem = operatingSystemInfoList.ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetOSData);
            }
            finally
            {
                if (wmiAgent != null)
                    wmiAgent.Dispose();
            }
            LogMethodExit(function,true);
        }

        /// <summary>
        /// Get optical drive data
        /// </summary>
        /// <param name="sysData"></param>
        private void GetOpticalDeviceData(ref SystemData sysData)
        {
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function,true);
            WMIRootCim2QueryAgent wmiAgent = null;
            try
            {
                // Optical drives keep MediaType as text. A machine without such drives gets an
                // empty array and no error.
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_CDROMDrive);
                ManagementObjectCollection managementObjects = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                List<OpticalDriveInfo> opticalDriveInfoList = new List<OpticalDriveInfo>();
                if (managementObjects != null)
                {
                    foreach (ManagementObject result in managementObjects)
                    {
                        if (result != null)
                        {
                            OpticalDriveInfo opticalDriveInformation = new OpticalDriveInfo();
                            opticalDriveInformation.DeviceID = StringOf(result[SysInfoConstants.OpticalDrive.DeviceID]);
                            opticalDriveInformation.Manufacturer = StringOf(result[SysInfoConstants.OpticalDrive.Manufacturer]);
                            opticalDriveInformation.MediaType = StringOf(result[SysInfoConstants.OpticalDrive.MediaType]);
                            opticalDriveInformation.Name = StringOf(result[SysInfoConstants.OpticalDrive.Name]);
                            opticalDriveInformation.PNPDeviceID = StringOf(result[SysInfoConstants.OpticalDrive.PNPDeviceID]);
                            opticalDriveInformation.Status = StringOf(result[SysInfoConstants.OpticalDrive.Status]);
                            opticalDriveInfoList.Add(opticalDriveInformation);
                        }
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.OpticalDeviceInfoWasNullFromWMI);
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "OpticalDevice Info was null from WMI");
                }

                sysData.SysOpticalDrive = opticalDriveInfoList.ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetOpticalDeviceData);
            }
            finally
            {
                if (wmiAgent != null)
                    wmiAgent.Dispose();
            }
            LogMethodExit(function,true);
        }

        /// <summary>
        /// Get Plug and Play (PnP) Entity data for the system
        /// </summary>
        /// <param name="sysData">system data object</param>
        private void GetPlugAndPlayDeviceData(ref SystemData sysData)
        {
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function,true);
            WMIRootCim2QueryAgent wmiAgent = null;
            try
            {
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_PnPEntity);
                ManagementObjectCollection managementObjects = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                List<PlugAndPlayDeviceInfo> plugAndPlayDeviceInfoList = new List<PlugAndPlayDeviceInfo>();
                if (managementObjects != null)
                {
                    foreach (ManagementObject result in managementObjects)
                    {
                        if (result != null)
                        {
                            PlugAndPlayDeviceInfo plugAndPlayDevice = new PlugAndPlayDeviceInfo();
                            string status = StringOf(result[SysInfoConstants.PlugNPlayEntity.Status]);
                            // Plug and Play devices use the same OK filter. With DisplayAll false,
                            // only devices whose Status differs from the OK constant are kept,
                            // each with its IDs, class and service.
                            if (!status.Equals(SysInfoConstants.OK) || DisplayAll)
                            {
                                plugAndPlayDevice.Status = status;
                                plugAndPlayDevice.DeviceID = StringOf(result[SysInfoConstants.PlugNPlayEntity.DeviceID]);
                                // HardwareID is a string array. After the cast, the array overload
                                // of StringOf joins it, so two IDs A and B become "A,B,".
                                string[] hardwareIDs = (string[])result[SysInfoConstants.PlugNPlayEntity.HardwareID];
                                plugAndPlayDevice.HardwareID = StringOf(hardwareIDs);
                                plugAndPlayDevice.Manufacturer = StringOf(result[SysInfoConstants.PlugNPlayEntity.Manufacturer]);
                                plugAndPlayDevice.Name = StringOf(result[SysInfoConstants.PlugNPlayEntity.Name]);
                                plugAndPlayDevice.PNPClass = StringOf(result[SysInfoConstants.PlugNPlayEntity.PNPClass]);
                                plugAndPlayDevice.PNPDeviceID = StringOf(result[SysInfoConstants.PlugNPlayEntity.PNPDeviceID]);
                                plugAndPlayDevice.Service = StringOf(result[SysInfoConstants.PlugNPlayEntity.Service]);
                                plugAndPlayDeviceInfoList.Add(plugAndPlayDevice);
                            }
                        }
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.PNPInfoWasNullFromWMI);
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "PNP Info was null from WMI");
                }

                sysData.SysPlugAndPlayDevices = plugAndPlayDeviceInfoList.ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownIGetPlugAndPlayDeviceDataa);
            }
            finally
            {
                if (wmiAgent != null)
                    wmiAgent.Dispose();
            }
            LogMethodExit(function,true);
        }

        /// <summary>
        /// Get Parallel Port Information
        /// </summary>
        /// <param name="sysData"></param>
        private void GetParallelPortData(ref SystemData sysData)
        {
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string function = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(function,true);
            WMIRootCim2QueryAgent wmiAgent = null;
            try
            {
                // Parallel ports follow the same unfiltered pattern as serial ports.
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_ParallelPort);
                ManagementObjectCollection managementObjects = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                List<ParallelPortInfo> parallelPortInfoList = new List<ParallelPortInfo>();
                if (managementObjects != null)
                {
                    foreach (ManagementObject result in managementObjects)
                    {
                        if (result != null)
                        {
                            ParallelPortInfo parallelPortInformation = new ParallelPortInfo();
                            parallelPortInformation.DeviceID = StringOf(result[SysInfoConstants.ParallelPort.DeviceID]);
                            parallelPortInformation.Name = StringOf(result[SysInfoConstants.ParallelPort.Name]);
                            parallelPortInformation.PNPDeviceID = StringOf(result[SysInfoConstants.ParallelPort.PNPDeviceID]);
                            parallelPortInformation.Status = StringOf(result[SysInfoConstants.ParallelPort.Status]);
                            parallelPortInfoList.Add(parallelPortInformation);
                        }
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ParallelPortInfoWasNullFromWMI);
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "Parallel Port Info was null from WMI");
                }

                sysData.SysParallelPorts = parallelPortInfoList.ToArray();
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetParallelPortData);
            }
            finally
            {
                if (wmiAgent != null)
                    wmiAgent.Dispose();
            }
            LogMethodExit(function,true);
        }

        /// <summary>
        /// Report Startup Apps
        /// </summary>
        /// <param name="sysInfoSetting">setting</param>
        /// <param name="metricData">metric data</param>
        private void ReportStartupApps(DeviceMetricsConfiguration.CustomSetting sysInfoSetting, ref DeviceMetricsData metricData)
        {
            string functionName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(functionName);
            try
            {
                // Gated by CustomParamStartupPrograms, separately from the inventory switch, so
                // either event can be produced without the other.
                if (sysInfoSetting.DoWeReportThisMetric(SysInfoConstants.ConfigFile.CustomParamStartupPrograms))
                {
                    Dictionary<string, string> customInfo = new Dictionary<string, string>();

                    // If collecting fails, GetStartupPrograms returns an empty string. That empty
                    // text is still compressed, encoded and sent as an event.
                    string jsonMSINFO = GetStartupPrograms(sysInfoSetting);
                    // Same encoding as the inventory: the JSON text is compressed and Base64
                    // encoded so it fits a string field.
                    string result = Convert.ToBase64String(StringCompressor.Compress(string.Join(
                                "",
                                jsonMSINFO)));



                    customInfo[SysInfoConstants.Events.StartupAppList] = result;

                    // Report it as a test only
                    if (DeviceMetricsConfiguration.DeviceMetricsSystemConfigAgent.AreWeDogfooding())
                    {
                        customInfo["DogFooding"] = "true";
                    }

                    // The startup list is filed under the same Category and Subcategory as the
                    // inventory, told apart only by the StartupInfoEvent name.
                    DeviceMetricsEvent sysInfoEvent = new DeviceMetricsEvent(SysInfoConstants.Category, SysInfoConstants.Subcategory, SysInfoConstants.Events.StartupInfoEvent, customInfo);
                    metricData.Events.Add(sysInfoEvent);

                    // It succeeded in every way, time to set the time to run and possibly other settings, like LastTransmitted etc.
                    if (SystemUtilities.IsItTimeToRunThisModule(settingsAgent, DeviceMetricsConfiguration.DeviceMetricsSystemConfigAgent.Instance, sysInfoSetting))
                    {
                        // As with the inventory event, ReturnCode becomes 0 here only when
                        // IsItTimeToRunThisModule agrees.
                        metricData.ReturnCode = 0;
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + functionName + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInReportStartupApps);
            }
            LogMethodExit(functionName);
        }

        /// <summary>
        /// Gets the serialized msinfo blob as a string
        /// </summary>
        /// <param name="msInfoSetting">Configuration</param>
        /// <returns>string, Serialized MSInfoBlob of Startup Programs</returns>
        private string GetStartupPrograms(DeviceMetricsConfiguration.CustomSetting msInfoSetting)
        {
            string functionName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(functionName);
            string startupPrograms = string.Empty;

            try
            {
                // MSINFO Blob
                MSInfoStartUpProgramData sysInfoData = new MSInfoStartUpProgramData();

                List<SysInfoStartUpProgram> startupApps = new List<SysInfoStartUpProgram>();

                // WMI entries come first and registry entries are appended after them. Duplicates
                // are not removed, so a program listed by both sources appears twice.
                GetStartupProgramsFromWMI(ref startupApps);
                GetStartupProgramsFromRegistry(ref startupApps);

                sysInfoData.StartupApps = startupApps.ToArray();

                // The serialized wrapper holds only the StartupApps array. If an exception is
                // thrown before this point, the method returns an empty string.
                startupPrograms = JsonSerializer.Serialize(sysInfoData);
                // The full JSON, including every command line, is written to the log at Info level
                // before compression.
                Logger.Log(Logger.LogSeverity.Info, "Startup Programs JSON String = {0}", startupPrograms);


            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + functionName + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetStartupPrograms);
            }
            LogMethodExit(functionName);
            return startupPrograms;
        }

        /// <summary>
        /// Get Startup Apps from WMI
        /// </summary>
        /// <param name="startupApps">startupApps list</param>
        private void GetStartupProgramsFromWMI(ref List<SysInfoStartUpProgram> startupApps)
        {
            WMIRootCim2QueryAgent.ErrorCodes wmiErrorCode = WMIRootCim2QueryAgent.ErrorCodes.NoError;
            string functionName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(functionName, false);
            WMIRootCim2QueryAgent wmiAgent = null;
            try
            {
                // Win32_StartupCommand lists startup entries from registry Run keys and Startup
                // folders, which is why GetLocation handles both kinds of location.
                wmiAgent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Win32_StartupCommand);
                ManagementObjectCollection managementObjects = wmiAgent.GetManagementCollection(ref wmiErrorCode);
                if (managementObjects != null)
                {
                    foreach (ManagementObject result in managementObjects)
                    {
                        // With a try around each row, one bad entry is logged and skipped while
                        // the remaining entries are still read.
                        try
                        {
                            SysInfoStartUpProgram startupProgram = new SysInfoStartUpProgram();
                            // Quotes are removed before GetCommand splits on spaces. A quoted path
                            // with spaces such as "C:\Program Files\App\app.exe" -min becomes
                            // app.exe -min.
                            startupProgram.Command = GetCommand(StringOf(result[SysInfoConstants.StartupApps.Command]).Replace("\"", string.Empty));
                            startupProgram.Description = StringOf(result[SysInfoConstants.StartupApps.Description]);
                            // GetLocation reduces the raw location to a registry path, a value
                            // starting with Startup, or unknown.
                            startupProgram.Location = GetLocation(StringOf(result[SysInfoConstants.StartupApps.Location]));
                            startupProgram.Name = StringOf(result[SysInfoConstants.StartupApps.Name]);
                            startupApps.Add(startupProgram);
                        }
                        catch (Exception exception)
                        {
                            Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + functionName + ", error: " + exception.Message);
                            errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThownInGetStartupProgramsFromWMIForEachLoop);
                        }
                    }
                }
                else
                {
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.StartupAppInfoWasNullFromWMI);
                    errorReportingAgent.LogError(WMIQueryErrorOccurred << 16 | (int)wmiErrorCode);
                    Logger.Log(Logger.LogSeverity.Error, "Startup Apps Info was null from WMI");
                }

            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + functionName + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThownInGetStartupProgramsFromWMI);
            }
            finally
            {
                if (wmiAgent != null)
                    wmiAgent.Dispose();
            }

            LogMethodExit(functionName, false);
        }

        /// <summary>
        /// Get Startup Apps from Registery for All Users
        /// </summary>
        /// <param name="startupApps">startupApps list</param>
        private void GetStartupProgramsFromRegistry(ref List<SysInfoStartUpProgram> startupApps)
        {
            // Registry entries come only from GetStartupProgramsFromLocalMachine.
            GetStartupProgramsFromLocalMachine(ref startupApps);
        }

        /// <summary>
        /// Reg StartUp Locations:
        /// http://www.bleepingcomputer.com/tutorials/windows-registry-auto-starting/
        /// Reg Start up locations for local machine
        /// NOTE: HKLM\...\Policies\Explorer\Run is not used, it is the same as this key
        /// HKLM\Software\Microsoft\Windows\CurrentVersion\Run
        /// HKLM\Software\Microsoft\Windows\CurrentVersion\RunOnce
        /// HKLM\Software\Microsoft\Windows\CurrentVersion\RunOnceEx
        /// </summary>
        /// <param name="startupApps">List of Startup Programs</param>
        private void GetStartupProgramsFromLocalMachine(ref List<SysInfoStartUpProgram> startupApps)
        {
            string functionName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(functionName, false);
            SysInfoStartUpProgram startupProgram;

            RegistryKey localMachine = null;
            RegistryKey localMachineSubKey = null;

            try
            {
                // The 32-bit registry view is opened explicitly. On 64-bit Windows the Run key
                // below then resolves to the WOW6432Node branch whatever the bitness of this
                // process, which is why the recorded location names WOW6432Node.
                localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                String subKeyPathRun = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
                if (localMachine != null)
                {
                    localMachineSubKey = localMachine.OpenSubKey(subKeyPathRun);

                    if (localMachineSubKey != null)
                    {
                        // Each value name under the Run key is one startup entry, and the name
                        // also serves as the description.
                        foreach (string addInName in localMachineSubKey.GetValueNames())
                        {
                            startupProgram = new SysInfoStartUpProgram();
                            startupProgram.Name = addInName;
                            // The location is a fixed text naming the WOW6432Node Run path, the
                            // same for every entry read here.
                            startupProgram.Location = @"HKLM\SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Run";
                            startupProgram.Description = addInName;
                            // The as cast yields null for values that are not strings, such as
                            // numbers or binary data. Those entries are skipped, along with empty
                            // strings.
                            string startupCommand = localMachineSubKey.GetValue(addInName) as string;
                            if (!string.IsNullOrEmpty(startupCommand))
                            {
                                startupProgram.Command = GetCommand(startupCommand.Replace("\"", string.Empty));
                                startupApps.Add(startupProgram);
                            }
                        }
                    }

                }
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + functionName + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetStartupProgramsFromLocalMachine);
            }
            finally
            {
                // Closing both keys in finally releases their handles even when reading a value
                // throws. Each key is checked for null because either open may not have happened.
                if (localMachine != null)
                    localMachine.Close();

                if (localMachineSubKey != null)
                    localMachineSubKey.Close();
            }
            LogMethodExit(functionName, false);
        }

        /// <summary>
        /// Reg Start up locations for current user
        /// HKCU\Software\Microsoft\Windows\CurrentVersion\Run
        /// HKCU\Software\Microsoft\Windows\CurrentVersion\RunOnce
        /// HKCU\Software\Microsoft\Windows\CurrentVersion\RunOnceEx
        /// NOTE: HKCU\Software\Microsoft\Windows\CurrentVersion\Explorer\Run is not used.
        /// It is, HKCU\Software\Microsoft\Windows\CurrentVersion\Run
        /// </summary>
        /// <param name="startupApps">startup app list</param>
        private void GetStartupProgramsFromCurrentUser(ref List<SysInfoStartUpProgram> startupApps)
        {
            string functionName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(functionName, false);

            // Each path in this array is read in its own try, so a failure on one path is logged
            // and the loop moves on to the next.
            string[] currentUserPaths = new string[]
            {
                @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run"
            };
            // The list is passed by ref, so a null from the caller is replaced here and the caller
            // sees the new list afterwards.
            if (startupApps == null)
            {
                startupApps = new List<SysInfoStartUpProgram>();
            }

            SysInfoStartUpProgram startupProgram;
            foreach (string currentUserPath in currentUserPaths)
            {
                RegistryKey currentUserSubKey = null;
                try
                {
                    // Registry.CurrentUser is the hive of the account this process runs as. That
                    // account's own Run key is the one read.
                    currentUserSubKey = Registry.CurrentUser.OpenSubKey(currentUserPath);
                    if (currentUserSubKey != null)
                    {
                        foreach (string addInName in currentUserSubKey.GetValueNames())
                        {
                            startupProgram = new SysInfoStartUpProgram();
                            startupProgram.Name = addInName;
                            // Values that are not strings, or are empty, are skipped. Entries
                            // found here get a name and command but no location or description.
                            string startupCommand = currentUserSubKey.GetValue(addInName) as string;
                            if (!string.IsNullOrEmpty(startupCommand))
                            {
                                startupProgram.Command = GetCommand(startupCommand.Replace("\"", string.Empty));
                                startupApps.Add(startupProgram);
                            }


                        }

                    }
                    // The continue jumps to the next path, but the finally block still runs first
                    // and closes the key.
                    continue;
                }
                catch (Exception exception)
                {
                    Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + functionName + ", error: " + exception.Message);
                    errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetStartupProgramsFromCurrentUser);
                }
                finally
                {
                    if (currentUserSubKey != null)
                        currentUserSubKey.Close();
                }
            }
            LogMethodExit(functionName, false);
        }

        /// <summary>
        /// Converts the wmi object into a string
        /// </summary>
        /// <param name="array">array of objects</param>
        /// <returns>string representing the array</returns>
        private string StringOf(string[] array)
        {
            string str = string.Empty;

            // Every element is followed by a comma, including the last, so {"A","B"} becomes
            // "A,B,". An empty array gives an empty string, the same result as a null array.
            if (array != null)
            {
                StringBuilder sb = new StringBuilder();
                foreach (string element in array)
                {
                    sb.Append(element);
                    sb.Append(",");
                }

                str = sb.ToString();
            }

            return str;
        }

        /// <summary>
        /// Converts the wmi object into a string.
        /// It does not throw exception.
        /// </summary>
        /// <param name="wmiObject">the WMI object</param>
        /// <param name="defaultValue">value to use if object is null</param>
        /// <returns>string representing the object</returns>
        private string StringOf(object wmiObject, string defaultValue = "")
        {
            string str = defaultValue;

            // Null and whitespace-only values both fall back to defaultValue, which is an empty
            // string unless a caller passes one. Anything else is returned through ToString, so a
            // boxed 8 becomes "8".
            if (wmiObject != null)
            {
                str = wmiObject.ToString();
                if (string.IsNullOrWhiteSpace(str))
                {
                    str = defaultValue;
                }
            }

            return str;
        }

        /// <summary>
        /// Converts the wmi object into a bool.
        /// It does not throw exception.
        /// </summary>
        /// <param name="wmiObject">the WMI object</param>
        /// <param name="defaultValue">value to use if object is null</param>
        /// <returns>bool representing the wmi object</returns>
        private bool ToBool(object wmiObject, bool defaultValue = false)
        {
            bool boolVal;

            // bool.TryParse accepts True and False in any letter case, which covers what a boxed
            // bool's ToString produces. Anything else, including 1 or 0, falls back to
            // defaultValue.
            if (wmiObject != null && bool.TryParse(wmiObject.ToString(), out boolVal))
            {
                return boolVal;
            }

            return defaultValue;
        }

        /// <summary>
        /// Returns a friendly formatted section for the specified device driver's startup location. 
        /// This section only gets the first group of letters
        /// </summary>
        /// <param name="keyval">string containing the full path from WMI (ex. HKLM\SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Run)</param>
        /// <returns>string representing either a registry path (ex. HKLM\SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Run) or "unknown" if it isn't in the registry</returns>
        private string GetLocation(string keyval)
        {
            string retVal = "unknown";
            string functionName = MethodBase.GetCurrentMethod().Name;
            try
            {
                // A null or empty input returns unknown without checking any prefixes.
                if (!string.IsNullOrEmpty(keyval))
                {
                    // Prefix tests run in order. HKLM keeps the full path, HKU is replaced by a
                    // fixed current-user Run path whichever user the value referred to, and
                    // Startup keeps the value. Any other prefix, including HKCU, yields unknown.
                    if (keyval.StartsWith("HKLM"))
                    {
                        retVal = keyval;
                    }
                    else if (keyval.StartsWith("HKU"))
                    {
                        retVal = @"HKCU\SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
                    }
                    else if (keyval.StartsWith("Startup"))
                    {
                        retVal = keyval;
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + functionName + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetLocation);
            }

            return retVal;
        }

        /// <summary>
        /// Returns a friendly formatted section for the specified device driver's startup command.
        /// This section only gets the first group of letters
        /// </summary>
        /// <param name="keyval">WMI string (ex. "C:\\Windows\\System32\\rundll32.exe printui.dll,PrintUIEntry /in /n")</param>
        /// <returns>string representing the exe (ex. rundll32.exe printui.dll,PrintUIEntry /in /n)</returns>
        private string GetCommand(string keyval)
        {
            string function = "GetCommand";
            LogMethodEntry(function, false);
            string returnVal = keyval;
            try
            {
                // Splitting on single spaces spreads a path that contains spaces over several
                // tokens. The first loop rebuilds the program path from those tokens, up to the
                // one holding .exe.
                string[] split = keyval.Split(' ');
                StringBuilder sb = new StringBuilder();
                // A single token has no arguments to keep, so the else branch reduces it straight
                // to the file name; for example, C:\Windows\notepad.exe becomes notepad.exe.
                if (split.Length > 1)
                {
                    int i = 0;
                    bool found = false;
                    do
                    {
                        sb.Append(split[i]);
                        sb.Append(" ");
                        // The loop stops at the first token containing ".exe" or at the last
                        // token, so it always ends inside the array. The test ignores case, so a
                        // token such as APP.EXE stops it too. Without a match, the whole
                        // command becomes the path. For example, C:\Tools\run.bat -q becomes
                        // run.bat -q.
                        found = split[i].IndexOf(".exe", StringComparison.OrdinalIgnoreCase) >= 0 || i == split.Length - 1;
                        i = i + 1;
                    } while (!found);

                    // Path.GetFileName drops the directory from the rebuilt path. Tracing
                    // C:\Program Files\App\app.exe -min: tokens 0 and 1 form C:\Program
                    // Files\App\app.exe, i ends at 2, and this line yields app.exe.
                    returnVal = Path.GetFileName(sb.ToString().TrimEnd());
                    // Any remaining tokens are the arguments; they are appended after the file
                    // name with single spaces, so the example above ends as app.exe -min. When
                    // .exe was in the last token, i equals the length and nothing is appended.
                    if (i < split.Length)
                    {
                        sb = new StringBuilder(returnVal);
                        do
                        {
                            sb.Append(" ");
                            sb.Append(split[i++]);
                            found = i == split.Length;
                        } while (!found);

                        returnVal = sb.ToString();
                    }
                }
                else
                {
                    returnVal = Path.GetFileName(keyval);
                }
            }
            catch (Exception exception)
            {
                // Any exception, including one from a null input, returns the input as it was,
                // after logging.
                returnVal = keyval;
                Logger.Log(Logger.LogSeverity.Error, "Exception occurred in " + function + ", error: " + exception.Message);
                errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetCommand);
            }
            LogMethodExit(function, false);
            return returnVal;
        }

        /// <summary>
        /// Extracts just the value portion of the wmi data.
        /// It does not throw exception.
        /// </summary>
        /// <param name="input">the WMI object as a string</param>
        /// <returns>string the value portion of the object</returns>
        private string ExtractWMIData(string input)
        {
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            // Splits an object path such as Class.Name="value" on equals signs. Only a path with
            // exactly one equals sign is decoded; any other count returns an empty string.
            var split = input.Split(new char[] { '=' });
            if (split != null && split.Length == 2)
            {
                // Substring drops the first and last characters of the part after the equals sign,
                // which removes the surrounding quotes: "abc" with its quotes becomes abc.
                return split[1].Substring(1, split[1].Length - 2);
            }

            return string.Empty;
        }

        /// <summary>
        /// Error code might originate from WMI.
        /// </summary>
        public static readonly int WMIQueryErrorOccurred = 1;
    }
}
