/*
 * Same generic Ethernet diagnostics panel, but "ResetCounters" deletes a different counter file;
 * only GetFilePath is overridden, so linking, value loading and request handling are all
 * inherited.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;
using GUIDeviceLibrary.SketchView;
using RENLAVO.SysDev.Architecture;
using RENLAVO.ProtMgr.Architecture;

namespace OpalDrivePanelPresenters.Diagnostic
{
    public class OptionGenericEthernetPresenter : GenericEthernetPresenter
    {
        protected override string GetFilePath()
        {
            // DeleteFile uses this path when the inherited TreatCurrentRequest handles a
            // ResetCounters action.
            const string Path_IpDiagnosticCounter = "Proc:/Mod/Diag/A/ADV/UAP0/DiagBasic0.bin";
            return Path_IpDiagnosticCounter;
        }

       
    }
}
