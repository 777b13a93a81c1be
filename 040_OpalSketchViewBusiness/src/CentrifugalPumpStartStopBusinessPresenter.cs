/*
 * Presenter that adds no state or logic of its own: request handling, initialization with a panel
 * id and release all go unchanged to SketchViewBaseBusinessPresenter.
 */
using System;
using GUIDeviceLibrary.SketchView;

namespace OpalSketchViewBusiness
{
    public class CentrifugalPumpStartStopBusinessPresenter : SketchViewBaseBusinessPresenter
    {
        public override KernelInterfaces.Techno.UiResponseMessage TreatCurrentRequest(KernelInterfaces.Techno.UiRequestMessage request)
        {
            return base.TreatCurrentRequest(request);
        }

        public override bool InitializePresenter(String pumpStartStopPanelId)
        {
            // The success flag is whatever the base reports for this panel id.
            return base.InitializePresenter(pumpStartStopPanelId);
        }

        public override bool ReleasePresenter()
        {
            return base.ReleasePresenter();
        }
    }
}
