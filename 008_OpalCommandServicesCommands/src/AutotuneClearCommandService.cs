using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using DriveTransportServices;
using DriveTransportServices.DriveTransportTypes;

namespace OpalCommandServices.Commands
{
    /// <summary>
    /// This service requests for NERA device the autotune clear function (if supported).
    /// </summary>
    public class AutotuneClearCommandService : OpalCommandBaseService, IAsynchronousServiceLauncher
    {
         /// <summary>
        /// The service key.
        /// Should be used in ArchitectureLayer.Services.IServicesManager.GetService.
        /// </summary>
        public const string ServiceId = "AutotuneClearCommandService";
        /// <summary>
        /// Name of the device's own asynchronous service, looked up on the device brick; it differs
        /// from ServiceId, which is the key of this command service.
        /// </summary>
        private const string AutotuneService = "AutoTuneClearLauncher";

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="serviceOwner">Service owner.</param>
        public AutotuneClearCommandService(IArchitectureElement serviceOwner): base(ServiceId, serviceOwner)
        {

        }

        /// <summary>
        /// Starts the autotune clear service of the device if it exists.
        /// </summary>
        /// <param name="arguments">Not used.</param>
        protected override object[] DoExecute(params object[] arguments)
        {
            // With no device brick, or a device without this service, nothing is started and the
            // call still returns null, so callers cannot tell a skipped request from a started
            // one.
            if (DeviceBrick != null && DeviceBrick.AsynchronousServiceExists(AutotuneService))
            {
                // Start autotune service !!!!!
                DeviceBrick.ExecuteAsynchronousDeviceService(AutotuneService, this, null);
            }
            // The launch is asynchronous; completion arrives through
            // NotifyAsynchronousServiceExecutionFinished, which ignores it.
            return null;
        }

        #region IAsynchronousServiceLauncher Membres
        /// <summary>
        /// Not used.
        /// </summary>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner m_owner, object[] result)
        {
        }

        #endregion
    }
}
