/*
 * Holds no fields and adds no logic of its own: each of its three overrides forwards its argument
 * to SketchViewBaseBusinessPresenter and returns that result unchanged.
 */
using KernelInterfaces.Techno;
using GUIManager.Presenters;
using GUILibraryInterfaces;
using Newtonsoft.Json;
using GUIDeviceLibrary.SketchView;

namespace OpalSketchViewBusiness
{
    public class AdvanceSleepCheckingBusinessPresenter : SketchViewBaseBusinessPresenter
    {
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            return base.TreatCurrentRequest(request);
        }

        /// <summary>
        /// The panel id reaches the base untouched, so the returned success flag is exactly the one
        /// the base reports.
        /// </summary>
        public override bool InitializePresenter(string sleepChkPanelId)
        {
            return base.InitializePresenter(sleepChkPanelId);
        }

        public override bool ReleasePresenter()
        {
            return base.ReleasePresenter();
        }
    }
}
