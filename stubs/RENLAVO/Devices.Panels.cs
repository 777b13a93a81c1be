// Stand-in for the frame's device bricks as presenters use them: a device's id and a device outside the topology.
using System.Collections.Generic;

namespace RENLAVO.SysDev.Architecture
{
    public partial class DeviceBrick
    {
        /// <summary>A device that no device description names: no kernel, no parent, no sub-device.</summary>
        public DeviceBrick()
        {
            SubDevices = new Dictionary<string, IDeviceBrick>();
        }

        /// <summary>The device's id in the topology ("DEV#Drive").</summary>
        public string DeviceId
        {
            get { return Id; }
        }
    }
}
