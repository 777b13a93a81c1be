/*
 * Checks the identification services of the System device through SystemHost's Online host and
 * SystemDrive builder, calling each service by name with host.Run and reading its effect back from
 * environment, topology and RAM attributes by path. A drive differs from the default one by its
 * reference, its firmware or the compatibility words from Words with one entry changed. Where a
 * service asks the user, the answer is queued on the kernel before Run, and an empty queue
 * afterwards shows that the dialog was shown.
 */
using System.Linq;
using ArchitectureLayer.Services;
using Host;
using RENLAVO.SysDev.System;
using Xunit;
using static OpalDtm.Tests.SystemServices.SystemHost;

namespace OpalDtm.Tests.SystemServices
{
    // J10-J12: the identification of the drive by the system services (042): reference and firmware, the compatibility
    // words against the project's, the topology updated from the drive.
    public class IdentificationTests
    {
        private const string SpareParts = Environment + "CFG#DeviceStates|PRM#IsServiceSparepartManagement|ATB#value";
        private const string ForwardCompatibility = Environment + "CFG#DeviceStates|PRM#ForwardCompatibility|ATB#value";
        private const string CommunicationMode = Environment + "CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#";
        private const string SupportRstp = CommunicationMode + "SupportRstpFunction|ATB#value";
        /// <summary>
        /// Prefix of the current drive identification attributes; each assertion appends an
        /// attribute name.
        /// </summary>
        private const string Current = Topology + "CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#";

        [Fact]
        public void AKnownReferenceAndFirmwarePassAnUnknownReferenceIsReported()
        {
            DtmHost host = Online();
            // Run returns the service's results as an object array, here one bool.
            Assert.Equal(new object[] { true }, host.Run("System", "CheckPhysicalReference"));
            Assert.Empty(host.Kernel.ServicesManager.Errors);
            Assert.Equal("false", host.Value(SpareParts));

            // An unknown reference still passes, but an identification error is logged and
            // spare-part management is switched on.
            host = Online(SystemDrive(reference: "OPAL9X"));
            Assert.Equal(new object[] { true }, host.Run("System", "CheckPhysicalReference"));
            Assert.Contains(host.Kernel.ServicesManager.Errors, e => e.Key == ErrorLevel.Error && e.Value.Contains("identifying drive information"));
            Assert.Equal("true", host.Value(SpareParts));

            ushort[] words = Words();
            // Changing the first compatibility word makes the check fail.
            words[0] = 0x5858;
            Assert.Equal(new object[] { false }, Online(SystemDrive(words)).Run("System", "CheckPhysicalReference"));
        }

        [Fact]
        public void AFirmwareNotSupportedIsAcceptedOnlyForwardCompatible()
        {
            DtmHost host = Online(SystemDrive(firmware: "0109"));
            // The firmware prompt's answer is queued first; "Yes" accepts and records forward
            // compatibility.
            host.Kernel.DialogAnswers.Enqueue("Yes");
            Assert.Equal(new object[] { true }, host.Run("System", "CheckPhysicalReference"));
            Assert.Equal("true", host.Value(ForwardCompatibility));

            host = Online(SystemDrive(firmware: "0109"));
            // "No" refuses the drive and leaves forward compatibility false.
            host.Kernel.DialogAnswers.Enqueue("No");
            Assert.Equal(new object[] { false }, host.Run("System", "CheckPhysicalReference"));
            Assert.Equal("false", host.Value(ForwardCompatibility));
        }

