/*
 * Starts and stops the EthernetConfigSignatureService on the owning device as a synchronous
 * service. DoExecute returns a one-element array: false when that service is not registered on the
 * device, otherwise whatever ExecuteAsynchronousDeviceService returns, with this launcher passed
 * as the caller. EndExecute stops the service if it is registered. The completion notification
 * does nothing.
 */
using ArchitectureLayer.Services;
using CommonDtmServices;
using CommonDtmShared;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;


namespace OpalDeviceServicesV1.DeviceConfigurationStateService
{
    public class EthernetConfigSignatureServiceLauncher : SynchronousService, IAsynchronousServiceLauncher
    {
        // The service unique identifier.
        private const string SERVICE_ID = "EthernetConfigSignatureServiceLauncher";

        private readonly IDeviceBrick deviceBrick;
        private const string EthernetConfigSignatureServiceId = "EthernetConfigSignatureService";

        public EthernetConfigSignatureServiceLauncher(string serviceId, IServiceOwner serviceOwner) :
            base(serviceId, serviceOwner)
        {
            // deviceBrick is null when the owner is not an IDeviceBrick; DoExecute and EndExecute
            // dereference it.
            deviceBrick = serviceOwner as IDeviceBrick;
        }

        public EthernetConfigSignatureServiceLauncher(IServiceOwner serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            deviceBrick = serviceOwner as IDeviceBrick;
        }
        /// <summary>
        /// This method execute the checks to whether Embedded and Option Ethernet Signature are different
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            // The default false remains the result when the asynchronous service is not
            // registered.
            object[] result = { false };
            if (deviceBrick.AsynchronousServiceExists(EthernetConfigSignatureServiceId))
            {
                result[0] = deviceBrick.ExecuteAsynchronousDeviceService(EthernetConfigSignatureServiceId, this, null);
            }

            return result;
        }

        public override void EndExecute()
        {
            if (deviceBrick.AsynchronousServiceExists(EthernetConfigSignatureServiceId))
            {
                deviceBrick.StopAsynchronousDeviceService(EthernetConfigSignatureServiceId);
            }
        }

        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner ethernetConfigOwner, object[] result)
        {
        }

    }
}
