/*
 * Declares the holdup time section as a 2-byte buffer at the advanced header and data offsets. It
 * adds no encoding or decoding of its own, so mapping to the model is left to EtherNetSection.
 */
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;

using EtherNet.EtherNet;

namespace EtherNet.AdvancedEtherNet
{
    public class HoldupTime : EtherNetSection
    {
        #region Properties

        protected override byte[] Data
        {
            get
            {
                if (data == null)
                {
                    // Two bytes, allocated on first read and reused.
                    data = new byte[2];
                }

                return data;
            }
        }

        protected override ushort HeaderIndex { get
        {
            return EtherNetConfConstants.HoldupTime_Advanced_HeaderIndex;
        }
        }

        protected override ushort DataIndex { get
        {
            return EtherNetConfConstants.HoldupTime_Advanced_DataIndex;
        }
        }

        #endregion Properties

        public HoldupTime(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType) : base(deviceParametersModel, etherNetConfConstants, advancedBoardType)
        {
        }
    }
}
