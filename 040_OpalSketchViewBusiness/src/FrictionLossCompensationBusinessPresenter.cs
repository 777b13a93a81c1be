/*
 * Presenter with no logic of its own; each override hands the request, the panel id or the release
 * call to SketchViewBaseBusinessPresenter and returns its result.
 */
using System;
using GUIDeviceLibrary.SketchView;

namespace OpalSketchViewBusiness
{
    public class FrictionLossCompensationBusinessPresenter : SketchViewBaseBusinessPresenter
    {
        public override KernelInterfaces.Techno.UiResponseMessage TreatCurrentRequest(KernelInterfaces.Techno.UiRequestMessage request)
        {
            return base.TreatCurrentRequest(request);
        }

        public override bool InitializePresenter(String frictionLossPanelId)
        {
            // The success or failure of setup for this panel id comes from the base.
            return base.InitializePresenter(frictionLossPanelId);
        }

        public override bool ReleasePresenter()
        {
            return base.ReleasePresenter();
        }
    }
}
