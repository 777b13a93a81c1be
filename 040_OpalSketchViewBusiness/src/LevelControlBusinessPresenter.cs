/*
 * Adds nothing: everything comes from SketchViewCommonBusinessPresenter unchanged.
 */
using KernelInterfaces.Techno;
using GUIDeviceLibrary.SketchView;
using CommonDtmPresenter.Common;

namespace OpalSketchViewBusiness
{
    public class LevelControlBusinessPresenter : SketchViewCommonBusinessPresenter
    {
    }
}
