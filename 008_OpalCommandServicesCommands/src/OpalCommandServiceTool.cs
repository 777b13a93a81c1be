using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;

namespace OpalCommandServices.Commands
{
    /// <summary>
    /// Service tool supply by NERA device linked to the command layer for every kernel.
    /// </summary>
    public class OpalCommandServiceTool : IAccessible
    {
        
        /// <summary>
        /// Elements provider key of the drive device brick whose protocol manager carries the
        /// commands.
        /// </summary>
        private const string NeraDeviceBrickId = "OPAL#DEV#Drive#DeviceModule.DD.Device";
        /// <summary>
        /// <para>Error message used in service error.</para>
        /// </summary>
        public const string _ErrorMsgCanNotGetProtocolManager = "{0}-{1} : can not get protocol manager.";
        /// <summary>
        /// Cached after the first successful lookup and reused for the life of this tool.
        /// </summary>
        private IProtocolsManagerPort protocolManager;

        /// <summary>
        /// <para>Send a new order to run.</para>
        /// </summary>
        public bool RunOrder
        {
            get;
            set;
        }

        /// <summary>
        /// <para>Forced local is active.</para>
        /// </summary>
        public bool IsCommandActive
        {
            get;
            set;
        }

        /// <summary>
        /// <para>Send a new order to reset.</para>
        /// </summary>
        public bool ResetOrder
        {
            get;
            set;
        }

        /// <summary>
        /// <para>Send a new order to reverse.</para>
        /// </summary>
        public bool ReverseOrder
        {
            get;
            set;
        }

        /// <summary>
        /// <para>The protocols manager of the drive device.</para>
        /// </summary>
        /// <param name="kernel">The kernel.</param>
        public IProtocolsManagerPort GetProtocolsManager(IKernel kernel)
        {
            // Returns null while the drive device brick is not registered, and retries on the next
            // call.
            if(protocolManager == null && kernel.ElementsProvider.ContainsElement(NeraDeviceBrickId))
            {
                DeviceBrick device = kernel.ElementsProvider.GetElement<DeviceBrick>(NeraDeviceBrickId);
                protocolManager = device.ProtocolManager;
            }
            return protocolManager; 
        }
    }
}
