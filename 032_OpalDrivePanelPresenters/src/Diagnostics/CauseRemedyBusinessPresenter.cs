/*
 * Replaces the base cause-and-remedy presenter's behaviour with no-ops: requests get a null
 * response, and initialization and release report success without calling the base class.
 */
using KernelInterfaces.Techno;

namespace OpalDrivePanelPresenters.Diagnostics
{
    public class CauseRemedyBusinessPresenter : CommonFmkBusinessLib.CauseRemedy.CauseRemedyBusinessPresenter
    {
        /// <Summary>
        /// Treats the request.
        /// </Summary>
        /// <param name="request">The request.</param>
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            return null;
        }


        public override bool InitializePresenter(string m_panelId)
        {
            return true;
        }


        public override bool ReleasePresenter()
        {
            return true;
        }
    }
}
