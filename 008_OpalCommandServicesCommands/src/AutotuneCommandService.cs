using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using DriveTransportServices;
using DriveTransportServices.DriveTransportTypes;

namespace OpalCommandServices.Commands
{
    /// <summary>
    /// This service requests for NERA device the autotune function (if supported).
    /// </summary>
    public class AutotuneCommandService : OpalCommandBaseService, IAsynchronousServiceLauncher
    {
        /// <summary>
        /// The service key.
        /// Should be used in ArchitectureLayer.Services.IServicesManager.GetService.
        /// </summary>
        public const string ServiceId = "AutotuneCommandService";
        /// <summary>
        /// Name of the device's own asynchronous service; it is distinct from ServiceId, which keys
        /// this command service.
        /// </summary>
        private const string AutotuneService = "AutotuneLauncher";

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="serviceOwner">Service owner.</param>
        public AutotuneCommandService(IArchitectureElement serviceOwner): base(ServiceId, serviceOwner)
        {

        }

        /// <summary>
        /// Starts the autotune service of the device if it exists.
        /// </summary>
        /// <param name="arguments">Not used.</param>
        protected override object[] DoExecute(params object[] arguments)
        {
            // A missing device brick or an absent autotune service silently skips the launch, and
            // null is returned either way.
            if (DeviceBrick != null && DeviceBrick.AsynchronousServiceExists(AutotuneService))
            {
                // Start autotune service !!!!!
                DeviceBrick.ExecuteAsynchronousDeviceService(AutotuneService, this, null);
            }
            // Nothing waits for the autotune to finish; the completion callback below is empty.
            return null;
        }

        #region IAsynchronousServiceLauncher Membres
        /// <summary>
        /// Not used.
        /// </summary>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner autoTuneOwner, object[] result)
        {
        }

        #endregion
    }
}
