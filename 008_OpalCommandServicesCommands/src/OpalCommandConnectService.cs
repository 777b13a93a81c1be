/*
 * Takes command of the drive. It checks that the device reports a usable command status, then asks
 * it to lock, and on success marks the shared service tool as command-active so the background
 * service starts publishing the forced-local state. It returns a single boolean that is true only
 * when both requests succeed.
 */
using System.Globalization;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;

namespace OpalCommandServices.Commands
{
    /// <summary>
    /// <para>Service that start the driver to get an mastership on the distant device.</para>
    /// </summary>
    public class OpalCommandConnectService : OpalCommandBaseService
    {
        /// <summary>
        /// <para>The service unique identifier.</para>
        /// </summary>
        public const string ServiceId = "ConnectCommandService";
        /// <summary>
        /// Both stay null when the owner is not an IDeviceBrick, and DoExecute then returns false
        /// without communicating.
        /// </summary>
        private readonly IDeviceBrick _currentDevice;
        private readonly IProtocolsManagerPort _protocolsManager;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="serviceOwner"></param>
        public OpalCommandConnectService(IArchitectureElement serviceOwner)
            : base(ServiceId, serviceOwner)
        {
            IDeviceBrick device = serviceOwner as IDeviceBrick;
            if (device != null)
            {
                _currentDevice = device;
                _protocolsManager = _currentDevice.ProtocolsManager;
            }
        }

        /// <summary>
        /// <para>Execution of the driver start order.</para>
        /// </summary>
        /// <param name="arguments">None.</param>
        protected override object[] DoExecute(params object[] arguments)
        {
            var result = false;
            // Nothing is sent while the protocols manager is missing or in timeout.
            if (_protocolsManager != null && !_protocolsManager.IsInTimeout())
            {
                object[] results = _protocolsManager.ExecuteCommunicationService("GetCommandStatus", null);
                // The first reply entry is read as the success flag; a false status means the lock
                // is never attempted.
                if (results != null && (bool)results[0])
                {
                    results = _protocolsManager.ExecuteCommunicationService("LockDevice", null);
                    if(results != null && (bool)results[0])
                    {
                        // The result is true after a successful lock even if the service tool is
                        // unavailable to record it.
                        result = true;
                        if (ServiceTool != null)
                        {
                            ServiceTool.IsCommandActive = true; 
                        }
                    }
                    else
                    {
                        string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetCommunicationResultData, GetType().FullName, _FunctionNameDoExecute);
                    }
                }
                else
                {
                    string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetCommunicationResultData, GetType().FullName, _FunctionNameDoExecute);
                }
            }
            else
            {
                string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetCommunicationResultData, GetType().FullName, _FunctionNameDoExecute);
            }
            return new object[] { result };
        }
    }
}
