/*
 * Serves a safety-module display panel with live data read from the drive: encoder presence in
 * option slot B, safety input and output states, configuration status words and safety error
 * codes. TreatCurrentRequest passes only GetInfoRqst to GetInfoIdValue, whose switch picks the
 * reader for each id and hands other ids to DiagCommonPresenter. Reads go through the parent
 * device's ProtocolsManager as "ReadObjects" or "ReadParamsNonCons" services and are skipped while
 * the protocol reports a timeout. The slot B and SIWA attributes are subscribed on first request
 * and push EventInfo messages to the HMI when they change, until ReleasePresenter detaches both
 * handlers.
 */
using CommonDtmPresenter.Diag;
using CommonParametersManager;
using DriveTransportServices.DriveTransportTypes;
using RENLAVO.SysDev;
using RENLAVO.SysDev.Architecture;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UIMessagesLibrary.UISpecificMessages;

namespace CommonSafetyPresenter
{
    public class SafetDisplayPanelBusinessPresenter : DiagCommonPresenter
    {
        #region Private Attribute
        private Dictionary<string, IParameter> safetyErrorParamsAndAddress = new Dictionary<string, IParameter>();
        /// <summary>
        /// Filled together on the first error read, so the parameter at each index pairs with the
        /// mbAddress value at the same index in safetyErrorParamMbAddress. An empty address list is
        /// what triggers the fill.
        /// </summary>
        private IList<IParameter> safetyErrorParametrs = new List<IParameter>();
        private IList<ushort> safetyErrorParamMbAddress = new List<ushort>();
        private const string deviceModel = @"#DEV#Drive$DEV#OB3#DeviceModule.CD.ParameterModel";
        /// <summary>
        /// Object ids passed to the "ReadObjects" service: the first two give the safety input and
        /// output states, the third the configuration status words.
        /// </summary>
        private readonly short safetyDIObjectID = 625;
        private readonly short safetyDOObjectID = 626;
        private readonly short safetyConfStatus = 9221;
        /// <summary>
        /// Null until the first "GetSafetyIOStatus" request, and reset to null by ReleasePresenter;
        /// while it is set, its ValueChanged handler is attached.
        /// </summary>
        private IAttribute SIWAAttribute = null;
        IAttribute optionSlotBAttribute;
        #endregion

        #region Public Methods
        //Redefinition to be able to get access to safety parmeters
        protected override string GetParameterPath(string configurationName, string parameterName)
        {
            // Safety parameters live in the OB3 module's model. For example, ("SafetyParameters",
            // "P") gives
            // "<DomainId>#DEV#Drive$DEV#OB3#DeviceModule.CD.ParameterModel|MDL#DeviceParameters|CFG#SafetyParameters|PRM#P|ATB#Value";
            // every other configuration keeps the inherited path.
            if (configurationName == "SafetyParameters")
                return String.Format("{0}#DEV#Drive$DEV#OB3#DeviceModule.CD.ParameterModel|MDL#DeviceParameters|CFG#{1}|PRM#{2}|ATB#Value", kernel.DomainId, configurationName, parameterName);
            return base.GetParameterPath(configurationName, parameterName);
        }
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            GetInfoRqst informationRequest = request as GetInfoRqst;
            UiResponseMessage response = null;

            // Requests of any other type, including SetInfoRqst and PerformActionRqst, get a null
            // response.
            if (informationRequest != null && informationRequest is GetInfoRqst)
            {
                response = GetInfoIdValue(informationRequest.InfoId);
            }
            return response;
        }

        protected override UiResponseMessage GetInfoIdValue(string infoId)
        {
            // A null or empty id gets no response at all, not an empty GetInfoRsp.
            if (string.IsNullOrEmpty(infoId))
                return null;

            // typed response message
            var response = new GetInfoRsp(panelId) { InfoId = infoId };
            switch (infoId)
            {
                case "GetEncoderDetails":
                    response.Value = GetInfoFromSlotB();
                    break;
                case "GetSafetyIOStatus":
                    response.Value = GetSafetyIOStatus();
                    break;
                case "GetSafetyConfStatus":
                    response.Value = GetSafetyConfStatus(safetyConfStatus);
                    break;
                case "GetSafetyErrorStatusCodes":
                    response.Value = GetSafetyErrorStatusCodes();
                    break;
                case "IsOnline":
                    response.Value = GetConnexionStatus();
                    break;
                default:
                    // The inherited answer is cast with as, so a base response of another type
                    // comes back as null.
                    response = base.GetInfoIdValue(infoId) as GetInfoRsp;
                    break;
            }

            return response;
        }
        #endregion

