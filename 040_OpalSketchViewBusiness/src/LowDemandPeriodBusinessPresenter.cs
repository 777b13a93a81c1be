/*
 * Presenter whose request handling, initialization and release each return
 * SketchViewBaseBusinessPresenter's result unchanged; it has no fields or extra rules.
 */
using System;
using GUIDeviceLibrary.SketchView;

namespace OpalSketchViewBusiness
{
    public class LowDemandPeriodBusinessPresenter : SketchViewBaseBusinessPresenter
    {
        public override KernelInterfaces.Techno.UiResponseMessage TreatCurrentRequest(KernelInterfaces.Techno.UiRequestMessage request)
        {
            return base.TreatCurrentRequest(request);
        }

        public override bool InitializePresenter(String m_panelId)
        {
            // The field-style parameter name is just the argument forwarded to the base.
            return base.InitializePresenter(m_panelId);
        }

        public override bool ReleasePresenter()
        {
            return base.ReleasePresenter();
        }
    }
}
