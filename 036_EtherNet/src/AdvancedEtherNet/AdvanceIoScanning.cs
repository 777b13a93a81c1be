/*
 * Adapts the IO scanning section of the EtherNet configuration image to the advanced board, with a
 * 130-byte buffer and advanced header and data offsets. Most overrides check AdvancedBoardType and
 * act only for Option boards, where they point at option-specific groups, a parameter numbering
 * that starts at 101 and 151, and a profile parameter. Every other board type defers to the base
 * IoScanning behaviour. Decoding and validation go through the base class unchanged.
 */
using System;
using System.Globalization;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Attributes;
using KernelInterfaces.Techno;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using EtherNet;
using EtherNet.EtherNet;

namespace EtherNet.AdvancedEtherNet
{
    public class AdvanceIoScanning : global::EtherNet.EtherNet.IoScanning
    {
        public AdvanceIoScanning(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType) : base(deviceParametersModel, etherNetConfConstants, advancedBoardType)
        {
        }

        #region Properties

        protected override byte[] Data
        {
            get
            {
                if (data == null)
                {
                    // Allocated once on first read; later reads return the same array, so bytes
                    // filled in persist between calls.
                    data = new byte[130];
                }

                return data;
            }
        }

        protected override ushort HeaderIndex { get
        {
            return EtherNetConfConstants.IoScanParam_Advanced_HeaderIndex;
        }
        }

        protected override ushort DataIndex { get
        {
            return EtherNetConfConstants.IoScanParam_Advanced_DataIndex;
        }
        }

        #endregion Properties

        #region Protected Methods

        protected override IGroup GetGroup(string groupName)
        {
            // The test is exact and case-sensitive. Any name other than "Input", such as "Output",
            // takes the output branch, and a null name throws here.
            if (groupName.Equals("Input"))
            {
                if (AdvancedBoardType == AdvancedBoardType.Option)
                {
                    return deviceParametersModel.GetGroup("InPutAdvanceScanningParameters");
                }
                return base.GetGroup(groupName);

            }
            if (AdvancedBoardType == AdvancedBoardType.Option)
            {
                return deviceParametersModel.GetGroup("OutPutAdvanceScanningParameters");
            }

            return base.GetGroup(groupName);
        }
        public override void GetCorrectInputAndOutputAddress()
        {
            if (AdvancedBoardType == AdvancedBoardType.Option)
            {
                // Option boards number input parameters from 101 and output parameters from 151,
                // which leaves room for 50 inputs before the outputs begin.
                StartInputParamNumber = 101;
                StartOutputParamNumber = 151;
            }
            else
            {
                base.GetCorrectInputAndOutputAddress();
            }
        }


        public override void ChangeIoScanProfile()
        {
            if (AdvancedBoardType == AdvancedBoardType.Option)
            {
                // Under Option the profile attribute is switched to "Custom". The configuration,
                // parameter and attribute lookups are used without null checks.
                var ioConfiguration = deviceParametersModel.GetConfiguration("IOScanningConfigurationOption");
                var ioScanProfileParam = ioConfiguration.GetParameter("ModbusTCPIOAdvanceProfile");
                var attr = ioScanProfileParam.GetAttribute("Value");
                UpdateAttributeStringValue(attr, "Custom");
            }
            else
            {
                base.ChangeIoScanProfile();
            }
        }


        public override TypeOfDatasetChange ValidateDecodeData(ref byte[] uploadedData)
        {
            // Delegates entirely to the base validation and passes the ref array through as it is.
            return base.ValidateDecodeData(ref uploadedData);

        }
        private bool ValidateDecodeIoScanParamValue(IParameter parameter, byte[] ioScanInputParamValue)
        {
            bool hasValueChanged = false;
            if (parameter != null)
            {
                // Returns true only when the attribute exists and its text differs from the
                // decoded number. A null parameter or a missing attribute gives false.
                IExtendedAttribute plcConfAttr = parameter.GetAttribute("105/106UnitySolutionAssemblyProfile");
                // Reads the first two bytes in machine byte order. On a little-endian machine,
                // bytes 0x64 0x00 give 100, which is compared against the attribute as "100".
                ushort str = BitConverter.ToUInt16(ioScanInputParamValue, 0);
                if (plcConfAttr != null)
                {
                    hasValueChanged = !plcConfAttr.AsString().Equals(str.ToString(CultureInfo.InvariantCulture));
                }
            }

            return hasValueChanged;
        }


        #endregion Protected Methods
    }
}