        #region Private methods
        private bool GetConnexionStatus()
        {
            // The null-conditional makes online_state null when DeviceBrick is null; that then
            // compares unequal to "ONLINE" and yields false.
            var online_state = DeviceBrick?.ParentDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value");
            // Only the exact, case-sensitive string "ONLINE" counts as connected.
            if (online_state?.AsString() == "ONLINE")
            {
                return true;
            }
            return false;
        }
        private IList<string> GetSafetyErrorStatusCodes()
        {
            // The group is read only while no address has been cached. If "SafetyModuleErrors" is
            // missing or empty, the lookup repeats on the next call.
            if (safetyErrorParamMbAddress.Count == 0)
            {
                var param = GetGroup("SafetyModuleErrors");
                if (param != null)
                {
                    foreach (var p in param.GetParameters())
                    {
                        safetyErrorParametrs.Add(p);
                        // The displayed address value is converted to a 16-bit unsigned number; a
                        // value outside 0 to 65535 makes Convert throw.
                        ushort mbAddress = Convert.ToUInt16(p.GetAttribute("mbAddress").PersistedValueAsDisplayedValue());
                        safetyErrorParamMbAddress.Add(mbAddress);
                    }
                }
            }
            return SafetyErrorParamValues(safetyErrorParametrs, safetyErrorParamMbAddress);
        }
        private object[] GetSafetyConfStatus(short objectId)
        {
            // One read of the status object feeds both words, so SFCA and SSTA come from the same
            // snapshot. The array holds SFCA first and SSTA second, and either is null when the
            // read or parse fails.
            byte[] status_data = GetReadObjectStatus(objectId);
            return new object[] { GetSafetyConfStatusValue(status_data, "SFCA"), GetSafetyConfStatusValue(status_data, "SSTA") };
        }

        IList<string> SafetyErrorParamValues(IList<IParameter> safetyErrorParams, IList<ushort> safetyErrorParamsAddress)
        {
            IList<string> retValue = new List<string>();
            object[] output = null;
            // No read is attempted without a device, without cached addresses, or while the
            // protocol reports a timeout; the list then comes back empty.
            if (DeviceBrick != null && safetyErrorParamsAddress.Count > 0 && !DeviceBrick.ParentDevice.ProtocolsManager.IsInTimeout())
            {
                // The read passes the address of each parameter of the group, one result each.
                output = DeviceBrick.ParentDevice.ProtocolsManager.ExecuteCommunicationService("ReadParamsNonCons", safetyErrorParamsAddress.Cast<object>().ToArray());
                // A usable answer is exactly two items: a true success flag and a ReadParamResult
                // array.
                if (output != null && output.Length == 2 && output[0] is bool && (bool)output[0])
                {
                    var result = output[1] as ReadParamResult[];
                    if (result != null)
                    {
                        var values = new object[safetyErrorParams.Count];
                        // Indexes results by parameter count: the drive returns one result for
                        // each address read.
                        for (int index = 0; index < values.Length; index++)
                        {
                            values[index] = result[index].value;
                            var param = safetyErrorParams[index];
                            if (param != null)
                            {
                                var att = param.GetAttribute("Value");
                                if (att != null)
                                {
                                    // Each read value is pushed into the parameter's Value
                                    // attribute, with this presenter as the source, before it is
                                    // formatted. The parameter model therefore holds the latest
                                    // drive value.
                                    att.ChangeFrom(this, values[index]);
                                    // Each entry is the persisted string, a pipe, then the
                                    // displayed value, in group order.
                                    retValue.Add(att.PersistedValueAsString() + "|" + att.PersistedValueAsDisplayedValue());
                                }
                            }
                        }
                    }
                }
            }
            return retValue;
        }

