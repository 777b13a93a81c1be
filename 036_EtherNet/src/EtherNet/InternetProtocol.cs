/*
 * Moves the device IP address, subnet mask and gateway between sets of four octet parameters and
 * fixed offsets in this section's Data buffer. EncodeData reads the octets from the "RAM"
 * configuration. It writes the address and gateway as NUL-terminated dotted ASCII text and the
 * mask as four raw bytes, and runs SwapAlternateBytes on each buffer before placing it at offset
 * 142, 14 or 6. DecodeData reads the same offsets and applies the same swap. Depending on
 * CurrentUsecase, it either writes the octets back or only flags "GenericInformation" values as
 * matching or differing. GetIPMode, recomputed on each call, decides what is blanked or skipped
 * under DHCP.
 */
using System;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using System.Text;

namespace EtherNet.EtherNet
{
    /// <summary>
    /// class to handle internet protocol details
    /// </summary>
    public class InternetProtocol : EtherNetSection
    {
        /// <summary>
        /// Holds the result of the latest GetIPMode call; each call resets and recomputes it from
        /// the mode parameter.
        /// </summary>
        private IPMode ipMode;

        #region [contructor]

        public InternetProtocol(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType)
        {
        }
        #endregion

        #region [protected virtual methods]

        /// <summary>
        /// method to find configuration
        /// </summary>
        /// <returns>IConfiguration</returns>
        protected virtual IConfiguration GetConfiguration()
        {
            // Overridable source and target of the octet parameters in both directions; GetIPMode
            // does not use it and reads "RAM" directly.
            return deviceParametersModel.GetConfiguration("RAM");
        }

        /// <summary>
        /// getting Configuration to know which Ethernet mode is selected and display appropriately
        /// </summary>
        /// <returns></returns>
        protected virtual IConfiguration GetEthernetConfiguration()
        {
            // Only the "OnlineCompare" path of DecodeData uses this configuration, through its
            // "IpAddress", "Gateway" and "SubnetMask" parameters.
            return deviceParametersModel.GetConfiguration("GenericInformation");
        }

        #endregion

        #region [Public override methods]

        /// <summary>
        /// method used to encode data ,it overrides abstract method of EtherNetSection class
        /// </summary>
        /// <param name="datatoEncode">byte array must be encoded</param>
        /// <returns>byte[]</returns>
        public override void EncodeData(ref byte[] datatoEncode)
        {
            //encode IC0,IG0 parameter under internet protocol 
            int count = 0;
            // Sizes match the slots DecodeData reads back: 40 bytes of address text, 4 raw mask
            // bytes and 64 bytes of gateway text; any byte not written stays zero.
            byte[] ipAddress = new byte[40];
            byte[] ipSubnetAddress = new byte[4];
            byte[] gatewayAddress = new byte[64];
            IConfiguration deviceConfiguration = GetConfiguration();
            string parameterId = GetIpAddressParameterId();
            // With the default ids, the address octets come from IC01 to IC04, the mask from IM01
            // to IM04 and the gateway from IG01 to IG04.
            EncodeIPDetails(ipAddress, deviceConfiguration, parameterId);
            // Each buffer is swapped before it is copied; DecodeData makes the same call on each
            // slot after reading it.
            SwapAlternateBytes(ipAddress);

            parameterId = GetIpSubNetParameterId();
            EncodeIPSubnetAddressDetails(ipSubnetAddress, deviceConfiguration, parameterId);
            SwapAlternateBytes(ipSubnetAddress);

            parameterId = GetIpGatewayParameterId();
            EncodeIPDetails(gatewayAddress, deviceConfiguration, parameterId);
            SwapAlternateBytes(gatewayAddress);

             // The offsets in Data are: mask at 6 (0+6), gateway at 14 (6+8) and address at 142
             // (14+128). DecodeData uses the same three offsets.
             count += 6;
            Array.Copy(ipSubnetAddress, 0, Data, count, ipSubnetAddress.Length);
            count += 8;
            Array.Copy(gatewayAddress, 0, Data, count, gatewayAddress.Length);
            count += 128;
            Array.Copy(ipAddress, 0, Data, count, ipAddress.Length);
            // Byte 3 of Data is set to the fixed value 0x04 on every encode, whatever the mode.
            Data[3] = 0x04;
            base.EncodeData(ref datatoEncode);
        }

