/*
 * Checks that the current alarm panel lists only parameters whose AlarmOccured flag is true. When
 * a flag flips, the panel sends NewNotification with the alarm's details or RemoveNotification
 * with just its code.
 */
using System.Collections.Generic;
using System.Linq;
using DiagnosticCommon;
using Host;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using UIMessagesLibrary.UISpecificMessages;
using Xunit;

namespace OpalDtm.Tests.Panels
{
    /// <summary>J54: the current alarm presenter (032) lists the active alarms and follows their AlarmOccured flags.</summary>
    public class CurrentAlarmPresenterTests
    {
        private const string Panel = "CurrentAlarmPanel";
        private const string Alarms = PanelHost.Drive + "CFG#Alarms";

        /// <summary>
        /// Initialize must succeed before Notification is read, and the alarm codes come back in
        /// list order.
        /// </summary>
        private static List<string> ActiveAlarms(DtmHost host)
        {
            Assert.True((bool)host.GetInfo(Panel, "Initialize"));
            return ((IList<AlarmInfo>)host.GetInfo(Panel, "Notification")).Select(a => a.Code).ToList();
        }

        [Fact]
        public void ActiveAlarmsAreListedAndTheirChangesSent()
        {
            DtmHost host = TestHost.Start();
            var events = host.Events(Panel);
            Assert.Equal(new[] { "THA" }, ActiveAlarms(host));

            // Raising CTA and clearing THA send exactly two events, in that order.
            host.Set(Alarms + "|PRM#CTA|ATB#AlarmOccured", "true");
            host.Set(Alarms + "|PRM#THA|ATB#AlarmOccured", "false");

            var sent = events.Cast<EventInfo>().ToList();
            Assert.Equal(new[] { "NewNotification", "RemoveNotification" }, sent.Select(e => e.InfoId));
            var alarm = (AlarmInfo)sent[0].Value;
            Assert.Equal(new[] { "CTA", "Current threshold reached", "Motor current above the current threshold" },
                         new[] { alarm.Code, alarm.LongLabel, alarm.ProbableCauseForAlarm });
            // Removal carries only the code string, while a new notification carries the whole
            // AlarmInfo.
            Assert.Equal("THA", sent[1].Value);
            Assert.Equal(new[] { "CTA" }, ((IList<AlarmInfo>)host.GetInfo(Panel, "Notification")).Select(a => a.Code));
        }

        [Fact]
        public void AParameterWithoutAlarmFlagIsNoActiveAlarm()
        {
            DtmHost host = TestHost.Start();
            host.Set(Alarms + "|PRM#FTA|ATB#AlarmOccured", "true");
            ((Configuration)host.Element(Alarms)).AddParameter(new Parameter("AlarmCount", null));

            // FTA, raised before initialization, joins THA, and the AlarmCount parameter added to
            // Alarms has no AlarmOccured flag and stays off the list.
            Assert.Equal(new[] { "THA", "FTA" }, ActiveAlarms(host));
            Assert.Equal("Output frequency above the frequency threshold", host.GetInfo(Panel, "ProbableCause", "FTA"));
            // CTA isn't active in this test and gives no probable cause, while the active FTA
            // does.
            Assert.Null(host.GetInfo(Panel, "ProbableCause", "CTA"));
        }
    }
}
