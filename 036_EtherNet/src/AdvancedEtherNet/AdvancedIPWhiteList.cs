/*
 * Fits the IP white list section to the advanced board with a 422-byte buffer, the advanced header
 * and data offsets and a board-specific configuration. The base IPWhiteList class encodes and
 * decodes the list against the configuration returned here.
 */
using EtherNet.EtherNet;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;


namespace EtherNet.AdvancedEtherNet
{
    public class AdvancedIPWhiteList : global::EtherNet.EtherNet.IPWhiteList
    {
        protected override byte[] Data
        {
            get
            {
                if (data == null)
                {
                    // Allocated once on first read and reused afterward.
                    data = new byte[422];
                }

                return data;
            }
        }

        protected override ushort HeaderIndex { get
        {
            return EtherNetConfConstants.IPWhiteList_Advanced_HeaderIndex;
        }
        }

        protected override ushort DataIndex { get
        {
            return EtherNetConfConstants.IPWhiteList_Advanced_DataIndex;
        }
        }

        public AdvancedIPWhiteList(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType) : base(deviceParametersModel, etherNetConfConstants, advancedBoardType)
        {
        }

        protected override IConfiguration GetConfiguration()
        {
            // Embedded and Option boards have their own white list configurations; other board
            // types fall back to the base choice.
            if (AdvancedBoardType == AdvancedBoardType.Embedded)
            {
                return deviceParametersModel.GetConfiguration("AdvanceWhiteListConfiguration");
            }
            else if (AdvancedBoardType == AdvancedBoardType.Option)
            {
                return deviceParametersModel.GetConfiguration("OptionWhiteListConfiguration");
            }
            else
            {
                return base.GetConfiguration();
            }
            
            
        }
    }
}
