/*
 * Declares the protocol options section as a 2-byte buffer at the advanced header and data
 * offsets. It has no encoding, decoding or configuration lookup of its own and relies on
 * EtherNetSection for them.
 */
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using EtherNet.EtherNet;

namespace EtherNet.AdvancedEtherNet
{
    public class ProtcolOptions : EtherNetSection
    {
        #region Properties

        protected override byte[] Data
        {
            get
            {
                if (data == null)
                {
                    // Allocated lazily once and reused.
                    data = new byte[2];
                }

                return data;
            }
        }

        protected override ushort HeaderIndex { get
        {
            return EtherNetConfConstants.ProtocolOption_Advanced_HeaderIndex;
        }
        }

        protected override ushort DataIndex { get
        {
            return EtherNetConfConstants.ProtocolOption_Advanced_DataIndex;
        }
        }

        #endregion Properties

        public ProtcolOptions(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType) : base(deviceParametersModel, etherNetConfConstants, advancedBoardType)
        {
        }
    }
}
