/*
 * Each test starts a host, reads a panel's value through GetInfo, changes drive state and reads it
 * again. The first test also checks that the firmware update status turns visible only after the
 * enabler runs, and that support follows the connection's protocol id. The second test sets the
 * family and option card identifications in the topology; the third sets AP25 in RAM.
 */
using System.Collections.Generic;
using Drive;
using Host;
using OpalDtm.Tests.Panels;
using Xunit;

namespace OpalDtm.Tests.DriveFunctions
{
    // J36: the firmware update enabler and presenter, the multi-configuration relay list, the personalisation presenter.
    public class FunctionPresentersTests
    {
        /// <summary>
        /// Prefix of the drive's identification attributes in the current topology; the attribute
        /// name is appended.
        /// </summary>
        private const string Identification = "{domain}#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#";
        private const string FirmwareUpdate = "{domain}#FunctionModule#FunctionModule.CD.ParameterModel|MDL#DEV#DriveFunctions|CFG#DEV#DriveFunctions|CFG#DriveV1Functions|CFG#FirmwareUpdateService|PRM#Status|ATB#visible";

        [Fact]
        public void TheEnablerShowsTheFirmwareUpdateOfferedOverModbusAndEtherNetIpOnly()
        {
            var drive = new SimulatedDrive();
            DtmHost host = TestHost.Start(drive);
            // The Status attribute is not visible before the enabler runs; after it answers true,
            // it is.
            Assert.False(host.Attribute(FirmwareUpdate).AsBoolean());
            Assert.Equal(new object[] { true }, host.Run("Drive", "FirmwareUpdateFunctionEnabler"));
            Assert.True(host.Attribute(FirmwareUpdate).AsBoolean());

            // With the simulated drive's default connection info and with the protocol id set
            // next, support is reported; a Sercos protocol id turns it off.
            Assert.Equal(true, host.GetInfo("FirmwareUpdatePanel", "IsProtocolSupportsFirmwareUpdate"));
            drive.ConnectionInfo = "<Connection protocolId='6cd80f51-019d-4e60-aeac-b10144943b4b' />";
            Assert.Equal(true, host.GetInfo("FirmwareUpdatePanel", "IsProtocolSupportsFirmwareUpdate"));
            drive.ConnectionInfo = "<Connection protocolId='Sercos' />";
            Assert.Equal(false, host.GetInfo("FirmwareUpdatePanel", "IsProtocolSupportsFirmwareUpdate"));
        }

        [Fact]
        public void TheRelayListFollowsTheFamilyAndTheOptionCards()
        {
            DtmHost host = TestHost.Start();
            // The default family and option cards give two relays and two digital outputs.
            Assert.Equal(new List<string> { "R1", "R2", "DO1", "DO2" }, host.GetInfo("MultiConfigurationSettingPanel", "RelayList"));

            // All three identification values are set before the list is read again, and the list
            // then has eight entries.
            host.Set(Identification + "Drive_Family", "Size6-8");
            host.Set(Identification + "Drive_O1CT", "134");
            host.Set(Identification + "Drive_O3CT", "133");
            Assert.Equal(new List<string> { "R1", "R2", "R3", "R4", "R5", "R6", "DO11", "DO12" }, host.GetInfo("MultiConfigurationSettingPanel", "RelayList"));
        }

        [Fact]
        public void TimeDelayParametersAreShownOnlyWithAp25()
        {
            DtmHost host = TestHost.Start();
            // The two ids are passed as arguments; the result lists those shown in the HMI node,
            // so TDC1 is left out while AP25 is unset.
            Assert.Equal(new List<string> { "ACC" }, host.GetInfo("PersonalisationPanel", "IsParameterDisplayedInHmiNode", "ACC", "TDC1"));

            // With AP25 at "1", TDC1 joins ACC in the result.
            host.Set(DriveFunctionsHost.Ram + "AP25|ATB#Value", "1");
            Assert.Equal(new List<string> { "ACC", "TDC1" }, host.GetInfo("PersonalisationPanel", "IsParameterDisplayedInHmiNode", "ACC", "TDC1"));
        }
    }
}
