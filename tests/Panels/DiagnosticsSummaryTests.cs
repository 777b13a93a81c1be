/*
 * Opens the diagnostics summary panel through the host's GUI manager and reads its rows by control
 * name. The test then changes RAM parameters, or the drive's objects when online, and checks that
 * the rows and model values follow.
 */
using System.Linq;
using Drive;
using GUILibraryInterfaces.Panel;
using Host;
using OpalDrivePanels.Diagnostic;
using Xunit;

namespace OpalDtm.Tests.Panels
{
    /// <summary>J55: the diagnostics summary panel (025) fed by DiagnosticsSummaryBusiness (032).</summary>
    public class DiagnosticsSummaryTests
    {
        private const string Panel = "DiagnosticsSummaryPanel";

        private static string Row(DiagnosticsSummary panel, string name)
        {
            // Single throws if no control, or more than one, has the name.
            return PanelHost.Find<SummaryLabelValueControl>(panel).Single(c => c.Name == name).LabelValue;
        }

        [Fact]
        public void TheSummaryShowsTheDriveParametersAndFollowsTheirChanges()
        {
            DtmHost host = TestHost.Start();
            var panel = (DiagnosticsSummary)host.Gui().OpenPanel(Panel);

            Assert.Equal("Drive overheating [OHF]   12/03/24   09:14", Row(panel, "ucLastFault"));
            Assert.Equal("Drive thermal state alarm [THA]   13/03/24   14:30", Row(panel, "ucLastAlarm"));
            // The default alarm groups show 1, 3 as active.
            Assert.Equal(new[] { "ACTIVE", "INACTIVE", "ACTIVE", "INACTIVE", "INACTIVE" }, Enumerable.Range(1, 5).Select(g => Row(panel, "ucAlarmGroup" + g)));
            Assert.Equal(new[] { "---", "25:01:01", "1:00:00" }, new[] { "ucDriveState", "ucDriveRunTime", "ucMotorRunTime" }.Select(n => Row(panel, n)));

            host.Set(PanelHost.Ram + "LALR|ATB#Value", "CTA");
            Assert.Equal("Current threshold reached [CTA]   13/03/24   14:30", Row(panel, "ucLastAlarm"));
            // Only the alarm time changes, from 14:30 to 14:31.
            host.Set(PanelHost.Ram + "LADM|ATB#Value", "3615");
            Assert.Equal("Current threshold reached [CTA]   13/03/24   14:31", Row(panel, "ucLastAlarm"));
            // 18 is binary 10010, which matches groups 2 and 5 becoming active.
            host.Set(PanelHost.Ram + "AGS|ATB#Value", "18");
            Assert.Equal(new[] { "INACTIVE", "ACTIVE", "INACTIVE", "INACTIVE", "ACTIVE" }, Enumerable.Range(1, 5).Select(g => Row(panel, "ucAlarmGroup" + g)));

            // A summary asked for again still sends one event a change.
            host.GetInfo(Panel, "GetDiagnosticsSummary");
            // Subscribing after the repeated request shows whether that request added a second
            // listener.
            var events = host.Events(Panel);
            host.Set(PanelHost.Ram + "AGS|ATB#Value", "1");
            // One change must give exactly one event.
            Assert.Single(events);
        }

        [Fact]
        public void OnlineTheFaultTimeComesFromTheDriveAndIsKeptInTheModel()
        {
            var drive = new SimulatedDrive();
            // Bytes 3 and 4 give 0x306D = 12397, kept as MD0; bytes 8 and 9 give 17 * 256 + 45 =
            // 4397, kept as DM0 and shown as 17:45.
            drive.Objects[0x1200] = new byte[] { 0, 0, 0, 0x30, 0x6D, 0, 0, 0, 17, 45, 0, 0 };
            DtmHost host = TestHost.Start(drive);
            // Marks the host as synchronized, so the panel reads the fault time from the drive
            // instead of the model.
            host.Set(TestHost.Synchronized, "YES");

            var panel = (DiagnosticsSummary)host.Gui().OpenPanel(Panel);

            Assert.Equal("Drive overheating [OHF]   13/03/24   17:45", Row(panel, "ucLastFault"));
            Assert.Equal("Ready", Row(panel, "ucDriveState"));
            Assert.Equal(new[] { "12397", "4397" }, new[] { "MD0", "DM0" }.Select(p => host.Attribute(PanelHost.Ram + p + "|ATB#Value").AsString()));
        }
    }
}
