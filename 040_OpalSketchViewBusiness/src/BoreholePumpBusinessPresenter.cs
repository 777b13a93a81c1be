/*
 * Passes every request, initialization and release call straight to
 * SketchViewBaseBusinessPresenter and returns its answer as is; the class keeps no state.
 */
using KernelInterfaces.Techno;
using GUIManager.Presenters;
using GUILibraryInterfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GUIDeviceLibrary.SketchView;

namespace OpalSketchViewBusiness
{
    public class BoreholePumpBusinessPresenter : SketchViewBaseBusinessPresenter
    {
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            return base.TreatCurrentRequest(request);
        }

        /// <summary>
        /// The panel id is forwarded unchanged, and this class does no validation or setup with it
        /// before or after the base call.
        /// </summary>
        public override bool InitializePresenter(string boreHolePumpPanelId)
        {
            return base.InitializePresenter(boreHolePumpPanelId);
        }


        public override bool ReleasePresenter()
        {
            return base.ReleasePresenter();
        }
    }
}
