/*
 * Checks how the drive device decides whether the project is in step with the drive. The
 * configuration-state service compares the drive's counters and signature with those the project
 * holds. The Ethernet signature loop compares the drive's signature file with the project's
 * embedded signature, and its outcome feeds back into the state loop. Each test builds a simulated
 * drive and a host whose project counters are 2, 3 and 5.
 */
using System;
using Drive;
using Host;
using Xunit;
using static OpalDtm.Tests.DeviceServices.DeviceServicesHost;

namespace OpalDtm.Tests.DeviceServices
{
    // J24-J25: the configuration-state loop and the Ethernet signature loop of 030, on the drive device.
    public class ConfigurationStateServiceTests
    {
        private const string ConfigState = DriveModel + "CFG#DeviceConfigStateManagement|PRM#DeviceConfigStatePrm|ATB#";
        private const string DtmSynchronized = States + "PRM#DtmSynchronized|ATB#value";
        private const string DataSetState = TestHost.SystemExtraData + "MDL#Environment|CFG#DeviceStates|PRM#DeviceDataSetConfigurationState|ATB#value";
        private const string SignatureDifferent = States + "ATB#IsEthSignatureDifferent";
        private const string SignatureFile = "Proc:/Mod/Conf/1/ADV/IPCL/Config.sig";
        private const string Signature = "01-02-03-04-05-06-07-08-09-0A-0B-0C-0D-0E-0F-10";

        /// <summary>A drive whose counters are reset 2, loaded 3 and saved as given, and a project with counters 2, 3, 5.</summary>
        private static DtmHost Host(string counters, string projectSignature = "")
        {
            var drive = new SimulatedDrive();
            // The first six bytes come from the argument and are followed by fixed bytes; object
            // 0x9A2 holds the bytes of Signature.
            drive.Objects[0x9A1] = Bytes(counters + " 02 00 03 0A");
            drive.Objects[0x9A2] = Bytes(Signature.Replace("-", " "));
            drive.Files[SignatureFile] = Bytes("A1 B2 C3 D4");
            var host = TestHost.Start(drive);
            host.Set(ConfigState + "ConfigResetCounter", 2);
            host.Set(ConfigState + "ConfigLoadedCounter", 3);
            host.Set(ConfigState + "ConfigSavedCounter", 5);
            host.Set(ConfigState + "ConfigSignature", projectSignature);
            return host;
        }

        [Fact]
        public void TheStateLoopComparesTheDriveCountersWithTheProject()
        {
            var host = Host("00 02 00 03 00 05");

            host.Step("DeviceConfigurationStateService");
            Assert.Equal("SYNC", host.Text(DtmSynchronized));
            Assert.Equal("false", host.Text(DataSetState));
            // When the drive is in step, the step copies the drive's signature into the project in
            // dashed hex form, replacing the empty one the host started with.
            Assert.Equal(Signature, host.Text(ConfigState + "ConfigSignature"));

            // The drive's configuration was saved meanwhile: its save counter and its signature changed.
            host.Drive.Objects[0x9A1][5] = 6;
            // Changing the first signature byte makes the drive's signature differ from the one
            // just copied into the project.
            host.Drive.Objects[0x9A2][0] = 0xFF;
            host.Step("DeviceConfigurationStateService");
            Assert.Equal("NOSYNC", host.Text(DtmSynchronized));
            Assert.Equal("true", host.Text(DataSetState));
        }

        [Fact]
        public void AResetDriveIsInStepOnlyWithTheSignatureTheProjectHolds()
        {
            // With all six counter bytes zero, a project signature equal to the drive's is
            // expected to give SYNC.
            var host = Host("00 00 00 00 00 00", Signature);
            host.Step("DeviceConfigurationStateService");
            Assert.Equal("SYNC", host.Text(DtmSynchronized));

            // A project signature unlike the drive's puts the drive out of step and turns the
            // dataset state to "true".
            host.Set(ConfigState + "ConfigSignature", "00-11");
            host.Step("DeviceConfigurationStateService");
            Assert.Equal("NOSYNC", host.Text(DtmSynchronized));
            Assert.Equal("true", host.Text(DataSetState));
        }

        [Fact]
        public void AnEthernetSignatureOtherThanTheProjectsPutsTheDriveOutOfStep()
        {
            var host = Host("00 02 00 03 00 05", Signature);
            Assert.Equal(new object[] { true }, host.Run("Drive", "EthernetConfigSignatureServiceLauncher"));

            // The loop's first step after a start only arms it.
            host.Step("EthernetConfigSignatureService");
            Assert.Equal("false", host.Text(SignatureDifferent));
            // The difference shows only after further steps, because the signature file's bytes
            // differ from the project's Signature.
            host.Step("EthernetConfigSignatureService", 2);
            Assert.Equal("true", host.Text(SignatureDifferent));
            host.Step("DeviceConfigurationStateService");
            Assert.Equal("NOSYNC", host.Text(DtmSynchronized));

            // BitConverter.ToString gives the file's bytes as "A1-B2-C3-D4", the dashed form the
            // project stores, so the embedded signature now matches the file.
            host.Set(ConfigState + "EmbeddedEthSignature", BitConverter.ToString(host.Drive.Files[SignatureFile]));
            host.Step("EthernetConfigSignatureService", 2);
            Assert.Equal("false", host.Text(SignatureDifferent));
            host.Step("DeviceConfigurationStateService");
            Assert.Equal("SYNC", host.Text(DtmSynchronized));
        }
    }
}
