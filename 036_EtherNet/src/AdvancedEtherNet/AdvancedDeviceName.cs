/*
 * Supplies the device name section for the advanced board: a 64-byte buffer, the advanced header
 * and data offsets, and the configuration that holds the name. Encoding and decoding stay in the
 * base DeviceName class, which reads from whatever GetConfiguration returns.
 */
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

using EtherNet.EtherNet;

namespace EtherNet.AdvancedEtherNet
{
    public  class AdvancedDeviceName : global::EtherNet.EtherNet.DeviceName
    {
        protected override byte[] Data
        {
            get
            {
                if (data == null)
                {
                    // Allocated on the first read and reused afterward.
                    data = new byte[64];
                }

                return data;
            }
        }

        protected override ushort HeaderIndex { get
        {
            return EtherNetConfConstants.DeviceName_Advanced_HeaderIndex;
        }
        }

        protected override ushort DataIndex { get
        {
            return EtherNetConfConstants.DeviceName_Advanced_DataIndex;
        }
        }

        public AdvancedDeviceName(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType) : base(deviceParametersModel, etherNetConfConstants, advancedBoardType)
        {
        }

        protected override IConfiguration GetConfiguration()
        {
            // Embedded and Option use the same generic information configurations as
            // AdvancedMasterIP; other board types keep the base choice.
            if (AdvancedBoardType == AdvancedBoardType.Embedded)
            {
                return deviceParametersModel.GetConfiguration("GenericInformationAdvanced");
            }
            else if (AdvancedBoardType == AdvancedBoardType.Option)
            {
                return deviceParametersModel.GetConfiguration("GenericInformationOption");
            }
            else
            {
                return base.GetConfiguration();
            }
            

        }

    }
}
