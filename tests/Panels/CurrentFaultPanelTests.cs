/*
 * Checks the current fault panel together with its presenter: opening the panel, rebuilding its
 * controls when the fault code changes, and the collapsed no-fault state. It also reads the
 * fault's context parameter table and probable cause straight from the presenter through GetInfo.
 */
using System;
using System.Data;
using System.Linq;
using DiagnosticPanel.Panels;
using GUILibraryInterfaces.Panel;
using Host;
using OpalDrivePanels.Diagnostic;
using UIMessagesLibrary.UISpecificMessages;
using Xunit;

namespace OpalDtm.Tests.Panels
{
    /// <summary>J53: the current fault panel (025) with its presenter (032) joined through the GUI manager.</summary>
    public class CurrentFaultPanelTests
    {
        private const string Panel = "CurrentFaultPanel";
        private const string CurrentFault = PanelHost.Drive + "CFG#FaultContext|PRM#DP0|ATB#Value";

        [Fact]
        public void ThePanelShowsTheCurrentFaultAndANewFaultCode()
        {
            DtmHost host = TestHost.Start();
            var events = host.Events(Panel);
            // The model's fault at start is OHF, which the panel shows as code, label and a
            // date-time string.
            var panel = (CurrentStatusFaultPanel)host.Gui().OpenPanel(Panel);

            CurrentFaultControl fault = PanelHost.Find<CurrentFaultControl>(panel).Single();
            var shown = PanelHost.Texts(fault);
            Assert.Equal(new[] { "OHF", "Drive overheating" }, shown.Take(2));
            Assert.True(DateTime.TryParse(shown[2], out _));
            Assert.False(panel.Minimize);

            // A new code sends a single NewNotification, and the panel's CurrentFaultControl is
            // found again to read the new texts, since the earlier reference isn't used after the
            // change.
            host.Set(CurrentFault, "OCF");

            var notification = (EventInfo)events.Single();
            Assert.Equal("NewNotification", notification.InfoId);
            fault = PanelHost.Find<CurrentFaultControl>(panel).Single();
            Assert.False(fault.IsDisposed);
            Assert.Equal(new[] { "OCF", "Overcurrent" }, PanelHost.Texts(fault).Take(2));
        }

        [Fact]
        public void WithNoFaultThePanelShowsTheNoFaultLabelAndCollapses()
        {
            DtmHost host = TestHost.Start();
            // NOF is set before the panel opens, so the first build already shows the no-fault
            // label and no fault control.
            host.Set(CurrentFault, "NOF");

            var panel = (CurrentStatusFaultPanel)host.Gui().OpenPanel(Panel);

            LabelUserControl noFault = PanelHost.Find<LabelUserControl>(panel).Single();
            Assert.False(noFault.IsDisposed);
            Assert.Equal("NO_FAULTS_DISPLAY_VALUE", noFault.LabelText);
            Assert.Empty(PanelHost.Find<CurrentFaultControl>(panel));
            Assert.True(panel.Minimize);
            Assert.False(panel.ParameterListVisible);
        }

        [Fact]
        public void TheFaultGivesItsContextParametersAndItsProbableCause()
        {
            DtmHost host = TestHost.Start();
            Assert.True((bool)host.GetInfo(Panel, "Initialize"));

            // The fault code and 0 are passed as extra GetInfo arguments, and the table has 13
            // columns and one context row, EP0.
            var parameters = (DataTable)host.GetInfo(Panel, "NotificationParameterList", "OHF", 0);

            Assert.Equal(13, parameters.Columns.Count);
            DataRow context = parameters.Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "EP0", "Drive state at the fault", "0" }, context.ItemArray.Take(3));
            Assert.Equal("Drive temperature too high", host.GetInfo(Panel, "ProbableCause", "OHF"));
            // A fault code with no probable cause answers with the placeholder key, not with null
            // as the alarm panel does.
            Assert.Equal("PROBABLE_CAUSE_NOT_AVAILABLE", host.GetInfo(Panel, "ProbableCause", "SCF1"));
        }
    }
}
