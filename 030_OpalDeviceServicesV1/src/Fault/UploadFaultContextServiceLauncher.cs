/*
 * Starts an asynchronous device service from a synchronous one and reports success at once,
 * without waiting for it to finish. The device given to the constructor is kept so EndExecute can
 * stop that same service.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace OpalDeviceServicesV1.Fault
{
    public class UploadFaultContextServiceLauncher : SynchronousService, IAsynchronousServiceLauncher
    {
        private const string ServiceID = "UploadFaultContexParameterServiceManager";
        private const string UploadFaultContextParamServiceID = "UploadFaultContextParameters";

        private readonly IDeviceBrick _device;

        public UploadFaultContextServiceLauncher(IDeviceBrick serviceOwner) : base(ServiceID, serviceOwner)
        {
            _device = serviceOwner;
        }

        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner updateFaultContextOwner, object[] result)
        {
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            // Fixed at true before the start call, so it reports only that the start was
            // requested.
            var serviceResult = new object[] { true };

            // This launcher is passed as the owner, with no arguments.
            _device.ExecuteAsynchronousDeviceService(UploadFaultContextParamServiceID,
                this,
                null);

            return serviceResult;
        }

        public override void EndExecute()
        {
            // When the service no longer exists, ending skips the stop call.
            if (_device.AsynchronousServiceExists(UploadFaultContextParamServiceID))
            {
                _device.StopAsynchronousDeviceService(UploadFaultContextParamServiceID);
            }
        }
    }
}
