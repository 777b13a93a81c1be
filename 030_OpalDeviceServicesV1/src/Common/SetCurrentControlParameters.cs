/*
 * Applies Ethernet control parameters, given as XML, to the drive's RAM parameters and to the
 * topology and environment models. ExecuteService takes the XML from its first argument or else
 * from the stored ControlParameters attribute, and parses it with ReadControlParameters into an
 * id-to-value dictionary. It then calls Initialize, which caches in fields the RAM configuration
 * and the attributes the writers use. UpdateParameterModel picks one of two parameter-code sets
 * from the O1CT/O2CT board types, writes fieldbus names and addresses, address octets, device name
 * and DHCP mode, and lastly asks the root device to update the signature. The XML read here has
 * the shape GetCurrentControlParameters builds.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using KernelInterfaces.InterProcess;
using OpalDeviceServicesV1.Properties;
using ParametersManager.Architecture;
using ParametersManager.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;


namespace OpalDeviceServicesV1.Common
{
    public class SetCurrentControlParameters : InputService
    {
        #region Private Fields

        /// <summary>
        /// Identifier handed to the InputService base constructor.
        /// </summary>
        private const string ServiceId = "SetCurrentControlParameters";

        // Params Name
        private const string DeviceModuleElementId = "#DEV#Drive#DeviceModule.CD.ParameterModel";
        /// <summary>
        /// Environment module: holds the stored ControlParameters XML, the current comm protocol
        /// and the project device name.
        /// </summary>
        private const string EnvironmentModuleElementId = "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        /// <summary>
        /// System module: holds the topology attributes for the embedded card fieldbus and the
        /// option board 1 fieldbus.
        /// </summary>
        private const string SystemModuleElementId = "#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel";

        private const string DEVICE_PARAMETERS_MODEL = "DeviceParameters";
        private const string GENERIC_INFORMATION = "GenericInformation";

        private const string VALUE_ATTRIBUTE = "Value";
        /// <summary>
        /// A RAM parameter is written only when it has both a Value attribute and an editing
        /// attribute.
        /// </summary>
        private const string EDITING_ATTRIBUTE = "editing";

        /// <summary>
        /// Set by Initialize, and only when the device parameter manager is found.
        /// </summary>
        private ParametersManagerBrick devicePM;
        /// <summary>
        /// RAM configuration of the DeviceParameters model, set by Initialize. Every writer below
        /// reads it, and each one writes nothing while it is null.
        /// </summary>
        private IConfiguration ramConfiguration;

        /// <summary>
        /// Cached by Initialize from the environment module; UpdateDeviceNameInEnvironmentModel
        /// writes through it.
        /// </summary>
        private IAttribute deviceNameAttribute = null;
        /// <summary>
        /// Value attributes of O1CT and O2CT. UpdateParameterModel treats "ADV" in either one as an
        /// Ethernet option card being fitted.
        /// </summary>
        private IAttribute o1ctAttribute = null;
        private IAttribute o2ctAttribute = null;

        /// <summary>A value indicating whether Ethernet option board is present in a system.</summary>
        private bool ethernetOptionBoardPresent;

        /// <summary>
        /// Read by GetFieldBusName to narrow the embedded-card fieldbus name.
        /// </summary>
        private IAttribute currentComProtocol;

        #region Option Board 1 related parameters
        /// <summary>
        /// Each attribute exists twice, once for System_Current/Drive_Current and once for
        /// System_New/Drive_New, so both configurations are kept in step. Initialize fills all four
        /// only when the system parameter manager is found.
        /// </summary>
        private IAttribute embeddedFieldBus;
        private IAttribute embeddedFieldBusAddress;
        private IAttribute embeddedFieldBus1;
        private IAttribute embeddedFieldBusAddress1;
        #endregion

        #region EBSU Master Tx/Rx Fieldbus related parameters
        /// <summary>
        /// Same Current/New pairing for option board 1. UpdateParameterModel either fills these or
        /// clears them to "", depending on which board carries Ethernet.
        /// </summary>
        private IAttribute ob1FieldBus;
        private IAttribute ob1FieldBusAddress;
        private IAttribute ob1FieldBus1;
        private IAttribute ob1FieldBusAddress1;
        #endregion
        #endregion

        #region Private Members

        /// <summary>A local system device brick defined as IDeviceBrick</summary>
        private readonly IDeviceBrick systemDeviceBrick;

        /// <summary>A local device brick defined as IDeviceBrick</summary>
        private readonly IDeviceBrick deviceBrick;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the SetCurrentControlParameters
		/// </summary>
		/// <param name="serviceOwner">Device Brick Owner</param>
		public SetCurrentControlParameters(DeviceBrick serviceOwner)
            : base(ServiceId, serviceOwner)
        {
            // With a null owner both device fields stay null, and the signature update at the end
            // of UpdateParameterModel is then skipped.
            if (serviceOwner != null)
            {
                this.deviceBrick = serviceOwner;
                // The signature update is sent to the root device, not to the owner.
                systemDeviceBrick = GetRootDevice(this.deviceBrick);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the root device for the drive instance
        /// </summary>
        /// <param name="deviceBrickInstance">instance of the drive</param>
        /// <returns>A Device Brick Instance</returns>
        protected IDeviceBrick GetRootDevice(IDeviceBrick deviceBrickInstance)
        {
            // Walks ParentDevice links upward until it reaches a device with no parent or one that
            // is its own parent, and returns that device. A device with no parent returns itself.
            IDeviceBrick returnValue = deviceBrickInstance;
            while (returnValue.ParentDevice != null && returnValue.ParentDevice != returnValue)
            {
                returnValue = returnValue.ParentDevice;
            }

            return returnValue;
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Decodes the parameters returned by the device.
        /// </summary>
        /// <param name="parameters">device parameters</param>
        /// <returns>new formated values</returns>
        protected override object[] DecodeParameters(object[] parameters)
        {
            // Pass-through: the arguments reach ExecuteService unchanged.
            object[] values = parameters;

            return values;
        }

        /// <summary>
        /// Encodes the device result.
        /// </summary>
        /// <param name="parameters">device parameters</param>
        /// <returns>new formated values</returns>
        protected override object[] EncodeResult(object[] parameters)
        {
            // Pass-through: the result leaves unchanged.
            object[] values = parameters;

            return values;
        }

        /// <summary>
        /// Execute Service - Sets the current control parameters from the device 
        /// </summary>
        /// <param name="parameters">object[] parameters object</param>
        /// <returns>new formated values</returns>
        protected override object[] ExecuteService(object[] parameters)
        {
            // Get new control parameters
            Dictionary<string, string> controlParameters = null;
            string controlstatesApps = null;

            //CFG.ControlStatesPRM.AppliactiveState.ControlParameters (Attribute used in SetAdvancedSettings in CET)
            string controlParameterId = "MDL#Environment|CFG#States|CFG" +
                                        "#ApplicativeStates|ATB#ControlParameters";
            // the parameter module to read the control parameter from
            string parameterModuleId = EnvironmentModuleElementId;

            // An XML string given as the first argument takes priority over the stored attribute.
            // A non-string first argument falls through to the stored attribute.
            if (parameters != null && parameters.Length > 0 && parameters[0] is string)
            {
                controlstatesApps = parameters[0].ToString();
            }
            else if (kernel != null && kernel.DomainId != null)
            {
                // GetCurrentControlParameters writes this same environment-module attribute, so a
                // call with no arguments applies the values last stored there.
                ParametersManager.Architecture.ParametersManagerBrick bt =
                    kernel.ElementsProvider.GetElement(kernel.DomainId + parameterModuleId) as ParametersManager.Architecture.ParametersManagerBrick;
                if (bt != null)
                {
                    ParametersManager.Valorizations.Attributes.IAttribute controlParameterAttribute = bt.GetElement(controlParameterId) as IAttribute;
                    if (controlParameterAttribute != null && !string.IsNullOrEmpty(controlParameterAttribute.AsString()))
                    {
                        controlstatesApps = controlParameterAttribute.AsString();
                    }
                }
            }

            // When the XML is empty or absent, nothing is written, yet the service still returns
            // true.
            if (!string.IsNullOrEmpty(controlstatesApps))
            {
                // Parsing runs before Initialize, so malformed XML makes LoadXml throw before any
                // model is read or changed.
                controlParameters = ReadControlParameters(controlstatesApps);

                // Initialize the parameter model(s)
                if (this.Initialize())
                {
                    // Write the control parameters
                    UpdateParameterModel(controlParameters);
                }
            }

            // The result is true whether or not anything was written and whether or not Initialize
            // succeeded.
            return new object[] { true };
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initialize the parameters
        /// </summary>
        /// <returns>true when the device parameter manager is available</returns>
        private bool Initialize()
        {
            // Only the device parameter manager decides the return value; the environment and
            // system lookups run either way.
            bool eb = false;

            IParametersManagerPort environmentPM = null;

            // Get the device parameter manager
            ParametersManagerBrick pmbt = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + DeviceModuleElementId);

            // Get the environment parameter manager
            environmentPM = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + EnvironmentModuleElementId).parameterManagerPort;

            // Get the system parameter manager
            IParametersManagerPort systemPM = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + SystemModuleElementId).parameterManagerPort;
            if (pmbt != null)
            {
                devicePM = pmbt;
                // The IC/IG/IM and PAN parameter codes are looked up in this RAM configuration of
                // the DeviceParameters model.
                ramConfiguration = devicePM.GetModel(DEVICE_PARAMETERS_MODEL).GetConfiguration("RAM");
                if (ramConfiguration != null)
                {
                    // The cached board types feed the ADV check in UpdateParameterModel. If they
                    // stay null, that check takes the branch for no option card.
                    o1ctAttribute = ramConfiguration.GetParameter("O1CT").GetAttribute(VALUE_ATTRIBUTE);
                    o2ctAttribute = ramConfiguration.GetParameter("O2CT").GetAttribute(VALUE_ATTRIBUTE);
                }
                eb = true;
            }

            currentComProtocol = environmentPM.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CurrentCommProtocol");

            // When the system manager is absent, the eight fieldbus fields keep whatever they held
            // before (null on a first run), and UpdateParameterModel skips the null ones.
            if (systemPM != null)
            {
                #region Option Card 1 related parameters
                embeddedFieldBus = systemPM.GetAttribute("MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Embedded Card Fieldbus");
                embeddedFieldBusAddress = systemPM.GetAttribute("MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Embedded Card Fieldbus Address");
                embeddedFieldBus1 = systemPM.GetAttribute("MDL#Topology|CFG#System_New|CFG#Drive_New|PRM#Drive_Identification|ATB#Drive_Embedded Card Fieldbus");
                embeddedFieldBusAddress1 = systemPM.GetAttribute("MDL#Topology|CFG#System_New|CFG#Drive_New|PRM#Drive_Identification|ATB#Drive_Embedded Card Fieldbus Address");
                #endregion

                #region EBSU Master Tx/Rx Fieldbus related parameters
                ob1FieldBus = systemPM.GetAttribute("MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Option Board 1 Fieldbus");
                ob1FieldBusAddress = systemPM.GetAttribute("MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Option Board 1 Fieldbus Address");
                ob1FieldBus1 = systemPM.GetAttribute("MDL#Topology|CFG#System_New|CFG#Drive_New|PRM#Drive_Identification|ATB#Drive_Option Board 1 Fieldbus");
                ob1FieldBusAddress1 = systemPM.GetAttribute("MDL#Topology|CFG#System_New|CFG#Drive_New|PRM#Drive_Identification|ATB#Drive_Option Board 1 Fieldbus Address");
                #endregion
            }

            deviceNameAttribute = environmentPM.GetAttribute("MDL#Environment|CFG#ProjectInformation|ATB#DeviceName");

            return eb;
        }

        /// <summary>
        /// Read ControlParameters for Selecting the control parameters
        /// </summary>
        /// <param name="controlParameters">control parameters xml</param>
        /// <returns>the control parameters</returns>
        private Dictionary<string, string> ReadControlParameters(string controlParameters)
        {
            // The dictionary comes back empty for null or empty input or when no ParameterGroup
            // exists, and UpdateParameterModel then writes nothing.
            Dictionary<string, string> ethernetParameters = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(controlParameters))
            {
                XmlDocument home = new XmlDocument();
                // With no resolver set, LoadXml fetches no external resources, such as DTDs, that
                // the text refers to.
                home.XmlResolver = null;
                home.LoadXml(controlParameters);

                // Only the first ParameterGroup is read; any later group is ignored.
                XmlNodeList parameterGroups = home.GetElementsByTagName("ParameterGroup");
                if (parameterGroups.Count > 0)
                {
                    XmlNodeList x = parameterGroups[0].ChildNodes;
                    if (x.Count > 0)
                    {
                        for (int i = 0; i < x.Count; i++)
                        {
                            string id = null;
                            string value = null;
                            // Text and comment nodes have no attribute collection, so they are
                            // skipped.
                            if (x[i].Attributes == null)
                            {
                                continue;
                            }
                            // Only id and value are read; other attributes such as
                            // lockedForChanges are ignored.
                            foreach (var item in x[i].Attributes)
                            {
                                XmlAttribute attribute = item as XmlAttribute;
                                if (attribute != null)
                                {
                                    if (attribute.Name == "id")
                                    {
                                        id = attribute.Value;
                                    }
                                    else if (attribute.Name == "value")
                                    {
                                        value = attribute.Value;
                                    }
                                }
                            }
                            // An element lacking id or value is dropped. For a repeated id the
                            // first value wins, so Add never meets a duplicate key.
                            if (id != null && value != null && !ethernetParameters.ContainsKey(id))
                            {
                                ethernetParameters.Add(id, value);
                            }
                        }
                    }
                }
            }

            return ethernetParameters;
        }

        /// <summary>
        /// updates the parameter model with the ethernet Parameters
        /// </summary>
        /// <param name="ethernetParameters">Ethernet parameters</param>
        /// <returns>is Write</returns>
        private bool UpdateParameterModel(Dictionary<string, string> ethernetParameters)
        {
            if (ethernetParameters != null && ethernetParameters.Count > 0)
            {
                // A key missing from the XML leaves its variable null. WriteIpAddressParameters,
                // UpdateDeviceName and UpdateDhcpEnabled then skip that value.
                ethernetParameters.TryGetValue("IPAddress", out var ipAddress);
                ethernetParameters.TryGetValue("GatewayAddress", out var gateway);
                ethernetParameters.TryGetValue("Subnet", out var subnet);
                ethernetParameters.TryGetValue("DHCPEnabled", out var dhcpEnabled);
                ethernetParameters.TryGetValue("DeviceName", out var deviceName);

                // 0: OFF, 1: XXXDS, 2: DHCP/BOOTP
                List<string> ipAddressIds = null;
                List<string> gatewayIds = null;
                List<string> subnetIds = null;
                string enableDhcpId = null;
                // GetCurrentControlParameters uses the same ADV test when reading, so both
                // services pick the same parameter-code set.
                if ((o1ctAttribute != null && o1ctAttribute.AsString().Equals("ADV")) ||
                        (o2ctAttribute != null && o2ctAttribute.AsString().Equals("ADV")))
                {
                    ipAddressIds = new List<string> { "IC11", "IC12", "IC13", "IC14" };    // IP-address
                    gatewayIds = new List<string> { "IG11", "IG12", "IG13", "IG14" };        // Gateway
                    subnetIds = new List<string> { "IM11", "IM12", "IM13", "IM14" };        // Subnet
                    enableDhcpId = "IM10";   // Enable DHCP
                    ethernetOptionBoardPresent = true;

                    #region Option Board 1 related parameters
                    // With an option card, option board 1 carries the fieldbus in both the Current
                    // and New configurations. It gets the combined EtherNetIP/Modbus_TCP name and
                    // the IP address, and the four embedded-card attributes are cleared to "".
                    if (ob1FieldBus != null)
                    {
                        ob1FieldBus.ChangeFrom(this, Resources.EtherNetIP + "/" + Resources.Modbus_TCP, true);
                    }
                    if (ob1FieldBusAddress != null)
                    {
                        ob1FieldBusAddress.ChangeFrom(this, ipAddress, true);
                    }
                    if (ob1FieldBus1 != null)
                    {
                        ob1FieldBus1.ChangeFrom(this, Resources.EtherNetIP + "/" + Resources.Modbus_TCP, true);
                    }
                    if (ob1FieldBusAddress1 != null)
                    {
                        ob1FieldBusAddress1.ChangeFrom(this, ipAddress, true);
                    }
                    if (embeddedFieldBus != null)
                    {
                        embeddedFieldBus.ChangeFrom(this, "", true);
                    }
                    if (embeddedFieldBusAddress != null)
                    {
                        embeddedFieldBusAddress.ChangeFrom(this, "", true);
                    }
                    if (embeddedFieldBus1 != null)
                    {
                        embeddedFieldBus1.ChangeFrom(this, "", true);
                    }
                    if (embeddedFieldBusAddress1 != null)
                    {
                        embeddedFieldBusAddress1.ChangeFrom(this, "", true);
                    }
                    #endregion
                }
                else
                {
                    ipAddressIds = new List<string> { "IC01", "IC02", "IC03", "IC04" };
                    gatewayIds = new List<string> { "IG01", "IG02", "IG03", "IG04" };
                    subnetIds = new List<string> { "IM01", "IM02", "IM03", "IM04" };
                    enableDhcpId = "IM00";
                    ethernetOptionBoardPresent = false;

                    #region Option Board 1 related parameters
                    // Without an option card, the embedded card carries the fieldbus and the
                    // option board 1 attributes are cleared. The combined name stays as the
                    // default when the embedded fieldbus attribute is missing.
                    string expectedBoardType = Resources.EtherNetIP + "/" + Resources.Modbus_TCP;

                   if (embeddedFieldBus != null)
                    {
                        // The name chosen from the current comm protocol goes into both the
                        // Current and New configurations.
                        expectedBoardType = GetFieldBusName();
                        embeddedFieldBus.ChangeFrom(this, expectedBoardType, true);
                    }
                    if (embeddedFieldBusAddress != null)
                    {
                        embeddedFieldBusAddress.ChangeFrom(this, ipAddress, true);
                    }
                    if (embeddedFieldBus1 != null)
                    {
                        embeddedFieldBus1.ChangeFrom(this, expectedBoardType, true);
                    }
                    if (embeddedFieldBusAddress1 != null)
                    {
                        embeddedFieldBusAddress1.ChangeFrom(this, ipAddress, true);
                    }
                    if (ob1FieldBus != null)
                    {
                        ob1FieldBus.ChangeFrom(this, "", true);
                    }
                    if (ob1FieldBusAddress != null)
                    {
                        ob1FieldBusAddress.ChangeFrom(this, "", true);
                    }
                    if (ob1FieldBus1 != null)
                    {
                        ob1FieldBus1.ChangeFrom(this, "", true);
                    }
                    if (ob1FieldBusAddress1 != null)
                    {
                        ob1FieldBusAddress1.ChangeFrom(this, "", true);
                    }
                    #endregion
                }

                // The RAM writes come after the topology writes, and the signature update below
                // comes last, so it follows every write made in this call.
                WriteIpAddressParameters(ipAddressIds, ipAddress);
                WriteIpAddressParameters(gatewayIds, gateway);
                WriteIpAddressParameters(subnetIds, subnet);
                UpdateDeviceName(deviceName);
                UpdateDhcpEnabled(enableDhcpId, dhcpEnabled);
                // Call ParameterManager service to update the signature - this will commit all ethernet parameters written to the drive.
                if (systemDeviceBrick != null && systemDeviceBrick.SynchronousServiceExists("ParametersManagerServices"))
                {
                    object[] parameters = new object[] { PMServicesType.UPDATE_ATTIBUTE_VALUE, "UpdateSignatureFlag", true };
                    systemDeviceBrick.ExecuteSynchronousDeviceService("ParametersManagerServices", parameters);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns Modbus_TCP or EtherNetIP alone when the current comm protocol matches one of two
        /// fixed identifiers, compared ignoring case. Otherwise, or when the protocol attribute is
        /// missing, it returns the combined "EtherNetIP/Modbus_TCP" name.
        /// </summary>
        private string GetFieldBusName()
        {
            string fieldBusType = Resources.EtherNetIP + "/" + Resources.Modbus_TCP;
            if (currentComProtocol != null)
            {
                string protocol = currentComProtocol.AsString();

                if (string.Equals(protocol, "59629a41-285f-11db-a98b-0800200c9a66", StringComparison.InvariantCultureIgnoreCase))
                {
                    fieldBusType = Resources.Modbus_TCP;
                }
                else if (string.Equals(protocol, "6CD80F51-019D-4e60-AEAC-B10144943B4B", StringComparison.InvariantCultureIgnoreCase))
                {
                    fieldBusType = Resources.EtherNetIP;
                }
            }

            return fieldBusType;
        }

        /// <summary>
        /// Writes an IP address of 4 bytes into 4 adjacent parameters in the parameters model.
        /// </summary>
        /// <param name="codes">param codes</param>
        /// <param name="ipAddress">IP address</param>
        private void WriteIpAddressParameters(List<string> codes, string ipAddress)
        {
            if (!string.IsNullOrEmpty(ipAddress))
            {
                string[] ipValues = ipAddress.Split(new char[] { '.' });
                int index = 0;
                if (ramConfiguration == null)
                {
                    return;
                }
                // The index advances only when a code is actually written, so a skipped code
                // passes its part on to the next code.
                foreach (string code in codes)
                {
                    IParameter param = ramConfiguration.GetParameter(code);
                    if (param != null)
                    {
                        // A parameter without a Value or editing attribute is left unchanged.
                        if (param.GetAttribute(VALUE_ATTRIBUTE) != null && param.GetAttribute(EDITING_ATTRIBUTE) != null)
                        {
                            (param.GetAttribute(VALUE_ATTRIBUTE)).ChangeFrom(this, ipValues[index++], true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update the Device Name
        /// </summary>
        /// <param name="devName">name for Device</param>
        private void UpdateDeviceName(string devName)
        {
            // A DeviceName key missing from the XML leaves both the PAN parameters and the
            // environment name untouched.
            if (devName == null)
            {
                return;
            }

            UInt16[] unames = new UInt16[8];

            // Sixteen zeroed bytes give trailing zero padding; a name longer than 16 ASCII bytes
            // is cut to its first 16 bytes.
            Byte[] bytes = new Byte[16];

            if (devName != null)
            {
                // Encoding.ASCII turns each non-ASCII character into '?'.
                Byte[] nameBytes = System.Text.Encoding.ASCII.GetBytes(devName);
                Array.Copy(nameBytes, bytes, Math.Min(nameBytes.Length, bytes.Length));
            }
            // Worked example for "AB": the bytes start 0x41, 0x42, 0 and so on. The inner loop
            // sets temp[1]=0x41 and temp[0]=0x42, and ToUInt16 on a little-endian machine yields
            // 0x4142. Each word therefore holds two characters with the first one in its high
            // byte, and PAN1 to PAN7 receive 0.
            int counter = 0;
            for (int i = 0; i < 8; i++)
            {
                Byte[] temp = new Byte[2];

                for (int j = 1; j >= 0; j--)
                {
                    temp[j] = bytes[counter];
                    counter++;
                }
                UInt16 value = BitConverter.ToUInt16(temp, 0);
                unames[i] = value;
                // The result of each PAN write is not checked; a code lacking a Value or editing
                // attribute is simply skipped.
                UpdatePANIdToModel("PAN" + i.ToString(), value);
            }
            // The environment name is rebuilt from the words, so it matches what PAN0 to PAN7
            // hold: at most 16 bytes, with zero bytes dropped. For example,
            // "Drive-01-Line-A-Extra" becomes "Drive-01-Line-A-".
            UpdateDeviceNameInEnvironmentModel(GetUintToString(unames));
        }

        /// <summary>
        /// Update the device name in the Environment Model
        /// </summary>
        /// <param name="deviceName">device name</param>
        private void UpdateDeviceNameInEnvironmentModel(string deviceName)
        {
            deviceNameAttribute.ChangeFrom(this, deviceName, true);
        }

        /// <summary>
        /// Gets the UintToString
        /// </summary>
        /// <param name="nameArray">Unsigned integer array to convert to string</param>
        /// <returns>string output for the provided unsigned integer array</returns>
        private string GetUintToString(ushort[] nameArray)
        {
            // Reverses the packing done in UpdateDeviceName. Each word is split into bytes and
            // reversed, which puts the high byte first on little-endian machines, and every zero
            // byte is dropped. For example, 0x4142 gives bytes 0x42, 0x41, reversed to 0x41, 0x42,
            // which decodes to "AB"; the word 0x4100 yields just "A".
            List<byte> realName = new List<byte>();

            for (int i = 0; i < nameArray.Length; i++)
            {
                byte[] value = BitConverter.GetBytes((Int16)nameArray[i]);
                Array.Reverse(value);
                if (value != null)
                {
                    if (value[0] != 0x00)
                    {
                        realName.Add(value[0]);
                    }
                    if (value[1] != 0x00)
                    {
                        realName.Add(value[1]);
                    }
                }
            }

            return System.Text.Encoding.ASCII.GetString(realName.ToArray());
        }

        /// <summary>
        /// Writes a UINT parameter value into the parameter model.
        /// </summary>
        /// <param name="paramId">The parameter id</param>
        /// <param name="paramValue">value to upadae to modal</param>
        /// <returns>true when successfully written, otherwise false.</returns>
        private bool UpdatePANIdToModel(string paramId, UInt16 paramValue)
        {
            // Returns the ChangeFrom result, or false when the RAM configuration, the parameter or
            // either attribute is missing.
            bool retSTatus = false;

            if (ramConfiguration != null)
            {
                IParameter param = ramConfiguration.GetParameter(paramId);
                if (param != null)
                {
                    if (param.GetAttribute(VALUE_ATTRIBUTE) != null && param.GetAttribute(EDITING_ATTRIBUTE) != null)
                    {
                        retSTatus = (param.GetAttribute(VALUE_ATTRIBUTE)).ChangeFrom(this, paramValue, true);
                    }
                }
            }
            return retSTatus;
        }

        /// <summary>
        /// Writes the DHCP mode into the parameter model.
        /// </summary>
        /// <param name="paramId">param id</param>
        /// <param name="dhcpEnabled">DHCP Enabled</param>
        /// <returns>true when successfully written, otherwise false.</returns>
        private bool UpdateDhcpEnabled(string paramId, string dhcpEnabled)
        {
            bool retStatus = false;

            // Only the exact lowercase "true" writes 2. Any other non-empty text, such as "True"
            // or "false", writes 0, and null or empty text writes nothing.
            if (!string.IsNullOrEmpty(dhcpEnabled))
            {
                if (dhcpEnabled.Equals("true"))
                {
                    retStatus = UpdateEnumeratorParamValueToModel(paramId, 2); // 2: DHCP/BOOTP
                }
                else
                {
                    retStatus = UpdateEnumeratorParamValueToModel(paramId, 0); // 0: OFF
                }
            }

            return retStatus;
        }

        /// <summary>
        /// Updates the Enum parameter value in the signature. The ChangeFrom will send the changed parameter value to signature manager
        /// </summary>
        /// <param name="enumerableParameterId">Enumerator parameter Id</param>
        /// <param name="paramValueToUpdate">parameter value to update</param>
        /// <returns>true/false based on success</returns>
        protected bool UpdateEnumeratorParamValueToModel(string enumerableParameterId, Int16 paramValueToUpdate)
        {
            // The value is passed to ChangeFrom as an Int16. Returns false when the RAM
            // configuration, the parameter, or its Value or editing attribute is missing.
            bool returnFlag = false;

            if (ramConfiguration != null)
            {
                IParameter param = ramConfiguration.GetParameter(enumerableParameterId);
                if (param != null)
                {
                    if (param.GetAttribute(VALUE_ATTRIBUTE) != null && param.GetAttribute(EDITING_ATTRIBUTE) != null)
                    {
                        returnFlag = param.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, paramValueToUpdate, true);
                    }
                }
            }

            return returnFlag;
        }
        #endregion
    }
}
