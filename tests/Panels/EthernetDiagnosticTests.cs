/*
 * Checks the generic and the option Ethernet diagnostic panels against a simulated drive that
 * holds one counter file for each. The MAC address and frame counters are read from network
 * diagnostic attributes, and a counter change is sent as an event. Each panel's ResetCounters
 * removes only its own file, and the reset fails while the drive is in timeout.
 */
using System.Collections.Generic;
using System.Linq;
using Drive;
using Host;
using UIMessagesLibrary.UISpecificMessages;
using Xunit;

namespace OpalDtm.Tests.Panels
{
    /// <summary>J56: the Ethernet diagnostic presenters (032): MAC address and counters, and the reset of the counters.</summary>
    public class EthernetDiagnosticTests
    {
        private const string EmbeddedCounters = "Proc:/Mod/Diag/1/ADV/IPCL/DiagBasic0.bin";
        private const string OptionCounters = "Proc:/Mod/Diag/A/ADV/UAP0/DiagBasic0.bin";
        private const string Network = PanelHost.Drive + "CFG#DiagAdvancedNetworkData|PRM#";

        /// <summary>
        /// Both counter files exist at the start, so each test can show which one a reset removed.
        /// </summary>
        private static SimulatedDrive DriveWithCounters()
        {
            var drive = new SimulatedDrive();
            drive.Files[EmbeddedCounters] = new byte[] { 1, 2, 3, 4 };
            drive.Files[OptionCounters] = new byte[] { 5, 6, 7, 8 };
            return drive;
        }

        /// <summary>
        /// Answers only the Success flag of the PerformActionRsp.
        /// </summary>
        private static bool ResetCounters(DtmHost host, string panel)
        {
            return ((PerformActionRsp)host.Request(panel, new PerformActionRqst(panel) { ActionId = "ResetCounters" })).Success;
        }

        [Fact]
        public void TheCountersAreShownFollowedAndResetOnTheDrive()
        {
            SimulatedDrive drive = DriveWithCounters();
            DtmHost host = TestHost.Start(drive);
            const string panel = "GenericEthernetDiagnosticPanel";
            var events = host.Events(panel);

            host.Set(Network + "DiagMacAddress|ATB#Value", "00-80-F4-12-34-56");
            host.Set(Network + "DiagEtherRecOk|ATB#Value", "1520");
            host.Set(Network + "DiagEtherTransOk|ATB#Value", "1488");
            var info = (Dictionary<string, string>)host.GetInfo(panel, "GenericEthernetDiagnosticInfo");
            Assert.Equal(new[] { "00-80-F4-12-34-56", "1520", "1488" }, new[] { "macaddress", "ethernetframesrxok", "ethernetframestxok" }.Select(k => info[k]));

            host.Set(Network + "DiagEtherRecOk|ATB#Value", "1600");
            var counter = (EventInfo)events.Single();
            // The counter event carries the value as an unsigned integer (1600u), not as the
            // string that was set.
            Assert.Equal(new object[] { "ethernetframesrxok", 1600u }, new[] { counter.InfoId, counter.Value });

            // The generic panel's reset removes only the embedded counters file.
            Assert.True(ResetCounters(host, panel));
            Assert.False(drive.Files.ContainsKey(EmbeddedCounters));
            Assert.True(drive.Files.ContainsKey(OptionCounters));
        }

        [Fact]
        public void TheOptionModuleResetsItsOwnCountersAndNoneWhileTheLinkIsDown()
        {
            SimulatedDrive drive = DriveWithCounters();
            DtmHost host = TestHost.Start(drive);
            const string panel = "OptionEthernetDiagnosticPanel";

            // While the drive is in timeout the reset fails and both files stay.
            drive.InTimeout = true;
            Assert.False(ResetCounters(host, panel));
            drive.InTimeout = false;
            Assert.True(ResetCounters(host, panel));
            // Once its file is gone, a second reset of the option panel answers false.
            Assert.False(ResetCounters(host, panel));

            Assert.False(drive.Files.ContainsKey(OptionCounters));
            Assert.True(drive.Files.ContainsKey(EmbeddedCounters));
        }
    }
}
