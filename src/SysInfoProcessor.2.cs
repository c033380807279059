/*
 * Gathers a broad inventory of the local Windows machine and turns it into device metrics events.
 * GetDeviceMetricsData reads the sysinfo custom setting and, when its item is enabled, runs
 * ReportSysInfoMetrics and then ReportStartupApps. Each of these adds one event whose payload is
 * JSON, compressed and Base64 encoded, and may raise the shared ReturnCode to ReadyToTransmit. The
 * system payload comes from GetSystemInformation, which fills one SystemData through a fixed
 * series of collectors: WMI queries, PE headers of driver files, the disk data of the system
 * information agent and a warranty web request. Each collector catches and reports its own
 * failures, so a failing source costs only its own part of the data.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Reflection;
using System.Threading.Tasks;
using System.IO;
using System.Runtime.InteropServices;
using Evritra.Modern.Utilities.Services.Wrappers.Network;

using BelreNia.DMCore.SystemInformation;
using BelreNia.DMCore.Utilities;
using Evritra.Modern.Utilities.Services.Logging;
using Evritra.Modern.Plugins.BelreNia.DMCore.DeviceMetricsSettings;
using Evritra.Modern.Plugins.BelreNia.DMCore.DeviceMetricsConfiguration;
using Evritra.Modern.Plugins.BelreNia.DMCore.ErrorReporting;
using Evritra.Modern.Plugins.BelreNia.DMCore.Compressors;
using Evritra.Modern.Plugins.BelreNia.DMCore;
using System.Text.RegularExpressions;
using BelreNia.DMCore.WMI;
using System.Text;
using Evritra.Modern.Plugins.BelreNia.DMCore.DebugLogging;

namespace Evritra.Modern.Plugins.BelreNia.Modules.SysInfoModule
{
    /// <summary>
    /// Every instance field is readonly, so methods share only the injected agents; gathered data
    /// travels through the SystemData and DeviceMetricsData passed by ref between them.
    /// </summary>
    public sealed class SysInfoProcessor
    {
        #region Constructor

        /// <summary>
        /// Used as a filter by the codec, DMA, IRQ and Plug and Play collectors. When false, those
        /// collectors keep only entries whose status differs from SysInfoConstants.OK; when true,
        /// they keep every entry.
        /// </summary>
        readonly bool DisplayAll;
        /// <summary>
        /// Stores the injected agents and the data folder path. The system information agent is the
        /// source of disk data and of the serial number that the warranty lookup sends.
        /// </summary>
        public SysInfoProcessor(DeviceMetricsSettingsAgent systemSettings, DeviceMetricsSystemConfigAgent configSettings, string dataFilesPath, ErrorReportingAgent errorReportingAgent, DebugLoggingAgent debuggingAgent, SystemInformationAgent systemInformationAgent)
        {
            // The check runs before any field is assigned. A null settings, config, error or debug
            // agent, or a null or empty path, throws ArgumentNullException, so the other methods
            // use these four agents without null checks of their own.
            if (systemSettings == null || configSettings == null || errorReportingAgent == null || debuggingAgent == null || string.IsNullOrEmpty(dataFilesPath))
            {
                throw new ArgumentNullException("SysInfoProcessor");
            }
            this._systemSettingsAgent = systemSettings;
            this._dataFolder = dataFilesPath;
            this._errorReportingAgent = errorReportingAgent;
            this._configSettingsAgent = configSettings;
            _debuggingAgent = debuggingAgent;
            _systemInformationAgent = systemInformationAgent;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Win32 call that turns off WOW64 file system redirection for the calling thread and
        /// writes the previous state into ptr. That value must later be handed to
        /// Wow64RevertWow64FsRedirection.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool Wow64DisableWow64FsRedirection(ref IntPtr ptr);

        /// <summary>
        /// Restores the redirection state saved by Wow64DisableWow64FsRedirection.
        /// GetSystemDriversData calls it in a finally block so redirection is back on even if
        /// reading a file throws.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool Wow64RevertWow64FsRedirection(IntPtr ptr);

        /// <summary>
        /// Records a transmission with the settings agent, keyed by the sysinfo custom setting.
        /// Failures are logged and reported as error codes, never rethrown, so the caller cannot
        /// tell from the call whether the date was stored.
        /// </summary>
        public void SetLastTransmitDate()
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            try
            {
                // Uses the same setting lookup as GetDeviceMetricsData. When the setting is
                // absent, no date is written and the same NotFoundInConfigFile code is reported.
                CustomSetting theSetting = this._configSettingsAgent.GetCustomSetting(SysInfoConstants.ConfigFile.CustomSettingName);
                if (theSetting != null)
                {
                    // The settings agent receives the setting's Name, not the setting object.
                    this._systemSettingsAgent.SetLastTransmitDate(theSetting.Name);
                }
                else
                {
                    Logger.Log(Logger.LogSeverity.Info, SysInfoConstants.ConfigFile.CustomSettingName + " not found");
                    this._errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.NotFoundInConfigFile);
                }

            }
            catch (Exception ex)
            {
                // An exception from either agent ends here. It is logged with the method name and
                // reported under a code specific to this method.
                Logger.Log(ex, "Exception Occurred in SysInfoProcessor:{0}", methodName);
                this._errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInSetLastTransmitDate);
            }
        }

        /// <summary>
        /// Returns null when the custom setting is missing or when an exception occurs before
        /// metricData is created. Otherwise it returns an object whose Events list may be empty.
        /// The body contains no await, so all the work, including the blocking warranty request,
        /// finishes before the returned task reaches the caller.
        /// </summary>
        public async Task<DeviceMetricsData> GetDeviceMetricsData()
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName);
            DeviceMetricsData metricData = null;
            try
            {
                // The Detail-level SysInfoEnter and SysInfoExit debug markers bracket the work.
                // The exit marker is skipped when an exception jumps to the catch.
                _debuggingAgent.LogDebug(DebugLoggingAgent.Level.Detail, "SysInfoEnter");
                CustomSetting sysInfoSetting = this._configSettingsAgent.GetCustomSetting(SysInfoConstants.ConfigFile.CustomSettingName);
                if (sysInfoSetting != null)
                {
                    // ReportThisItem yields an int, and only 0 leads to reporting. Any other value
                    // is written to the Trace and Info logs and produces a result with an empty
                    // event list.
                    int enabled = sysInfoSetting.ReportThisItem(SysInfoConstants.ConfigFile.CustomItemName);
                    metricData = new DeviceMetricsData();
                    metricData.Events = new List<Evritra.Modern.Plugins.BelreNia.DMCore.DeviceMetricsEvent>();
                    // The starting return code stays in place unless one of the two report methods
                    // sets DMCoreConstants.ReadyToTransmit. Neither method ever lowers it again.
                    metricData.ReturnCode = 5;
                    if (enabled == 0)
                    {
                        // The system info event is added before the startup event. Each report
                        // checks its own parameter flag and its own schedule, so either report
                        // being due is enough to set ReadyToTransmit.
                        ReportSysInfoMetrics(sysInfoSetting, ref metricData);
                        ReportStartupApps(sysInfoSetting, ref metricData);
                    }
                    else
                    {
                        string message = "SysInfo:reportsysInfoInfoMetrics: " + enabled.ToString();
                        _debuggingAgent.LogDebug(DebugLoggingAgent.Level.Trace, message);
                        Logger.Log(Logger.LogSeverity.Info, "Not reporting System Info Metrics: Enabled = {0}", enabled);
                    }
                }
                else
                {
                    // Missing configuration yields a null result and the same NotFoundInConfigFile
                    // code that SetLastTransmitDate reports.
                    Logger.Log(Logger.LogSeverity.Info, SysInfoConstants.ConfigFile.CustomSettingName + " not found");
                    this._errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.NotFoundInConfigFile);
                }
                _debuggingAgent.LogDebug(DebugLoggingAgent.Level.Detail, "SysInfoExit");
            }
            catch (Exception ex)
            {
                // The report methods catch their own exceptions, so this mostly covers the setting
                // lookup and object creation. metricData keeps whatever it held when the exception
                // occurred.
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                this._errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetDeviceMetricsData);
            }
            LogMethodExit(methodName);
            return metricData;
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Builds the system info event: it collects a SystemData, serializes it to JSON,
        /// compresses it and Base64 encodes it, then adds it to metricData.Events together with the
        /// first-boot date. The event is attached on every call where the parameter flag is on, and
        /// the schedule check only decides whether ReturnCode is raised.
        /// </summary>
        private void ReportSysInfoMetrics(CustomSetting sysInfoSetting, ref DeviceMetricsData metricData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName);
            try
            {
                // When the CustomParamSysInfoBlob flag is off, no event is added and ReturnCode is
                // left untouched.
                if (sysInfoSetting.DoWeReportThisMetric(SysInfoConstants.ConfigFile.CustomParamSysInfoBlob))
                {
                    // This step runs every collector, including the network warranty request when
                    // that is due, so it is the slow part of the report.
                    SystemData data = GetSystemInformation(sysInfoSetting);
                    if (data != null)
                    {
                        Dictionary<string, string> parameters = new Dictionary<string, string>();
                        // The first-boot date from GetFirstBoot(false) is formatted with
                        // DMCoreConstants.DateFormat into the OOBEDate parameter.
                        DateTime dt = SystemUtilities.GetFirstBoot(false);
                        string jsonString = Serializers.JsonSerializer.Serialize(data);
                        // Compression followed by Base64 turns the JSON into plain text that fits
                        // the string-valued parameter dictionary. Joining a single string with an
                        // empty separator returns that same string.
                        string dataStr = Convert.ToBase64String(StringCompressor.Compress(String.Join("", jsonString)));
                        parameters[SysInfoConstants.Events.OOBEDate] = dt.ToString(DMCoreConstants.DateFormat);
                        parameters[SysInfoConstants.Events.SysInfoBlob] = dataStr;
                        // The dogfooding parameter is added only when the check is true; when it
                        // is false the key is absent rather than set to false.
                        if (DeviceMetricsSystemConfigAgent.AreWeDogfooding())
                        {
                            parameters[DMCoreConstants.DogFooding] = "true";
                        }

                        // Both events of this class share the category and subcategory constants
                        // and differ only by event name.
                        DeviceMetricsEvent theEvent = new DeviceMetricsEvent(SysInfoConstants.Category,
                            SysInfoConstants.Subcategory,
                            SysInfoConstants.Events.SysInfoEventName,
                            parameters);
                        metricData.Events.Add(theEvent);
                        // The event has already been added. This check only decides whether the
                        // data is due to be sent. Here it is called with an explicit null fourth
                        // argument, while ReportStartupApps and GetRemainingWarrantyData use the
                        // three-argument form.
                        if (SystemUtilities.IsItTimeToRunThisModule(_systemSettingsAgent, _configSettingsAgent, sysInfoSetting, null))
                        {
                            metricData.ReturnCode = DMCoreConstants.ReadyToTransmit;
                        }
                    }
                    else
                    {
                        // Reports GetSystemInformationReturnedNull. In this branch no event is
                        // added and ReturnCode is unchanged.
                        _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.GetSystemInformationReturnedNull);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInReportSysInfoMetrics);
            }
            LogMethodExit(methodName);
        }

        /// <summary>
        /// Fills a new SystemData by running the collectors one after another and returns it even
        /// if an exception interrupts the series. Each collector writes only its own property and
        /// catches its own exceptions. A failing source therefore leaves only that property at its
        /// constructed value, and the following collectors still run. The outer catch is reached
        /// only by a throw outside a collector's own try, such as in its entry logging.
        /// </summary>
        private SystemData GetSystemInformation(CustomSetting sysInfoSetting)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName);
            var sysData = new SystemData();
            try
            {
                // The collectors do not read one another's results, so reordering them changes
                // only timing and log order. The warranty collector comes last, so its network
                // call happens after every local query.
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
                GetRemainingWarrantyData(sysInfoSetting, ref sysData);
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInProcessSysInfo);
            }
            // As with the entry call above, which has no debug flag, the exit line goes only to
            // the Info log and not to the debug trace.
            Logger.Log(Logger.LogSeverity.Info, "Exited {0}", methodName);
            return sysData;
        }

        /// <summary>
        /// Fills SysProcesses with one entry per distinct process name and a count, not one entry
        /// per process. The same pattern runs in every WMI collector below: create a query agent
        /// for one class, fetch the collection, map each non-null object, report two error codes if
        /// the collection is null, assign the array, and dispose the agent in finally.
        /// </summary>
        private void GetProcessData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            WMIRootCim2QueryAgent wmiQuerier = null;
            try
            {
                // queryErr starts at the enum default and is filled in by GetManagementCollection.
                // It is read only when the collection comes back null.
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Process);
                ManagementObjectCollection sysPnPCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                var processes = new List<ProcessInfo>();
                if (sysPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in sysPnPCollection)
                    {
                        if (theDevice != null)
                        {
                            // Objects with a missing or blank name are skipped, so they are not
                            // counted at all.
                            var processName = StringOf(theDevice[SysInfoConstants.Process.Name], "");
                            if (!string.IsNullOrEmpty(processName))
                            {
                                // The lookup is a linear scan using case-sensitive ordinal Equals,
                                // so "App.exe" and "app.exe" get separate entries. For example,
                                // three svchost.exe processes and one explorer.exe give two
                                // entries, with Count "3" and "1".
                                var foundItem = processes.Find(r => r.Name.Equals(processName));
                                if (foundItem == null)
                                {
                                    foundItem = new ProcessInfo();
                                    foundItem.Name = processName;
                                    foundItem.Count = "1";
                                    processes.Add(foundItem);
                                }
                                else
                                {
                                    int temp;
                                    // Count is kept as a string, so it is parsed, incremented and
                                    // written back. It only ever holds digits written here, so the
                                    // parse succeeds.
                                    if (Int32.TryParse(foundItem.Count, out temp))
                                    {
                                        temp++;
                                        foundItem.Count = temp.ToString();
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ProcessInfoWasNullFromWMI);
                    // The second code puts WMIQueryErrorOccurred in the upper 16 bits and the
                    // query's own error in the lower 16. For a query error whose value is 3, it
                    // reports (1 << 16) + 3 = 65539, or 0x10003.
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "Process Info was null from WMI");
                }
                // This assignment also runs after a null collection, so the property becomes an
                // empty array rather than staying unset. Only an exception leaves it unset.
                sysData.SysProcesses = processes.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetProcessData);
            }
            finally
            {
                // The query agent is disposed on every path, including after an exception. The
                // null check covers a constructor that threw before assignment.
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
            }
            LogMethodExit(methodName, true);
        }

        /// <summary>
        /// Records one VideoControllerInfo per controller object. All eight properties are copied
        /// through StringOf, so AdapterRAM and DriverDate keep the text form WMI gives them, and
        /// missing values become empty strings.
        /// </summary>
        private void GetVideoData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            WMIRootCim2QueryAgent wmiQuerier = null;
            try
            {
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.VideoController);
                ManagementObjectCollection sysPnPCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                var VideoControllers = new List<VideoControllerInfo>();
                if (sysPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in sysPnPCollection)
                    {
                        if (theDevice != null)
                        {
                            VideoControllerInfo theInfo = new VideoControllerInfo();
                            theInfo.AdapterRAM = StringOf(theDevice[SysInfoConstants.VideoController.AdapterRAM], "");
                            theInfo.DeviceID = StringOf(theDevice[SysInfoConstants.VideoController.DeviceID], "");
                            theInfo.DriverDate = StringOf(theDevice[SysInfoConstants.VideoController.DriverDate], "");
                            theInfo.DriverVersion = StringOf(theDevice[SysInfoConstants.VideoController.DriverVersion], "");
                            theInfo.InfFileName = StringOf(theDevice[SysInfoConstants.VideoController.InfFileName], "");
                            theInfo.Name = StringOf(theDevice[SysInfoConstants.VideoController.Name], "");
                            theInfo.PNPDeviceID = StringOf(theDevice[SysInfoConstants.VideoController.PNPDeviceID], "");
                            theInfo.Status = StringOf(theDevice[SysInfoConstants.VideoController.Status], "");
                            VideoControllers.Add(theInfo);
                        }
                    }
                }
                else
                {
                    // A null collection reports the video-specific code and the combined WMI code,
                    // then yields an empty SysVideoController array.
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.VideoControllerInfoWasNullFromWMI);
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "Video Controller Info was null from WMI");
                }
                sysData.SysVideoController = VideoControllers.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetVideoData);
            }
            finally
            {
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
            }
            LogMethodExit(methodName, true);
        }

        /// <summary>
        /// Records bank label, manufacturer and size as strings for each object returned by the
        /// MemoryController query. Size is copied as WMI formats it, with no unit conversion.
        /// </summary>
        private void GetMemoryData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            WMIRootCim2QueryAgent wmiQuerier = null;
            try
            {
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.MemoryController);
                ManagementObjectCollection sysPnPCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                var MemoryControllers = new List<MemoryControllerInfo>();
                if (sysPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in sysPnPCollection)
                    {
                        if (theDevice != null)
                        {
                            MemoryControllerInfo theInfo = new MemoryControllerInfo();
                            theInfo.BankLabel = StringOf(theDevice[SysInfoConstants.MemoryController.BankLabel], "");
                            theInfo.Manufacturer = StringOf(theDevice[SysInfoConstants.MemoryController.Manufacturer], "");
                            theInfo.Size = StringOf(theDevice[SysInfoConstants.MemoryController.Size], "");
                            MemoryControllers.Add(theInfo);
                        }
                    }
                }
                else
                {
                    // As in the other collectors, a null collection reports two codes: the
                    // memory-specific code and the combined query error.
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.MemoryInfoWasNullFromWmiRequest);
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "Memory Controller Info was null from WMI");
                }
                sysData.SysMemoryController = MemoryControllers.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetMemoryFromWmi);
            }
            finally
            {
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
            }
            LogMethodExit(methodName, true);
        }

        /// <summary>
        /// Fills SysWarranty from the warranty web service when the module's schedule says it is
        /// due. Otherwise the property is set to an empty array, not left null.
        /// </summary>
        private void GetRemainingWarrantyData(CustomSetting sysInfoSetting, ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            try
            {
                List<WarrantyInfo> warrantyInfo = new List<WarrantyInfo>();
                // This is the same schedule check that decides ReadyToTransmit, so the warranty
                // service is contacted only on runs whose data is due to be sent.
                var shouldWeRun = SystemUtilities.IsItTimeToRunThisModule(_systemSettingsAgent, _configSettingsAgent, sysInfoSetting);
                if (shouldWeRun)
                {
                    // Task.Run with .Result blocks the calling thread until the HTTP request has
                    // finished. An exception thrown outside the server method's own try arrives
                    // wrapped in an AggregateException, is caught below, and leaves SysWarranty
                    // unset.
                    warrantyInfo = Task.Run(() => GetDataFromWarrantyServer()).Result;
                }
                sysData.SysWarranty = warrantyInfo.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetRemainingWarrantyData);
            }
            LogMethodExit(methodName, true);
        }

        /// <summary>
        /// Requests warranty records for this machine's serial number and copies them into a new
        /// list. Request and parsing failures are logged and reported inside the method, and the
        /// list is returned empty or partial. The serial lookup and the NetworkAgent creation sit
        /// outside the try, so exceptions from them reach the caller.
        /// </summary>
        private async Task<List<WarrantyInfo>> GetDataFromWarrantyServer()
        {
            string functionName = "GetDataFromWarrantyServer";
            LogMethodEntry(functionName, true);
            const string WarrantyServerApi = "https://warranty-api.example/warranty/{0}?ClientID=YOUR_CLIENT_ID&amp;Token=YOUR_TOKEN_HERE";
            List<WarrantyInfo> deviceInformationList = new List<WarrantyInfo>();
            NetworkAgent agent = new NetworkAgent();
            // A null serial number skips the request entirely and returns an empty list.
            var serialNumber = _systemInformationAgent.GetSerialNumber();
            if (serialNumber != null)
            {
                // The serial number is inserted at the template's {0} placeholder without URL
                // escaping. If the result is not a valid URI, the Uri constructor throws, and the
                // catch below handles it.
                string request = string.Format(WarrantyServerApi, serialNumber);
                try
                {
                    // A null response is logged and reported. A response that deserializes to
                    // null, or has no Warranties list, returns an empty list without any error
                    // code.
                    var responseString = await agent.GetHttpResponseAsStringAsync(new Uri(request));
                    if (responseString != null)
                    {
                        var warrantyData = Serializers.JsonSerializer.Deserialize<WarrantyEverything>(responseString);
                        if (warrantyData != null && warrantyData.Warranties != null)
                        {
                            foreach (WarrantyInfo warranty in warrantyData.Warranties)
                            {
                                if (warranty != null)
                                {
                                    // Only these six fields are copied into a fresh WarrantyInfo.
                                    // Anything else on the deserialized entry is left behind, and
                                    // null entries are skipped.
                                    WarrantyInfo info = new WarrantyInfo();
                                    info.Type = warranty.Type;
                                    info.Category = warranty.Category;
                                    info.DeliveryType = warranty.DeliveryType;
                                    info.Duration = warranty.Duration;
                                    info.StartDate = warranty.StartDate;
                                    info.EndDate = warranty.EndDate;
                                    deviceInformationList.Add(info);
                                }
                            }
                        }
                    }
                    else
                    {
                        // This code is the same one reported for a missing serial number below, so
                        // the error report alone does not tell the two cases apart. The log
                        // messages do.
                        _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.WarrantyInfoWasNullFromHttpRequest);
                        Logger.Log(Logger.LogSeverity.Warning, "Warranty Info was null from HTTP request");
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(ex, "Exception Occurred in {0}", functionName);
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetDataFromWarrantyServer);
                }
            }
            else
            {
                // Reported when GetSerialNumber returns null; no request is sent in this case.
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.WarrantyInfoWasNullFromHttpRequest);
                Logger.Log(Logger.LogSeverity.Warning, "Could not get warranty info, serial number is null.");
            }
            LogMethodExit(functionName, true);
            return deviceInformationList;
        }

        /// <summary>
        /// Records device ID, manufacturer, name and status for each USB controller object. A null
        /// collection leaves SysUSBController as an empty array.
        /// </summary>
        private void GetUSBData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            WMIRootCim2QueryAgent wmiQuerier = null;
            try
            {
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.UsbController);
                ManagementObjectCollection sysPnPCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                var USBControllers = new List<USBControllerInfo>();
                if (sysPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in sysPnPCollection)
                    {
                        if (theDevice != null)
                        {
                            USBControllerInfo theInfo = new USBControllerInfo();
                            theInfo.DeviceID = StringOf(theDevice[SysInfoConstants.USBController.DeviceID], "");
                            theInfo.Manufacturer = StringOf(theDevice[SysInfoConstants.USBController.Manufacturer], "");
                            theInfo.Name = StringOf(theDevice[SysInfoConstants.USBController.Name], "");
                            theInfo.Status = StringOf(theDevice[SysInfoConstants.USBController.Status], "");
                            USBControllers.Add(theInfo);
                        }
                    }
                }
                else
                {
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.USBControllerInfoWasNullFromWMI);
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "USB Controller Info was null from WMI");
                }
                sysData.SysUSBController = USBControllers.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetUSBData);
            }
            finally
            {
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
            }
            LogMethodExit(methodName, true);
        }

        /// <summary>
        /// Lists system drivers and enriches each one with a version and PE header data. The
        /// version comes from joining two WMI classes: the driver-to-device association maps a
        /// driver name to a PnP device ID, and the signed-driver data maps that device ID to a
        /// driver version. The checksum and timestamp come from the driver file's PE header, read
        /// with WOW64 redirection briefly turned off.
        /// </summary>
        private void GetSystemDriversData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            WMIRootCim2QueryAgent wmiQuerier = null;
            WMIRootCim2QueryAgent wmiQuerierForPnpSignedDriver = null;
            WMIRootCim2QueryAgent wmiQuerierForDependentAntecedent = null;
            try
            {
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.SystemDriver);
                wmiQuerierForDependentAntecedent = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.SystemDriverPnpEntity);
                wmiQuerierForPnpSignedDriver = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.SystemPnpSignedDriver);
                // Only the driver query writes queryErr, the code logged for a null driver
                // collection; the two version lookups share lookupErr.
                WMIRootCim2QueryAgent.ErrorCodes lookupErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                // All three collections are fetched before any of them is enumerated. The two
                // lookup tables are built first, so each driver's version is found by dictionary
                // lookup instead of by scanning a collection.
                ManagementObjectCollection systemDriverCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                ManagementObjectCollection systemDriverPnPEntityCollection = wmiQuerierForDependentAntecedent.GetManagementCollection(ref lookupErr);
                ManagementObjectCollection systemPnPCollection = wmiQuerierForPnpSignedDriver.GetManagementCollection(ref lookupErr);

                // Maps a driver name, taken from the Dependent reference, to a PnP device ID,
                // taken from the Antecedent reference. Keys compare case-sensitively, and a later
                // pair with the same key overwrites an earlier one.
                Dictionary<string, string> dependentAntecedentData = new Dictionary<string, string>();
                // A null result of this query or the next one leaves its index empty: only the
                // versions are lost, and the drivers are still listed.
                if (systemDriverPnPEntityCollection != null)
                {
                    foreach (ManagementObject theDevice in systemDriverPnPEntityCollection)
                    {
                        // ExtractWMIData keeps only the quoted value after the '=' of each
                        // reference. A pair where either side comes out empty is not stored.
                        string key = ExtractWMIData(StringOf(theDevice[SysInfoConstants.SystemDriverPnpEntity.Dependent], ""));
                        string value = ExtractWMIData(StringOf(theDevice[SysInfoConstants.SystemDriverPnpEntity.Antecedent], ""));
                        if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
                        {
                            dependentAntecedentData[key] = value;
                        }
                    }
                }

                // Maps a PnP device ID to its driver version. Both values must be non-empty, and
                // duplicate device IDs keep the last version seen.
                Dictionary<string, string> systemPnpSignedDriverData = new Dictionary<string, string>();
                if (systemPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in systemPnPCollection)
                    {
                        var deviceId = StringOf(theDevice[SysInfoConstants.PnpSignedDriver.DeviceID], "");
                        var driverVersion = StringOf(theDevice[SysInfoConstants.PnpSignedDriver.DriverVersion], "");
                        if (!string.IsNullOrEmpty(deviceId) && !string.IsNullOrEmpty(driverVersion))
                        {
                            systemPnpSignedDriverData[deviceId] = driverVersion;
                        }
                    }
                }


                var systemDrivers = new List<SystemDriverInfo>();
                if (systemDriverCollection != null)
                {
                    foreach (ManagementObject theDevice in systemDriverCollection)
                    {
                        // Fresh builders for each driver stop one driver's checksum and timestamp
                        // from carrying over to the next. They stay empty whenever reading the
                        // header fails.
                        StringBuilder timestampstring = new StringBuilder();
                        StringBuilder signatureCheckSum = new StringBuilder();
                        if (theDevice != null)
                        {
                            SystemDriverInfo theInfo = new SystemDriverInfo();
                            var tempStatus = StringOf(theDevice[SysInfoConstants.SystemDrivers.Status], "");
                            theInfo.Status = tempStatus;
                            theInfo.DisplayName = StringOf(theDevice[SysInfoConstants.SystemDrivers.DisplayName], "");
                            theInfo.Name = StringOf(theDevice[SysInfoConstants.SystemDrivers.Name], "");
                            theInfo.PathName = StringOf(theDevice[SysInfoConstants.SystemDrivers.PathName], "");
                            theInfo.ServiceType = StringOf(theDevice[SysInfoConstants.SystemDrivers.ServiceType], "");
                            theInfo.Started = StringOf(theDevice[SysInfoConstants.SystemDrivers.Started], "");
                            theInfo.StartMode = StringOf(theDevice[SysInfoConstants.SystemDrivers.StartMode], "");
                            theInfo.State = StringOf(theDevice[SysInfoConstants.SystemDrivers.State], "");
                            // AcceptPause and AcceptStop are the only driver properties converted
                            // to bool. ToBool falls back to false when the value is null or does
                            // not parse.
                            theInfo.AcceptPause = ToBool(theDevice[SysInfoConstants.SystemDrivers.AcceptPause], false);
                            theInfo.AcceptStop = ToBool(theDevice[SysInfoConstants.SystemDrivers.AcceptStop], false);
                            theInfo.ErrorControl = StringOf(theDevice[SysInfoConstants.SystemDrivers.ErrorControl], "");

                            PeHeaderReader reader;
                            // Version is found in two steps. The driver Name looks up a device ID,
                            // Regex.Unescape turns a doubled backslash such as X\\Y into X\Y, and
                            // that key looks up the version. A miss at either step leaves Version
                            // unset.
                            if (dependentAntecedentData.ContainsKey(theInfo.Name))
                            {
                                var wmiQuerierKey = Regex.Unescape(dependentAntecedentData[theInfo.Name]);
                                if (systemPnpSignedDriverData.ContainsKey(wmiQuerierKey))
                                {
                                    theInfo.Version = systemPnpSignedDriverData[wmiQuerierKey];
                                }
                            }

                            try
                            {
                                IntPtr OldValue = new IntPtr();
                                // Redirection is off only while the reader is created. Without
                                // this, a 32-bit process asking for a file under System32 would be
                                // sent to the 32-bit system folder instead of the driver's actual
                                // file.
                                Wow64DisableWow64FsRedirection(ref OldValue);
                                try
                                {
                                    reader = new PeHeaderReader(theInfo.PathName);
                                }
                                finally
                                {
                                    // The inner finally restores the saved state even when the
                                    // reader constructor throws. Redirection applies to the whole
                                    // thread, so leaving it off would affect every later file
                                    // access on this thread.
                                    Wow64RevertWow64FsRedirection(OldValue);
                                }
                                // The timestamp is read only when the checksum is non-blank. A
                                // zero header checksum, which GetSignatureChecksum returns as an
                                // empty string, therefore leaves both fields empty.
                                var checksum = GetSignatureChecksum(reader);
                                if (!string.IsNullOrWhiteSpace(checksum))
                                {
                                    var timestamp = GetSignatureTimeStamp(reader);
                                    timestampstring.Append(timestamp);
                                    signatureCheckSum.Append(checksum);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any failure here, such as an empty path or an unreadable file,
                                // is only logged with no error code. The driver is still added,
                                // with an empty checksum and timestamp.
                                Logger.Log(ex, "Exception Occurred when trying to get checksum and timestamp from pe header.");
                            }
                            theInfo.FileCheckSum = signatureCheckSum.ToString();
                            theInfo.SignatureTimeStamp = timestampstring.ToString();
                            systemDrivers.Add(theInfo);
                        }
                    }
                }
                else
                {
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.SystemDriverInfoWasNullFromWMI);
                    // This uses queryErr, which only the driver query writes, so the combined code
                    // describes the failure of the driver query itself.
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "System Driver Info was null from WMI");
                }
                sysData.SysSystemDrivers = systemDrivers.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetSystemDriverData);
            }
            finally
            {
                // All three agents are disposed, each behind its own null check, because the
                // constructors run in sequence and a later one may never have been reached.
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
                if (wmiQuerierForDependentAntecedent != null)
                    wmiQuerierForDependentAntecedent.Dispose();
                if (wmiQuerierForPnpSignedDriver != null)
                    wmiQuerierForPnpSignedDriver.Dispose();
            }
            LogMethodExit(methodName, true);
        }

        /// <summary>
        /// Returns the optional-header checksum as lowercase hex without leading zeros, choosing
        /// the 32- or 64-bit header by Is32BitHeader. For example, 0x0001F2A3 becomes "1f2a3". A
        /// checksum of 0 returns an empty string, which the caller treats as "no signature data".
        /// </summary>
        private string GetSignatureChecksum(PeHeaderReader reader)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            string checksum = "";
            LogMethodEntry(methodName, true);

            UInt32 checksumOptionalHeader = 0;
            if (reader.Is32BitHeader)
            {
                checksumOptionalHeader = reader.OptionalHeader32.CheckSum;
            }
            else
            {
                checksumOptionalHeader = reader.OptionalHeader64.CheckSum;
            }

            if (checksumOptionalHeader != 0)
            {
                checksum = checksumOptionalHeader.ToString("x");
            }
            
            LogMethodExit(methodName, true);
            return checksum;
        }

        /// <summary>
        /// Returns the file header's TimeDateStamp as lowercase hex, for example 0x5A1B2C3D as
        /// "5a1b2c3d". Unlike the checksum, a zero stamp gives "0" rather than an empty string.
        /// </summary>
        private string GetSignatureTimeStamp(PeHeaderReader reader)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);

            PeHeaderReader.IMAGE_FILE_HEADER imageFileHeader = reader.FileHeader;
            string timestamp = imageFileHeader.TimeDateStamp.ToString("x");
            
            LogMethodExit(methodName, true);
            return timestamp;
        }

        /// <summary>
        /// Records device ID, manufacturer, name, PnP device ID, product name and status for each
        /// sound device object, with no status filter.
        /// </summary>
        private void GetSoundData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            WMIRootCim2QueryAgent wmiQuerier = null;
            try
            {
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.SoundDevice);
                ManagementObjectCollection sysPnPCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                var SoundBoard = new List<SoundInfo>();
                if (sysPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in sysPnPCollection)
                    {
                        if (theDevice != null)
                        {
                            SoundInfo theInfo = new SoundInfo();
                            theInfo.DeviceID = StringOf(theDevice[SysInfoConstants.Sound.DeviceID], "");
                            theInfo.Manufacturer = StringOf(theDevice[SysInfoConstants.Sound.Manufacturer], "");
                            theInfo.Name = StringOf(theDevice[SysInfoConstants.Sound.Name], "");
                            theInfo.PNPDeviceID = StringOf(theDevice[SysInfoConstants.Sound.PNPDeviceID], "");
                            theInfo.ProductName = StringOf(theDevice[SysInfoConstants.Sound.ProductName], "");
                            theInfo.Status = StringOf(theDevice[SysInfoConstants.Sound.Status], "");
                            SoundBoard.Add(theInfo);
                        }
                    }
                }
                else
                {
                    // A null collection reports the sound-specific code and the combined WMI code,
                    // then leaves SysSoundBoard as an empty array.
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.SoundDevicesInfoWasNullFromWMI);
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "Sound Devices Info was null from WMI");
                }
                sysData.SysSoundBoard = SoundBoard.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetSoundData);
            }
            finally
            {
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
            }
            LogMethodExit(methodName, true);
        }

        /// <summary>
        /// Records every service returned, whatever its state or start mode, with display name,
        /// name, state, start mode, path and status. PathName is copied exactly as WMI reports it.
        /// </summary>
        private void GetServiceData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            WMIRootCim2QueryAgent wmiQuerier = null;
            try
            {
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Service);
                ManagementObjectCollection sysPnPCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                var Services = new List<ServiceInfo>();
                if (sysPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in sysPnPCollection)
                    {
                        if (theDevice != null)
                        {
                            ServiceInfo theInfo = new ServiceInfo();
                            theInfo.DisplayName = StringOf(theDevice[SysInfoConstants.Service.DisplayName], "");
                            theInfo.Name = StringOf(theDevice[SysInfoConstants.Service.Name], "");
                            theInfo.State = StringOf(theDevice[SysInfoConstants.Service.State], "");
                            theInfo.StartMode = StringOf(theDevice[SysInfoConstants.Service.StartMode], "");
                            theInfo.PathName = StringOf(theDevice[SysInfoConstants.Service.PathName], "");
                            theInfo.Status = StringOf(theDevice[SysInfoConstants.Service.Status], "");
                            Services.Add(theInfo);
                        }
                    }
                }
                else
                {
                    // The service collection being null yields an empty SysServices array after
                    // the two error reports.
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ServiceInfoWasNullFromWMI);
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "Service Info was null from WMI");
                }
                sysData.SysServices = Services.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetServiceData);
            }
            finally
            {
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
            }
            LogMethodExit(methodName, true);
        }

        /// <summary>
        /// Records device ID, name, PnP device ID and status for each serial port object.
        /// </summary>
        private void GetSerialData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            WMIRootCim2QueryAgent wmiQuerier = null;
            try
            {
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.SerialPort);
                ManagementObjectCollection sysPnPCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                var SerialPorts = new List<SerialPortInfo>();
                if (sysPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in sysPnPCollection)
                    {
                        if (theDevice != null)
                        {
                            SerialPortInfo theInfo = new SerialPortInfo();
                            theInfo.DeviceID = StringOf(theDevice[SysInfoConstants.SerialPort.DeviceID], "");
                            theInfo.Name = StringOf(theDevice[SysInfoConstants.SerialPort.Name], "");
                            theInfo.PNPDeviceID = StringOf(theDevice[SysInfoConstants.SerialPort.PNPDeviceID], "");
                            theInfo.Status = StringOf(theDevice[SysInfoConstants.SerialPort.Status], "");
                            SerialPorts.Add(theInfo);
                        }
                    }
                }
                else
                {
                    // A null collection reports the serial-port code and the combined query code,
                    // and SysSerialPorts becomes empty.
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.SerialPortInfoWasNullFromWMI);
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "Serial Port Info was null from WMI");
                }
                sysData.SysSerialPorts = SerialPorts.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetSerialData);
            }
            finally
            {
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
            }
            LogMethodExit(methodName, true);
        }

        /// <summary>
        /// Records address width, name, core and logical processor counts and L2 and L3 cache sizes
        /// for each processor object. All values are kept as the strings WMI produces.
        /// </summary>
        private void GetProcessorData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            WMIRootCim2QueryAgent wmiQuerier = null;
            try
            {
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Processor);
                ManagementObjectCollection sysPnPCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                var Processors = new List<ProcessorInfo>();
                if (sysPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in sysPnPCollection)
                    {
                        if (theDevice != null)
                        {
                            ProcessorInfo theInfo = new ProcessorInfo();
                            theInfo.AddressWidth = StringOf(theDevice[SysInfoConstants.Processor.AddressWidth], "");
                            theInfo.Name = StringOf(theDevice[SysInfoConstants.Processor.Name], "");
                            theInfo.NumberOfCores = StringOf(theDevice[SysInfoConstants.Processor.NumberOfCores], "");
                            theInfo.NumberOfLogicalProcessors = StringOf(theDevice[SysInfoConstants.Processor.NumberOfLogicalProcessors], "");
                            theInfo.L2CacheSize = StringOf(theDevice[SysInfoConstants.Processor.L2CacheSize], "");
                            theInfo.L3CacheSize = StringOf(theDevice[SysInfoConstants.Processor.L3CacheSize], "");
                            Processors.Add(theInfo);
                        }
                    }
                }
                else
                {
                    // A null collection reports the processor code and the combined query code,
                    // leaving SysProcessors empty.
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ProcessorInfoWasNullFromWMI);
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "Processor Info was null from WMI");
                }
                sysData.SysProcessors = Processors.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetProcessorData);
            }
            finally
            {
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
            }
            LogMethodExit(methodName, true);
        }

        /// <summary>
        /// Records device ID, driver name, manufacturer, name, PnP device ID and status for each
        /// SCSI object.
        /// </summary>
        private void GetSCSIData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            WMIRootCim2QueryAgent wmiQuerier = null;
            try
            {
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Scsi);
                ManagementObjectCollection sysPnPCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                var SCSIS = new List<SCSIInfo>();
                if (sysPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in sysPnPCollection)
                    {
                        if (theDevice != null)
                        {
                            SCSIInfo theInfo = new SCSIInfo();
                            theInfo.DeviceID = StringOf(theDevice[SysInfoConstants.SCSI.DeviceID], "");
                            theInfo.DriverName = StringOf(theDevice[SysInfoConstants.SCSI.DriverName], "");
                            theInfo.Manufacturer = StringOf(theDevice[SysInfoConstants.SCSI.Manufacturer], "");
                            theInfo.Name = StringOf(theDevice[SysInfoConstants.SCSI.Name], "");
                            theInfo.PNPDeviceID = StringOf(theDevice[SysInfoConstants.SCSI.PNPDeviceID], "");
                            theInfo.Status = StringOf(theDevice[SysInfoConstants.SCSI.Status], "");
                            SCSIS.Add(theInfo);
                        }
                    }
                }
                else
                {
                    // A null collection reports the SCSI code and the combined query code, leaving
                    // SysSCSI empty.
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.SCSIInfoWasNullFromWMI);
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "SCSI Info was null from WMI");
                }
                sysData.SysSCSI = SCSIS.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetSCSIData);
            }
            finally
            {
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
            }
            LogMethodExit(methodName, true);
        }

        /// <summary>
        /// Records eight properties per pointing device object, including hardware type, INF file
        /// name and pointing type, all as strings.
        /// </summary>
        private void GetPointingDeviceData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            WMIRootCim2QueryAgent wmiQuerier = null;
            try
            {
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.PoitingDevice);
                ManagementObjectCollection sysPnPCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                var PointingDevices = new List<PointingDeviceInfo>();
                if (sysPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in sysPnPCollection)
                    {
                        if (theDevice != null)
                        {
                            PointingDeviceInfo theInfo = new PointingDeviceInfo();
                            theInfo.DeviceID = StringOf(theDevice[SysInfoConstants.PointingDevice.DeviceID], "");
                            theInfo.HardwareType = StringOf(theDevice[SysInfoConstants.PointingDevice.HardwareType], "");
                            theInfo.InfFileName = StringOf(theDevice[SysInfoConstants.PointingDevice.InfFileName], "");
                            theInfo.Manufacturer = StringOf(theDevice[SysInfoConstants.PointingDevice.Manufacturer], "");
                            theInfo.Name = StringOf(theDevice[SysInfoConstants.PointingDevice.Name], "");
                            theInfo.PNPDeviceID = StringOf(theDevice[SysInfoConstants.PointingDevice.PNPDeviceID], "");
                            theInfo.PointingType = StringOf(theDevice[SysInfoConstants.PointingDevice.PointingType], "");
                            theInfo.Status = StringOf(theDevice[SysInfoConstants.PointingDevice.Status], "");
                            PointingDevices.Add(theInfo);
                        }
                    }
                }
                else
                {
                    // A null collection reports the pointing-device code and the combined query
                    // code, leaving SysPointingDevices empty.
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.PointingDeviceInfoWasNullFromWMI);
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "Pointing Device Info was null from WMI");
                }
                sysData.SysPointingDevices = PointingDevices.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetPointingDeviceData);
            }
            finally
            {
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
            }
            LogMethodExit(methodName, true);
        }

        /// <summary>
        /// Records one BIOSInfo per BIOS object. Each paired major and minor property is combined
        /// into a single dotted version string.
        /// </summary>
        private void GetBIOSData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            WMIRootCim2QueryAgent wmiQuerier = null;
            try
            {
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Bios);
                ManagementObjectCollection sysPnPCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                List<BIOSInfo> BIOSs = new List<BIOSInfo>();
                if (sysPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in sysPnPCollection)
                    {
                        if (theDevice != null)
                        {
                            BIOSInfo theInfo = new BIOSInfo();
                            // A null property casts to null, and StringOf then returns an empty
                            // string. A value that is not a string array throws
                            // InvalidCastException, which ends the whole method in its catch and
                            // leaves SysBios unset.
                            string[] biosVersionArray = (string[])theDevice[SysInfoConstants.Bios.BIOSVersion];
                            // The array overload joins the elements, each followed by a comma;
                            // {"A","B"} becomes "A,B,".
                            theInfo.BIOSVersion = StringOf(biosVersionArray);
                            theInfo.BIOSName = StringOf(theDevice[SysInfoConstants.Bios.Name], "");
                            // Major and minor parts are joined with a dot, so "1" and "5" give
                            // "1.5". When both are missing the result is just ".".
                            theInfo.EmbeddedControllerVersion = StringOf(theDevice[SysInfoConstants.Bios.EmbeddedControllerMajorVersion], "") + "." +
                                                                StringOf(theDevice[SysInfoConstants.Bios.EmbeddedControllerMinorVersion], "");
                            theInfo.Manufacturer = StringOf(theDevice[SysInfoConstants.Bios.Manufacturer], "");
                            theInfo.SMBIOSVersion = StringOf(theDevice[SysInfoConstants.Bios.SMBIOSMajorVersion], "") + "." +
                                                    StringOf(theDevice[SysInfoConstants.Bios.SMBIOSMinorVersion], "");
                            theInfo.SystemBIOSVersion = StringOf(theDevice[SysInfoConstants.Bios.SystemBiosMajorVersion], "") + "." +
                                                        StringOf(theDevice[SysInfoConstants.Bios.SystemBiosMinorVersion], "");
                            BIOSs.Add(theInfo);
                        }
                    }
                }
                else
                {
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.BIOSInfoWasNullFromWMI);
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "BIOS Info was null from WMI");
                }
                sysData.SysBios = BIOSs.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetBIOSData);
            }
            finally
            {
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
            }
            LogMethodExit(methodName, true);
        }

        /// <summary>
        /// Records codecs, but only those that pass the status filter. Each kept entry carries
        /// status, file name, manufacturer, name, path and version.
        /// </summary>
        private void GetCodecData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            WMIRootCim2QueryAgent wmiQuerier = null;
            try
            {
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Codec);
                ManagementObjectCollection sysPnPCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                List<CODECInfo> CODECs = new List<CODECInfo>();
                if (sysPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in sysPnPCollection)
                    {
                        if (theDevice != null)
                        {
                            CODECInfo theInfo = new CODECInfo();
                            string tempStatus = StringOf(theDevice[SysInfoConstants.Codec.Status], "");
                            // The status is compared case-sensitively to SysInfoConstants.OK. A
                            // missing status becomes an empty string, which is not equal to it, so
                            // such entries are kept. The info object is created before the check
                            // and is discarded when the entry is filtered out.
                            if (!tempStatus.Equals(SysInfoConstants.OK) || DisplayAll)
                            {
                                theInfo.Status = tempStatus;
                                theInfo.FileName = StringOf(theDevice[SysInfoConstants.Codec.FileName], "");
                                theInfo.Manufacturer = StringOf(theDevice[SysInfoConstants.Codec.Manufacturer], "");
                                theInfo.Name = StringOf(theDevice[SysInfoConstants.Codec.Name], "");
                                theInfo.Path = StringOf(theDevice[SysInfoConstants.Codec.Path], "");
                                theInfo.Version = StringOf(theDevice[SysInfoConstants.Codec.Version], "");
                                CODECs.Add(theInfo);
                            }
                        }
                    }
                }
                else
                {
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.CodecInfoWasNullFromWMI);
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "Codec Info was null from WMI");
                }
                sysData.SysCodecs = CODECs.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetCodecData);
            }
            finally
            {
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
            }
            LogMethodExit(methodName, true);
        }

        /// <summary>
        /// Records DMA channels through the same status filter, keeping status, memory type and
        /// name.
        /// </summary>
        private void GetDMAData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            WMIRootCim2QueryAgent wmiQuerier = null;
            try
            {
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Dma);
                ManagementObjectCollection sysPnPCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                List<DMAInfo> DMAs = new List<DMAInfo>();
                if (sysPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in sysPnPCollection)
                    {
                        if (theDevice != null)
                        {
                            DMAInfo theInfo = new DMAInfo();
                            string tempStatus = StringOf(theDevice[SysInfoConstants.DMA.Status], "");
                            // With DisplayAll false, an entry whose status equals OK is dropped;
                            // any other status, including an empty one, is kept.
                            if (!tempStatus.Equals(SysInfoConstants.OK) || DisplayAll)
                            {
                                theInfo.Status = tempStatus;
                                theInfo.MemoryType = StringOf(theDevice[SysInfoConstants.DMA.MemoryType], "");
                                theInfo.Name = StringOf(theDevice[SysInfoConstants.DMA.Name], "");
                                DMAs.Add(theInfo);
                            }
                        }
                    }
                }
                else
                {
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.DMAInfoWasNullFromWMI);
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "DMA Info was null from WMI");
                }
                sysData.SysDMA = DMAs.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetDMAData);
            }
            finally
            {
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
            }
            LogMethodExit(methodName, true);
        }


        /// <summary>
        /// Records manufacturer, model, system family and SKU number for each computer system
        /// object.
        /// </summary>
        private void GetSystemData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            WMIRootCim2QueryAgent wmiQuerier = null;
            try
            {
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.ComputerSystem);
                ManagementObjectCollection sysPnPCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                List<ComputerInfo> systemInfo = new List<ComputerInfo>();
                if (sysPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in sysPnPCollection)
                    {
                        if (theDevice != null)
                        {
                            ComputerInfo theInfo = new ComputerInfo();
                            theInfo.Manufacturer = StringOf(theDevice[SysInfoConstants.ComputerSystem.Manufacturer], "");
                            theInfo.Model = StringOf(theDevice[SysInfoConstants.ComputerSystem.Model], "");
                            theInfo.SystemFamily = StringOf(theDevice[SysInfoConstants.ComputerSystem.SystemFamily], "");
                            theInfo.SystemSKUNumber = StringOf(theDevice[SysInfoConstants.ComputerSystem.SystemSKUNumber], "");
                            systemInfo.Add(theInfo);
                        }
                    }
                }
                else
                {
                    // A null collection reports the computer-system code and the combined query
                    // code, and SysComputer becomes an empty array.
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ComputerSystemInfoWasNullFromWMI);
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "Computer Info was null from WMI");
                }
                sysData.SysComputer = systemInfo.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetSystemData);
            }
            finally
            {
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
            }
            LogMethodExit(methodName, true);
        }

        /// <summary>
        /// Records device ID, manufacturer, name, PnP device ID and status for each IDE controller
        /// object.
        /// </summary>
        private void GetIDEData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            WMIRootCim2QueryAgent wmiQuerier = null;
            try
            {
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.IdeController);
                ManagementObjectCollection sysPnPCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                List<IDEInfo> IDEs = new List<IDEInfo>();
                if (sysPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in sysPnPCollection)
                    {
                        if (theDevice != null)
                        {
                            IDEInfo theInfo = new IDEInfo();
                            theInfo.DeviceID = StringOf(theDevice[SysInfoConstants.IDE.DeviceID], "");
                            theInfo.Manufacturer = StringOf(theDevice[SysInfoConstants.IDE.Manufacturer], "");
                            theInfo.Name = StringOf(theDevice[SysInfoConstants.IDE.Name], "");
                            theInfo.PNPDeviceID = StringOf(theDevice[SysInfoConstants.IDE.PNPDeviceID], "");
                            theInfo.Status = StringOf(theDevice[SysInfoConstants.IDE.Status], "");
                            IDEs.Add(theInfo);
                        }
                    }
                }
                else
                {
                    // A null collection reports the IDE code and the combined query code, leaving
                    // SysIDE empty.
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.IDEInfoWasNullFromWMI);
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "IDE Info was null from WMI");
                }
                sysData.SysIDE = IDEs.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetIDEData);
            }
            finally
            {
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
            }
            LogMethodExit(methodName, true);
        }

        /// <summary>
        /// Records manufacturer, name and the first chassis type for each enclosure object. A bad
        /// chassis value is reported but does not drop the enclosure.
        /// </summary>
        private void GetEnclosureData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            WMIRootCim2QueryAgent wmiQuerier = null;
            try
            {
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Enclosure);
                ManagementObjectCollection sysPnPCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                List<EnclosureInfo> Enclosures = new List<EnclosureInfo>();
                if (sysPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in sysPnPCollection)
                    {
                        if (theDevice != null)
                        {
                            EnclosureInfo theInfo = new EnclosureInfo();
                            theInfo.Manufacturer = StringOf(theDevice[SysInfoConstants.Enclosure.Manufacturer], "");
                            theInfo.Name = StringOf(theDevice[SysInfoConstants.Enclosure.Name], "");
                            try
                            {
                                // Only the first element of the UInt16 array is kept; for {3, 9}
                                // the result is "3". A null property, an empty array or another
                                // value type each throws and goes to the catch below.
                                theInfo.ChassisTypes = StringOf(((UInt16[])theDevice[SysInfoConstants.Enclosure.ChassisTypes])[0], "");
                            }
                            catch (Exception ex)
                            {
                                // The fallback value "2" is stored, and the error code is reported
                                // once for each affected enclosure. The enclosure is still added
                                // afterwards.
                                theInfo.ChassisTypes = "2";
                                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetChassisType);
                            }
                            
                            
                            Enclosures.Add(theInfo);
                        }
                    }
                }
                else
                {
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.SystemEnclosureInfoWasNullFromWMI);
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "Enclosure Info was null from WMI");
                }
                sysData.SysEnclosure = Enclosures.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetEnclosureData);
            }
            finally
            {
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
            }
            LogMethodExit(methodName, true);
        }
        
        /// <summary>
        /// Records IRQs through the same status filter, keeping status, name and IRQ number.
        /// </summary>
        private void GetIRQData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            WMIRootCim2QueryAgent wmiQuerier = null;
            try
            {
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Irq);
                ManagementObjectCollection sysPnPCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                List<IRQInfo> IRs = new List<IRQInfo>();
                if (sysPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in sysPnPCollection)
                    {
                        if (theDevice != null)
                        {
                            IRQInfo theInfo = new IRQInfo();
                            string tempStatus = StringOf(theDevice[SysInfoConstants.IRQ.Status], "");
                            // With DisplayAll false, IRQs whose status is exactly OK are dropped;
                            // all others are kept.
                            if (!tempStatus.Equals(SysInfoConstants.OK) || DisplayAll)
                            {
                                theInfo.Status = tempStatus;
                                theInfo.Name = StringOf(theDevice[SysInfoConstants.IRQ.Name], "");
                                theInfo.IRQNumber = StringOf(theDevice[SysInfoConstants.IRQ.IRQNumber], "");
                                IRs.Add(theInfo);
                            }
                        }
                    }
                }
                else
                {
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.IRQInfoWasNullFromWMI);
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "IRQ Info was null from WMI");
                }
                sysData.SysIRQ = IRs.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetIRQData);
            }
            finally
            {
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
            }
            LogMethodExit(methodName, true);
        }

        /// <summary>
        /// Gets disk data from the system information agent instead of a WMI query here, so there
        /// is no null-collection branch. Any failure, including a null result, goes to the catch
        /// and leaves SysDisk unset.
        /// </summary>
        private void GetDiskData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            try
            {
                sysData.SysDisk = _systemInformationAgent.GetDiskData().ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetDiskData);
            }
            LogMethodExit(methodName, true);
        }

        /// <summary>
        /// Records device ID, layout, name, PnP device ID and status for each keyboard object.
        /// </summary>
        private void GetKeyboardData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            WMIRootCim2QueryAgent wmiQuerier = null;
            try
            {
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.Keyboard);
                ManagementObjectCollection sysPnPCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                List<KeyboardInfo> Keyboards = new List<KeyboardInfo>();
                if (sysPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in sysPnPCollection)
                    {
                        if (theDevice != null)
                        {
                            KeyboardInfo theInfo = new KeyboardInfo();
                            theInfo.DeviceID = StringOf(theDevice[SysInfoConstants.Keyboard.DeviceID], "");
                            theInfo.Layout = StringOf(theDevice[SysInfoConstants.Keyboard.Layout], "");
                            theInfo.Name = StringOf(theDevice[SysInfoConstants.Keyboard.Name], "");
                            theInfo.PNPDeviceID = StringOf(theDevice[SysInfoConstants.Keyboard.PNPDeviceID], "");
                            theInfo.Status = StringOf(theDevice[SysInfoConstants.Keyboard.Status], "");
                            Keyboards.Add(theInfo);
                        }
                    }
                }
                else
                {
                    // A null collection reports the keyboard code and the combined query code,
                    // leaving SysKeyboard empty.
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.KeyboardInfoWasNullFromWMI);
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "Keyboard Info was null from WMI");
                }
                sysData.SysKeyboard = Keyboards.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetKeyboardData);
            }
            finally
            {
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
            }
            LogMethodExit(methodName, true);
        }

        /// <summary>
        /// Records every adapter the query returns, with type, name, installed flag, manufacturer,
        /// PnP device ID, product name and service name. Installed is kept as text rather than
        /// converted with ToBool.
        /// </summary>
        private void GetNetworkAdapterData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            WMIRootCim2QueryAgent wmiQuerier = null;
            try
            {
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.NetworkAdapter);
                ManagementObjectCollection sysPnPCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                List<NetworkAdapterInfo> Networks = new List<NetworkAdapterInfo>();
                if (sysPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in sysPnPCollection)
                    {
                        if (theDevice != null)
                        {
                            NetworkAdapterInfo theInfo = new NetworkAdapterInfo();
                            theInfo.AdapterType = StringOf(theDevice[SysInfoConstants.NetworkAdapter.AdapterType], "");
                            theInfo.Name = StringOf(theDevice[SysInfoConstants.NetworkAdapter.Name], "");
                            theInfo.Installed = StringOf(theDevice[SysInfoConstants.NetworkAdapter.Installed], "");
                            theInfo.Manufacturer = StringOf(theDevice[SysInfoConstants.NetworkAdapter.Manufacturer], "");
                            theInfo.PNPDeviceID = StringOf(theDevice[SysInfoConstants.NetworkAdapter.PNPDeviceID], "");
                            theInfo.ProductName = StringOf(theDevice[SysInfoConstants.NetworkAdapter.ProductName], "");
                            theInfo.ServiceName = StringOf(theDevice[SysInfoConstants.NetworkAdapter.ServiceName], "");
                            Networks.Add(theInfo);
                        }
                    }
                }
                else
                {
                    // A null collection reports the network code and the combined query code,
                    // leaving SysNetwork empty.
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.NetworkInfoWasNullFromWMI);
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "NetworkAdapter Info was null from WMI");
                }
                sysData.SysNetwork = Networks.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetNetworkAdatperData);
            }
            finally
            {
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
            }
            LogMethodExit(methodName, true);
        }

        /// <summary>
        /// Records name, version, build number, memory figures, user count and locale for each
        /// operating system object. The memory values are copied as WMI strings with no unit
        /// conversion.
        /// </summary>
        private void GetOSData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            WMIRootCim2QueryAgent wmiQuerier = null;
            try
            {
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.OperatingSystem);
                ManagementObjectCollection sysPnPCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                List<OperatingSystemInfo> OSs = new List<OperatingSystemInfo>();
                if (sysPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in sysPnPCollection)
                    {
                        if (theDevice != null)
                        {
                            OperatingSystemInfo theInfo = new OperatingSystemInfo();
                            theInfo.Name = StringOf(theDevice[SysInfoConstants.OperatingSystem.Name], "");
                            theInfo.Version = StringOf(theDevice[SysInfoConstants.OperatingSystem.Version], "");
                            theInfo.BuildNumber = StringOf(theDevice[SysInfoConstants.OperatingSystem.BuildNumber], "");
                            theInfo.TotalVisibleMemorySize = StringOf(theDevice[SysInfoConstants.OperatingSystem.TotalVisibleMemorySize], "");
                            theInfo.FreePhysicalMemory = StringOf(theDevice[SysInfoConstants.OperatingSystem.FreePhysicalMemory], "");
                            theInfo.FreeSpaceInPagingFiles = StringOf(theDevice[SysInfoConstants.OperatingSystem.FreeSpaceInPagingFiles], "");
                            theInfo.NumberOfUsers = StringOf(theDevice[SysInfoConstants.OperatingSystem.NumberOfUsers], "");
                            theInfo.Locale = StringOf(theDevice[SysInfoConstants.OperatingSystem.Locale], "");
                            OSs.Add(theInfo);
                        }
                    }
                }
                else
                {
                    // A null collection reports the OS code and the combined query code, leaving
                    // SysOperatingSystem empty.
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.OSInfoWasNullFromWMI);
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "OS Info was null from WMI");
                }
                sysData.SysOperatingSystem = OSs.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetOSData);
            }
            finally
            {
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
            }
            LogMethodExit(methodName, true);
        }

        /// <summary>
        /// Records device ID, manufacturer, media type, name, PnP device ID and status for each
        /// optical drive object.
        /// </summary>
        private void GetOpticalDeviceData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            WMIRootCim2QueryAgent wmiQuerier = null;
            try
            {
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.OpticalDevice);
                ManagementObjectCollection sysPnPCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                List<OpticalDriveInfo> OpticalDrives = new List<OpticalDriveInfo>();
                if (sysPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in sysPnPCollection)
                    {
                        if (theDevice != null)
                        {
                            OpticalDriveInfo theInfo = new OpticalDriveInfo();
                            theInfo.DeviceID = StringOf(theDevice[SysInfoConstants.OpticalDrive.DeviceID], "");
                            theInfo.Manufacturer = StringOf(theDevice[SysInfoConstants.OpticalDrive.Manufacturer], "");
                            theInfo.MediaType = StringOf(theDevice[SysInfoConstants.OpticalDrive.MediaType], "");
                            theInfo.Name = StringOf(theDevice[SysInfoConstants.OpticalDrive.Name], "");
                            theInfo.PNPDeviceID = StringOf(theDevice[SysInfoConstants.OpticalDrive.PNPDeviceID], "");
                            theInfo.Status = StringOf(theDevice[SysInfoConstants.OpticalDrive.Status], "");
                            OpticalDrives.Add(theInfo);
                        }
                    }
                }
                else
                {
                    // A null collection reports the optical-device code and the combined query
                    // code, leaving SysOpticalDrive empty.
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.OpticalDeviceInfoWasNullFromWMI);
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "OpticalDevice Info was null from WMI");
                }
                sysData.SysOpticalDrive = OpticalDrives.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetOpticalDeviceData);
            }
            finally
            {
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
            }
            LogMethodExit(methodName, true);
        }

        /// <summary>
        /// Records Plug and Play entities through the status filter. Each kept entry gets its
        /// hardware ID list flattened into one comma-terminated string.
        /// </summary>
        private void GetPlugAndPlayDeviceData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            WMIRootCim2QueryAgent wmiQuerier = null;
            try
            {
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.PlugAndPlayEntity);
                ManagementObjectCollection sysPnPCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                List<PlugAndPlayDeviceInfo> PlugNPlays = new List<PlugAndPlayDeviceInfo>();
                if (sysPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in sysPnPCollection)
                    {
                        if (theDevice != null)
                        {
                            PlugAndPlayDeviceInfo theInfo = new PlugAndPlayDeviceInfo();
                            string tempStatus = StringOf(theDevice[SysInfoConstants.PlugNPlayEntity.Status], "");
                            if (!tempStatus.Equals(SysInfoConstants.OK) || DisplayAll)
                            {
                                theInfo.Status = tempStatus;
                                theInfo.DeviceID = StringOf(theDevice[SysInfoConstants.PlugNPlayEntity.DeviceID], "");
                                // A null HardwareID becomes an empty string through StringOf. A
                                // value that is not a string array throws, and that ends the whole
                                // collector in its catch.
                                string[] hardwareIDarray = (string[])theDevice[SysInfoConstants.PlugNPlayEntity.HardwareID];
                                theInfo.HardwareID = StringOf(hardwareIDarray);
                                theInfo.Manufacturer = StringOf(theDevice[SysInfoConstants.PlugNPlayEntity.Manufacturer], "");
                                theInfo.Name = StringOf(theDevice[SysInfoConstants.PlugNPlayEntity.Name], "");
                                theInfo.PNPClass = StringOf(theDevice[SysInfoConstants.PlugNPlayEntity.PNPClass], "");
                                theInfo.PNPDeviceID = StringOf(theDevice[SysInfoConstants.PlugNPlayEntity.PNPDeviceID], "");
                                theInfo.Service = StringOf(theDevice[SysInfoConstants.PlugNPlayEntity.Service], "");
                                PlugNPlays.Add(theInfo);
                            }
                        }
                    }
                }
                else
                {
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.PNPInfoWasNullFromWMI);
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "PNP Info was null from WMI");
                }
                sysData.SysPlugAndPlayDevices = PlugNPlays.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownIGetPlugAndPlayDeviceDataa);
            }
            finally
            {
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
            }
            LogMethodExit(methodName, true);
        }

        /// <summary>
        /// Fills SysParallelPorts from the PointDevice query, reading each object's properties
        /// through the SysInfoConstants.ParallelPort names.
        /// </summary>
        private void GetParallelPortData(ref SystemData sysData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, true);
            WMIRootCim2QueryAgent wmiQuerier = null;
            try
            {
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.PointDevice);
                ManagementObjectCollection sysPnPCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                List<ParallelPortInfo> ParallelPorts = new List<ParallelPortInfo>();
                if (sysPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in sysPnPCollection)
                    {
                        if (theDevice != null)
                        {
                            ParallelPortInfo theInfo = new ParallelPortInfo();
                            theInfo.DeviceID = StringOf(theDevice[SysInfoConstants.ParallelPort.DeviceID], "");
                            theInfo.Name = StringOf(theDevice[SysInfoConstants.ParallelPort.Name], "");
                            theInfo.PNPDeviceID = StringOf(theDevice[SysInfoConstants.ParallelPort.PNPDeviceID], "");
                            theInfo.Status = StringOf(theDevice[SysInfoConstants.ParallelPort.Status], "");
                            ParallelPorts.Add(theInfo);
                        }
                    }
                }
                else
                {
                    // A null collection reports the parallel-port code and the combined query
                    // code, leaving SysParallelPorts empty.
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ParallelPortInfoWasNullFromWMI);
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "Parallel Port Info was null from WMI");
                }
                sysData.SysParallelPorts = ParallelPorts.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetParallelPortData);
            }
            finally
            {
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
            }
            LogMethodExit(methodName, true);
        }

        /// <summary>
        /// Builds the startup programs event in the same way as the system info event: JSON,
        /// compressed and Base64 encoded, plus the optional dogfooding flag. The event is added on
        /// every call where its flag is on, and ReadyToTransmit is set only when the schedule says
        /// it is due.
        /// </summary>
        private void ReportStartupApps(CustomSetting sysInfoSetting, ref DeviceMetricsData metricData)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, false);
            try
            {
                if (sysInfoSetting.DoWeReportThisMetric(SysInfoConstants.ConfigFile.CustomParamStartupPrograms))
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    // GetStartupPrograms returns an empty string when it fails, and that empty
                    // string is still compressed and sent.
                    string startupAppJsonStr = GetStartupPrograms(sysInfoSetting);
                    string dataStr = Convert.ToBase64String(StringCompressor.Compress(String.Join("", startupAppJsonStr)));
                    parameters[SysInfoConstants.Events.StartupAppList] = dataStr;
                    if (DeviceMetricsSystemConfigAgent.AreWeDogfooding())
                    {
                        parameters[DMCoreConstants.DogFooding] = "true";
                    }
                    DeviceMetricsEvent theEvent = new DeviceMetricsEvent(
                        SysInfoConstants.Category,
                        SysInfoConstants.Subcategory,
                        SysInfoConstants.Events.StartupInfoEvent,
                        parameters);
                    metricData.Events.Add(theEvent);
                    // This check is independent of the one in ReportSysInfoMetrics. Either report
                    // alone can raise ReturnCode to ReadyToTransmit.
                    if (SystemUtilities.IsItTimeToRunThisModule(_systemSettingsAgent, _configSettingsAgent, sysInfoSetting))
                    {
                        metricData.ReturnCode = DMCoreConstants.ReadyToTransmit;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInReportStartupApps);
            }
            LogMethodExit(methodName, false);
        }

        /// <summary>
        /// Collects startup entries from WMI first and then from the registry into one list, then
        /// serializes it. Entries found by both sources are not merged. The full JSON is written to
        /// the Info log, and an empty string is returned after a failure.
        /// </summary>
        private string GetStartupPrograms(CustomSetting msInfoSetting)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, false);
            string jsonString = string.Empty;
            try
            {
                MSInfoStartUpProgramData startUpProgramsData = new MSInfoStartUpProgramData();
                List<SysInfoStartUpProgram> startupApps = new List<SysInfoStartUpProgram>();
                GetStartupProgramsFromWMI(ref startupApps);
                GetStartupProgramsFromRegistry(ref startupApps);
                startUpProgramsData.StartupApps = startupApps.ToArray();
                jsonString = Serializers.JsonSerializer.Serialize(startUpProgramsData);
                Logger.Log(Logger.LogSeverity.Info, "Startup Programs JSON String = {0}", jsonString);
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetStartupPrograms);
            }
            LogMethodExit(methodName, false);
            return jsonString;
        }

        /// <summary>
        /// Appends one entry per startup command object to the caller's list. Each command is
        /// reduced to its file name plus arguments by GetCommand, and each location is normalised
        /// by GetLocation.
        /// </summary>
        private void GetStartupProgramsFromWMI(ref List<SysInfoStartUpProgram> startupApps)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, false);
            WMIRootCim2QueryAgent wmiQuerier = null;
            try
            {
                WMIRootCim2QueryAgent.ErrorCodes queryErr = default(WMIRootCim2QueryAgent.ErrorCodes);
                wmiQuerier = new WMIRootCim2QueryAgent(WMIRootCim2QueryAgent.ClassToQuery.StartupCommand);
                ManagementObjectCollection sysPnPCollection = wmiQuerier.GetManagementCollection(ref queryErr);
                if (sysPnPCollection != null)
                {
                    foreach (ManagementObject theDevice in sysPnPCollection)
                    {
                        // Each item has its own try, so a failing object is reported and skipped
                        // while the rest are still collected.
                        try
                        {
                            SysInfoStartUpProgram theInfo = new SysInfoStartUpProgram();
                            // Double quotes are removed before GetCommand splits on spaces. A
                            // quoted path with spaces therefore becomes plain words, and the
                            // ".exe" search finds where the path ends.
                            theInfo.Command = GetCommand(StringOf(theDevice[SysInfoConstants.StartupApps.Command], "").Replace("\"", string.Empty));
                            theInfo.Description = StringOf(theDevice[SysInfoConstants.StartupApps.Description], "");
                            theInfo.Location = GetLocation(StringOf(theDevice[SysInfoConstants.StartupApps.Location], ""));
                            theInfo.Name = StringOf(theDevice[SysInfoConstants.StartupApps.Name], "");
                            startupApps.Add(theInfo);
                        }
                        catch (Exception ex)
                        {
                            Logger.Log(ex, "Exception Occurred in {0}", methodName);
                            _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThownInGetStartupProgramsFromWMIForEachLoop);
                        }
                    }
                }
                else
                {
                    // A null collection adds no entries; the two error codes are reported and the
                    // list keeps whatever it already held.
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.StartupAppInfoWasNullFromWMI);
                    _errorReportingAgent.LogError((WMIQueryErrorOccurred << 16) + (Int32)queryErr);
                    Logger.Log(Logger.LogSeverity.Warning, "Startup Apps Info was null from WMI");
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThownInGetStartupProgramsFromWMI);
            }
            finally
            {
                if (wmiQuerier != null)
                    wmiQuerier.Dispose();
            }
            LogMethodExit(methodName, false);
        }

        /// <summary>
        /// Reads only the local machine Run key.
        /// </summary>
        private void GetStartupProgramsFromRegistry(ref List<SysInfoStartUpProgram> startupApps)
        {
            GetStartupProgramsFromLocalMachine(ref startupApps);
        }

        /// <summary>
        /// Adds one entry per non-empty string value under the HKLM Run key, as seen through the
        /// 32-bit registry view. The value name is used for both Name and Description.
        /// </summary>
        private void GetStartupProgramsFromLocalMachine(ref List<SysInfoStartUpProgram> startupApps)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, false);
            SysInfoStartUpProgram salInfo;
            Microsoft.Win32.RegistryKey rkLocalMachine = null;
            Microsoft.Win32.RegistryKey rkRunKeys = null;
            try
            {
                // The Run key is opened from this 32-bit view, the WOW6432Node key that Location
                // names.
                rkLocalMachine = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32);
                string subKeyPathRun = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
                if (rkLocalMachine != null)
                {
                    rkRunKeys = rkLocalMachine.OpenSubKey(subKeyPathRun);
                    if (rkRunKeys != null)
                    {
                        foreach (string valueName in rkRunKeys.GetValueNames())
                        {
                            salInfo = new SysInfoStartUpProgram();
                            salInfo.Name = valueName;
                            salInfo.Location = @"HKLM\SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Run";
                            salInfo.Description = valueName;
                            // The as-cast turns non-string values into null. Those values, and
                            // empty strings, produce no entry.
                            string keyval = rkRunKeys.GetValue(valueName) as string;
                            if (!string.IsNullOrEmpty(keyval))
                            {
                                salInfo.Command = GetCommand(keyval.Replace("\"", string.Empty));
                                startupApps.Add(salInfo);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetStartupProgramsFromLocalMachine);
            }
            finally
            {
                // Both keys are closed in finally, whether or not opening or enumerating them
                // failed.
                if (rkLocalMachine != null)
                    rkLocalMachine.Close();
                if (rkRunKeys != null)
                    rkRunKeys.Close();
            }
            LogMethodExit(methodName, false);
        }

        /// <summary>
        /// Adds one entry per non-empty string value under each current-user Run path in the array.
        /// A null list is replaced through the ref parameter, so the caller sees the new list. Each
        /// path has its own try, and entries get only Name and Command.
        /// </summary>
        private void GetStartupProgramsFromCurrentUser(ref List<SysInfoStartUpProgram> startupApps)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogMethodEntry(methodName, false);
            var rks = new string[]
            {
                 @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run",
            };
            if (startupApps == null)
            {
                startupApps = new List<SysInfoStartUpProgram>();
            }
            SysInfoStartUpProgram salInfo;
            foreach (var s in rks)
            {
                Microsoft.Win32.RegistryKey rk = null;
                try
                {
                    rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(s);
                    if (rk != null)
                    {
                        foreach (var valueName in rk.GetValueNames())
                        {
                            salInfo = new SysInfoStartUpProgram();
                            salInfo.Name = valueName;
                            var keyval = rk.GetValue(valueName) as string;
                            if (!string.IsNullOrEmpty(keyval))
                            {
                                salInfo.Command = GetCommand(keyval.Replace("\"", string.Empty));
                                startupApps.Add(salInfo);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(ex, "Exception Occurred in {0}", methodName);
                    _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetStartupProgramsFromCurrentUser);
                }
                finally
                {
                    if (rk != null)
                        rk.Close();
                }
            }
            LogMethodExit(methodName, false);
        }

        /// <summary>
        /// Joins the array elements, each followed by a comma, so {"A","B"} gives "A,B,". A null
        /// array gives an empty string, and a null element adds only its comma.
        /// </summary>
        private String StringOf(String[] array)
        {
            String value = string.Empty;
            if (array != null)
            {
                StringBuilder sb = new StringBuilder();
                foreach (string str in array)
                {
                    sb.Append(str);
                    sb.Append(",");
                }
                value = sb.ToString();
            }
            return value;
        }

        /// <summary>
        /// Returns the object's ToString text, or defaultValue when the object is null or its text
        /// is empty or whitespace.
        /// </summary>
        private String StringOf(Object wmiObject, String defaultValue = "")
        {
            String value = defaultValue;
            if (wmiObject != null)
            {
                value = wmiObject.ToString();
                if (string.IsNullOrWhiteSpace(value))
                {
                    value = defaultValue;
                }
            }
            return value;
        }

        /// <summary>
        /// Parses the object's text with bool.TryParse, which accepts "True" and "False" in any
        /// case. A null object or text that does not parse returns defaultValue.
        /// </summary>
        private Boolean ToBool(Object wmiObject, Boolean defaultValue = false)
        {
            Boolean returnValue = defaultValue;
            if (wmiObject != null)
            {
                bool temp;
                if (bool.TryParse(wmiObject.ToString(), out temp))
                {
                    returnValue = temp;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Normalises a startup command location, testing prefixes in order. HKLM and Startup
        /// values are kept as they are. Anything starting with HKU is replaced by the fixed
        /// current-user Run path. Empty or other values become "unknown".
        /// </summary>
        private String GetLocation(String keyval)
        {
            String defval = "unknown";
            string methodName = MethodBase.GetCurrentMethod().Name;
            try
            {
                if (!string.IsNullOrEmpty(keyval) && keyval.StartsWith("HKLM"))
                {
                    defval = keyval;
                }
                else if (!string.IsNullOrEmpty(keyval) && keyval.StartsWith("HKU"))
                {
                    defval = @"HKCU\SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
                }
                else if (!string.IsNullOrEmpty(keyval) && keyval.StartsWith("Startup"))
                {
                    defval = keyval;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetLocation);
            }
            return defval;
        }

        /// <summary>
        /// Shortens a command line to the executable's file name followed by its arguments. For
        /// example, C:\Program Files\App\app.exe /min splits into three parts. The first loop stops
        /// at the part containing app.exe, and Path.GetFileName of C:\Program Files\App\app.exe
        /// gives app.exe. The second loop then appends /min, so the result is "app.exe /min".
        /// </summary>
        private String GetCommand(String keyval)
        {
            String methodName = "GetCommand";
            LogMethodEntry(methodName);
            String returnValue = keyval;
            try
            {
                var parts = keyval.Split(' ');
                var text = new StringBuilder();
                // A command with no spaces is reduced directly to its file name; for example,
                // C:\tools\run.exe becomes run.exe, and an empty string stays empty.
                if (parts.Length > 1)
                {
                    int i = 0;
                    bool done = false;
                    do
                    {
                        text.Append(parts[i]);
                        text.Append(" ");
                        // The loop stops at the first part containing ".exe" (in any case) or
                        // at the last part. Without ".exe", every part is taken and only the file
                        // name of the whole line is returned.
                        done = (parts[i].IndexOf(".exe", StringComparison.OrdinalIgnoreCase) >= 0 || i == (parts.Length - 1));
                        i++;
                    } while (!done);
                    returnValue = Path.GetFileName(text.ToString().TrimEnd());
                    // Parts remain only when ".exe" was found before the last part. Each remaining
                    // part is appended after one space, so any run of several spaces in the
                    // arguments becomes single spaces.
                    if (i < parts.Length)
                    {
                        text = new StringBuilder(returnValue);
                        do
                        {
                            text.Append(" ");
                            text.Append(parts[i++]);
                            done = (i == parts.Length);
                        } while (!done);
                        returnValue = text.ToString();
                    }
                }
                else
                {
                    returnValue = Path.GetFileName(keyval);
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as Split on a null input, returns the input unchanged after
                // it is logged and reported.
                returnValue = keyval;
                Logger.Log(ex, "Exception Occurred in {0}", methodName);
                _errorReportingAgent.LogError((int)SysInfoConstants.ErrorCodes.ExceptionThrownInGetCommand);
            }
            LogMethodExit(methodName);
            return returnValue;
        }

        /// <summary>
        /// Always writes "Entered" plus the name to the Info log, and also to the debug Trace log
        /// when logToDebug is true. The collectors pass true, and the report methods pass false or
        /// nothing.
        /// </summary>
        private void LogMethodEntry(string methodName, bool logToDebug = false)
        {
            string message = string.Format("Entered {0}", methodName);
            Logger.Log(Logger.LogSeverity.Info, message);
            if (logToDebug)
            {
                _debuggingAgent.LogDebug(DebugLoggingAgent.Level.Trace, message);
            }
        }


        /// <summary>
        /// The counterpart of LogMethodEntry: "Exited" plus the name to Info, and to debug Trace
        /// only when logToDebug is true.
        /// </summary>
        private void LogMethodExit(string methodName, bool logToDebug = false)
        {
            string message = string.Format("Exited {0}", methodName);
            Logger.Log(Logger.LogSeverity.Info, message);
            if (logToDebug)
            {
                _debuggingAgent.LogDebug(DebugLoggingAgent.Level.Trace, message);
            }
        }

        /// <summary>
        /// Takes a WMI object reference and returns the quoted value after its '=' with the first
        /// and last characters removed. For example, Class.Name="abc" yields abc. Empty input, or
        /// input that does not split into exactly two pieces, returns an empty string.
        /// </summary>
        private string ExtractWMIData(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }
            // Splitting happens at every '=', so a reference whose value itself contains '=' gives
            // more than two pieces and an empty result. That driver then gets no version.
            var dataArray = input.Split(new char[] { '=' });
            if (dataArray != null && dataArray.Length == 2)
            {
                // Some drivers have \\" at the end of the string and others have just "
                // Later on we use unescape to convert \\" to " for correct matching
                return dataArray[1].Substring(1, dataArray[1].Length - 2);
            }
            else
            {
                return string.Empty;
            }
        }

        #endregion

        #region Private Data

        /// <summary>
        /// Flag placed in the upper 16 bits of the combined WMI error codes. Shifting 1 left by 16
        /// gives 0x10000, and the query's own error code is added below it.
        /// </summary>
        public static readonly int WMIQueryErrorOccurred = 0x01;

        /// <summary>
        /// Injected settings agent, used for transmit dates and the schedule checks.
        /// </summary>
        private readonly DeviceMetricsSettingsAgent _systemSettingsAgent;
        private readonly string _dataFolder;
        private readonly DeviceMetricsSystemConfigAgent _configSettingsAgent;
        /// <summary>
        /// Every failure in this class is reported through this agent as an integer code, either a
        /// SysInfoConstants error code or a combined WMI query code.
        /// </summary>
        private readonly ErrorReportingAgent _errorReportingAgent;
        private readonly DebugLoggingAgent _debuggingAgent;
        /// <summary>
        /// Source of disk data and of the serial number used by the warranty lookup.
        /// </summary>
        private readonly SystemInformationAgent _systemInformationAgent;
        private const String EventName = "SysInfoMetrics";
        #endregion
    }
}
