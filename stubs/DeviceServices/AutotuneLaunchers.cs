// Stand-ins for the drive device's autotune services, which no part holds: each sends its request to the drive.
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace DeviceServices
{
    /// <summary>Sends one request to the drive through the owner's protocols manager and returns its answer.</summary>
    public abstract class DriveRequestService : AsynchronousService
    {
        private readonly string request;
        private object[] answer;

        protected DriveRequestService(string serviceId, IDeviceBrick owner, string request)
            : base(serviceId, owner)
        {
            this.request = request;
        }

        protected override void OnRun(params object[] arguments)
        {
            answer = ((IDeviceBrick)ServiceOwner).ProtocolsManager?.ExecuteCommunicationService(request, arguments);
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            return answer;
        }
    }

    public class AutotuneLauncher : DriveRequestService
    {
        public AutotuneLauncher(IDeviceBrick owner) : base("AutotuneLauncher", owner, "Autotune") { }
    }

    public class AutoTuneClearLauncher : DriveRequestService
    {
        public AutoTuneClearLauncher(IDeviceBrick owner) : base("AutoTuneClearLauncher", owner, "ClearAutotune") { }
    }
}
