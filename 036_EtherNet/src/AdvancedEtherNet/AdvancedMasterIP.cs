/*
 * Fits the master IP section to the advanced board with a 20-byte buffer, the advanced header and
 * data offsets and the configuration the base MasterIP class reads. Embedded and Option use the
 * same generic information configurations as AdvancedDeviceName.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;

using EtherNet.EtherNet;

namespace EtherNet.AdvancedEtherNet
{
    public class AdvancedMasterIP : global::EtherNet.EtherNet.MasterIP
    {
        #region Properties

        protected override byte[] Data
        {
            get
            {
                if (data == null)
                {
                    // Allocated on first read and reused afterward.
                    data = new byte[20];
                }

                return data;
            }
        }

        protected override ushort HeaderIndex { get
        {
            return EtherNetConfConstants.MasterIP_Advanced_HeaderIndex;
        }
        }

        protected override ushort DataIndex { get
        {
            return EtherNetConfConstants.MasterIP_Advanced_DataIndex;
        }
        }

        #endregion Properties

        public AdvancedMasterIP(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType) : base(deviceParametersModel, etherNetConfConstants, advancedBoardType)
        {
        }

        protected override IConfiguration GetConfiguration()
        {
            // Board types other than Embedded and Option keep the base configuration.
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
