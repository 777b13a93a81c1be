using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GUILibraryInterfaces.UIPresenter;
using HMIDeviceLibrary.SketchView;
using OpalSketchViewCommon;

namespace OpalSketchViewHMI.Services.AutotestControls
{
    /// <summary>
    /// The test of the power stage without motor: its launch button, enabled while no test runs, launches the tests the
    /// screen offers through the presenter and shows each test's result.
    /// </summary>
    public class IGBTWithoutMotorUC : SketchViewBase
    {
        /// <summary>The tests of the power stage that the screen offers, by the ids the drive knows them by.</summary>
        private static readonly string[] OfferedTests = { "UpperSwitches", "LowerSwitches" };

        private readonly Button launchTestButton = new Button { Text = "Launch test", AutoSize = true, Location = new Point(10, 10) };
        private readonly Label resultsLabel = new Label { AutoSize = true, Location = new Point(10, 45) };

        public IGBTWithoutMotorUC()
        {
            Size = new Size(300, 120);
            Controls.Add(launchTestButton);
            Controls.Add(resultsLabel);
            launchTestButton.Click += OnLaunchTestClick;
        }

        private void OnLaunchTestClick(object sender, EventArgs e)
        {
            object[] result = ((IgbtWoMotorUCPresenter)SketchViewPresenter).ExecuteAction(new IgbtWoMotorTestsInfo { Tests = OfferedTests.ToList() });
            var diagnostics = result[1] as DiagnosticsInfo;
            resultsLabel.Text = diagnostics?.Results == null ? string.Empty
                : string.Join(Environment.NewLine, diagnostics.Results.Select(test => test.Key + ": " + test.Value));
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
