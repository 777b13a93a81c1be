/*
 * Restricts firmware update support to devices whose working physical protocol, as reported by the
 * protocols manager, equals one of three fixed identifiers; with no protocols manager, firmware
 * update is reported as unsupported.
 */
using System.Reflection;
using CommonDtmPresenter.FirmwareUpdate;

namespace OpalDriveFunctionServices.FirmwareUpdate
{
    [Obfuscation]
    public class OpalFirmwareUpdatePresenter: FirmwareUpdateLauncherPresenter
    {
        protected override bool IsProtocolSupportsFirmwareUpdate()
        {
            return (_deviceBrick.ProtocolsManager != null && (_deviceBrick.ProtocolsManager.GetWorkingPhysicalProtocol().Equals("59629a41-285f-11db-a98b-0800200c9a66") 
             || _deviceBrick.ProtocolsManager.GetWorkingPhysicalProtocol().Equals("6cd80f51-019d-4e60-aeac-b10144943b4b") || _deviceBrick.ProtocolsManager.GetWorkingPhysicalProtocol().Equals("59629a40-285f-11db-a98b-0800200c9a66")));

        }
    }
}
