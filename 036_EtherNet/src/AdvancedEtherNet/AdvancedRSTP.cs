/*
 * Fits the RSTP section to the advanced board: a 30-byte buffer, advanced header and data offsets,
 * and a configuration chosen by board type. The constructor also takes a panel string and stores
 * it in RstpSupportedPanel.
 */
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using EtherNet.EtherNet;

namespace EtherNet.AdvancedEtherNet
{
    public class AdvancedRSTP : global::EtherNet.EtherNet.RSTP
    {
        #region Properties

        protected override byte[] Data
        {
            get
            {
                if (data == null)
                {
                    // Allocated lazily once and reused.
                    data = new byte[30];
                }

                return data;
            }
        }

        protected override ushort HeaderIndex { get
        {
            return EtherNetConfConstants.RSTP_Advanced_HeaderIndex;
        }
        }

        protected override ushort DataIndex { get
        {
            return EtherNetConfConstants.RSTP_Advanced_DataIndex;
        }
        }

        #endregion Properties

        public AdvancedRSTP(IModel deviceParametersModel, string supportRstpPanel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType) : base(deviceParametersModel, etherNetConfConstants, advancedBoardType)
        {
            // Assigned after the base constructor has finished, so this value is not set during
            // base construction.
            RstpSupportedPanel = supportRstpPanel;
        }

        protected override IConfiguration GetConfiguration()
        {
            // Embedded and Option boards use their own RSTP configurations; other board types get
            // the base configuration.
            if (AdvancedBoardType == AdvancedBoardType.Embedded)
            {
                return deviceParametersModel.GetConfiguration("RSTP");
            }
            else if (AdvancedBoardType == AdvancedBoardType.Option)
            {
                return deviceParametersModel.GetConfiguration("RSTPOption");
            }
            return base.GetConfiguration();
        }
    }
}
