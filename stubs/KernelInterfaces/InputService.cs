// Stand-in for the kernel's inter-process input service: a device service that the FDT host calls with its own arguments.
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace KernelInterfaces.InterProcess
{
    /// <summary>
    /// A device service run for the host: the host's arguments are decoded, the service runs on them and its result
    /// is encoded for the host.
    /// </summary>
    public abstract partial class InputService : SynchronousService
    {
        protected InputService(string serviceId, DeviceBrick serviceOwner)
            : base(serviceId, serviceOwner)
        {
        }

        protected abstract object[] DecodeParameters(object[] parameters);

        protected abstract object[] ExecuteService(object[] parameters);

        protected abstract object[] EncodeResult(object[] parameters);

        protected override object[] DoExecute(params object[] arguments)
        {
            return EncodeResult(ExecuteService(DecodeParameters(arguments)));
        }
    }
}
