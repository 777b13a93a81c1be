using System;
using System.Collections.Generic;
using System.Text;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using KernelInterfaces.InterProcess;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

namespace OpalDeviceServicesV1.Common
{
    /// <summary>
    /// Service to get the current control parameters from the device.
    /// </summary>
    [DefaultService(true)]
    class GetCurrentControlParameters : InputService
    {
        #region Private Fields

        private const string ServiceId = "GetCurrentControlParameters";

        /// <summary>Value Attribute.</summary>
        private const string VALUE = "Value";

        /// <summary>RAM configuration.</summary>
        private IConfiguration ramConfiguration;

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the GetCurrentControlParameters with provided owner.
        /// </summary>
        /// <param name="serviceOwner">Device Brick Owner</param>
        public GetCurrentControlParameters(DeviceBrick serviceOwner)
            : base(ServiceId, serviceOwner)
        {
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
            object[] values = parameters;

            return values;
        }

        /// <summary>
        /// Execute Service - Get the current control parameters from the device 
        /// </summary>
        /// <param name="parameters">object[] parameters object</param>
        /// <returns>new formated values</returns>
        protected override object[] ExecuteService(object[] parameters)
        {
            object[] retVal = { string.Empty };

            // Retrieve Device Parameter Model
            ramConfiguration = GetRamConfiguration();

            // Without a RAM configuration nothing can be read, so the service returns a single
            // empty string instead of failing.
            if (ramConfiguration != null)
            {
                // check if option card is available
                bool ethernetOptionCard = IsEthernetOptionCardPresent();

                // get current control parameter values from RAM
                Dictionary<string, string> controlParameters = ReadParametersForControlParameters(ethernetOptionCard);

                // ReadParametersForControlParameters always adds exactly five keys, so this check
                // guards the XML builder's direct key lookups against a future change that adds or
                // drops an entry.
                if (controlParameters != null && controlParameters.Count == 5)
                {
                    // build cet control parameters xml
                    string cetContolParametersXml = BuildControlParametersXml(controlParameters);

                    if (!string.IsNullOrEmpty(cetContolParametersXml))
                    {
                        // set current control parameter attribute
                        IAttribute attribute = GetControlParametersAttribute();
                        if (attribute != null)
                        {
                            // The attribute is updated before the XML is returned, so the caller
                            // and the parameter model see the same text.
                            attribute.ChangeFrom(this, cetContolParametersXml, true);
                            retVal = new object[] { cetContolParametersXml };

                        }
                    }
                }
            }

            // The result always holds one element: the XML on success, or an empty string if any
            // step above was skipped.
            return retVal;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Get the control parameters attribute
        /// </summary>
        /// <returns>Atribute for control parameters</returns>
        private IAttribute GetControlParametersAttribute()
        {
            // the parameter id of the real control parameter
            string controlParameterId = "MDL#Environment|CFG#States|CFG" +
                                        "#ApplicativeStates|ATB#ControlParameters";
            // the parameter module to read the control parameter from
            string parameterModuleId = "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

            IAttribute controlParameterAttribute = null;

            if (kernel != null && kernel.DomainId != null)
            {
                // The lookup joins the domain id with a fixed module path; if the element is
                // missing or is not a ParametersManagerBrick, the result stays null.
                ParametersManagerBrick bt =
                    kernel.ElementsProvider.GetElement(kernel.DomainId + parameterModuleId) as ParametersManagerBrick;
                // Get the attribute from the local parameter model
                if (bt != null)
                {
                    controlParameterAttribute = bt.GetElement(controlParameterId) as IAttribute;
                }
            }

            return controlParameterAttribute;
        }


        /// <summary>
        /// Get the ram configuration.
        /// </summary>
        /// <returns>Configuration</returns>
        private IConfiguration GetRamConfiguration()
        {
            // Get the device parameter model
            IModel parModel = this.GetDeviceParameterModel();

            // Get the RAM configuration
            if (parModel != null)
            {
                // This also stores into the ramConfiguration field, so a missing model leaves the
                // value from an earlier run in place instead of resetting it.
                ramConfiguration = parModel.GetConfiguration("RAM");
            }

            return ramConfiguration;
        }

        /// <summary>
        /// Get the local device parameter model.
        /// Starts from the application module and goes down to the local parameter module
        /// It allows to work with the drive configured in the application module currently linked to the session
        /// </summary>
        /// <returns>IModel</returns>
        private IModel GetDeviceParameterModel()
        {
            // the parameter module to read the device parameters from
            const string parameterModuleId = "#DEV#Drive#DeviceModule.CD.ParameterModel";

            // Get the device parameters from the ApplicationModule
            ParametersManagerBrick bt = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + parameterModuleId);
            // Null is returned when the device module is missing; ExecuteService then treats the
            // RAM configuration as unavailable.
            if (bt != null)
            {
                return bt.GetModel("DeviceParameters"); // current device parameters defined in local parameter manager
            }

            return null;
        }

