/*
 * Presenter that forwards request handling, initialization and release to
 * SketchViewBaseBusinessPresenter, adding no fields, checks or message types of its own.
 */
using System;
using GUIDeviceLibrary.SketchView;

namespace OpalSketchViewBusiness
{
    public class FunctionBlocksBusinessPresenter : SketchViewBaseBusinessPresenter
    {
        public override KernelInterfaces.Techno.UiResponseMessage TreatCurrentRequest(KernelInterfaces.Techno.UiRequestMessage request)
        {
            return base.TreatCurrentRequest(request);
        }

        public override bool InitializePresenter(String functionBlockPanelId)
        {
            // The base's result for this panel id is returned as is.
            return base.InitializePresenter(functionBlockPanelId);
        }

        public override bool ReleasePresenter()
        {
            return base.ReleasePresenter();
        }
    }
}
