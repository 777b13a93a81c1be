using OpalParametersManager;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Architecture;

namespace OpalSystemServices.ServiceHelper
{
    /// <summary>The device name that the environment shows (project information).</summary>
    public class DeviceNameDataHandler
    {
        private const string DeviceNamePath = "MDL#Environment|CFG#ProjectInformation|ATB#DeviceName";

        private readonly DeviceBrick systemDevice;

        public DeviceNameDataHandler(DeviceBrick systemDevice)
        {
            this.systemDevice = systemDevice;
        }

        /// <summary>
        /// The environment takes the name given; for an empty name, each drive's parameters manager gives the name its
        /// model holds (PAN0-PAN7).
        /// </summary>
        public void UpdateDeviceNameToEnvModel(string deviceName)
        {
            if (systemDevice == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(deviceName))
            {
                foreach (IDeviceBrick device in systemDevice.SubDevices.Values)
                {
                    (device.ParametersManager as OpalParametersManagerPort)?.UpdateDeviceNameToEnvModel();
                }
                return;
            }
            IAttribute deviceNameAttribute = systemDevice.ExtraDataParametersManager?.GetAttribute(DeviceNamePath);
            deviceNameAttribute?.ChangeFrom(this, deviceName, true);
        }
    }

    /// <summary>The requests that the parameter editing services hand on: the device name typed by the user.</summary>
    public class ActionRequestHandler : DeviceNameDataHandler
    {
        public ActionRequestHandler(DeviceBrick systemDevice)
            : base(systemDevice)
        {
        }
    }
}
