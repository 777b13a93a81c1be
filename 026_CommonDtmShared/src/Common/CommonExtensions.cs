/*
 * Finds the top of a device tree by following ParentDevice until it is null or points back at the
 * same device, which then counts as the root.
 */
using RENLAVO.SysDev.Architecture;

namespace CommonDtmShared.Common
{
    public static class CommonExtensions
    {
        public static IDeviceBrick GetRootDevice(this IDeviceBrick deviceBrick)
        {
            IDeviceBrick currentDevice = deviceBrick;

            while (currentDevice.ParentDevice != null && currentDevice.ParentDevice != currentDevice)
            {
                currentDevice = currentDevice.ParentDevice;
            }
            return currentDevice;
        }
    }
}
