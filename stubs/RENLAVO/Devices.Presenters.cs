// Stand-in for the frame's system device: the notice that a topology has been applied.
using System;

namespace RENLAVO.SysDev.Architecture
{
    public partial class SystemDeviceBrick
    {
        /// <summary>Raised once a topology has been applied (ApplyTopology), after the parameters managers were told.</summary>
        public event Action TopologyApplied;
    }
}
