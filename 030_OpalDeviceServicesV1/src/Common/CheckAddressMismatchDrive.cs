/*
 * Compares the device address that the communication layer is using with the address stored in the
 * device's RAM parameter configuration, and asks the user through a dialog which one to keep when
 * they differ. DoExecute takes the system device from its first argument and stores it and its
 * protocols manager in fields. CheckComSettings then branches on the working physical protocol id:
 * the first case compares one integer address, and the second compares dotted IPv4 strings built
 * from four parameters each, using a second address set when an option card is detected. Choosing
 * a stored address rewrites the user connection info as an XML buffer, raises OnParameterChanged
 * when the protocols manager accepts it, and records the chosen address through
 * UpdateAddressInfoToFdt. The result is false only when the RAM configuration can't be found or
 * the user answers with an empty string; otherwise it is true.
 */
using System;
using System.Text;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using RENLAVO.ProtMgr.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using Tools.Xml;
using System.Xml;
using System.Globalization;
using CommonDtmShared.Common;

namespace OpalDeviceServicesV1.Common
{
    /// <summary>
    /// Synchronous service whose owner, when it is a DeviceBrick, supplies the RAM parameter
    /// configuration that the check compares against; the empty
    /// NotifyAsynchronousServiceExecutionFinished at the end only satisfies the launcher interface.
    /// </summary>
    [DefaultService(true)]
    public class CheckAddressMismatchDrive : SynchronousService, IAsynchronousServiceLauncher
    {
        #region attributes

        private const string ServiceId = "CheckAddressMismatchDrive";
        /// <summary>
        /// _systemDevice and _protocolsManager are overwritten by each DoExecute call and read by
        /// the helper methods afterwards, so GetDeviceName and UpdateAddressInfoToFdt depend on
        /// DoExecute having stored a non-null system device first.
        /// </summary>
        private SystemDeviceBrick _systemDevice;
        private IProtocolsManagerPort _protocolsManager;
        
        private readonly IDeviceBrick _deviceBrick;

        #endregion

        #region constructor

        public CheckAddressMismatchDrive(IServiceOwner serviceOwner)
            : base(ServiceId, serviceOwner)
        {
            // An owner of any other type leaves this field null, which makes CheckComSettings find
            // no RAM configuration and return false.
            _deviceBrick = serviceOwner as RENLAVO.SysDev.Architecture.DeviceBrick;
        }
        #endregion
        #region execution

        protected override object[] DoExecute(params object[] arguments)
        {
            // Defaults to true, so a null first argument or a null protocols manager is reported
            // as no mismatch.
            object[] result = new object[] { true };
            if (arguments[0] != null)
            {
                // The direct cast throws InvalidCastException if the first argument is not a
                // SystemDeviceBrick.
                _systemDevice = (SystemDeviceBrick)arguments[0];

                if (_systemDevice != null)
                {
                    _protocolsManager = _systemDevice.protocolsManager;
                    bool checkResult = CheckComSettings();

                    result[0] = checkResult;
                }
            }
            
            return result;
        }

