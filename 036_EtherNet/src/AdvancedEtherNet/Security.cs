/*
 * Maps the service enable flags of the advanced board between the model and a 20-byte security
 * section. Only the first four bytes are touched here, treated as one bit field. EncodeData sets
 * six bits from the AdvanceEthernetServicesConfiguration parameters and then calls the base
 * encoder; DecodeData calls the base decoder first and then writes the same six bits back as
 * parameter values. A bit whose parameter or attribute is missing keeps its current value on
 * encode and leaves the model untouched on decode.
 */
using System;
using System.Collections;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using EtherNet.EtherNet;

namespace EtherNet.AdvancedEtherNet
{
    public class Security : EtherNetSection
    {
        protected override byte[] Data
        {
            get
            {
                if (data == null)
                {
                    // Allocated lazily; this class reads and writes only bytes 0 to 3.
                    data = new byte[20];
                }

                return data;
            }
        }

        protected override ushort HeaderIndex { get
        {
            return EtherNetConfConstants.Security_Advanced_HeaderIndex;
        }
        }

        protected override ushort DataIndex { get
        {
            return EtherNetConfConstants.Security_Advanced_DataIndex;
        }
        }


        /// <summary>
        /// BitArray indexes count from the least significant bit of byte 0, so position 7 is the
        /// top bit of byte 0.
        /// </summary>
        int enableAclPosition = 7;
        /// <summary>
        /// Positions 8, 10 and 11 fall in byte 1, at its bits 0, 2 and 3.
        /// </summary>
        int enableSnmpPosition = 8;
        int enableWebServerPosition = 10;
        /// <summary>
        /// Positions 3 and 5 sit in byte 0, alongside the ACL bit.
        /// </summary>
        int enableModbusTcpPosition = 3;
        int enableEipPosition = 5;
        int enableDPWSPosition = 11;
       

        public Security(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType) : base(deviceParametersModel, etherNetConfConstants, advancedBoardType)
        {
        }

        /// <summary>
        /// Every board type reads the same configuration; the method is virtual, so a subclass can
        /// override the choice.
        /// </summary>
        protected virtual IConfiguration GetConfiguration()
        {
            return deviceParametersModel.GetConfiguration("AdvanceEthernetServicesConfiguration");
        }


        public override void EncodeData(ref byte[] datatoEncode)
        {
            var byteData = new byte[4];

            // Starts from the bytes already in Data rather than from the incoming image, so any
            // bit not set below keeps whatever Data held.
            Array.Copy(Data, 0, byteData, 0, byteData.Length);

            var bitData = new BitArray(byteData);

            IConfiguration config = GetConfiguration();
            if (config != null)
            {
                IParameter paramEnableACL = config.GetParameter("EnableACL");

                if (paramEnableACL != null)
                {
                    var paramValue = paramEnableACL.GetAttribute("Value");
                    if (paramValue != null)
                    {
                        // ACL is the only flag taken from text: "Enable" sets the bit and any
                        // other text clears it. The remaining flags use AsBoolean.
                        var paramEnableACLBool = object.Equals(paramValue.AsString(), "Enable");
                        bitData[enableAclPosition] = paramEnableACLBool;
                    }
                }
                IParameter paramEnableEIP = config.GetParameter("EnableEIP");
               
                if (paramEnableEIP != null)
                {
                    var paramValue = paramEnableEIP.GetAttribute("Value");
                    if (paramValue != null)
                    {
                        bitData[enableEipPosition] = paramValue.AsBoolean();
                    }
                }

                IParameter paramEnableModbusTCP = config.GetParameter("EnableMbTcp");
                if (paramEnableModbusTCP != null)
                {
                    var paramValue = paramEnableModbusTCP.GetAttribute("Value");
                    if (paramValue != null)
                    {
                        bitData[enableModbusTcpPosition] = paramValue.AsBoolean();
                    }
                }

                IParameter paramEnableSNMP = config.GetParameter("EnableSnmp");
                if (paramEnableSNMP != null)
                {
                    var paramValue = paramEnableSNMP.GetAttribute("Value");
                    if (paramValue != null)
                    {
                        bitData[enableSnmpPosition] = paramValue.AsBoolean();
                    }
                }
                IParameter paramEnableWebserver = config.GetParameter("EnableHTTP");
                if (paramEnableWebserver != null)
                {
                    var paramValue = paramEnableWebserver.GetAttribute("Value");
                    if (paramValue != null)
                    {
                        bitData[enableWebServerPosition] = paramValue.AsBoolean();
                    }
                }

                IParameter paramEnableDPWS = config.GetParameter("EnableDPWS");
                if (paramEnableDPWS != null)
                {
                    var paramValue = paramEnableDPWS.GetAttribute("Value");
                    if (paramValue != null)
                    {
                        bitData[enableDPWSPosition] = paramValue.AsBoolean();
                    }
                }

                
            }

            // The four bytes go back to the start of Data before the base call, so base.EncodeData
            // sees the updated flags.
            bitData.CopyTo(byteData, 0);
            Array.Copy(byteData, 0, Data, 0, byteData.Length);
            base.EncodeData(ref datatoEncode);
        }

