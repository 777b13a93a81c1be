/*
 * A synchronous service that reports whether the drive is in an expected state. DoExecute looks up
 * the drive's RAM configuration through the kernel. When that configuration is found,
 * CheckDriveState reads the HMIS status through a DeviceStatusHandler built from the owning device
 * and its parent system device. The answer is true only for the NST or NLP values. The returned
 * array holds one element: false when there are no arguments, and true when no RAM configuration
 * is found.
 */
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Configurations;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Services;
using CommonDtmShared;
using static OpalDeviceServicesV1.Common.OpalParameterEnums;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Model;

namespace OpalSystemServices.Common
{
    public class SynchronizeDriveStateService : SynchronousService
    {
        private const string ServiceId = "SynchronizeStatesDriveService";
        private const string ModelPath = "OPAL#DEV#Drive#DeviceModule.CD.ParameterModel";
        private const string DeviceParameters = "DeviceParameters";
        
        private const string Ram = "RAM";
        private const string Value = "Value";

        private const string HmiStatusParameterName = "HMIS";

        private IConfiguration _ramConfiguration;
        private readonly IDeviceBrick _deviceBrick;
        private readonly SystemDeviceBrick _systemDeviceBrick;

        public SynchronizeDriveStateService(IServiceOwner serviceOwner)
            : base(ServiceId, serviceOwner)
        {
            // Null when the owner is not a DeviceBrick; the system device then stays null as well.
            _deviceBrick = serviceOwner as DeviceBrick;
            if (_deviceBrick != null)
            {
                var systemDevice = _deviceBrick.ParentDevice as SystemDeviceBrick;
                if (systemDevice != null)
                {
                    _systemDeviceBrick = systemDevice;
                }
            }
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            // The argument values are never read; only whether any are present matters.
            if (arguments == null || arguments.Length == 0) 
            {
                return new object[] { false };
            }

            // Every step of the lookup is null-conditional, so a missing kernel, brick, model or
            // configuration ends in a null _ramConfiguration instead of an exception.
            var drivekDefinitionConfigurationBrick = this?.kernel?.ElementsProvider?.GetElement<ParametersManagerBrick>(ModelPath);

            var configurationModel = drivekDefinitionConfigurationBrick?.GetModel(DeviceParameters);
            // Kept in a field but replaced on every call.
            _ramConfiguration = configurationModel?.GetConfiguration(Ram);

            var isDeviceInExpectedState = true;
            // Without a RAM configuration the drive is reported as being in the expected state by
            // default.
            if (arguments.Length >= 1 && _ramConfiguration != null)
            {
                isDeviceInExpectedState = CheckDriveState(_ramConfiguration);
            }

            return new object[] { isDeviceInExpectedState };
        }

        private bool CheckDriveState(IConfiguration ramConfiguration)
        {
            var setDeviceInExpectedState = false;

            var deviceStatusHandler = new DeviceStatusHandler(_deviceBrick, _systemDeviceBrick);
            var hmiStatus = deviceStatusHandler?.ReadHmisParameter();
            // The HMIS value is compared with the two enum members cast to ushort; a null read or
            // any other status gives false.
            if (hmiStatus == (ushort)HMIS_PARAMETER_VALUES.NST || hmiStatus == (ushort)HMIS_PARAMETER_VALUES.NLP)
            {
                setDeviceInExpectedState = true;
            }
            return setDeviceInExpectedState;
        }
    }
}
