/*
 * Opens sketch view panels through the host's GUI manager, shows them in a form and checks how
 * their controls display and write drive parameters. Values move both ways: host.Set changes a
 * model attribute and the control follows, while Enter types into a control and the model follows.
 * The motor tests trace the power computed from voltage, current and cosine phi, and the
 * input/output test follows the drive family. The last test calls the motor and autotest
 * presenters and watches the LED panel follow the Synchronized attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BindingFlags = System.Reflection.BindingFlags;
using System.Windows.Forms;
using CommonDtmPanels.Common;
using CommonDtmShared.Common;
using Drive;
using GUILibraryInterfaces.BaseClassContainer;
using Host;
using OpalDtm.Tests.Panels;
using OpalSketchViewCommon;
using OpalSketchViewHMI.InputOutputCFG;
using OpalSketchViewHMI.MotorControl;
using OpalSketchViewHMI.Services.AutotestControls;
using UIMessagesLibrary.UISpecificMessages;
using Xunit;

namespace OpalDtm.Tests.SketchViews
{
    /// <summary>J65: the sketch view screens and HMI presenters (041) opened through the GUI manager with their business side.</summary>
    public class SketchViewScreenTests
    {
        /// <summary>
        /// Model attribute holding the drive family; the input/output test changes it to switch
        /// which controls are visible.
        /// </summary>
        private const string DriveFamily = "{domain}#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Family";

        /// <summary>The panel opened by the GUI manager and shown in a form, as the example does.</summary>
        private static T Open<T>(DtmHost host, string panelId) where T : PanelContainer
        {
            // Control.Visible reads false for any control whose form is not shown. Showing the
            // form and pumping messages with DoEvents lets the panel create its handles and finish
            // layout before the test reads it.
            var panel = (T)host.Gui().OpenPanel(panelId);
            var form = new Form { ClientSize = panel.Size };
            form.Controls.Add(panel);
            form.Show();
            Application.DoEvents();
            return panel;
        }

        private static SketchviewUserControl Control(Control panel, string parameter)
        {
            // Single throws unless exactly one control on the panel links to the parameter.
            return PanelHost.Find<SketchviewUserControl>(panel).Single(c => c.LinkedParameterName == parameter);
        }

        /// <summary>The user leaves the control after typing a value.</summary>
        private static void Enter(SketchviewUserControl control, string value)
        {
            control.Value = value;
            // OnValidated is protected on Control, so reflection calls it to raise Validated, as
            // leaving the control would.
            typeof(Control).GetMethod("OnValidated", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void TheRatedMotorPowerFollowsTheRatedVoltageCurrentAndCosinePhi()
        {
            DtmHost host = TestHost.Start();
            var panel = Open<PanelContainer>(host, "MotorCharacteristicsAdvancedPanel");

            // NCR's raw 125 shows as 12.5 A and NPR's raw 693 as 6.93 kW: one decimal for current
            // and two for power.
            Assert.Equal(new[] { "Rated motor current [NCR]", "12.5 A" }, new[] { Control(panel, "NCR").LabelText, Control(panel, "NCR").Value });
            Assert.Equal("6.93 kW", Control(panel, "NPR").Value);
            Assert.False(Control(panel, "NPR").ValueControlEnabled);
            Assert.Equal("693", host.Attribute(PanelHost.Ram + "NPR|ATB#Value").AsString());

            // Raising the current from 125 to 150, a factor of 1.2, lifts the computed power from
            // 693 to 831, about 693 × 1.2.
            host.Set(PanelHost.Ram + "NCR|ATB#Value", "150");
            Assert.Equal("831", host.Attribute(PanelHost.Ram + "NPR|ATB#Value").AsString());

            // Typing "230 V" writes raw 230 and recomputes NPR to 478, shown as 4.78 kW.
            Enter(Control(panel, "UNS"), "230 V");
            Assert.Equal("230", host.Attribute(PanelHost.Ram + "UNS|ATB#Value").AsString());
            Assert.Equal(new[] { "478", "4.78 kW" }, new[] { host.Attribute(PanelHost.Ram + "NPR|ATB#Value").AsString(), Control(panel, "NPR").Value });

            // A power past NPR's width (774.43 kW for 900.0 A, 690 V, cos phi 0.72) is refused, as a direct 70000 is.
            host.Set(PanelHost.Ram + "NCR|ATB#Value", "9000");
            // The power after the current change is the value the later over-range inputs must
            // leave untouched.
            string power = host.Attribute(PanelHost.Ram + "NPR|ATB#Value").AsString();
            host.Set(PanelHost.Ram + "UNS|ATB#Value", "690");
            // COS is written in hundredths, so 72 means 0.72.
            host.Set(PanelHost.Ram + "COS|ATB#Value", "72");
            host.Set(PanelHost.Ram + "NPR|ATB#Value", "70000");
            Assert.Equal(power, host.Attribute(PanelHost.Ram + "NPR|ATB#Value").AsString());
        }

        [Fact]
        public void AnotherActivationRecalculatesThePowerNoMoreOftenPerEdit()
        {
            DtmHost host = TestHost.Start();
            // Collects the events the panel raises so that NPR updates can be counted.
            var events = host.Events("MotorCharacteristicsAdvancedPanel");
            var panel = Open<SketchViewCommonPanel>(host, "MotorCharacteristicsAdvancedPanel");
            Func<string, int> powerUpdates = voltage =>
            {
                events.Clear();
                Enter(Control(panel, "UNS"), voltage);
                // Counts only events whose payload names NPR, so updates of other controls are not
                // counted.
                return events.OfType<EventInfo>().Count(e => ((SketchviewControlInfo)e.Value).ParameterCode == "NPR");
            };

            // 041 recalculates the power when the edited UNS comes back and on the edit itself: one NPR value each.
            Assert.Equal(2, powerUpdates("230 V"));
            // Activating the panel again must not add a second recalculation path, so the count
            // after another edit stays 2.
            panel.OnSetActive(new System.ComponentModel.CancelEventArgs());

            Assert.Equal(2, powerUpdates("240 V"));
        }

        [Fact]
        public void TheMotorThermalCurrentIsShownAndWritten()
        {
            DtmHost host = TestHost.Start();
            var panel = Open<PanelContainer>(host, "MotorThermalCurrentPanel");
            SketchviewUserControl ith = Control(panel, "ITH");
            Assert.Equal(new[] { "Motor thermal current [ITH]", "12.5 A" }, new[] { ith.LabelText, ith.Value });

            host.Set(PanelHost.Ram + "ITH|ATB#Value", "110");
            // Raw 110 shows as 11.0 A, in tenths of an ampere.
            Assert.Equal("11.0 A", ith.Value);

            // A value typed without a unit is read in amperes and stored in tenths, so 9.5 becomes
            // 95.
            Enter(ith, "9.5");
            Assert.Equal("95", host.Attribute(PanelHost.Ram + "ITH|ATB#Value").AsString());
        }

        [Fact]
        public void TheInputOutputPageShowsTheControlsOfTheDriveFamilyAndLocksTheAssignments()
        {
            DtmHost host = TestHost.Start();
            var panel = Open<InputOutputPage1>(host, "InputOutputPage1Panel");
            Func<string, bool> shown = parameter => Control(panel, parameter).Visible;

            // On the starting family PTOE and PIA are visible and PTO and L8H are hidden; the
            // Advanced family swaps all four.
            Assert.Equal(new[] { true, true, false, false }, new[] { "PTOE", "PIA", "PTO", "L8H" }.Select(shown));
            Assert.Equal("Reverse", Control(panel, "L2L").Value);
            // Assigned inputs and outputs are shown but locked, while AV1A stays editable.
            Assert.All(new[] { "L1L", "L2L", "DO2", "AI2A" }, p => Assert.False(Control(panel, p).ValueControlEnabled));
            Assert.True(Control(panel, "AV1A").ValueControlEnabled);

            host.Set(DriveFamily, "Advanced");
            Assert.Equal(new[] { false, false, true, true }, new[] { "PTOE", "PIA", "PTO", "L8H" }.Select(shown));
        }

        [Fact]
        public void TheMotorAndAutotestPresentersAskTheirBusinessSideAndFollowItsEvents()
        {
            var drive = new SimulatedDrive();
            // Results the simulated drive reports for the IGBT test, later shown one line per
            // entry.
            drive.IgbtTestResults["UpperSwitches"] = "OK";
            drive.IgbtTestResults["LowerSwitches"] = "ShortCircuit";
            DtmHost host = TestHost.Start(drive);

            var motor = (MotorControlHMIPresenter)Open<MotorControlPanel>(host, "MotorControlPanel").SketchViewPresenter;
            Assert.Equal(false, motor.SendGetInfoRequest("IsPS3FDT"));
            var power = new MotorPowerFormulaParameters { UNS = "400 V", NCR = "10.0 A", CosinePhi = "0.90", NPR = "5.50 kW" };
            // 400 V × 10.0 A × 0.90 × √3 is about 6235 W, returned as "6.24", in kW without a
            // unit.
            Assert.Equal("6.24", motor.SendPerformActionRequest("CalculateMotorPower", power));
            power.NCR = "";
            // With the current empty, no power is computed and the given NPR text comes back
            // unchanged.
            Assert.Equal("5.50 kW", motor.SendPerformActionRequest("CalculateMotorPower", power));

            var events = host.Events("IgbtWoMotorTestPanel");
            var igbt = Open<IGBTWithoutMotorUC>(host, "IgbtWoMotorTestPanel");
            Button launch = PanelHost.Find<Button>(igbt).Single();
            // PerformClick runs the button's Click handler as a user click would, which starts the
            // test.
            launch.PerformClick();
            Assert.Contains("UpperSwitches: OK" + Environment.NewLine + "LowerSwitches: ShortCircuit", PanelHost.Texts(igbt));
            // The panel's events carry false and then true, in that order, and the button is
            // enabled again afterwards.
            Assert.Equal(new object[] { false, true }, events.OfType<EventInfo>().Select(e => e.Value));
            Assert.True(launch.Enabled);

            var leds = Open<LEDsUC>(host, "LEDsStatusPanel");
            // The LED panel's first child control is enabled only while the host is synchronized.
            host.Set(TestHost.Synchronized, "YES");
            Assert.True(leds.Controls[0].Enabled);
            host.Set(TestHost.Synchronized, "NO");
            Assert.False(leds.Controls[0].Enabled);
        }
    }
}