        public override void DecodeData(ref byte[] uploadedData, string currentUsecase)
        {
            // Runs first; the bits below are read from Data after this call returns.
            base.DecodeData(ref uploadedData, currentUsecase);
            var dataInBytes = new byte[4];

            Array.Copy(Data, 0, dataInBytes, 0, dataInBytes.Length);

            var dataWord = new BitArray(dataInBytes);

            IConfiguration config = GetConfiguration();
            if (config != null)
            {
                IParameter paramEnableACL = config.GetParameter("EnableACL");

                if (paramEnableACL != null)
                {
                    var attributeEnableACL = paramEnableACL.GetAttribute("Value");
                    if (attributeEnableACL != null)
                    {
                        // The ACL flag is written back as "Enable" or "Disable", matching the text
                        // that EncodeData tests.
                        UpdateAttributeStringValue(attributeEnableACL, dataWord[enableAclPosition] ? "Enable" : "Disable");
                    }
                }

                IParameter paramEnableWebserver = config.GetParameter("EnableHTTP");
                if (paramEnableWebserver != null)
                {
                    var attributeEnableWebserver = paramEnableWebserver.GetAttribute("Value");
                    if (attributeEnableWebserver != null)
                    {
                        // This flag and the ones after it are written as the text of a bool,
                        // "True" or "False", unlike the ACL flag.
                        UpdateAttributeStringValue(attributeEnableWebserver, dataWord[enableWebServerPosition].ToString());
                    }
                }

                IParameter paramEnableSNMP = config.GetParameter("EnableSnmp");
                if (paramEnableSNMP != null)
                {
                    var attributeEnableSNMP = paramEnableSNMP.GetAttribute("Value");
                    if (attributeEnableSNMP != null)
                    {
                        UpdateAttributeStringValue(attributeEnableSNMP, dataWord[enableSnmpPosition].ToString());
                    }
                }

                IParameter paramEnableEIP = config.GetParameter("EnableEIP");
                if (paramEnableEIP != null)
                {
                    var attributeEnableEIP = paramEnableEIP.GetAttribute("Value");
                    if (attributeEnableEIP != null)
                    {
                        UpdateAttributeStringValue(attributeEnableEIP, dataWord[enableEipPosition].ToString());
                    }
                }

                IParameter paramEnableModbusTCP = config.GetParameter("EnableMbTcp");
                if (paramEnableModbusTCP != null)
                {
                    var attributeEnableModbusTCP = paramEnableModbusTCP.GetAttribute("Value");
                    if (attributeEnableModbusTCP != null)
                    {
                        UpdateAttributeStringValue(attributeEnableModbusTCP, dataWord[enableModbusTcpPosition].ToString());
                    }
                }

                IParameter paramEnableDPWS = config.GetParameter("EnableDPWS");
                if (paramEnableDPWS != null)
                {
                    var attributeEnableDPWS = paramEnableDPWS.GetAttribute("Value");
                    if (attributeEnableDPWS != null)
                    {
                        UpdateAttributeStringValue(attributeEnableDPWS, dataWord[enableDPWSPosition].ToString());
                    }
                }

                
            }

        }
    }
}
