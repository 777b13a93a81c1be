/*
 * Lists the drive's LEDs as text labels stacked top-down in a panel, and enables or disables that
 * panel from the synchronize flag; both update methods first move onto the UI thread.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CommonDtmShared.Services.LEDStatus;
using GUILibraryInterfaces.UIPresenter;
using HMIDeviceLibrary.SketchView;

namespace OpalSketchViewHMI.Services.AutotestControls
{
    /// <summary>
    /// The drive's LEDs, one line each (number, label, status), shown enabled while the DTM is synchronized with the
    /// drive.
    /// </summary>
    public class LEDsUC : SketchViewBase
    {
        private readonly FlowLayoutPanel ledsPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };

        public LEDsUC()
        {
            Controls.Add(ledsPanel);
        }

        public override HMIPresenter CreateHMIPresenter(string id)
        {
            // The presenter gets the id and this view, and is kept in SketchViewPresenter as well
            // as returned.
            SketchViewPresenter = new LEDsStatusUCPresenter(id, this);
            return SketchViewPresenter;
        }

        public void UpdateLEDs(Dictionary<uint, LED> leds)
        {
            if (InvokeRequired)
            {
                // Off the UI thread, the same call is queued and this one returns before the
                // update happens.
                BeginInvoke(new MethodInvoker(() => UpdateLEDs(leds)));
                return;
            }
            // Each call rebuilds every label, so an LED missing from the new dictionary
            // disappears, and an empty dictionary leaves the panel empty.
            ledsPanel.Controls.Clear();
            foreach (KeyValuePair<uint, LED> led in leds)
            {
                // Key 3 with description "Run" and status "On" reads "3 Run: On".
                ledsPanel.Controls.Add(new Label { AutoSize = true, Text = led.Key + " " + led.Value.Description + ": " + led.Value.Status });
            }
        }

        public void UpdateOnSynchronizeValueChange(bool synchronize)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => UpdateOnSynchronizeValueChange(synchronize)));
                return;
            }
            ledsPanel.Enabled = synchronize;
        }
    }
}
