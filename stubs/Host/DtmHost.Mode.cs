// Stand-in for the DTM frame's modes: going online activates the devices' protocols.
using KernelInterfaces.Architecture;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;

namespace Host
{
    public partial class DtmHost
    {
        /// <summary>Sets the DTM's mode; online (and topology update) the frame activates every device's protocol.</summary>
        public void SetMode(DtmMode mode)
        {
            Kernel.DtmMode = mode;
            foreach (DeviceBrick device in Kernel.ElementsProvider.GetElements<DeviceBrick>())
            {
                if (device.ProtocolsManager is ProtocolsManagerPort port)
                {
                    port.Active = mode == DtmMode.Online || mode == DtmMode.TopologyUpdate;
                }
            }
        }
    }
}
