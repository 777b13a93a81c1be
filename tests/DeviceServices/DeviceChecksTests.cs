/*
 * Runs the drive device's checks by service id on a host and reads their effect back from the
 * model. The fault context upload copies a drive parameter into the model, and the save check
 * reports counts to the usage-tracking service. The address check settles a mismatch with the
 * answer queued for its dialog. The control-parameter services move Ethernet settings between an
 * XML document and model parameters, and the dPAC validator filters a list of panel ids.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Drive;
using Host;
using ParametersManager.Valorizations.Attributes;
using Xunit;
using static OpalDtm.Tests.DeviceServices.DeviceServicesHost;
using UsageTracking = global::DeviceServices.DtmSutService;

namespace OpalDtm.Tests.DeviceServices
{
    // J28-J31: the fault context upload, the save and address checks, the control parameters and the dPAC panel filter
    // of 030, run on the drive device by their ids.
    public class DeviceChecksTests
    {
        /// <summary>
        /// The protocol id named in the simulated drive's connection info.
        /// </summary>
        private const string ModbusTcp = "59629a41-285f-11db-a98b-0800200c9a66";
        private const string AddressUsedByDtm = States + "ATB#AddressUsedByDTM";

        [Fact]
        public void TheFaultContextLauncherUploadsTheContextIntoTheModel()
        {
            var drive = new SimulatedDrive();
            drive.Parameters[7201] = 57;
            var host = TestHost.Start(drive);

            // Drive parameter 7201 is expected to land as the Value of EP0 in the model's
            // FaultContext.
            Assert.Equal(new object[] { true }, host.Run("Drive", "UploadFaultContexParameterServiceManager"));
            Assert.Equal("57", host.Text(DriveModel + "CFG#FaultContext|PRM#EP0|ATB#Value"));
        }

        [Fact]
        public void ASaveRequestIsAllowedAndReportsTheModifiedAndTheScannedParameters()
        {
            var host = TestHost.Start();
            ((IExtendedAttribute)host.Attribute(Ram + "PRM#ACC|ATB#Value")).GetProperty("ModifiedFS").ChangeFrom(null, true);
            host.Set(Ram + "PRM#P001|ATB#Value", 8501);

            Assert.Equal(new object[] { true }, host.Run("Drive", "CheckOperationAllowedDriveV1", "SaveRequest"));

            var usage = (UsageTracking)host.Device("System").GetService("DtmSutService");
            while (usage.IsRunning) Thread.Sleep(10);
            Assert.Equal(1, usage.Reported["NoOfModifiedParameters"]);
            // Marking ACC as ModifiedFS and setting P001 to 8501 are expected to give one modified
            // parameter and the IO list 1, 0, 0, 0.
            Assert.Equal(new List<int> { 1, 0, 0, 0 }, usage.Reported["NoOfIOParametersList"]);
        }

        [Fact]
        public void AnAddressMismatchAnsweredDtmTakesTheProjectsAddress()
        {
            var drive = new SimulatedDrive { ConnectionInfo = "<MBAddress protocolId='" + ModbusTcp + "' ipaddress='127.0.0.1' tcpport='502' unitid='248'/>" };
            var host = TestHost.Start(drive);
            SetAddress(host, "IC0", 127, 0, 0, 1);

            Assert.Equal(new object[] { true }, host.Run("Drive", "CheckAddressMismatchDrive", host.SystemDevice));
            Assert.Equal("", host.Text(AddressUsedByDtm));

            SetAddress(host, "IC0", 127, 0, 0, 2);
            // The queued "DTM" answers the mismatch dialog in favour of the project's address,
            // which then replaces the user connection's IP while port 502 and unit id 248 are
            // kept.
            host.Kernel.DialogAnswers.Enqueue("DTM");
            Assert.Equal(new object[] { true }, host.Run("Drive", "CheckAddressMismatchDrive", host.SystemDevice));
            Assert.Equal("127.0.0.2", host.Text(AddressUsedByDtm));
            Assert.Equal(new object[] { "127.0.0.2", 502, 248 }, host.SystemDevice.ProtocolsManager.GetUserConnectionInfoAsObjects());
            Assert.Contains(host.Kernel.ServicesManager.Events, e => e.Key == "OnParameterChanged");
        }

        [Fact]
        public void ControlParametersGoBackAndForthBetweenTheHostAndTheModel()
        {
            var host = TestHost.Start();
            SetAddress(host, "IC0", 127, 0, 0, 2);
            // IM00 set to 2 is expected to show as DHCPEnabled true in the reply.
            host.Set(Ram + "PRM#IM00|ATB#Value", 2);

            string current = (string)host.Run("Drive", "GetCurrentControlParameters")[0];
            Assert.Contains("<Parameter id='IPAddress' lockedForChanges='true' value='127.0.0.2'/>", current);
            Assert.Contains("<Parameter id='DHCPEnabled' lockedForChanges='true' value='true'/>", current);
            // The same reply is also stored in the ControlParameters attribute of the states.
            Assert.Equal(current, host.Text(States + "ATB#ControlParameters"));

            const string Changed = "<CetControlParameters><ParameterGroup id='EthernetParameters'>"
                                   + "<Parameter id='IPAddress' value='127.0.0.5'/><Parameter id='GatewayAddress' value='127.0.0.1'/>"
                                   + "<Parameter id='Subnet' value='255.0.0.0'/><Parameter id='DHCPEnabled' value='false'/>"
                                   + "<Parameter id='DeviceName' value='Pump7'/></ParameterGroup></CetControlParameters>";
            // One set spreads the values over several places: the IP octets go to IC01 to IC04,
            // DHCP off becomes IM00 0, the device name goes to the project information and the
            // address goes to the topology's new drive.
            Assert.Equal(new object[] { true }, host.Run("Drive", "SetCurrentControlParameters", Changed));

            Assert.Equal(new[] { "127", "0", "0", "5" }, new[] { 1, 2, 3, 4 }.Select(i => host.Text(Ram + "PRM#IC0" + i + "|ATB#Value")));
            Assert.Equal("0", host.Text(Ram + "PRM#IM00|ATB#Value"));
            Assert.Equal("Pump7", host.Text(TestHost.SystemExtraData + "MDL#Environment|CFG#ProjectInformation|ATB#DeviceName"));
            Assert.Equal("127.0.0.5", host.Text(Topology + "CFG#System_New|CFG#Drive_New|PRM#Drive_Identification|ATB#Drive_Embedded Card Fieldbus Address"));
            Assert.Equal("EtherNet/IP/Modbus TCP", host.Text(Topology + "CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Embedded Card Fieldbus"));

            current = (string)host.Run("Drive", "GetCurrentControlParameters")[0];
            Assert.Contains("<Parameter id='GatewayAddress' lockedForChanges='true' value='127.0.0.1'/>", current);
            Assert.Contains("<Parameter id='Subnet' lockedForChanges='true' value='255.0.0.0'/>", current);
            Assert.Contains("<Parameter id='DHCPEnabled' lockedForChanges='true' value='false'/>", current);
            Assert.Contains("<Parameter id='DeviceName' lockedForChanges='true' value='Pump7'/>", current);

            // A name longer than the drive's 16 characters is cut; settings without a name keep it.
            const string Group = "<CetControlParameters><ParameterGroup id='EthernetParameters'>";
            // 'Conveyor-Pump-North' is 19 characters, and its first 16 give 'Conveyor-Pump-No'.
            // The next set carries only a Subnet, so the name checked afterwards is still the cut
            // one.
            Assert.Equal(new object[] { true }, host.Run("Drive", "SetCurrentControlParameters",
                Group + "<Parameter id='DeviceName' value='Conveyor-Pump-North'/></ParameterGroup></CetControlParameters>"));
            Assert.Equal(new object[] { true }, host.Run("Drive", "SetCurrentControlParameters",
                Group + "<Parameter id='Subnet' value='255.255.0.0'/></ParameterGroup></CetControlParameters>"));
            Assert.Equal("Conveyor-Pump-No", host.Text(TestHost.SystemExtraData + "MDL#Environment|CFG#ProjectInformation|ATB#DeviceName"));
            Assert.Equal("255", host.Text(Ram + "PRM#IM02|ATB#Value"));
        }

        [Fact]
        public void TheDpacValidatorHidesItsTwoPanels()
        {
            var host = TestHost.Start();

            // Of the three panel ids passed, only IOScanningPanel is expected back; the other two
            // are hidden.
            Assert.Equal(new object[] { "IOScanningPanel" },
                         host.Run("Drive", "DpacModuleValidaterService", "ProtocolsDriveProfilesAdvancedPanel", "IOScanningPanel", "SntpAdvancedPanel"));
        }

        /// <summary>
        /// Writes one octet per parameter, numbering from 1 after the prefix: "IC0" with 127, 0, 0,
        /// 2 sets IC01=127, IC02=0, IC03=0 and IC04=2.
        /// </summary>
        private static void SetAddress(DtmHost host, string prefix, params int[] octets)
        {
            for (int i = 0; i < octets.Length; i++)
            {
                host.Set(Ram + "PRM#" + prefix + (i + 1) + "|ATB#Value", octets[i]);
            }
        }
    }
}
