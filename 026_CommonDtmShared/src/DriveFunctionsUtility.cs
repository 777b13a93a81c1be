/*
 * Helpers that read and write a drive's configuration state through a device brick. Three online
 * readers send the "ReadObjects" service for object 0x09A1. From its bytes they either copy
 * counters and flags into the DeviceConfigStatePrm parameter or derive OEM mode and
 * modified/stored flags. The offline methods get and set attributes of that same parameter. The
 * write methods take the protocol lock, send "WriteParamsNonCons", release the lock in a finally
 * block and, on full success, call DeviceConfigStateCounterUtility with StateOperation.Saved;
 * UploadDrivePackage fetches a file through "UploadFile". The class keeps no state of its own and
 * works only through the brick's parameter and protocol managers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CommonDtmShared.DeviceConfigurationCountersImpl;
using RENLAVO.SysDev.Architecture;
using DriveTransportServices.DriveTransportTypes;
using FMP.FileTransfert;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;

namespace CommonDtmShared
{
    /// <summary>
    /// Utility class used to factorize the code of specific behavior of SATV6K DTM
    /// </summary>
    public class DriveFunctionsUtility
    {
        /// <summary>
        /// Service name passed to ExecuteCommunicationService by the three online readers, with
        /// ConfigStatus as the single argument.
        /// </summary>
        private const String ReadObjectsActionID = "ReadObjects"; 
        /// <summary>
        /// Object index read by every ReadObjects call in this class.
        /// </summary>
        private const ushort ConfigStatus = 0x09A1;
        /// <summary>
        /// Slots in the array returned by ReadObjects: element 0 is cast to bool as the success
        /// flag, and element 1 is cast to ReadObjectResult[] holding the read data.
        /// </summary>
        private const ushort statusIndex = 0;
        private const ushort resultIndex = 1;

        /// <summary>
        /// Configuration that holds DeviceConfigStatePrm; both the online readers and the offline
        /// getters and setters look it up by this name.
        /// </summary>
        private const string DEVICE_STATE_MANAGEMENT_CONFIGURATION = "DeviceConfigStateManagement";
    
        /// <summary>
        /// Checks and updates new device configuration counters
        /// </summary>
        public void UpdateDeviceConfigCounters(IDeviceBrick deviceBrick)
        {
            // Stays null when the read is skipped, so the whole update then does nothing.
            object[] retobject = null;
            IModel deviceParModel = deviceBrick.ParametersManager.GetModel("DeviceParameters");
            if (deviceParModel != null)
            {
                IConfiguration deviceConfigStatusCfg = deviceParModel.GetConfiguration(DEVICE_STATE_MANAGEMENT_CONFIGURATION);

                // No read is tried without a protocol manager or while it reports a timeout.
                if (deviceBrick.ProtocolsManager != null && !deviceBrick.ProtocolsManager.IsInTimeout())
                {
                    retobject = deviceBrick.ProtocolsManager.ExecuteCommunicationService(ReadObjectsActionID, new object[] { ConfigStatus });
                }

                if (retobject != null && (bool)retobject[statusIndex])
                {
                    ReadObjectResult[] readindexes = (ReadObjectResult[])retobject[resultIndex];
                    if (readindexes != null)
                    {
                        // Only the first read result is used; its bytes are the raw status object.
                        byte[] configstatebuffer = readindexes[0].value;
                        // Bytes 0 to 9 are read below, so ten bytes is the minimum length.
                        if (deviceConfigStatusCfg != null && configstatebuffer != null && configstatebuffer.Length > 9)
                        {
                            CommonParameterTemplates.DeviceConfigStateParameters deviceStatusParameter = deviceConfigStatusCfg.GetParameter("DeviceConfigStatePrm") as CommonParameterTemplates.DeviceConfigStateParameters;
                            byte[] buffer = new byte[6];
                            // The first six bytes are copied before swapping because
                            // SwapAlternateBytes works in place, and configstatebuffer is still
                            // read unswapped for bytes 6 to 9 below.
                            Array.Copy(configstatebuffer, 0, buffer, 0, 6);
                            // Swapping each pair reverses the byte order of every 16-bit word
                            // before BitConverter reads it. On a little-endian host, bytes 00 05
                            // become 05 00 and read as 5.
                            buffer = SwapAlternateBytes(buffer);

                            if (deviceStatusParameter != null)
                            {
                                // Word layout after the swap: offset 0 is the reset counter, 2 the
                                // loaded counter and 4 the saved counter.
                                deviceStatusParameter.ConfigSavedCounter = BitConverter.ToUInt16(buffer, 4);
                                deviceStatusParameter.ConfigResetCounter = BitConverter.ToUInt16(buffer, 0);
                                deviceStatusParameter.ConfigLoadedCounter = BitConverter.ToUInt16(buffer, 2);
                                // Bytes 6 to 8 are single-byte values taken straight from the
                                // unswapped buffer.
                                deviceStatusParameter.MultiConfState = configstatebuffer[6];
                                deviceStatusParameter.OEMConfState = configstatebuffer[7];
                                deviceStatusParameter.ActiveConfNb = configstatebuffer[8];

                                byte custConfstate = configstatebuffer[9];
                                // BitArray index 0 is the least significant bit, so bits 1 to 3 of
                                // byte 9 give the three stored flags. Byte 0x0A (binary 00001010)
                                // sets Conf1Stored and Conf3Stored and clears Conf2Stored.
                                BitArray ba = new BitArray(new[] { custConfstate });
                                deviceStatusParameter.Conf1Stored = ba[1];
                                deviceStatusParameter.Conf2Stored = ba[2];
                                deviceStatusParameter.Conf3Stored = ba[3];
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the Value attribute, as a string, of the named parameter in the
        /// EtherNetFileRelatedParameters configuration. It returns null when the configuration, the
        /// name or the parameter is missing.
        /// </summary>
        public string GetFilePathForEthernet(IDeviceBrick deviceBrick, string paramName)
        {
            string filePath = null;
            IConfiguration fileRelatedConfiguration = deviceBrick.ParametersManager.GetModel("DeviceParameters").GetConfiguration("EtherNetFileRelatedParameters");
            if (fileRelatedConfiguration != null && paramName != null)
            {
                ParametersManager.Valorizations.Parameters.IParameter fileRelatedParameter = fileRelatedConfiguration.GetParameter(paramName);
                if (fileRelatedParameter != null)
                {
                    filePath = fileRelatedParameter.GetAttribute("Value").AsString();
                }
            }

            return filePath;
        }

        /// <summary>
        /// Checks and updates new device state parameter value for offline
        /// </summary>
        public void UpdateDeviceStateParamOffline(IDeviceBrick deviceBrick, string confName)
        {
            IConfiguration deviceConfigStatusCfg = deviceBrick.ParametersManager.GetModel("DeviceParameters").GetConfiguration(DEVICE_STATE_MANAGEMENT_CONFIGURATION);

            if (deviceConfigStatusCfg != null)
            {
                ParametersManager.Valorizations.Parameters.IParameter deviceConfstateParam = deviceConfigStatusCfg.GetParameter("DeviceConfigStatePrm");
                
                if(deviceConfstateParam != null)
                {
                    // Only the three customer configuration names are recognised, and any other
                    // name changes nothing. No path here sets a stored flag back to false.
                    switch (confName)
                    {
                        case "CusConf1Value":
                            {
                                deviceConfstateParam.SetAttributeValue("Conf1Stored", "true", true);
                            }
                            break;

                        case "CusConf2Value":
                            {
                                deviceConfstateParam.SetAttributeValue("Conf2Stored", "true", true);
                            }
                            break;

                        case "CusConf3Value":
                            {
                                deviceConfstateParam.SetAttributeValue("Conf3Stored", "true", true);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the multi-configuration state and the active configuration number of the device state
        /// parameter offline; nothing changes when the configuration or the parameter is missing.
        /// </summary>
        public void UpdateMultiConfStatus(IDeviceBrick deviceBrick, string multiConf, string activeConf)
        {
            // Null-conditional access turns a null brick, parameter manager or model into no
            // change rather than an exception.
            IModel deviceParModel = deviceBrick?.ParametersManager?.GetModel("DeviceParameters");
            IConfiguration deviceConfigStatusCfg = deviceParModel?.GetConfiguration(DEVICE_STATE_MANAGEMENT_CONFIGURATION);

            if (deviceConfigStatusCfg != null)
            {
                ParametersManager.Valorizations.Parameters.IParameter deviceConfstateParam = deviceConfigStatusCfg.GetParameter("DeviceConfigStatePrm");

                if (deviceConfstateParam != null)
                {
                    // Both values are stored as the given strings, with no check on their content.
                    deviceConfstateParam.SetAttributeValue("MultiConfState", multiConf, true);
                    deviceConfstateParam.SetAttributeValue("ActiveConfNb", activeConf, true);
                }
            }
        }

        /// <summary>
        /// Reads the customer configuration saved bit status
        /// </summary>
        public bool ReadDeviceStateParamOffline(IDeviceBrick deviceBrick, string confName)
        {
            // Stays null for any name other than the three cases, which TryParse then turns into
            // false.
            string confStatus = null;
            bool isConfAvailable = false;
            IConfiguration deviceConfigStatusCfg = deviceBrick.ParametersManager.GetModel("DeviceParameters").GetConfiguration(DEVICE_STATE_MANAGEMENT_CONFIGURATION);

            if (deviceConfigStatusCfg != null)
            {
                ParametersManager.Valorizations.Parameters.IParameter deviceConfstateParam = deviceConfigStatusCfg.GetParameter("DeviceConfigStatePrm");
                
                if(deviceConfstateParam != null)
                {
                    switch (confName)
                    {
                        case "CusConf1Value":
                            {
                                confStatus = deviceConfstateParam.GetAttributeValue("Conf1Stored");
                            }
                            break;

                        case "CusConf2Value":
                            {
                                confStatus = deviceConfstateParam.GetAttributeValue("Conf2Stored");
                            }
                            break;

                        case "CusConf3Value":
                            {
                                confStatus = deviceConfstateParam.GetAttributeValue("Conf3Stored");
                            }
                            break;
                    }

                    // TryParse ignores case, so "True" gives true. Null, empty or any other text
                    // leaves isConfAvailable false.
                    bool.TryParse(confStatus, out isConfAvailable);
                }
            }
            return isConfAvailable;
        }

        /// <summary>
        /// Maps the offline "CGTY" value from the "RAM" configuration: 0 gives ZallanexMode, 10
        /// gives OEMMode, and anything else gives ErrorMode.
        /// </summary>
        public FactorySettings.FactorySettingsOptions.FactorySettingsMode GetFactorySettingsModeFromCgty(DeviceBrick devicebrick)
        {
            ParametersManager.Valorizations.Parameters.IParameter CGTY = devicebrick.ParametersManager.GetModel("DeviceParameters").GetConfiguration("RAM").GetParameter("CGTY");
            if (CGTY.GetAttribute("Value") == null)
            {
                return FactorySettings.FactorySettingsOptions.FactorySettingsMode.ErrorMode;
            }

            // The value must be boxed as a short; unboxing to short throws InvalidCastException
            // for any other boxed type.
            if ((short)(CGTY.GetAttribute("Value").AsObject()) == 0)
            {
                return FactorySettings.FactorySettingsOptions.FactorySettingsMode.ZallanexMode;
            }

            if ((short)(CGTY.GetAttribute("Value").AsObject()) == 10)
            {
                return FactorySettings.FactorySettingsOptions.FactorySettingsMode.OEMMode;
            }

            return FactorySettings.FactorySettingsOptions.FactorySettingsMode.ErrorMode;
        }

        /// <summary>
        /// Any failure in the online read makes GetOEMModeStatus return false, which is reported as
        /// ZallanexMode rather than ErrorMode.
        /// </summary>
        public FactorySettings.FactorySettingsOptions.FactorySettingsMode GetFactorySettingsModeOnline(DeviceBrick devicebrick)
        {
            FactorySettings.FactorySettingsOptions.FactorySettingsMode factorySettingsMode = FactorySettings.FactorySettingsOptions.FactorySettingsMode.ErrorMode;
            var result = GetOEMModeStatus(devicebrick);
            // A byte 7 equal to 1 is the only case that gives OEMMode; any other value, such as 0
            // or 2, gives ZallanexMode.
            if (result == true)
            {
                factorySettingsMode = FactorySettings.FactorySettingsOptions.FactorySettingsMode.OEMMode;
            }
            else
            {
                factorySettingsMode = FactorySettings.FactorySettingsOptions.FactorySettingsMode.ZallanexMode;
            }

            return factorySettingsMode;
        }

        /// <summary>
        /// Writes one value as Signed32 at paramAddress. It returns true only when the lock was
        /// taken, the service answered in the expected shape and every per-parameter status is
        /// OptionParamReadWriteOperationOk. updateCounter chooses whether a successful write also
        /// records a Saved state operation.
        /// </summary>
        public bool WriteParamOnline(DeviceBrick deviceBrick, ushort paramAddress, uint value, bool updateCounter)
        {
            bool comstatus = false;
            
            //This dictionary holds all the parameters to be flashed
            Dictionary<ushort, DriveTransportServices.DriveTransportTypes.WriteParamArgs> paramsToSave = new Dictionary<ushort, DriveTransportServices.DriveTransportTypes.WriteParamArgs>()
                {{
                    paramAddress, 
                    new WriteParamArgs()
                    {
                        type = eType.Signed32,
                        value = value
                    }
                }};
           
            // Without a brick, a protocol manager or a successful LockProtocol, nothing is sent
            // and false is returned.
            if (deviceBrick != null && deviceBrick.ProtocolManager != null && deviceBrick.ProtocolManager.LockProtocol())
            {
                try
                {
                    object[] result = deviceBrick.ProtocolManager.ExecuteCommunicationService("WriteParamsNonCons", new object[] { paramsToSave });
                    // The reply must be exactly two elements, a bool and an eReadWriteParam array;
                    // any other shape leaves comstatus false.
                    if (result != null && result.Length == 2 && result[0] is bool && result[1] is DriveTransportServices.DriveTransportTypes.eReadWriteParam[])
                    {
                        var writeresults = (DriveTransportServices.DriveTransportTypes.eReadWriteParam[])result[1];
                        // The overall flag is ANDed with each entry, so a single non-OK status
                        // gives false. An empty status array leaves just the overall flag.
                        bool allflags = (bool) result[0];
                        foreach(var writestatus in writeresults)
                        {
                            allflags &= (writestatus == DriveTransportServices.DriveTransportTypes.eReadWriteParam.OptionParamReadWriteOperationOk);
                        }

                        comstatus = allflags;
                        if (updateCounter == true)
                        {
                            // Update the config state counter, if config modified state is changed
                            if (comstatus)
                            {
                                // The counter update runs while the protocol lock is still held.
                                DeviceConfigStateCounterUtility.UpdateDeviceConfigCounters(deviceBrick, DeviceConfigStateCounterUtility.StateOperation.Saved);
                            }
                        }
                    }
                }
                finally
                {
                    // The finally block releases the lock even when the service call or the
                    // counter update throws.
                    deviceBrick.protocolsManager.ReleaseProtocolLock();
                }
            }
            return comstatus;
        }

        /// <summary>
        /// Same write as the four-argument overload with updateCounter set to true, so a successful
        /// write always records a Saved state operation.
        /// </summary>
        public bool WriteParamOnline(DeviceBrick deviceBrick, ushort paramAddress, uint value)
        {
            bool comstatus = false;

            //This dictionary holds all the parameters to be flashed
            Dictionary<ushort, DriveTransportServices.DriveTransportTypes.WriteParamArgs> paramsToSave = new Dictionary<ushort, DriveTransportServices.DriveTransportTypes.WriteParamArgs>()
                {{
                    paramAddress, 
                    new WriteParamArgs()
                    {
                        type = eType.Signed32,
                        value = value
                    }
                }};

            if (deviceBrick != null && deviceBrick.ProtocolManager != null && deviceBrick.ProtocolManager.LockProtocol())
            {
                try
                {
                    object[] result = deviceBrick.ProtocolManager.ExecuteCommunicationService("WriteParamsNonCons", new object[] { paramsToSave });
                    if (result != null && result.Length == 2 && result[0] is bool && result[1] is DriveTransportServices.DriveTransportTypes.eReadWriteParam[])
                    {
                        var writeresults = (DriveTransportServices.DriveTransportTypes.eReadWriteParam[])result[1];
                        bool allflags = (bool)result[0];
                        foreach (var writestatus in writeresults)
                        {
                            allflags &= (writestatus == DriveTransportServices.DriveTransportTypes.eReadWriteParam.OptionParamReadWriteOperationOk);
                        }

                        comstatus = allflags;
                    
                        // Update the config state counter, if config modified state is changed
                        if (comstatus)
                        {
                            DeviceConfigStateCounterUtility.UpdateDeviceConfigCounters(deviceBrick, DeviceConfigStateCounterUtility.StateOperation.Saved);
                        }
                    }
                }
                finally
                {
                    deviceBrick.protocolsManager.ReleaseProtocolLock();
                }
            }

            return comstatus;
        }

        /// <summary>
        /// Writes several parameters in one service call. value[i] is paired with
        /// paramAddresses[i], so value needs at least as many entries as there are addresses.
        /// </summary>
        public bool WriteParamsOnline(DeviceBrick deviceBrick, ushort[] paramAddresses, uint[] value)
        {
            bool comstatus = false;

            //This dictionary holds all the parameters to be flashed
            Dictionary<ushort, DriveTransportServices.DriveTransportTypes.WriteParamArgs> paramsToSave = new Dictionary<ushort, DriveTransportServices.DriveTransportTypes.WriteParamArgs>();
            int count = 0;
            // The dictionary is filled before any brick check. A null address array, a value array
            // that is too short, or a repeated address (Dictionary.Add rejects duplicate keys)
            // throws even when the brick is null.
            foreach (ushort paramaddress in paramAddresses)
            {
                paramsToSave.Add(paramaddress, new WriteParamArgs() { type = eType.Signed32, value = value[count] });
                count++;
            }

            if (deviceBrick != null && deviceBrick.ProtocolManager != null && deviceBrick.ProtocolManager.LockProtocol())
            {
                try
                {
                    object[] result = deviceBrick.ProtocolManager.ExecuteCommunicationService("WriteParamsNonCons", new object[] { paramsToSave });
                    if (result != null && result.Length == 2 && result[0] is bool && result[1] is DriveTransportServices.DriveTransportTypes.eReadWriteParam[])
                    {
                        var writeresults = (DriveTransportServices.DriveTransportTypes.eReadWriteParam[])result[1];
                        bool allflags = (bool)result[0];
                        // Same all-or-nothing check as in WriteParamOnline; the counter is updated
                        // once for the whole batch, not once per parameter.
                        foreach (var writestatus in writeresults)
                        {
                            allflags &= (writestatus == DriveTransportServices.DriveTransportTypes.eReadWriteParam.OptionParamReadWriteOperationOk);
                        }
                        
                        comstatus = allflags;

                        // Update the config state counter, if config modified state is changed
                        if (comstatus)
                        {
                            DeviceConfigStateCounterUtility.UpdateDeviceConfigCounters(deviceBrick, DeviceConfigStateCounterUtility.StateOperation.Saved);
                        }
                    }
                }
                finally
                {
                    deviceBrick.protocolsManager.ReleaseProtocolLock();
                }
            }

            return comstatus;
        }

        /// <summary>
        /// Swaps each pair of bytes in place and returns the same array, so {1,2,3,4} becomes
        /// {2,1,4,3}. A null array is returned as null. An odd length throws
        /// IndexOutOfRangeException at the last pair, since count + 1 runs past the end.
        /// </summary>
        public static byte[] SwapAlternateBytes(byte[] dataToSwap)
        {
            if (dataToSwap != null)
            {
                byte temp;
                for (int count = 0; count < dataToSwap.Length; count += 2)
                {
                    temp = dataToSwap[count];
                    dataToSwap[count] = dataToSwap[count + 1];
                    dataToSwap[count + 1] = temp;
                }
            }
            return dataToSwap;
        }

        /// <summary>
        /// Repeats the ReadObjects read of the status object and reports whether byte 7 equals 1.
        /// Nothing is written to the parameter; its lookup only gates the check.
        /// </summary>
        private bool GetOEMModeStatus(IDeviceBrick deviceBrick)
        {
            bool confState = false;
            object[] retobject = null;
            IModel deviceParModel = deviceBrick.ParametersManager.GetModel("DeviceParameters");
            if (deviceParModel != null)
            {
                IConfiguration deviceConfigStatusCfg = deviceParModel.GetConfiguration(DEVICE_STATE_MANAGEMENT_CONFIGURATION);

                if (deviceBrick.ProtocolsManager != null && !deviceBrick.ProtocolsManager.IsInTimeout())
                {
                    retobject = deviceBrick.ProtocolsManager.ExecuteCommunicationService(ReadObjectsActionID, new object[] { ConfigStatus });
                }

                if (retobject != null && (bool)retobject[statusIndex])
                {
                    ReadObjectResult[] readindexes = (ReadObjectResult[])retobject[resultIndex];
                    if (readindexes != null)
                    {
                        byte[] configstatebuffer = readindexes[0].value;
                        // Nine bytes are enough here, since only byte 7 is read.
                        if (deviceConfigStatusCfg != null && configstatebuffer != null && configstatebuffer.Length >= 9)
                        {
                            CommonParameterTemplates.DeviceConfigStateParameters deviceStatusParameter = deviceConfigStatusCfg.GetParameter("DeviceConfigStatePrm") as CommonParameterTemplates.DeviceConfigStateParameters;
                            
                            if (deviceStatusParameter != null)
                            {
                                var mode = configstatebuffer[7];
                                confState = mode.Equals(1);
                            }
                        }
                    }
                }
            }

            return confState;
        }

        /// <summary>
        /// Reads the device configuration modified and stored states
        /// </summary>
        public object[] ReadDeviceConfigCounters(IDeviceBrick deviceBrick)
        {
            bool readstatus = false;
            bool isCnfInProgress = false;
            object[] retobject = null;
            IModel deviceParModel = deviceBrick.ParametersManager.GetModel("DeviceParameters");
            if (deviceParModel != null)
            {
                IConfiguration deviceConfigStatusCfg = deviceParModel.GetConfiguration(DEVICE_STATE_MANAGEMENT_CONFIGURATION);

                if (deviceBrick.ProtocolsManager != null && !deviceBrick.ProtocolsManager.IsInTimeout())
                {
                    retobject = deviceBrick.ProtocolsManager.ExecuteCommunicationService(ReadObjectsActionID, new object[] { ConfigStatus });
                }

                if (retobject != null && (bool)retobject[statusIndex])
                {
                    ReadObjectResult[] readindexes = (ReadObjectResult[])retobject[resultIndex];
                    if (readindexes != null)
                    {
                        byte[] configstatebuffer = readindexes[0].value;
                        if (deviceConfigStatusCfg != null && configstatebuffer != null && configstatebuffer.Length > 9)
                        {
                            CommonParameterTemplates.DeviceConfigStateParameters deviceStatusParameter = deviceConfigStatusCfg.GetParameter("DeviceConfigStatePrm") as CommonParameterTemplates.DeviceConfigStateParameters;

                            if (deviceStatusParameter != null)
                            {
                                var factorState = configstatebuffer[7];
                                byte custConfstate = configstatebuffer[9];
                                BitArray confStatus = new BitArray(new[] { custConfstate });
                                // For example, byte 9 = 0x04 sets bit 2, so isCnfInProgress is
                                // true even when byte 7 is 0.
                                if (confStatus[1] || confStatus[2] || confStatus[3] || factorState.Equals(1))
                                {
                                    //One of the customer conf stored in drive
                                    isCnfInProgress = true;
                                }

                                // Byte 11 is optional: a 10- or 11-byte buffer can still set the
                                // in-progress flag but leaves readstatus false.
                                if (configstatebuffer.Length >= 12)
                                {
                                    byte configChanged = configstatebuffer[11];
                                    var configModified = new BitArray(new byte[] { configChanged });

                                    if (configModified[0] == true)
                                    {
                                        readstatus = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return new object[] {readstatus,isCnfInProgress};
        }

        /// <summary>
        /// Reads the file at confPackageFilePath through the UploadFile service in "r" mode and
        /// returns its bytes. It returns null when the brick is null, the protocol manager is in
        /// timeout or the transfer fails.
        /// </summary>
        public byte[] UploadDrivePackage(IDeviceBrick deviceBrick, string confPackageFilePath)
        {
            //Read the pkg file and load it in array;
            FileTransferArgs fileTransferArgs = new FileTransferArgs() { FileOpenMode = "r", FilePath = confPackageFilePath, OperationAborted = false };
            byte[] packageData = null;
            object[] result = null;
            if (deviceBrick != null && !deviceBrick.ProtocolsManager.IsInTimeout())
            {
                result = deviceBrick.ProtocolsManager.ExecuteCommunicationService("UploadFile", new object[] {fileTransferArgs});
            }

            // The reply needs more than two elements, although only the first two are read.
            // Element 0 is parsed as the status from its string form.
            if (result != null && result.Length > 2)
            {
                bool status;
                bool.TryParse(result[0].ToString(), out status);
                if (status)
                {
                    // The as cast gives null when element 1 is not a byte array.
                    packageData = result[1] as byte[]; 
                }
            }
            return packageData;
        }
    }
    
}
