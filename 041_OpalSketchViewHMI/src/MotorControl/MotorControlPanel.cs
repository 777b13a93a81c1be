using GUILibraryInterfaces.UIPresenter;
using HMIDeviceLibrary.SketchView;

namespace OpalSketchViewHMI.MotorControl
{
    /// <summary>
    /// The motor control panel: its HMI presenter asks the panel's business presenter for information and actions.
    /// </summary>
    public class MotorControlPanel : SketchViewBase
    {
        public override HMIPresenter CreateHMIPresenter(string id)
        {
            SketchViewPresenter = new MotorControlHMIPresenter(id, this);
            return SketchViewPresenter;
        }
    }
}
