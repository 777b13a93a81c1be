/*
 * Fits the IP address management section to the advanced board: a 66-byte buffer, advanced header
 * and data offsets, and, for Option boards, a different id for the address-assignment-mode
 * parameter. The base IPAM class does the rest.
 */
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

using EtherNet.EtherNet;

namespace EtherNet.AdvancedEtherNet
{
    public class AdvancedIpam : global::EtherNet.EtherNet.IPAM
    {
        protected override byte[] Data
        {
            get
            {
                if (data == null)
                {
                    // Allocated on first access and reused.
                    data = new byte[66];
                }

                return data;
            }
        }

        protected override ushort HeaderIndex { get
        {
            return EtherNetConfConstants.IPAM_Advanced_HeaderIndex;
        }
        }

        protected override ushort DataIndex { get
        {
            return EtherNetConfConstants.IPAM_Advanced_DataIndex;
        }
        }

        public AdvancedIpam(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType) : base(deviceParametersModel,etherNetConfConstants, advancedBoardType)
        {
        }

        protected override string GetIpAddressAssignmentModeParameterId()
        {
            // Option returns the same id that AdvancedInternetProtocol uses for its IP mode; other
            // board types keep the base id.
            if (AdvancedBoardType == AdvancedBoardType.Option)
            {
                return "IM10";
            }
            return base.GetIpAddressAssignmentModeParameterId();
        }
    }
}