        [Fact]
        public void TheCompatibilityWordsMatchDowngradeOrRefuse()
        {
            var response = (CheckTopologyResponse)Online().Run("System", "CheckPhysicalTopology")[0];
            Assert.True(response.TopologySupported && response.TopologyMatch);

            // A drive one variant up whose lower variant is the project's: the communication is downgraded.
            ushort[] words = Words();
            words[7] = 9;
            DtmHost host = Online(SystemDrive(words));
            response = (CheckTopologyResponse)host.Run("System", "CheckPhysicalTopology")[0];
            Assert.True(response.TopologySupported);
            // The downgrade sets three communication-mode attributes: DowngradedCom, and DRIVE_SUP
            // for both modes.
            Assert.Equal("true", host.Value(CommunicationMode + "DowngradedCom|ATB#value"));
            Assert.Equal("DRIVE_SUP", host.Value(CommunicationMode + "DowngradedMode|ATB#value"));
            Assert.Equal("DRIVE_SUP", host.Value(CommunicationMode + "CompatibilityMode|ATB#value"));

            // Another option card: the mismatch is shown (the user closes it with OK) and the topology refused.
            words = Words();
            words[15] = 37;
            host = Online(SystemDrive(words));
            host.Kernel.DialogAnswers.Enqueue("OK");
            response = (CheckTopologyResponse)host.Run("System", "CheckPhysicalTopology")[0];
            Assert.False(response.TopologySupported || response.TopologyMatch);
            // The queued "OK" was taken, which shows the mismatch dialog was displayed.
            Assert.Empty(host.Kernel.DialogAnswers);
        }

        [Fact]
        public void TheTopologyIsUpdatedFromTheDrive()
        {
            DtmHost host = Online();
            // Identification, serial number, firmware, VGP, addresses, power and supply are
            // written into the current topology.
            Assert.Equal(new object[] { true }, host.Run("System", "UpdateTopologyFromPhysical"));
            Assert.Equal("OPAL1E", host.Value(Current + "Drive_Reference"));
            Assert.Equal("SIMULATED DRIVES", host.Value(Current + "Drive_VendorName"));
            Assert.Equal("SN0123456789ABCDEF", host.Value(Current + "Drive_Product serial number"));
            Assert.Equal("V1.6IEXX", host.Value(Current + "Drive_Firmware Version"));
            Assert.Equal("11", host.Value(Current + "Drive_VGP"));
            Assert.Equal("127.0.0.1", host.Value(Current + "Drive_Option Board 1 Fieldbus Address"));
            Assert.Equal("1.5/2", host.Value(Current + "Drive_Nominal Power"));
            Assert.Equal("Embeded", host.Value(Environment + "CFG#ApplicativeStates|ATB#EthernetType"));
            Assert.StartsWith("LINE-1", host.Value(Environment + "CFG#ProjectInformation|ATB#DeviceName"));
            // The drive's RAM attribute PAN0 is filled by the same update.
            Assert.Equal("19529", host.Value(Ram + "PRM#PAN0|ATB#Value"));
            // Ethernet card 1.15 on a drive of VGP 11: the new RSTP.
            Assert.Equal("NEW", host.Value(SupportRstp));
            Assert.Equal("380...480V/ThreePhase", host.Value(Current + "Drive_Supply Voltage"));

            // A different reference changes the derived supply voltage to single phase.
            host = Online(SystemDrive(reference: "OPAL3"));
            host.Run("System", "UpdateTopologyFromPhysical");
            Assert.Equal("200...240V/SinglePhase", host.Value(Current + "Drive_Supply Voltage"));
        }

        [Fact]
        public void TheRstpCardVersionComparesItsMajorThenItsMinor()
        {
            DtmHost host = TestHost.Start();
            // Runs the RSTP service with a card version and a VGP, then reads back the support
            // level it wrote.
            string Rstp(string card, string vgp)
            {
                host.Run("System", "EthernetRstpSupportService", card, vgp);
                return host.Value(SupportRstp);
            }

            Assert.Equal("NEW", Rstp("1.15", "11"));
            // Minors compare as numbers, so "1.2" (minor 2) is below "1.15" (minor 15) and gives
            // OLD on VGP 11.
            Assert.Equal("OLD", Rstp("1.2", "11"));
            Assert.Equal("NEW", Rstp("2.0", "12"));
            // The same card on VGP 10 gives OLD, so the VGP takes part in the result as well.
            Assert.Equal("OLD", Rstp("1.15", "10"));
        }
    }
}