        private byte[] GetReadObjectStatus(short objectId)
        {
            string servicesToExcute = "ReadObjects";
            ushort indexstatus = 0;
            ushort indexresult = 1;
            // Any exception inside, including one from a null DeviceBrick or a non-bool status
            // item, is swallowed and yields null.
            try
            {
                object[] output = null;
                // When the protocol manager is missing or in timeout, output stays null and the
                // method returns null without sending a request.
                if (DeviceBrick.ParentDevice.ProtocolsManager != null && !DeviceBrick.ParentDevice.ProtocolsManager.IsInTimeout())
                {
                    output = DeviceBrick.ParentDevice.ProtocolsManager.ExecuteCommunicationService(servicesToExcute, new object[] { objectId });
                }
                if (output == null)
                {
                    return null;
                }
                if (output != null && output.Length == 2)
                {
                    if ((bool)output[indexstatus] == true)
                    {
                        var readOjectresult = output[indexresult] as ReadObjectResult[];
                        // Exactly one result is expected because a single object id is requested.
                        // Its raw bytes are returned, and indexresult - 1 is index 0.
                        if (readOjectresult != null && readOjectresult.Length == 1)
                        {
                            var data = readOjectresult[indexresult - 1].value;
                            if (data != null)
                            {
                                return data;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            return null;
        }

        private string GetSafetyConfStatusValue(byte[] data, string paramId)
        {
            try
            {
                // Null data gives null. Data too short for the chosen word makes BitConverter
                // throw, which the catch turns into null; for example, a 9-byte buffer yields null
                // for SFCA but still a value for SSTA.
                if (data != null)
                {
                    // parse the byte array and reterive the SSTA value
                    if (String.Equals("SSTA", paramId))
                    {
                        // Bytes 6 and 7 form the word, low byte first, as the object's other words.
                        return GetCodeAndHexString("SSTA", "RAM", BitConverter.ToUInt16(data, 6));
                    }
                    // parse the byte array and reterive the SFCA Value
                    else
                    {
                        // Any paramId other than "SSTA" reads bytes 8 and 9, the word that follows
                        // SSTA.
                        return GetCodeAndHexString("SFCA", "RAM", BitConverter.ToUInt16(data, 8));
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        private object[] GetSafetyIOStatus()
        {
            // Subscribes on the first request; if the SIWA attribute cannot be found, the lookup
            // is retried on each later request.
            if (SIWAAttribute == null)
            {
                UpdateSIWAAttribute();
            }
            IList<bool> DIStatus = new List<bool>(), DOStatus = new List<bool>();
            // A failed read gives null bytes, which leaves the matching list empty rather than
            // failing the request.
            byte[] DISetup = GetReadObjectStatus(safetyDIObjectID), DOSetup = GetReadObjectStatus(safetyDOObjectID);
            UpdateSafetyDIOStatus(DISetup, ref DIStatus);
            UpdateSafetyDIOStatus(DOSetup, ref DOStatus);
            // Inputs come first and outputs second, each as a list of booleans.
            return new object[] { DIStatus, DOStatus };
        }

        private void UpdateSIWAAttribute()
        {
            SIWAAttribute = GetAttribute("SIWA");
            if (SIWAAttribute != null)
            {
                // Attached only once, since this runs only while SIWAAttribute is null, and
                // ReleasePresenter detaches the handler before clearing the field.
                SIWAAttribute.ValueChanged += new IAttributeValueChangedHandler(SIWAAttribute_ValueChanged);
            }
        }

        private void SIWAAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            // The event carries true whatever value SIWA took; the new value itself is not sent.
            var eventMsg = new EventInfo(panelId) { InfoId = "UpdateIOStatus", Value = true };
            NotifyHMIEventOccured(new[] { eventMsg });
        }

        private void UpdateSafetyDIOStatus(byte[] data, ref IList<bool> DIOStatusList)
        {
            if (data != null && data.Length > 0)
            {
                // Takes every fifth byte from index 5 on and treats only the value 1 as on. A
                // 16-byte buffer yields flags from bytes 5, 10 and 15, while a buffer of 5 bytes
                // or fewer adds nothing.
                for (int i = 5; i < data.Length; i += 5)
                {
                    DIOStatusList.Add(data[i] == 1);
                }
            }
        }

        private bool GetInfoFromSlotB()
        {
            bool connectedDevice = false;
            // The slot name is read from the system device module's topology model, not from the
            // drive's safety model.
            var headerElements = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + @"#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel");
            optionSlotBAttribute = headerElements.parameterManagerPort.GetAttribute("MDL#Topology|CFG#System_Current|CFG#Drive_Current|CFG#OB2_Current|PRM#OB2_Identification|ATB#OB2_Name");
            if (optionSlotBAttribute != null)
            {
                // Any name but "None" counts as a connected device; a missing attribute gives
                // false.
                connectedDevice = !optionSlotBAttribute.AsString().Equals("None");
                // The handler is attached once, however often the slot is asked for.
                optionSlotBAttribute.ValueChanged -= OptionSlotBAttribute_ValueChanged;
                optionSlotBAttribute.ValueChanged += new IAttributeValueChangedHandler(OptionSlotBAttribute_ValueChanged);
            } return connectedDevice;
        }

        private void OptionSlotBAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            // Applies the same "None" rule as GetInfoFromSlotB, so the pushed flag matches what
            // "GetEncoderDetails" would return; a null attribute reports false.
            bool isInfoPresent = attribute != null && attribute.AsString() != "None";
            var eventMsg = new EventInfo(panelId) { InfoId = "GetEncoderDetails", Value = isInfoPresent };
            NotifyHMIEventOccured(new[] { eventMsg });
        }

        private IConfiguration GetConfiguration(String ConfName, String deviceModelName)
        {
            IConfiguration Conf = null;
            // The element id is the domain id followed by deviceModelName; a missing brick returns
            // null instead of a configuration.
            ParametersManagerBrick pm = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(String.Format(@"{0}" + deviceModelName, kernel.DomainId));
            if (pm != null)
            {
                // Getting Model
                IModel m = pm.GetModel("DeviceParameters");
                Conf = m.GetConfiguration(ConfName);
            }
            return Conf;
        }

        public override bool ReleasePresenter()
        {
            // Both handlers are detached and their fields cleared, so a later request would
            // subscribe again from scratch.
            if (optionSlotBAttribute != null)
            {
                optionSlotBAttribute.ValueChanged -= OptionSlotBAttribute_ValueChanged;
                optionSlotBAttribute = null;
            }

            if (SIWAAttribute != null)
            {
                SIWAAttribute.ValueChanged -= SIWAAttribute_ValueChanged;
                SIWAAttribute = null;
            }
            return base.ReleasePresenter();
        }
        #endregion
    }
}