        private bool CheckComSettings()
        {
            bool checkResult = true;
            if (_protocolsManager != null)
            {
                #region check IP address settings

                // Upper-cased with the invariant culture so it matches the upper-case ids in the
                // switch; a protocol id matching neither case falls through the switch and leaves
                // the result true.
                string contextid = _protocolsManager.GetWorkingPhysicalProtocol().ToUpper(CultureInfo.InvariantCulture);
                
                // Modbus IP - AAA.AAA.AAA.AAA
                // Modbus IP Inverted - AAA.AAA.AAA.AAA
                // Modbus RTU - Integer

                const string MOD_BUS_PC_UID = "59629A40-285F-11DB-A98B-0800200C9A66";
                const string MOD_BUS_IP_UID = "59629A41-285F-11DB-A98B-0800200C9A66";



                // The length and element types of this array tell the branches which shape of
                // connection info they received: two entries, a byte address and an int, for the
                // first case, and three entries with a leading string for the second.
                object[] userConnectionInfo = _protocolsManager.GetUserConnectionInfoAsObjects();

                // Each step is null-conditional, so a missing owner, parameters manager, model or
                // configuration all give null here.
                IConfiguration ramConfiguration = _deviceBrick?.ParametersManager?.GetModel("DeviceParameters")?.GetConfiguration("RAM");

                if (ramConfiguration == null)
                {
                    return false;
                }

                switch (contextid)
                {
                    case MOD_BUS_PC_UID:
                        // The ADD value is unboxed straight to ushort, so the parameter must hold
                        // exactly that type or the cast throws.
                        ushort dtmAddress = (ushort)ramConfiguration.GetParameter("ADD").GetAttribute("Value").AsObject();

                        // Any other shape of connection info skips the comparison and keeps the
                        // result true.
                        if (userConnectionInfo.Length == 2 && userConnectionInfo[0] is byte && userConnectionInfo[1] is int)
                        {
                            ushort comAddress = Convert.ToUInt16(userConnectionInfo[0]);

                            // No dialog when the stored address is 0 or the connection address is
                            // 248; for example stored 5 against connection 7 asks the user, while
                            // stored 5 against 5 does not.
                            if (dtmAddress != 0 && comAddress != 248 && dtmAddress != comAddress)
                            {
                                GetDeviceName(out string comDeviceName, out string dtmDeviceName);

                                AddressMismatchInfo addrMismInfo = new AddressMismatchInfo
                                {
                                    ComAddress = comAddress.ToString(), DtmAddress = dtmAddress.ToString(), ComDeviceName = comDeviceName, DtmDeviceName = dtmDeviceName
                                };

                                // Preset to COM so that a dialog returning null, an empty array or
                                // a non-string first element counts as keeping the connection
                                // address, which leaves checkResult true.
                                string result = "COM";
                                object[] input = _systemDevice.FunctionManager.DisplayComplexDialogBox("AddressMismatchWarningDialog", addrMismInfo);

                                if (input != null && input.Length > 0 && input[0] is string)
                                {
                                    result = input[0] as string;
                                }

                                // Only the exact answer "DTM" rewrites the connection; an empty
                                // answer (cancel) returns false, any other leaves it unchanged.
                                if ("DTM".Equals(result))
                                {
                                    // Builds an MBAddress XML buffer carrying the lower-case form
                                    // of the matched protocol id and the stored address, for
                                    // example address="5", for the protocols manager to apply.
                                    var stringBuilder = new StringBuilder();
                                    XmlWriter writer = Writing.CreateXmlWriter(writeXmlDeclaration: true, writeIndent: true, output: stringBuilder);
                                    Writing.StartBuffer(writer, "MBAddress");
                                    writer.WriteAttributeString("protocolId", "59629a40-285f-11db-a98b-0800200c9a66");
                                    writer.WriteAttributeString("address", dtmAddress.ToString());
                                    Writing.CloseBuffer(writer);

                                    string addrBuffer = stringBuilder.ToString();

                                    // The change notification is raised only when the protocols
                                    // manager accepts the buffer, but UpdateAddressInfoToFdt below
                                    // runs either way.
                                    if (_protocolsManager.SetUserConnectionInfo(addrBuffer))
                                    {
                                        kernel.ServicesManager.NotifyEvent("OnParameterChanged", "<OnParameterChanged/>");
                                    }

                                    UpdateAddressInfoToFdt(dtmAddress.ToString());
                                }
                                else if (string.Empty.Equals(result))
                                {
                                    checkResult = false;
                                }
                            }
                        }
                        break;
                    case MOD_BUS_IP_UID:
                        string dtmIPAddress =
                            $"{(ramConfiguration.GetParameter("IC01").GetAttribute("Value").AsObject())?.ToString()}." + $"{(ramConfiguration.GetParameter("IC02").GetAttribute("Value").AsObject())?.ToString()}." + $"{(ramConfiguration.GetParameter("IC03").GetAttribute("Value").AsObject())?.ToString()}." + $"{(ramConfiguration.GetParameter("IC04").GetAttribute("Value").AsObject())?.ToString()}";
                        // Second address set from IC11 to IC14, built the same way; it is only
                        // consulted in the option-card branch below.
                        string dtmIPAddress2 = $"{(ramConfiguration.GetParameter("IC11").GetAttribute("Value").AsObject())?.ToString()}." + $"{(ramConfiguration.GetParameter("IC12").GetAttribute("Value").AsObject())?.ToString()}." + $"{(ramConfiguration.GetParameter("IC13").GetAttribute("Value").AsObject())?.ToString()}." + $"{(ramConfiguration.GetParameter("IC14").GetAttribute("Value").AsObject())?.ToString()}";

                        // Any other shape of connection info skips the comparison and keeps the
                        // result true.
                        if (userConnectionInfo.Length == 3 && userConnectionInfo[0] is string)
                        {
                            //Check if the option card is present.
                            bool eCardPresent = IsEthernetOptionCardPresent();

                            string comIPAddress = userConnectionInfo[0].ToString();

                            if (!"0.0.0.0".Equals(dtmIPAddress) && !eCardPresent && !string.Equals(dtmIPAddress, comIPAddress, StringComparison.InvariantCultureIgnoreCase))
                            {
                                GetDeviceName(out string comDeviceName, out string dtmDeviceName);

                                AddressMismatchInfo addrMismInfo = new AddressMismatchInfo
                                {
                                    ComAddress = comIPAddress, DtmAddress = dtmIPAddress, ComDeviceName = comDeviceName, DtmDeviceName = dtmDeviceName
                                };

                                string result = "COM";
                                object[] input = _systemDevice.FunctionManager.DisplayComplexDialogBox("AddressMismatchWarningDialog", addrMismInfo);

                                if (input != null && input.Length > 0 && input[0] is string)
                                {
                                    result = input[0] as string;
                                }

                                if ("DTM".Equals(result))
                                {
                                    var stringBuilder = new StringBuilder();
                                    XmlWriter writer = Writing.CreateXmlWriter(writeXmlDeclaration: true, writeIndent: true, output: stringBuilder);
                                    Writing.StartBuffer(writer, "MBAddress");
                                    // The rewritten connection uses fixed TCP port 502 and unit id
                                    // 248 alongside the chosen IP address.
                                    writer.WriteAttributeString("protocolId", "59629a41-285f-11db-a98b-0800200c9a66");
                                    writer.WriteAttributeString("ipaddress", dtmIPAddress);
                                    writer.WriteAttributeString("tcpport", "502");
                                    writer.WriteAttributeString("unitid", "248");
                                    Writing.CloseBuffer(writer);

                                    string addrBuffer = stringBuilder.ToString();

                                    if (_protocolsManager.SetUserConnectionInfo(addrBuffer))
                                    {
                                        kernel.ServicesManager.NotifyEvent("OnParameterChanged", "<OnParameterChanged/>");
                                    }

                                    UpdateAddressInfoToFdt(dtmIPAddress);
                                }
                                else if (string.Empty.Equals(result))
                                {
                                    checkResult = false;
                                }

                            }
                            else
                            {
                                if (eCardPresent)
                                {
                                    bool showDialog = false;

                                    if ("0.0.0.0".Equals(dtmIPAddress) && !"0.0.0.0".Equals(dtmIPAddress2) && !string.Equals(dtmIPAddress2, comIPAddress, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        showDialog = true;
                                    }

                                    if ("0.0.0.0".Equals(dtmIPAddress2) && !"0.0.0.0".Equals(dtmIPAddress) && !string.Equals(dtmIPAddress, comIPAddress, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        showDialog = true;
                                    }                                 

                                    if (showDialog)
                                    {
                                        GetDeviceName(out string comDeviceName, out string dtmDeviceName);

                                        // Both device-name fields carry the same stored name,
                                        // while the dialog receives both stored addresses.
                                        AddressMismatchInfo addrMismInfo = new AddressMismatchInfo
                                        {
                                            ComAddress = comIPAddress, DtmAddress = dtmIPAddress, DtmAddress2 = dtmIPAddress2, ComDeviceName = comDeviceName, DtmDeviceName = dtmDeviceName, DtmDeviceName2 = dtmDeviceName
                                        };

                                        string result = "COM";
                                        // This dialog variant can answer DTM to apply the first
                                        // address or DTM2 for the second; an empty answer returns
                                        // false and any other answer keeps the connection
                                        // unchanged.
                                        object[] input = _systemDevice.FunctionManager.DisplayComplexDialogBox("AddressMismatchWarningDialog2", addrMismInfo);

                                        if (input != null && input.Length > 0 && input[0] is string)
                                        {
                                            result = input[0] as string;
                                        }

                                        if ("DTM".Equals(result))
                                        {
                                            var stringBuilder = new StringBuilder();
                                            XmlWriter writer = Writing.CreateXmlWriter(writeXmlDeclaration: true, writeIndent: true, output: stringBuilder);
                                            Writing.StartBuffer(writer, "MBAddress");
                                            writer.WriteAttributeString("protocolId", "59629a41-285f-11db-a98b-0800200c9a66");
                                            writer.WriteAttributeString("ipaddress", dtmIPAddress);
                                            writer.WriteAttributeString("tcpport", "502");
                                            writer.WriteAttributeString("unitid", "248");
                                            Writing.CloseBuffer(writer);

                                            string addrBuffer = stringBuilder.ToString();

                                            if (_protocolsManager.SetUserConnectionInfo(addrBuffer))
                                            {
                                                kernel.ServicesManager.NotifyEvent("OnParameterChanged", "<OnParameterChanged/>");
                                            }

                                            UpdateAddressInfoToFdt(dtmIPAddress);
                                        }
                                        else if ("DTM2".Equals(result))
                                        {
                                            var stringBuilder = new StringBuilder();
                                            XmlWriter writer = Writing.CreateXmlWriter(writeXmlDeclaration: true, writeIndent: true, output: stringBuilder);
                                            Writing.StartBuffer(writer, "MBAddress");
                                            writer.WriteAttributeString("protocolId", "59629a41-285f-11db-a98b-0800200c9a66");
                                            writer.WriteAttributeString("ipaddress", dtmIPAddress2);
                                            writer.WriteAttributeString("tcpport", "502");
                                            writer.WriteAttributeString("unitid", "248");
                                            Writing.CloseBuffer(writer);

                                            string addrBuffer = stringBuilder.ToString();

                                            if (_protocolsManager.SetUserConnectionInfo(addrBuffer))
                                            {
                                                kernel.ServicesManager.NotifyEvent("OnParameterChanged", "<OnParameterChanged/>");
                                            }

                                            UpdateAddressInfoToFdt(dtmIPAddress2);
                                        }
                                        else if (string.Empty.Equals(result))
                                        {
                                            checkResult = false;
                                        }                                       
                                    }
                                }
                            }
                        }
                        break;
                }

                #endregion
            }
            return checkResult;
        }

        /// <summary>
        /// Either name stays empty when its attribute path isn't found; the stored name comes from
        /// the topology drive reference and the connection-side name from the DtmScanInfo state
        /// attribute.
        /// </summary>
        private void GetDeviceName(out string comDeviceName, out string dtmDeviceName)
        {
            comDeviceName = string.Empty;
            dtmDeviceName = string.Empty;

            IAttribute attribute = _systemDevice.ParametersManager.GetAttribute(
                    "MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference");

            if (attribute != null)
            {
                dtmDeviceName = attribute.AsString();
            }

            IAttribute attribute2 = _systemDevice.extraDataParametersManager.GetAttribute(
                    "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#DtmScanInfo");

            if (attribute2 != null)
            {
                comDeviceName = attribute2.AsString();
            }
        }

        private void UpdateAddressInfoToFdt(string dtmAddress)
        {
            IAttribute attr = this._systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#AddressUsedByDTM");

            if (attr != null)
            {
                // Sets the attribute to empty first and then to the address, so the final write is
                // a change from empty even when the same address was stored before.
                attr.ChangeFrom(this, string.Empty);
                attr.ChangeFrom(this, dtmAddress);
            }
        }

        private bool IsEthernetOptionCardPresent()
        {
            // Reads the RAM configuration of the element resolved by domain id rather than the
            // owner's parameters manager.
            IConfiguration ramConfig
                = kernel.ElementsProvider.GetElement<ParametersManagerBrick>($"{kernel.DomainId}#DEV#Drive#DeviceModule.CD.ParameterModel").GetModel("DeviceParameters").GetConfiguration("RAM");

            bool eCardPresent = false;
            if (ramConfig != null)
            {
                var param = ramConfig.GetParameter("O1CT");

                if (param != null)
                {
                    var attr = param.GetAttribute("Value");

                    if (attr != null)
                    {
                        // The card counts as present only for the exact value "ADV"; a missing
                        // configuration, parameter or attribute gives false.
                        eCardPresent = attr.AsString() == "ADV";
                    }
                }
            }

            return eCardPresent;
        }

        #endregion

        /// <summary>
        /// Left empty; results of asynchronous services are not used here.
        /// </summary>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner serviceOwner, object[] result)
        {
        }
    }
}
