/*
 * Fits the FDR section to the advanced board with a 132-byte buffer, the advanced header and data
 * offsets and a board-specific configuration. The base FDR class does the encoding and decoding
 * against the configuration returned by this override.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

using EtherNet.EtherNet;

namespace EtherNet.AdvancedEtherNet
{
    public class AdvancedFDR : global::EtherNet.EtherNet.FDR
    {
        #region Properties

        protected override byte[] Data
        {
            get
            {
                if (data == null)
                {
                    // Allocated lazily once and shared by every later read of Data.
                    data = new byte[132];
                }

                return data;
            }
        }

        protected override ushort HeaderIndex
        {
            get
            {
                return EtherNetConfConstants.FDR_Advanced_HeaderIndex;
            }
        }

        protected override ushort DataIndex
        {
            get
            {
                return EtherNetConfConstants.FDR_Advanced_DataIndex;
            }
        }

        #endregion Properties

        public AdvancedFDR(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType) : base(deviceParametersModel, etherNetConfConstants, advancedBoardType)
        {
        }

        #region Private Methods

        protected override IConfiguration GetConfiguration()
        {
            // Embedded and Option each have a dedicated FDR configuration; any other board type
            // gets the base configuration.
            if (AdvancedBoardType == AdvancedBoardType.Embedded)
            {
                return deviceParametersModel.GetConfiguration("AdvanceFDRConfiguration");
            }
            else if (AdvancedBoardType == AdvancedBoardType.Option)
            {
                return deviceParametersModel.GetConfiguration("FDROption");
            }
            return base.GetConfiguration();
        }



        #endregion Private Methods

    }
}