        /// <summary>
        /// Checks if the ethernet option card is plugged in.
        /// </summary>
        /// <returns>True when option card is available</returns>
        private bool IsEthernetOptionCardPresent()
        {
            bool retVal = false;

            if (ramConfiguration != null)
            {
                // service option board 1 type
                IAttribute optionBoardOneAtype = ramConfiguration.GetParameter("O1CT").GetAttribute(VALUE);
                // service option board 2 type
                IAttribute optionBoardTwoAtype = ramConfiguration.GetParameter("O2CT").GetAttribute(VALUE);

                // Either option slot reporting "ADV" switches the reads to the option-card
                // parameter set (IC1x/IG1x/IM1x) instead of the base set (IC0x/IG0x/IM0x).
                if ((optionBoardOneAtype != null && optionBoardOneAtype.AsString().Equals("ADV")) ||
                       (optionBoardTwoAtype != null && optionBoardTwoAtype.AsString().Equals("ADV")))
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Reads the parameters required to set the control parameters.
        /// </summary>
        /// <param name="ethernetOptionCardPresent">true iff the ethernet option card is plugged-in</param>
        /// <returns>the current parameters</returns>
        private Dictionary<string, string> ReadParametersForControlParameters(bool ethernetOptionCardPresent)
        {
            Dictionary<string, string> controlParameters = new Dictionary<string, string>();

            List<string> ipAddressIds = null;
            List<string> gatewayIds = null;
            List<string> subnetIds = null;
            string enableDhcpId = null;

            // The two branches must stay in step with the same choice in
            // SetCurrentControlParameters.UpdateParameterModel, or reads and writes would target
            // different parameters.
            if (ethernetOptionCardPresent)
            {
                ipAddressIds = new List<string> { "IC11", "IC12", "IC13", "IC14" };    // IP-address
                gatewayIds = new List<string> { "IG11", "IG12", "IG13", "IG14" };        // Gateway
                subnetIds = new List<string> { "IM11", "IM12", "IM13", "IM14" };        // Subnet
                enableDhcpId = "IM10";   // Enable DHCP
            }
            else
            {
                ipAddressIds = new List<string> { "IC01", "IC02", "IC03", "IC04" };
                gatewayIds = new List<string> { "IG01", "IG02", "IG03", "IG04" };
                subnetIds = new List<string> { "IM01", "IM02", "IM03", "IM04" };
                enableDhcpId = "IM00";
            }
            // Read the IP address
            controlParameters.Add("IPAddress", ReadIpAddress(ipAddressIds));
            // Read the Subnet
            controlParameters.Add("Subnet", ReadIpAddress(subnetIds));
            // Read the Gateway
            controlParameters.Add("GatewayAddress", ReadIpAddress(gatewayIds));
            // Device Name
            controlParameters.Add("DeviceName", ReadDeviceName());
            // Dhcp
            string dhcpEnabled;
            // Only the displayed text "DHCP" counts as enabled; any other mode, or an unreadable
            // parameter (""), becomes "false".
            if (ReadParmeterFromModel(enableDhcpId) == "DHCP")
            {
                dhcpEnabled = "true";
            }
            else
            {
                dhcpEnabled = "false";
            }
            controlParameters.Add("DHCPEnabled", dhcpEnabled);

            return controlParameters;
        }

        /// <summary>
        /// Reads the displayed value of a parameter in the parameter model.
        /// </summary>
        /// <param name="paramCode">Parameter id</param>
        /// <returns>the displayed value as string</returns>
        private string ReadParmeterFromModel(string paramCode)
        {
            // Any missing link in the chain yields "" rather than null, which ReadIpAddress then
            // turns into a 0 octet.
            if (ramConfiguration != null)
            {
                // Read the parameter
                IParameter param = ramConfiguration.GetParameter(paramCode);
                if (param != null)
                {
                    IAttribute attr = param.GetAttribute(VALUE);
                    if (attr != null)
                    {

                        return attr.AsDisplayedValue();
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Reads an IP Address.
        /// </summary>
        /// <param name="paramCodes">Param codes</param>
        /// <returns>new IP address as string</returns>
        private string ReadIpAddress(List<string> paramCodes)
        {
            StringBuilder bld = new StringBuilder();
            bld.Append(string.Empty);
            foreach (string paramCode in paramCodes)
            {
                string content = ReadParmeterFromModel(paramCode);
                StringBuilder sb = new StringBuilder();
                sb.Append(content);
                if (string.IsNullOrEmpty(sb.ToString()))
                {
                    sb.Append("0.");
                }
                else
                {
                    sb.Append(".");
                }

                bld.Append(sb);
            }

            // TrimEnd strips every trailing dot, but each segment contains at least "0", so only
            // the final separator is removed.
            return bld.ToString().TrimEnd(new char[] { '.' });
        }

        /// <summary>
        /// Read Device Name
        /// </summary>
        /// <returns>Device name</returns>
        protected string ReadDeviceName()
        {
            // The name is stored as eight 16-bit PAN parameters, two ASCII characters each, so 16
            // characters at most.
            ushort[] nameArray = new ushort[8];

            for (int i = 0; i < 8; i++)
            {
                // A missing parameter or one with a non-UInt16 attribute reads as 0, which adds no
                // characters to the name.
                nameArray[i] = ReadUintValue("PAN" + i.ToString());
            }

            return GetUintToString(nameArray);
        }

        /// <summary>
        /// Reads an UINT value of a parameter in the parameter model.
        /// </summary>
        /// <param name="paramId">Param Id</param>
        /// <returns>the value</returns>
        private ushort ReadUintValue(string paramId)
        {
            if (ramConfiguration != null)
            {
                // Read the parameter
                IParameter param = ramConfiguration.GetParameter(paramId);
                if (param != null)
                {
                    UInt16Attribute attr = param.GetAttribute(VALUE) as UInt16Attribute;
                    if (attr != null)
                    {
                        return attr.Value;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Gets the UintToString
        /// </summary>
        /// <param name="nameArray">Unsigned integer array to convert to string</param>
        /// <returns>string output for the provided unsigned integer array</returns>
        private string GetUintToString(ushort[] nameArray)
        {
            List<byte> realName = new List<byte>();

            for (int i = 0; i < nameArray.Length; i++)
            {
                // The cast to Int16 keeps all 16 bits; after the reverse on a little-endian
                // machine value[0] is the high byte, so the high byte is the first character.
                byte[] value = BitConverter.GetBytes((Int16)nameArray[i]);
                Array.Reverse(value);
                if (value != null)
                {
                    // Zero bytes are skipped rather than ending the name, so padding anywhere in
                    // the 16 bytes vanishes, e.g. 0x4100 0x4200 gives "AB".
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

            return Encoding.ASCII.GetString(realName.ToArray());
        }

        /// <summary>
        /// Build the control parameters xml.
        /// </summary>
        /// <param name="ethernetParameters">Ethernet parameters</param>
        /// <returns>cetControlParameters xml as string</returns>
        private string BuildControlParametersXml(Dictionary<string, string> ethernetParameters)
        {
            string cetContolParametersXml = "";

            if (ethernetParameters != null && ethernetParameters.Count == 5)
            {
                // Values are inserted unescaped between single quotes, so a device name containing
                // ' or < would produce invalid XML.
                cetContolParametersXml = "<?xml version='1.0' encoding='UTF-8'?><CetControlParameters xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'" +
                                         "  xsi:noNamespaceSchemaLocation='CetControlParameter.xsd'><ParameterGroup " +
                                         " id='EthernetParameters' lockedForChanges='true'>";

                cetContolParametersXml = cetContolParametersXml + $" <Parameter id='IPAddress' lockedForChanges='true' value='{ethernetParameters["IPAddress"]}'/>";
                cetContolParametersXml = cetContolParametersXml + $"<Parameter id='GatewayAddress' lockedForChanges='true' value='{ethernetParameters["GatewayAddress"]}'/>";
                cetContolParametersXml = cetContolParametersXml + $"<Parameter id='Subnet' lockedForChanges='true' value='{ethernetParameters["Subnet"]}'/>";
                cetContolParametersXml = cetContolParametersXml + $"<Parameter id='DHCPEnabled' lockedForChanges='true' value='{ethernetParameters["DHCPEnabled"]}'/>";
                cetContolParametersXml = cetContolParametersXml + $"<Parameter id='DeviceName' lockedForChanges='true' value='{ethernetParameters["DeviceName"]}'/>";

                cetContolParametersXml = cetContolParametersXml + "</ParameterGroup></CetControlParameters>";

            }
            return cetContolParametersXml;
        }
        #endregion
    }
}
