/*
 * Works purely as a pass-through: the three overrides call their SketchViewBaseBusinessPresenter
 * counterparts with identical arguments and hand back the results, holding no fields.
 */
using KernelInterfaces.Techno;
using GUIManager.Presenters;
using GUILibraryInterfaces;
using Newtonsoft.Json;
using GUIDeviceLibrary.SketchView;

namespace OpalSketchViewBusiness
{
    public class InletPressureProtectionBusinessPresenter : SketchViewBaseBusinessPresenter
    {
        /// <summary>
        /// The response is the base's own object, returned without inspection or change, so the
        /// reply is the same as the base would give.
        /// </summary>
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            return base.TreatCurrentRequest(request);
        }

        public override bool InitializePresenter(string inletPressurePanelId)
        {
            return base.InitializePresenter(inletPressurePanelId);
        }

        public override bool ReleasePresenter()
        {
            return base.ReleasePresenter();
        }
    }
}
