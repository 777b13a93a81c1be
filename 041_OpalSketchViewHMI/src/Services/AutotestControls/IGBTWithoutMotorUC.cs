using System.Drawing;
using System.Windows.Forms;
using GUILibraryInterfaces.UIPresenter;
using HMIDeviceLibrary.SketchView;

namespace OpalSketchViewHMI.Services.AutotestControls
{
    /// <summary>
    /// The test of the power stage without motor: its launch button is enabled while no test runs.
    /// </summary>
    public class IGBTWithoutMotorUC : SketchViewBase
    {
        private readonly Button launchTestButton = new Button { Text = "Launch test", AutoSize = true, Location = new Point(10, 10) };

        public IGBTWithoutMotorUC()
        {
            Controls.Add(launchTestButton);
        }

        public override HMIPresenter CreateHMIPresenter(string id)
        {
            SketchViewPresenter = new IgbtWoMotorUCPresenter(id, this);
            return SketchViewPresenter;
        }

        /// <summary>"SetTestStatus": true when a test may be launched, false while one runs.</summary>
        public void SetTestButtonStatus(string infoId, object value)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => SetTestButtonStatus(infoId, value)));
                return;
            }
            launchTestButton.Enabled = value is bool && (bool)value;
        }
    }
}