        /// <summary>
        /// get Ip-mode
        /// </summary>
        /// <returns></returns>
        private IPMode GetIPMode()
        {
            // Reset first, so a missing parameter or attribute, or any text other than "DHCP" or
            // "MANU", gives None.
            ipMode = IPMode.None;
            string parameterId = GetIpModeParameterId();
            // Reads the "RAM" configuration directly, with the id from GetIpModeParameterId
            // (default "IM00").
            var ipModeParam = deviceParametersModel.GetConfiguration("RAM").GetParameter(parameterId);
            if (ipModeParam != null)
            {
                var ipModeAttribute = ipModeParam.GetAttribute("Value");
                if (ipModeAttribute != null)
                {
                    // The comparisons are exact and case-sensitive; "MANU" is the only text that
                    // gives FIXED.
                    if (ipModeAttribute.AsString().Equals("DHCP"))
                        ipMode = IPMode.DHCP;
                    else if (ipModeAttribute.AsString().Equals("MANU"))
                        ipMode = IPMode.FIXED;
                }
            }

            return ipMode;
        }

        /// <summary>
        /// to encode IP details
        /// </summary>
        /// <param name="ipAddress">IP address</param>
        /// <param name="ipDetailsConfiguration">device parameter configuration</param>
        /// <param name="parameterId">parameterId of the IP details</param>
        private void EncodeIPDetails(byte[] ipAddress, IConfiguration ipDetailsConfiguration, string parameterId)
        {
            // Nothing is written unless the configuration exists, the id is non-empty, and all
            // four parameters and their Value attributes exist; otherwise the buffer stays all
            // zero.
            if (ipDetailsConfiguration != null && !string.IsNullOrEmpty(parameterId))
            {
                var param1Details = ipDetailsConfiguration.GetParameter(parameterId + "1");
                var param2Details = ipDetailsConfiguration.GetParameter(parameterId + "2");
                var param3Details = ipDetailsConfiguration.GetParameter(parameterId + "3");
                var param4Details = ipDetailsConfiguration.GetParameter(parameterId + "4");

                if (param1Details != null && param2Details != null && param3Details != null && param4Details != null)
                {
                    var mostsigbyte1 = param1Details.GetAttribute("Value");
                    var mostsigbyte2 = param2Details.GetAttribute("Value");
                    var leastsigbyte1 = param3Details.GetAttribute("Value");
                    var leastsigbyte2 = param4Details.GetAttribute("Value");
                    if (mostsigbyte1 != null && mostsigbyte2 != null & leastsigbyte1 != null && leastsigbyte2 != null)
                    {
                        // Index 0 of each attribute's AsBytes() is used on a little-endian host
                        // and index 1 otherwise, so one byte per octet is taken.
                        int byteIndex = 0;
                        if (!BitConverter.IsLittleEndian)
                        {
                            byteIndex = 1;
                        }

                        var param1Value = mostsigbyte1.AsBytes()[byteIndex];
                        var param2Value = mostsigbyte2.AsBytes()[byteIndex];
                        var param3Value = leastsigbyte1.AsBytes()[byteIndex];
                        var param4Value = leastsigbyte2.AsBytes()[byteIndex];
                        /*Added below condition because , if DHCP is selected in the IP modes, IPAdress will be 0.0.0.0*/
                        if (param1Value != 0 || param2Value != 0 || param3Value != 0 || param4Value != 0 || GetIPMode() == IPMode.FIXED)
                        {
                            string paramValue = param1Value.ToString() + "." + param2Value.ToString() + "." + param3Value.ToString() + "." + param4Value.ToString() + "\0";
                            byte[] bytes = ASCIIEncoding.ASCII.GetBytes(paramValue);
                            //As per the Requirement IP Address should be blank if DHCP is selected as IP Mode.
                            if (GetIPMode() == IPMode.DHCP)
                                return;
                            // Under DHCP the early return above leaves the buffer zero even for a
                            // nonzero address; otherwise only the leading text bytes are
                            // overwritten.
                            Array.Copy(bytes, 0, ipAddress, 0, bytes.Length);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// to encode ip subnet address
        /// </summary>
        /// <param name="ipAddress">ip address byte</param>
        /// <param name="ipDetailsConfiguration">device parameter configuration</param>
        /// <param name="parameterId">parameter id of the ip subnet address</param>
        private void EncodeIPSubnetAddressDetails(byte[] ipAddress, IConfiguration ipDetailsConfiguration, string parameterId)
        {
            // The preconditions are the same as in EncodeIPDetails; here the octets are stored as
            // raw bytes, not as text.
            if (ipDetailsConfiguration != null && !string.IsNullOrEmpty(parameterId))
            {
                var param1Details = ipDetailsConfiguration.GetParameter(parameterId + "1");
                var param2Details = ipDetailsConfiguration.GetParameter(parameterId + "2");
                var param3Details = ipDetailsConfiguration.GetParameter(parameterId + "3");
                var param4Details = ipDetailsConfiguration.GetParameter(parameterId + "4");

                if (param1Details != null && param2Details != null && param3Details != null && param4Details != null)
                {
                    var mostsigbyte1 = param1Details.GetAttribute("Value");
                    var mostsigbyte2 = param2Details.GetAttribute("Value");
                    var leastsigbyte1 = param3Details.GetAttribute("Value");
                    var leastsigbyte2 = param4Details.GetAttribute("Value");
                    if (mostsigbyte1 != null && mostsigbyte2 != null & leastsigbyte1 != null && leastsigbyte2 != null)
                    {
                        int byteIndex = 0;
                        if (!BitConverter.IsLittleEndian)
                        {
                            byteIndex = 1;
                        }
                        //As per the Requirement IP Subnet address should be blank if DHCP is selected as IP Mode.
                        if (GetIPMode() == IPMode.DHCP)
                            return;
                        // Parameters 1 to 4 fill buffer positions 0 to 3, each with the byte at
                        // byteIndex; an all-zero mask in FIXED or None mode is copied as four zero
                        // bytes.
                        ipAddress[0] = mostsigbyte1.AsBytes()[byteIndex];
                        ipAddress[1] = mostsigbyte2.AsBytes()[byteIndex];
                        ipAddress[2] = leastsigbyte1.AsBytes()[byteIndex];
                        ipAddress[3] = leastsigbyte2.AsBytes()[byteIndex];
                    }
                }
            }
        }

        /// <summary>
        /// method used to decode data ,it overrides abstract method of EtherNetSection class
        /// </summary>
        /// <param name="uploadedData">byte array should be decoded</param>
        /// <returns>ParameterValueList</returns>
        public override void DecodeData(ref byte[] uploadedData, string currentUsecase)
        {
            // base.DecodeData runs first, and the three slots are then read from Data.
            base.DecodeData(ref uploadedData, currentUsecase);
            IConfiguration deviceConfiguration = GetConfiguration();
            IConfiguration ethernetConfiguration = GetEthernetConfiguration();
            int count = 0;
            //decode IC0,IG0 parameter under internet protocol
            
                count = 6;
                // The subnet mask is four raw bytes at offset 6.
                byte[] ipSubnetAddress = new byte[4];
                Array.Copy(Data, count, ipSubnetAddress, 0, ipSubnetAddress.Length);
                SwapAlternateBytes(ipSubnetAddress);
                string parameterId = GetIpSubNetParameterId();
                DecodeIpSubnetAddressDetails(ipSubnetAddress, deviceConfiguration, parameterId, ethernetConfiguration);

                count = 14;
                byte[] ipGatewayAddress = new byte[64];
                Array.Copy(Data, count, ipGatewayAddress, 0, ipGatewayAddress.Length);
                SwapAlternateBytes(ipGatewayAddress);
                parameterId = GetIpGatewayParameterId();
                // The last argument names the "GenericInformation" parameter used when comparing:
                // "Gateway" here and "IpAddress" for the address.
                DecodeIpAddressDetails(ipGatewayAddress, deviceConfiguration, parameterId, ethernetConfiguration,"Gateway");

                count = 142;
                byte[] ipAddress = new byte[40];
                Array.Copy(Data, count, ipAddress, 0, ipAddress.Length);
                SwapAlternateBytes(ipAddress);
                parameterId = GetIpAddressParameterId();
                DecodeIpAddressDetails(ipAddress, deviceConfiguration, parameterId, ethernetConfiguration,"IpAddress"); 
        }

        /// <summary>
        /// Get the ip address parameter id
        /// </summary>
        /// <returns></returns>
        protected virtual string GetIpAddressParameterId()
        {
            // The id is a prefix; suffixes 1 to 4 are appended to find the four octet parameters,
            // the same way for encode and decode.
            return "IC0";
        }

        /// <summary>
        /// Get ip sub address parameter id
        /// </summary>
        /// <returns></returns>
        protected virtual string GetIpSubNetParameterId()
        {
            return "IM0";
        }

        /// <summary>
        /// Get the ip gateway parameter id
        /// </summary>
        /// <returns></returns>
        protected virtual string GetIpGatewayParameterId()
        {
            return "IG0";
        }

        /// <summary>
        /// Get the ip mode parameter id
        /// </summary>
        /// <returns></returns>
        protected virtual string GetIpModeParameterId()
        {
            return "IM00";
        }
        #region private methods

        /// <summary>
        /// to decode ip address details
        /// </summary>
        /// <param name="ipAddress">byte array containing ip address</param>
        /// <param name="ipDetailsConfiguration">device parameters group configuration</param>
        /// <param name="parameterId">parameterId of the ip address</param>
        private void DecodeIpAddressDetails(byte[] ipAddress, IConfiguration ipDetailsConfiguration, string parameterId, IConfiguration ethernetConfiguration,string id)
        {
            string currentValue = System.Text.Encoding.ASCII.GetString(ipAddress).Trim('\0');
            // The CurrentUsecase property, not a method argument, chooses between comparing only
            // and writing back to the octet parameters.
            if ("OnlineCompare".Equals(CurrentUsecase))
            {
                if (ethernetConfiguration != null)
                {
                    var actualValue = ethernetConfiguration.GetParameter(id);
                    if (actualValue != null)
                    {
                        var value = actualValue.GetAttribute("Value") as IExtendedAttribute;
                        if (value != null)
                        {
                            bool status = value.AsString().Equals(currentValue) || (value.AsString().Equals("0.0.0.0") && string.IsNullOrEmpty(currentValue));
                            // Both flags are siblings of Value under its parent. On a match only
                            // ATB#IsDifferentFromValue is needed; on a mismatch both must exist,
                            // or nothing changes.
                            IAttribute value1 = value.Parent.GetChild("ATB#CompareValue") as IAttribute;
                            IAttribute value2 = value.Parent.GetChild("ATB#IsDifferentFromValue") as IAttribute;
                            if (status && value2 != null)
                                value2.ChangeFrom(this, false, true);
                            else if (value1 != null && value2 != null)
                            {
                                // On a mismatch the slot text is kept in ATB#CompareValue and the
                                // difference flag is raised.
                                value1.ChangeFrom(this, currentValue, true);
                                value2.ChangeFrom(this, true, true);
                            }
                            // Under DHCP the flag is cleared last, whatever the comparison gave;
                            // CompareValue keeps any text written just above.
                            if (GetIPMode() == IPMode.DHCP && value2 != null)
                                value2.ChangeFrom(this, false, true);
                        }
                    }
                }
            }
            else
            {
                #region equalentcode
                if (ipDetailsConfiguration != null && !string.IsNullOrEmpty(parameterId))
                {
                    var param1Details = ipDetailsConfiguration.GetParameter(parameterId + "1");
                    var param2Details = ipDetailsConfiguration.GetParameter(parameterId + "2");
                    var param3Details = ipDetailsConfiguration.GetParameter(parameterId + "3");
                    var param4Details = ipDetailsConfiguration.GetParameter(parameterId + "4");

                    if (param1Details != null && param2Details != null && param3Details != null && param4Details != null)
                    {
                        var mostsigbyte1 = param1Details.GetAttribute("Value");
                        var mostsigbyte2 = param2Details.GetAttribute("Value");
                        var leastsigbyte1 = param3Details.GetAttribute("Value");
                        var leastsigbyte2 = param4Details.GetAttribute("Value");
                        if (mostsigbyte1 != null && mostsigbyte2 != null & leastsigbyte1 != null && leastsigbyte2 != null)
                        {
                            // Needs at least four dot-separated parts that each parse as ushort.
                            // Parts after the fourth are ignored, and an empty slot gives one
                            // part, so nothing is written.
                            string[] splitedValues = currentValue.Split('.');
                            if (splitedValues.Length > 3)
                            {
                                ushort param1Value = 0, param2Value = 0, param3Value = 0, param4Value = 0;
                                if ((ushort.TryParse(splitedValues[0], out param1Value)) && (ushort.TryParse(splitedValues[1], out param2Value)) && (ushort.TryParse(splitedValues[2], out param3Value)) && (ushort.TryParse(splitedValues[3], out param4Value)))
                                {
                                    //this is to check the ip address is not configured by the application and is fetched 
                                    if ((GetIPMode() == IPMode.DHCP) && (param1Value == 0 && param2Value == 0 && param3Value == 0 && param4Value == 0))
                                        return;

                                    mostsigbyte1.ChangeFrom(this, param1Value, true);
                                    mostsigbyte2.ChangeFrom(this, param2Value, true);
                                    leastsigbyte1.ChangeFrom(this, param3Value, true);
                                    leastsigbyte2.ChangeFrom(this, param4Value, true);
                                }
                            }
                        }
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// to decode ip subnet address details
        /// </summary>
        /// <param name="ipSubnetAddress">byte array which contains ip subnet address details</param>
        /// <param name="ipDetailsConfiguration">device parameter configuration</param>
        /// <param name="parameterId">parameter id of the ip subnet address</param>
        private void DecodeIpSubnetAddressDetails(byte[] ipSubnetAddress, IConfiguration ipDetailsConfiguration, string parameterId, IConfiguration ethernetConfiguration)
        {
            if ("OnlineCompare".Equals(CurrentUsecase))
            {
                if (ethernetConfiguration != null)
                {
                    var currentValue = String.Format("{0}.{1}.{2}.{3}", ipSubnetAddress[0], ipSubnetAddress[1], ipSubnetAddress[2], ipSubnetAddress[3]);
                    var actualValue = ethernetConfiguration.GetParameter("SubnetMask");
                    if (actualValue != null)
                    {
                        var value = actualValue.GetAttribute("Value") as IExtendedAttribute;
                        if (value != null)
                        {
                            bool status = value.AsString().Equals(currentValue);
                            IAttribute value1 = value.Parent.GetChild("ATB#CompareValue") as IAttribute;
                            IAttribute value2 = value.Parent.GetChild("ATB#IsDifferentFromValue") as IAttribute;
                            if (status && value2 != null)
                                value2.ChangeFrom(this, false, true);
                            else if (value1 != null && value2 != null)
                            {
                                value1.ChangeFrom(this, currentValue, true);
                                value2.ChangeFrom(this, true, true);
                            }
                            // As for addresses, DHCP clears the flag last, whatever the comparison
                            // gave.
                            if (GetIPMode() == IPMode.DHCP && value2 != null)
                                value2.ChangeFrom(this, false, true);
                        }
                    }
                }
            }
            else
            {
                if (ipDetailsConfiguration != null && !string.IsNullOrEmpty(parameterId))
                {
                    var param1Details = ipDetailsConfiguration.GetParameter(parameterId + "1");
                    var param2Details = ipDetailsConfiguration.GetParameter(parameterId + "2");
                    var param3Details = ipDetailsConfiguration.GetParameter(parameterId + "3");
                    var param4Details = ipDetailsConfiguration.GetParameter(parameterId + "4");

                    if (param1Details != null && param2Details != null && param3Details != null && param4Details != null)
                    {
                        var mostsigbyte1 = param1Details.GetAttribute("Value");
                        var mostsigbyte2 = param2Details.GetAttribute("Value");
                        var leastsigbyte1 = param3Details.GetAttribute("Value");
                        var leastsigbyte2 = param4Details.GetAttribute("Value");
                        // Besides the attribute checks, the buffer must be exactly four bytes
                        // long.
                        if (mostsigbyte1 != null && mostsigbyte2 != null & leastsigbyte1 != null && leastsigbyte2 != null && ipSubnetAddress != null && ipSubnetAddress.Length == 4)
                        {
                            //in case if the ip mode is dhcp and the current values are 0.0.0.0,then those values will be calculated and filled by slave ,so skip those
                            if ((GetIPMode() == IPMode.DHCP) && (ipSubnetAddress[0] == 0 && ipSubnetAddress[1] == 0 && ipSubnetAddress[2] == 0 && ipSubnetAddress[3] == 0))
                                return;

                            // Each raw byte goes straight to its parameter, with no text parsing.
                            mostsigbyte1.ChangeFrom(this, ipSubnetAddress[0], true);
                            mostsigbyte2.ChangeFrom(this, ipSubnetAddress[1], true);
                            leastsigbyte1.ChangeFrom(this, ipSubnetAddress[2], true);
                            leastsigbyte2.ChangeFrom(this, ipSubnetAddress[3], true);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// enumerated variables for ip modes
        /// </summary>
        private enum IPMode
        {
            /// <summary>
            /// FIXED differs from None only in EncodeIPDetails, where it lets an all-zero address
            /// be written as text; DHCP changes every encode and decode path.
            /// </summary>
            None = 0,
            DHCP = 1,
            FIXED = 2
        }
        #endregion
    }
}
