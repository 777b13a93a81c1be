using DriveTransportServices.DriveTransportTypes;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;

namespace CommonDtmShared
{
    /// <summary>
    /// Reads the state of a drive device from the drive itself.
    /// </summary>
    public class DeviceStatusHandler
    {
        private const string ReadParamsNonConsService = "ReadParamsNonCons";

        private readonly IDeviceBrick deviceBrick;
        private readonly IDeviceBrick systemDeviceBrick;

        public DeviceStatusHandler(IDeviceBrick deviceBrick, IDeviceBrick systemDeviceBrick)
        {
            this.deviceBrick = deviceBrick;
            this.systemDeviceBrick = systemDeviceBrick;
        }

        /// <summary>
        /// The drive state (HMIS) read from the drive at the logical address the device model gives the
        /// parameter, through the device's protocol (the system device's when the device has none); null when
        /// the parameter is unknown or the drive does not answer.
        /// </summary>
        public ushort? ReadHmisParameter()
        {
            IParameter hmis = deviceBrick?.ParametersManager?.GetModel("DeviceParameters")?.GetConfiguration("RAM")?.GetParameter("HMIS");
            ushort address;
            if (hmis == null || !ushort.TryParse(hmis.GetProperty("address"), out address))
            {
                return null;
            }

            IProtocolsManagerPort protocolsManager = deviceBrick.ProtocolsManager ?? systemDeviceBrick?.ProtocolsManager;
            if (protocolsManager == null || protocolsManager.IsInTimeout())
            {
                return null;
            }

            object[] result = protocolsManager.ExecuteCommunicationService(ReadParamsNonConsService, new object[] { address });
            var values = result != null && result.Length == 2 && result[0] is bool && (bool)result[0] ? result[1] as ReadParamResult[] : null;
            if (values == null || values.Length != 1)
            {
                return null;
            }
            return (ushort)values[0].value;
        }
    }
}
