/*
 * Declares the LLDP section as a 24-byte buffer at the advanced header and data offsets. It has no
 * configuration selection or encoding of its own; everything else comes from EtherNetSection.
 */
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using EtherNet.EtherNet;


namespace EtherNet.AdvancedEtherNet
{
    public class LLDP : EtherNetSection
    {
        #region Properties

        public LLDP(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType) : base(deviceParametersModel, etherNetConfConstants, advancedBoardType)
        {
        }

        protected override byte[] Data
        {
            get
            {
                if (data == null)
                {
                    // Allocated once on first access and kept.
                    data = new byte[24];
                }

                return data;
            }
        }

        protected override ushort HeaderIndex { get
        {
            return EtherNetConfConstants.LLDP_Advanced_HeaderIndex;
        }
        }

        protected override ushort DataIndex { get
        {
            return EtherNetConfConstants.LLDP_Advanced_DataIndex;
        }
        }

        #endregion Properties
       

    }
}
