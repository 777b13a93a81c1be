/*
 * Selects the DNS configuration for the advanced board and supplies its 82-byte section buffer and
 * advanced header and data offsets. Encoding and decoding are left to the base DNS class, which
 * reads from whichever configuration GetConfiguration returns.
 */
using EtherNet.EtherNet;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

namespace EtherNet.AdvancedEtherNet
{
    public  class AdvancedDNS : global::EtherNet.EtherNet.DNS
    {
        #region Properties

        
        protected override byte[] Data

        {
            get
            {
                if (data == null)
                {
                    // Created lazily on first access and kept for the life of the object.
                    data = new byte[82];
                }

                return data;
            }
        }

        protected override ushort HeaderIndex { get
        {
            return EtherNetConfConstants.DNS_Advanced_HeaderIndex;
        }
        }

        protected override ushort DataIndex { get
        {
            return EtherNetConfConstants.DNS_Advanced_DataIndex;
        }
        }

        #endregion Properties

        public AdvancedDNS(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType) : base(deviceParametersModel, etherNetConfConstants, advancedBoardType)
        {
        }

        protected override IConfiguration GetConfiguration()
        {
            // Embedded and Option boards each map to their own configuration; any other board type
            // falls back to the base choice.
            if (AdvancedBoardType == AdvancedBoardType.Embedded)
            {
                return deviceParametersModel.GetConfiguration("AdvanceDNS");
            }
            else if (AdvancedBoardType == AdvancedBoardType.Option)
            {
                return deviceParametersModel.GetConfiguration("OptionDNS");
            }
            return base.GetConfiguration();
        }

    }
}
