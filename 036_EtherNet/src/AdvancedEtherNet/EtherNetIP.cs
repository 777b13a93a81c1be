/*
 * Declares the EtherNet/IP section with no overrides, so its buffer, offsets and encoding all come
 * from the EtherNetSection base.
 */
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

using EtherNet.EtherNet;

namespace EtherNet.AdvancedEtherNet
{
    public class EtherNetIP : EtherNetSection
    {
        public EtherNetIP(IModel deviceParametersModel, EtherNetConfConstants etherNetConfConstants, AdvancedBoardType advancedBoardType) : base(deviceParametersModel, etherNetConfConstants, advancedBoardType)
        {
        }
    }
}
