// Stand-in for the GUI device library's sketch view presenters: a business presenter that knows the DTM's online state.
using ArchitectureLayer.Architecture;
using GUIManager.Presenters;
using KernelInterfaces.Techno;
using ParametersManager.Valorizations.Attributes;
using UIMessagesLibrary.UISpecificMessages;

namespace GUIDeviceLibrary.SketchView
{
    /// <summary>
    /// The business presenter of a sketch view. It knows whether the DTM is online (the system's Synchronized state is
    /// "YES") and answers "IsPS3FDT" (the DTM runs in its frame through FDT).
    /// </summary>
    public partial class SketchViewBaseBusinessPresenter : BaseBusinessPresenter
    {
        private const string SystemExtraData = "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|";
        private const string SynchronizedPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
        private const string IsPS3FdtPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsPS3Fdt";

        protected bool IsOnline
        {
            get { return SystemState(SynchronizedPath)?.AsString() == "YES"; }
        }

        protected override UiResponseMessage GetInfoIdValue(string infoId)
        {
            if (infoId == "IsPS3FDT")
            {
                return new GetInfoRsp(panelId) { InfoId = infoId, Value = SystemState(IsPS3FdtPath)?.AsBoolean() ?? false };
            }
            return base.GetInfoIdValue(infoId);
        }

        private IAttribute SystemState(string path)
        {
            IKernel dtm = Kernel;
            return dtm?.ElementsProvider.GetElement(dtm.DomainId + SystemExtraData + path) as IAttribute;
        }
    }
}
