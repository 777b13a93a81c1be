// Stand-in for the common framework's cause/remedy presenter: the business side of the cause and remedy panel.
using GUIDeviceLibrary.SketchView;

namespace CommonFmkBusinessLib.CauseRemedy
{
    /// <summary>The business presenter of the cause and remedy panel.</summary>
    public partial class CauseRemedyBusinessPresenter : SketchViewBaseBusinessPresenter
    {
    }
}
