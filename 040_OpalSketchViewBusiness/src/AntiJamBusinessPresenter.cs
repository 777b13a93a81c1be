/*
 * Overrides request handling, initialization and release only to pass each call through to
 * SketchViewBaseBusinessPresenter, so its behavior is exactly that of the base class.
 */
using KernelInterfaces.Techno;
using GUIManager.Presenters;
using GUILibraryInterfaces;
using Newtonsoft.Json;
using GUIDeviceLibrary.SketchView;

namespace OpalSketchViewBusiness
{
    public class AntiJamBusinessPresenter : SketchViewBaseBusinessPresenter
    {
        /// <summary>
        /// Request and response travel through unaltered; any routing or reply content comes from
        /// the base implementation.
        /// </summary>
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            return base.TreatCurrentRequest(request);
        }

        public override bool InitializePresenter(string antiJamPanelId)
        {
            return base.InitializePresenter(antiJamPanelId);
        }

        public override bool ReleasePresenter()
        {
            return base.ReleasePresenter();
        }
    }
}
