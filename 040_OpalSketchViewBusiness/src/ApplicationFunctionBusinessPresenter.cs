/*
 * A stateless subclass of SketchViewBaseBusinessPresenter whose overrides each call the base
 * version with the same argument and return its value, changing nothing.
 */
using KernelInterfaces.Techno;
using GUIManager.Presenters;
using GUILibraryInterfaces;
using Newtonsoft.Json;
using GUIDeviceLibrary.SketchView;

namespace OpalSketchViewBusiness
{
    public class ApplicationFunctionBusinessPresenter : SketchViewBaseBusinessPresenter
    {
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            return base.TreatCurrentRequest(request);
        }

        public override bool InitializePresenter(string applicativesPanelId)
        {
            return base.InitializePresenter(applicativesPanelId);
        }
        /// <summary>
        /// Release is delegated too, so any cleanup and its returned flag belong entirely to the
        /// base; this class has no state of its own to free.
        /// </summary>
        public override bool ReleasePresenter()
        {
            return base.ReleasePresenter();
        }
    }
}
