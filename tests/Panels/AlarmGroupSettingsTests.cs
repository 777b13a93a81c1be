/*
 * Checks the alarm group settings dialog. It follows the MotorRunning state, and grid cells
 * changed in the dialog reach the CTA alarm's group attributes only once the model update is
 * requested.
 */
using System.Linq;
using Host;
using KernelInterfaces.Techno;
using OpalDriveCommon;
using UIMessagesLibrary.UISpecificMessages;
using Xunit;

namespace OpalDtm.Tests.Panels
{
    /// <summary>J57: the alarm group settings dialog presenter (032) and the cause/remedy presenter it comes with.</summary>
    public class AlarmGroupSettingsTests
    {
        private const string Dialog = "AlarmGrpSettingsDialog";
        private const string MotorRunning = TestHost.SystemExtraData + "MDL#Environment|CFG#DeviceStates|PRM#MotorRunning|ATB#value";

        /// <summary>
        /// Every SetInfo to this dialog is expected to answer with no response at all, and null is
        /// asserted.
        /// </summary>
        private static void SetInfo(DtmHost host, string infoId, object value)
        {
            Assert.Null(host.Request(Dialog, new SetInfoRqst(Dialog) { InfoId = infoId, Value = value }));
        }

        [Fact]
        public void TheDialogFollowsTheMotorAndItsCellsReachTheAlarmsThroughTheSettingsGrid()
        {
            DtmHost host = TestHost.Start();
            var events = host.Events(Dialog);

            Assert.False((bool)host.GetInfo(Dialog, "MotorRunning"));
            host.Set(MotorRunning, "true");
            var running = (EventInfo)events.Single();
            Assert.Equal(new object[] { "MotorRunning", true }, new[] { running.InfoId, running.Value });

            // The two cell edits are held by the dialog: AlarmGroup4 still reads "false" until
            // UpdateParamModel is sent.
            SetInfo(host, "UpdateGridTable", new AlarmGrpSetting { Rowno = 1, Columnno = 4, ValofCell = true });
            SetInfo(host, "UpdateGridTable", new AlarmGrpSetting { Rowno = 1, Columnno = 2, ValofCell = false });
            Assert.Equal("false", host.Attribute(PanelHost.Drive + "CFG#Alarms|PRM#CTA|ATB#AlarmGroup4").AsString());
            SetInfo(host, "UpdateParamModel", null);

            // After the commit, row 1 column 4 set to true gives "true" only for AlarmGroup4,
            // while column 2 stays "false" like the untouched groups.
            Assert.Equal(new[] { "false", "false", "false", "true", "false" },
                         Enumerable.Range(1, 5).Select(g => host.Attribute(PanelHost.Drive + "CFG#Alarms|PRM#CTA|ATB#AlarmGroup" + g).AsString()));
            Assert.Null(host.Request("CauseRemedyPanel", new GetInfoRqst("CauseRemedyPanel") { InfoId = "CauseRemedy" }));
        }
    }
}
