/*
 * Keeps a project's stored device configuration state counters (reset, loaded, saved) and
 * configuration signature in step with a connected drive. Each device-side read goes through the
 * brick's ProtocolsManager "ReadObjects" service, and only when a ProtocolsManager exists and is
 * not in timeout. The service returns an object array whose slot 0 is a bool status and whose slot
 * 1 is a ReadObjectResult array. Stored values live in the DeviceConfigStateParameters parameter
 * "DeviceConfigStatePrm" of the "DeviceParameters" model's "DeviceConfigStateManagement"
 * configuration. Every change is written through SetAttributeValue as an invariant-culture string.
 * UpdateDeviceConfigCounters either increments one counter locally or, for operations without
 * their own case, pulls all counters and the signature from the drive.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using CommonDtmShared.Common;
using CommonParameterTemplates;
using RENLAVO.SysDev.Architecture;
using DriveTransportServices.DriveTransportTypes;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

namespace CommonDtmShared.DeviceConfigurationCountersImpl
{
    /// <summary>
    /// Stateless set of static helpers; the private constants below are shared by every method that
    /// reads from the drive or the parameter model.
    /// </summary>
    public class DeviceConfigStateCounterUtility
    {
        private const string ReadObjectsActionID = "ReadObjects";

        /// <summary>
        /// Object identifier requested through ReadObjects for the config status block; results
        /// come back in the order the identifiers are sent, so callers index the result array by
        /// that order.
        /// </summary>
        private const ushort ConfigStatus = 0x9A1;

        /// <summary>
        /// Object identifier for the configuration signature; its raw bytes are turned into a
        /// hyphenated hex string with BitConverter.ToString before any comparison.
        /// </summary>
        private const ushort ConfigSignature = 0x9A2;
        /// <summary>
        /// Slot in the service output array that holds the bool success flag; it is cast directly,
        /// without a type check.
        /// </summary>
        private const ushort StatusIndex = 0;
        /// <summary>
        /// Slot in the service output array that holds the ReadObjectResult array;
        /// CheckForDeviceConfigurationState also uses this value as an index into that array to
        /// pick the second requested object.
        /// </summary>
        private const ushort ResultIndex = 1;

        private const string DeviceStateManagementConfiguration = "DeviceConfigStateManagement";

        /// <summary>
        /// Operations that change the configuration state. UpdateDeviceConfigCounters gives Saved,
        /// FactorySetting, OemFactorySetting and StoreReStore their own counter increment and sends
        /// LoadFromDevice to UpdateCountersFromDrive, while the Ethernet signature updaters act
        /// only on LoadFromDevice.
        /// </summary>
        public enum StateOperation
        {
            Saved = 0,
            LoadFromDevice,
            FactorySetting,
            OemFactorySetting,
            StoreReStore
        }

        /// <summary>
        /// Checks if attention message needs to be displayed based 
        /// on device configuration state counters
        /// </summary>
        /// <param name="deviceBrick"></param>
        /// <param name="defaultResetCounter"></param>
        /// <param name="defaultLoadedCounter"></param>
        /// <param name="defaultSavedCounter"></param>
        public static void CheckForDeviceConfigurationState(IDeviceBrick deviceBrick, ushort defaultResetCounter, ushort defaultLoadedCounter, ushort defaultSavedCounter)
        {
            // Stays null when the drive cannot be queried, which makes the later status check skip
            // all drive-based work.
            object[] serviceOutputParameterValues = null;

            IModel deviceModel = deviceBrick.ParametersManager.GetModel("DeviceParameters");
            bool defaultValueFromDrive = false;

            // Both objects are read in one call, so the results array holds the status at index 0
            // and the signature at index 1.
            object[] serviceInputParameterValues = new object[] { ConfigStatus, ConfigSignature };

            if (deviceModel != null)
            {
                var deviceConfigStateParamters = deviceModel.GetConfiguration(DeviceStateManagementConfiguration).GetParameter("DeviceConfigStatePrm") as DeviceConfigStateParameters;

                if (deviceConfigStateParamters == null)
                {
                    return;
                }

                // There is nothing to reconcile while the stored counters are still at their
                // defaults.
                if (deviceConfigStateParamters.AreCountersAtDefaultValue())
                {
                    return;
                }

                if (deviceBrick.ProtocolsManager != null && !deviceBrick.ProtocolsManager.IsInTimeout())
                {
                    ////Reading the config status and signature.
                    serviceOutputParameterValues = deviceBrick.ProtocolsManager.ExecuteCommunicationService(ReadObjectsActionID, serviceInputParameterValues);
                }

                // Length > 1 ensures the result slot exists before it is read; the status cast
                // throws if slot 0 is not a bool.
                if (serviceOutputParameterValues != null && (bool)serviceOutputParameterValues[StatusIndex] && serviceOutputParameterValues.Length > 1)
                {
                    var readObjectResults = (ReadObjectResult[])serviceOutputParameterValues[ResultIndex];
                    if (readObjectResults != null)
                    {
                        var configStatus = readObjectResults[0].value;
                        // The status block needs at least nine bytes, but only the first six,
                        // holding three 16-bit counters, are used here.
                        if (configStatus != null && configStatus.Length >= 9)
                        {
                            byte[] swappedConfigStatus = new byte[6];

                            //Copying config status from index 0-5 in to swappedConfigStatus.
                            Array.Copy(configStatus, 0, swappedConfigStatus, 0, 6);

                            //Swap bytes in config status
                            swappedConfigStatus = DriveFunctionsUtility.SwapAlternateBytes(swappedConfigStatus);
                            // Counters are read from the reordered copy; for example, swapped
                            // bytes 03 00 at offset 0 give a reset counter of 3 with BitConverter
                            // on a little-endian host.
                            ushort factorySettingCounter = BitConverter.ToUInt16(swappedConfigStatus, 0);
                            ushort oemFactorySettingCounter = BitConverter.ToUInt16(swappedConfigStatus, 2);
                            ushort saveCounter = BitConverter.ToUInt16(swappedConfigStatus, 4);

                            //If the counters are changed
                            if ((deviceConfigStateParamters.ConfigResetCounter >= factorySettingCounter) ||
                                (deviceConfigStateParamters.ConfigLoadedCounter >= oemFactorySettingCounter) ||
                                (deviceConfigStateParamters.ConfigSavedCounter >= saveCounter))
                            {
                                //checking if counters are at default values.
                                if ((BitConverter.ToUInt16(swappedConfigStatus, 0) == defaultResetCounter)
                                    && (BitConverter.ToUInt16(swappedConfigStatus, 2) == defaultLoadedCounter)
                                    && (BitConverter.ToUInt16(swappedConfigStatus, 4) == defaultSavedCounter))
                                {
                                    defaultValueFromDrive = true;
                                }
                            }

                            if (defaultValueFromDrive)
                            {
                                //Device is in reset state.
                                string configSignature = BitConverter.ToString(readObjectResults[ResultIndex].value);
                                // With a matching signature, the drive's counters are copied into
                                // the stored parameter, so the stored counters take on the drive's
                                // default values.
                                if (!string.IsNullOrEmpty(configSignature) && configSignature.Equals(deviceConfigStateParamters.ConfigSignature))
                                {
                                    deviceConfigStateParamters.SetAttributeValue("ConfigSavedCounter", saveCounter.ToString(CultureInfo.InvariantCulture), true);
                                    deviceConfigStateParamters.SetAttributeValue("ConfigLoadedCounter", oemFactorySettingCounter.ToString(CultureInfo.InvariantCulture), true);
                                    deviceConfigStateParamters.SetAttributeValue("ConfigResetCounter", factorySettingCounter.ToString(CultureInfo.InvariantCulture), true);
                                }
                                else
                                {
                                    //Reset counters if the signature is not equal with drive value.
                                    if (!string.IsNullOrEmpty(configSignature))
                                    {
                                        // A non-empty signature that differs from the stored one
                                        // resets the stored counters to their defaults; an empty
                                        // signature changes nothing.
                                        deviceConfigStateParamters.ResetCountersToDefaultValue();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update device configuration counters
        /// </summary>
        /// <param name="deviceBrick"></param>
        /// <param name="stateOperation"></param>
        /// <returns></returns>
        public static bool UpdateDeviceConfigCounters(IDeviceBrick deviceBrick, StateOperation stateOperation)
        {
            // Stays false when the model, configuration or parameter is missing, so a caller
            // cannot tell a missing parameter from an unchanged value.
            var valuesUpdated = false;
            var deviceModel = deviceBrick.ParametersManager.GetModel("DeviceParameters");
            if (deviceModel != null)
            {
                var cfgStateMgntCfg = deviceModel.GetConfiguration(DeviceStateManagementConfiguration);
                if (cfgStateMgntCfg != null)
                {
                    var deviceConfigStateParameter = cfgStateMgntCfg.GetParameter("DeviceConfigStatePrm") as DeviceConfigStateParameters;

                    if (deviceConfigStateParameter != null)
                    {
                        ushort tmpvalue;
                        switch (stateOperation)
                        {
                            case StateOperation.Saved:
                                {
                                    // A counter still at DefaultValue restarts at 1 instead of
                                    // being incremented; otherwise 5 becomes 6, and 65535 wraps to
                                    // 0 through the ushort cast.
                                    if (deviceConfigStateParameter.ConfigSavedCounter == deviceConfigStateParameter.DefaultValue)
                                    {
                                        tmpvalue = 0x1;
                                    }
                                    else
                                    {
                                        tmpvalue = (ushort)(deviceConfigStateParameter.ConfigSavedCounter + 0x1);
                                    }

                                    valuesUpdated = deviceConfigStateParameter.SetAttributeValue("ConfigSavedCounter", tmpvalue.ToString(CultureInfo.InvariantCulture), true);
                                    break;
                                }

                            case StateOperation.FactorySetting:
                                {
                                    if (deviceConfigStateParameter.ConfigResetCounter == deviceConfigStateParameter.DefaultValue)
                                    {
                                        tmpvalue = 0x1;
                                    }
                                    else
                                    {
                                        tmpvalue = (ushort)(deviceConfigStateParameter.ConfigResetCounter + 0x1);
                                    }

                                    valuesUpdated = deviceConfigStateParameter.SetAttributeValue("ConfigResetCounter", tmpvalue.ToString(CultureInfo.InvariantCulture), true);
                                    break;
                                }

                            case StateOperation.OemFactorySetting:
                                {
                                    if (deviceConfigStateParameter.ConfigLoadedCounter == deviceConfigStateParameter.DefaultValue)
                                    {
                                        tmpvalue = 0x1;
                                    }
                                    else
                                    {
                                        tmpvalue = (ushort)(deviceConfigStateParameter.ConfigLoadedCounter + 0x1);
                                    }

                                    valuesUpdated = deviceConfigStateParameter.SetAttributeValue("ConfigLoadedCounter", tmpvalue.ToString(CultureInfo.InvariantCulture), true);
                                    break;
                                }

                            // Store/restore increments the same ConfigLoadedCounter as
                            // OemFactorySetting, using the identical default-to-1 rule.
                            case StateOperation.StoreReStore:
                                {
                                    if (deviceConfigStateParameter.ConfigLoadedCounter == deviceConfigStateParameter.DefaultValue)
                                    {
                                        tmpvalue = 0x1;
                                    }
                                    else
                                    {
                                        tmpvalue = (ushort)(deviceConfigStateParameter.ConfigLoadedCounter + 0x1);
                                    }

                                    valuesUpdated = deviceConfigStateParameter.SetAttributeValue("ConfigLoadedCounter", tmpvalue.ToString(CultureInfo.InvariantCulture), true);
                                    break;
                                }

                            // Reached by LoadFromDevice and by any value outside the named cases.
                            default:
                                {
                                    valuesUpdated = UpdateCountersFromDrive(deviceBrick, deviceConfigStateParameter);
                                    break;
                                }
                        }
                    }
                }
            }

            return valuesUpdated;
        }

        /// <summary>
        /// Update signature of the configuration on ethernet.
        /// </summary>
        /// <param name="deviceConfigStateParameter">Device model parameters</param>
        /// <param name="ethernetSignature">Ethernet configuration signature</param>
        /// <param name="stateOperation">Device config state operation</param>
        /// <returns>True if value is updated false otherwise.</returns>
        public static bool UpdateEthernetSignature(DeviceConfigStateParameters deviceConfigStateParameter, string ethernetSignature, StateOperation stateOperation)
        {
            var valuesUpdated = false;
            // Only a load from the device records the signature; every other operation returns
            // false without touching the parameter.
            if (stateOperation == StateOperation.LoadFromDevice)
            {
                valuesUpdated = deviceConfigStateParameter.SetAttributeValue("EmbeddedEthSignature", ethernetSignature, true);
            }

            return valuesUpdated;
        }

        /// <summary>
        /// Update signature of the configuration on ethernet.
        /// </summary>
        /// <param name="deviceConfigStateParameter">Device model parameters</param>
        /// <param name="ethernetSignature">Ethernet configuration signature</param>
        /// <param name="stateOperation">Device config state operation</param>
        /// <returns>True if value is updated false otherwise.</returns>
        public static bool UpdateOptionEthernetSignature(DeviceConfigStateParameters deviceConfigStateParameter, string ethernetSignature, StateOperation stateOperation)
        {
            var valuesUpdated = false;
            // Same rule as UpdateEthernetSignature, but this writes the option board's signature
            // attribute.
            if (stateOperation == StateOperation.LoadFromDevice)
            {
                valuesUpdated = deviceConfigStateParameter.SetAttributeValue("OptionEthSignature", ethernetSignature, true);
            }

            return valuesUpdated;
        }

        /// <summary>
        /// Update the device config state counters with values from drive.
        /// </summary>
        /// <param name="deviceBrick">Device brick</param>
        /// <param name="deviceConfigStateParameter">Device model parameters</param>
        /// <returns>True if value is updated false otherwise.</returns>
        private static bool UpdateCountersFromDrive(IDeviceBrick deviceBrick, DeviceConfigStateParameters deviceConfigStateParameter)
        {
            var valuesUpdated = false;
            object[] serviceOutputParameterValues = null;

            // Without a usable protocol manager the output stays null, and only the signature step
            // at the end can run.
            if (deviceBrick.ProtocolsManager != null && !deviceBrick.ProtocolsManager.IsInTimeout())
            {
                ////Reading the config status
                serviceOutputParameterValues = deviceBrick.ProtocolsManager.ExecuteCommunicationService(ReadObjectsActionID, new object[] { ConfigStatus });
            }

            // A failed or missing read leaves all counter attributes untouched, and valuesUpdated
            // stays false.
            if (serviceOutputParameterValues != null && (bool)serviceOutputParameterValues[StatusIndex])
            {
                var readObjectResults = (ReadObjectResult[])serviceOutputParameterValues[ResultIndex];
                if (readObjectResults != null)
                {
                    var configStatus = readObjectResults[0].value;
                    // Nine bytes are required: six counter bytes plus the multi-config state, OEM
                    // config state and active configuration bytes that are read below.
                    if (configStatus != null && configStatus.Length >= 9)
                    {
                        byte[] swappedConfigStatus = new byte[6];

                        //Copying config status from index 0-5 in to swappedConfigStatus.
                        Array.Copy(configStatus, 0, swappedConfigStatus, 0, 6);

                        //Swap bytes in config status
                        swappedConfigStatus = DriveFunctionsUtility.SwapAlternateBytes(swappedConfigStatus);

                        //updating DeviceConfigStateParameters attribute.
                        //status  1,2,3,4,5,6,7,8,9
                        //       (1,2)-Reset counter,
                        //      (3,4)-Loaded counter,
                        //      (5,6)-Saved counter,
                        //        (7)-MultiConfState  (For Future use) 
                        //        (8)-OEM config state(For Future use)
                        //        (9)-Active configuration  
                        valuesUpdated |= deviceConfigStateParameter.SetAttributeValue("ConfigResetCounter", BitConverter.ToUInt16(swappedConfigStatus, 0).ToString(CultureInfo.InvariantCulture), true);
                        // Each SetAttributeValue result is OR-ed in, so the method reports true if
                        // any single attribute changed.
                        valuesUpdated |= deviceConfigStateParameter.SetAttributeValue("ConfigSavedCounter", BitConverter.ToUInt16(swappedConfigStatus, 4).ToString(CultureInfo.InvariantCulture), true);
                        valuesUpdated |= deviceConfigStateParameter.SetAttributeValue("ConfigLoadedCounter", BitConverter.ToUInt16(swappedConfigStatus, 2).ToString(CultureInfo.InvariantCulture), true);
                        // Bytes 6 to 8 are single-byte values, so they are read straight from the
                        // original value rather than from the swapped copy.
                        valuesUpdated |= deviceConfigStateParameter.SetAttributeValue("MultiConfState", readObjectResults[0].value[6].ToString(CultureInfo.InvariantCulture), true);
                        valuesUpdated |= deviceConfigStateParameter.SetAttributeValue("OEMConfState", readObjectResults[0].value[7].ToString(CultureInfo.InvariantCulture), true);
                        valuesUpdated |= deviceConfigStateParameter.SetAttributeValue("ActiveConfNb", readObjectResults[0].value[8].ToString(CultureInfo.InvariantCulture), true);

                        // A tenth byte, when present, carries the stored-configuration flags.
                        if (configStatus.Length > 9)
                        {
                            byte stored = readObjectResults[0].value[9];
                            // BitArray index 0 is the least significant bit; a stored byte of 0x06
                            // sets bits 1 and 2, giving Conf1Stored "True", Conf2Stored "True" and
                            // Conf3Stored "False".
                            var arr = new BitArray(new[] { stored });

                            valuesUpdated |= deviceConfigStateParameter.SetAttributeValue("Conf1Stored", arr[1].ToString(), true);
                            valuesUpdated |= deviceConfigStateParameter.SetAttributeValue("Conf2Stored", arr[2].ToString(), true);
                            valuesUpdated |= deviceConfigStateParameter.SetAttributeValue("Conf3Stored", arr[3].ToString(), true);
                        }
                    }
                }
            }

            // The signature is refreshed only when the root device is a SystemDeviceBrick. This
            // write does not affect the returned flag, and it runs even when the status read
            // failed.
            if (deviceBrick.GetRootDevice() is SystemDeviceBrick)
            {
                //// Update signature.
                string configSignature = GetSignatureFromDrive(deviceBrick);

                ////If it is root device update the signature in deviceconfigstateparameter.
                deviceConfigStateParameter.SetAttributeValue("ConfigSignature", configSignature, true);
            }

            return valuesUpdated;
        }

        /// <summary>
        /// Compare Drive dynamic signature with drive.
        /// </summary>
        /// <param name="deviceBrick">Device brick.</param>
        /// <returns></returns>
        public static bool CompareDynamicSignatures(IDeviceBrick deviceBrick)
        {
            // Remains false when the model is missing, when the parameter is missing, or when the
            // two signature strings differ.
            var result = false;
            var deviceModel = deviceBrick.ParametersManager.GetModel("DeviceParameters");
            if (deviceModel != null)
            {
                var cfgStateMgntCfg = deviceModel.GetConfiguration(DeviceStateManagementConfiguration);
                // The drive is queried before the parameter is looked up, so a read happens even
                // when the comparison cannot be made.
                var driveSignature = GetSignatureFromDrive(deviceBrick);

                var deviceConfigStateParameter = cfgStateMgntCfg.GetParameter("DeviceConfigStatePrm") as DeviceConfigStateParameters;
                if (deviceConfigStateParameter != null && driveSignature.Equals(deviceConfigStateParameter.ConfigSignature))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Get dynamic signature of the drive for different devices.
        /// </summary>
        /// <param name="deviceBrick">Device brick.</param>
        /// <returns>Dynamic signature from drive.</returns>
        public static string GetSignatureFromDrive(IDeviceBrick deviceBrick)
        {
            // Returned unchanged when the drive cannot be read or reports failure.
            string deviceSignature = string.Empty;
            object[] serviceOutputParameterValues = null;
            object[] serviceInputParameterValues = new object[] { ConfigSignature };

            ////reading the config signature.
            if (deviceBrick.ProtocolsManager != null && !deviceBrick.ProtocolsManager.IsInTimeout())
            {
                serviceOutputParameterValues = deviceBrick.ProtocolsManager.ExecuteCommunicationService(ReadObjectsActionID, serviceInputParameterValues);
            }

            if (serviceOutputParameterValues != null && (bool)serviceOutputParameterValues[StatusIndex] && serviceOutputParameterValues.Length > 1)
            {
                // Cast with as, so an unexpected type in the result slot leaves the signature
                // empty instead of throwing.
                var readObjectResults = serviceOutputParameterValues[ResultIndex] as ReadObjectResult[];
                if (readObjectResults != null)
                {
                    // Only one object was requested, so its value is at index 0; the hex form
                    // matches the ConfigSignature that UpdateCountersFromDrive stores.
                    deviceSignature = BitConverter.ToString(readObjectResults[0].value);
                }
            }

            return deviceSignature;
        }

        /// <summary>
        /// Compares embedded and option Ethernet Signatures
        /// </summary>
        /// <param name="fileContent">Role name file</param>
        /// <param name="driveEthSignature">eth signature from drive</param>
        /// <returns>Returns true if match. false otherwise</returns>
        public static bool CompareEthSignature(byte[] fileContent, byte[] driveEthSignature)
        {
            // The file's MD5 hash is the expected signature, and the drive's raw bytes must equal
            // it byte for byte.
            byte[] computedEthChecksum;
            using (MD5 md5Service = MD5.Create())
            {
                computedEthChecksum = md5Service.ComputeHash(fileContent);
            }

            // A null drive signature gives false; a null fileContent makes ComputeHash throw
            // ArgumentNullException before this point.
            return driveEthSignature != null && computedEthChecksum.SequenceEqual(driveEthSignature);
        }

        /// <summary>
        /// Resets the counters of the Device Config State Management model.
        /// </summary>
        /// <param name="deviceBrick">The Device Brick</param>
        /// <param name="isSavedProject">True if project is saved</param>
        /// <returns>False if brick is connected. True otherwise</returns>
        public static bool ResetDeviceConfigurationCounter(IDeviceBrick deviceBrick, bool isSavedProject)
        {
            var result = false;
            // The reset happens only while no protocol is active and the project is not a saved
            // one; a null brick or a null ProtocolsManager returns false.
            if (deviceBrick != null && deviceBrick.ProtocolsManager != null && deviceBrick.ProtocolsManager.GetActiveProtocol() == null && !isSavedProject)
            {
                IModel deviceModel = deviceBrick.ParametersManager.GetModel("DeviceParameters");
                if (deviceModel != null)
                {
                    IConfiguration deviceConfigStateManagement = deviceModel.GetConfiguration(DeviceStateManagementConfiguration);
                    if (deviceConfigStateManagement != null)
                    {
                        var parameter = deviceConfigStateManagement.GetParameter("DeviceConfigStatePrm") as DeviceConfigStateParameters;
                        if (parameter != null)
                        {
                            // Uses ResetToDefaultValue on the parameter, a different call from the
                            // ResetCountersToDefaultValue used in
                            // CheckForDeviceConfigurationState.
                            parameter.ResetToDefaultValue();
                            result = true;
                        }
                    }
                }
            }

            return result;
        }
    }
}
