/*
 * Releases command of the drive. When the device is reachable and synchronized, it sends an unlock
 * request and, on success, clears the shared command-active flag and the forced-local attribute
 * that the background service maintains. It returns a single boolean that is true only when the
 * unlock succeeds.
 */
using System;
using System.Globalization;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace OpalCommandServices.Commands
{
    /// <summary>
    /// Disconnect service for Opal.
    /// </summary>
    public class OpalDisconnectCommandService : OpalCommandBaseService
    {
        /// <summary>
        /// The service key.
        /// Should be used in ArchitectureLayer.Services.IServicesManager.GetService.
        /// </summary>
        public const string ServiceId = "DisconnectCommandService";
        /// <summary>
        /// The protocols manager comes from the owning device brick, while the forced-local
        /// attribute comes from the parent device's extra data parameters manager.
        /// </summary>
        private readonly IDeviceBrick _currentDevice;
        private IAttribute forcedLocalAttrib;
        private readonly IProtocolsManagerPort _protocolsManager;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="serviceOwner"></param>
        public OpalDisconnectCommandService(IArchitectureElement serviceOwner):
            base (ServiceId, serviceOwner)
        {
            IDeviceBrick device = serviceOwner as IDeviceBrick;
            if (device != null)
            {
                _currentDevice = device;
            }
            _protocolsManager = _currentDevice.ProtocolsManager;

            var port = DeviceBrick.ParentDevice.ExtraDataParametersManager;

            if (port != null)
            {
                var environmentModel = port.GetModel("Environment");
                // Stays null without an extra data parameters manager; a successful unlock then
                // skips clearing it.
                forcedLocalAttrib = environmentModel.GetConfiguration("ATVCommandState").GetParameter("State_LocalForcingActive").GetAttribute("command.state");
            }
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            // IsOnline requires the Synchronized attribute of the parent system device to read
            // YES; all three conditions must hold before unlocking.
            if (_protocolsManager != null && !_protocolsManager.IsInTimeout() && IsOnline())
            {
                object[] results = _protocolsManager.ExecuteCommunicationService("UnlockDevice", null);
                // A true first entry means the unlock succeeded; if the service tool cannot be
                // obtained, the flags are left as they are but true is still returned.
                if (results != null && (bool)results[0])
                {
                    if (ServiceTool != null)
                    {
                        ServiceTool.IsCommandActive = false;
                        forcedLocalAttrib?.ChangeFrom(this, false, true);
                    }
                    return new object[] { true };
                }
            }
            else
            {
                // Reached when a precondition fails; a failed unlock skips this branch, and both
                // paths end in the false result below.
                string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetProtocolManager, GetType().FullName, _FunctionNameDoExecute);
            }
            // A skipped or failed unlock reports false.
            return new object[] { false };
        }
    }
}
