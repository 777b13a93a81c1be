/*
 * Keeps the IP address assignment mode in step between a parameter of the "RAM" configuration and
 * bits 2 and 3 of the first byte of this section's Data buffer. Two maps built in the constructor
 * translate the mode code in each direction. EncodeData reads the parameter, maps it, writes the
 * two bits and then calls base.EncodeData. DecodeData lets base.DecodeData run first, then reads
 * the two bits, maps them back and updates the parameter. GetConfiguration and
 * GetIpAddressAssignmentModeParameterId are virtual, so a derived class can change the source
 * configuration or the parameter id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

namespace EtherNet.EtherNet
{
    /// <summary>
    /// class to handle IP Address Manager element
    /// </summary>
    public class IPAM : EtherNetSection
    {
        /// <summary>
        /// Used by DecodeData to turn the two-bit code read from Data into the parameter value:
        /// 0→2, 1→0, 2→1, 3→3.
        /// </summary>
        Dictionary<short, short> ipModeInIPCLAndDrive;
        /// <summary>
        /// Inverse of the map above, used by EncodeData: parameter value 2→0, 0→1, 1→2, 3→3, so a
        /// value that goes through both maps comes back unchanged.
        /// </summary>
        Dictionary<short, short> ipModeInDriveAndIPCL;

        #region [contructor]
        public IPAM(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType)
            : base(deviceParametersModel, etherNetConfConstants, advancedBoardType)
        {
            ipModeInIPCLAndDrive = new Dictionary<short, short>();
            ipModeInIPCLAndDrive.Add(0, 2);
            ipModeInIPCLAndDrive.Add(1, 0);
            ipModeInIPCLAndDrive.Add(2, 1);
            ipModeInIPCLAndDrive.Add(3, 3);

            ipModeInDriveAndIPCL = new Dictionary<short, short>();
            ipModeInDriveAndIPCL.Add(2, 0);
            ipModeInDriveAndIPCL.Add(0, 1);
            ipModeInDriveAndIPCL.Add(1, 2);
            ipModeInDriveAndIPCL.Add(3, 3);
        }
        #endregion

        #region [protected virtual methods]
        /// <summary>
        /// method to find configuration
        /// </summary>
        /// <returns>IConfiguration</returns>
        protected virtual IConfiguration GetConfiguration()
        {
            return deviceParametersModel.GetConfiguration("RAM");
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
            // Starts from the current first two bytes of Data, so every bit other than bits 0 to 3
            // of the first byte keeps its value.
            IConfiguration deviceConfiguration = GetConfiguration();
            int count = 0;
            byte[] ipAddressAssignmentMode = new byte[2];
            ipAddressAssignmentMode[0] = Data[count];
            ipAddressAssignmentMode[1] = Data[count + 1];
            BitArray ipModeBitArray = new BitArray(ipAddressAssignmentMode);
            count = 2;

            string parameterId = GetIpAddressAssignmentModeParameterId();
            var ipadressAssigmentModeParameter = deviceConfiguration?.GetParameter(parameterId);
            if (ipadressAssigmentModeParameter != null)
            {
                var value = ipadressAssigmentModeParameter.GetAttribute("Value") as IExtendedAttribute;
                if (value != null)
                {
                    short ipMode;
                    // A value that does not parse as a short leaves ipMode at 0, which the map
                    // turns into code 1.
                    short.TryParse(value.AsObject().ToString(), out ipMode);
                    short temp;
                    if (ipModeInDriveAndIPCL.TryGetValue(ipMode, out temp))
                    {
                        // Only bits 0 and 1 of the mapped code are copied, into bits 2 and 3; e.g.
                        // parameter value 1 maps to 2, giving bit 2 = 0 and bit 3 = 1. With no
                        // parameter, no value or no map entry, the two bits keep what Data held.
                        BitArray temp2 = new BitArray(new int[] { temp });
                        for (int i = 2, j = 0; i <= 3; i++, j++)
                        {
                            ipModeBitArray[i] = temp2[j];
                        }
                    }
                }
            }

            // Bits 0 and 1 are set on every encode; with the example above and all other bits
            // zero, the first byte becomes 0x0B.
            ipModeBitArray[0] = true;
            ipModeBitArray[1] = true;
            ipModeBitArray.CopyTo(ipAddressAssignmentMode, 0);
            Array.Copy(ipAddressAssignmentMode, 0, Data, 0, ipAddressAssignmentMode.Length);
            count = ipAddressAssignmentMode.Length;
            base.EncodeData(ref datatoEncode);
        }

        /// <summary>
        /// method used to decode data ,it overrides abstract method of EtherNetSection class
        /// </summary>
        /// <param name="uploadedData">byte array should be decoded</param>
        /// <returns>ParameterValueList</returns>
        public override void DecodeData(ref byte[] uploadedData, string currentUsecase)
        {
            // base.DecodeData runs first, and the mode bits are read from Data as it stands
            // afterwards.
            base.DecodeData(ref uploadedData, currentUsecase);
            IConfiguration deviceConfiguration = GetConfiguration();
            byte[] ethernetData = new byte[32];
            int count = 0;
            byte[] ipAddressAssignmentMode = new byte[] { Data[count], Data[count + 1] };

            BitArray ipModeBitArray = new BitArray(ipAddressAssignmentMode);
            count = 2;
            Array.Copy(Data, count, ethernetData, 0, ethernetData.Length);
            count = count + ethernetData.Length;
            string parameterId = GetIpAddressAssignmentModeParameterId();
            var ipadressAssigmentModeParameter = deviceConfiguration != null ? deviceConfiguration.GetParameter(parameterId) : null;
            if (ipadressAssigmentModeParameter != null)
            {
                var value = ipadressAssigmentModeParameter.GetAttribute("Value") as IExtendedAttribute;
                if (value != null)
                {
                    // value1 is sized from the attribute's byte form and cleared, so only the two
                    // copied bits can be set.
                    BitArray value1 = new BitArray(value.AsBytes()); 
                    value1.SetAll(false);

                    for (int i = 2, j = 0; i <= 3; i++, j++)
                    {
                        value1[j] = ipModeBitArray[i];
                    }
                    short ipMode = (short)EtherNetSection.ToInt(ref value1);
                    short temp;
                    // The code read back is mapped through ipModeInIPCLAndDrive, e.g. code 2 gives
                    // parameter value 1; a code with no entry leaves the parameter unchanged.
                    if (ipModeInIPCLAndDrive.TryGetValue(ipMode, out temp))
                    {
                        UpdateAttributeValue(value, temp);
                    }
                }
            }
        }

        /// <summary>
        /// method is to get IP address assignment mode param id
        /// </summary>
        /// <returns>string</returns>
        protected virtual string GetIpAddressAssignmentModeParameterId()
        {
            return "IM00";
        }
        #endregion
    }
}
