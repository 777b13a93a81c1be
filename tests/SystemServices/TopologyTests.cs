using System.Collections.Generic;
using System.Linq;
using Host;
using Xunit;
using static OpalDtm.Tests.SystemServices.SystemHost;

namespace OpalDtm.Tests.SystemServices
{
    // J13 and J18: the topology set by the host's control parameters, the device modules chosen for a topology and the
    // topology services run around its application.
    public class TopologyTests
    {
        private const string Temp = Topology + "CFG#System_Temp|CFG#Drive_Temp|";
        private const string TempIdentification = Temp + "PRM#Drive_Identification|ATB#Drive_";
        private const string Current = Topology + "CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_";
        private const string States = Environment + "CFG#States|CFG#ApplicativeStates|ATB#";

        private const string ControlParameters =
            "<ControlParameters>" +
            "<ParameterGroup id=\"TopologyParameters\" lockedForChanges=\"true\"><Parameter id=\"Reference\" value=\"OPAL2S\" />" +
            "<Parameter id=\"FirmwareVersion\" value=\"V1.6IEXX\" /><Parameter id=\"IsStandardMode\" value=\"NO\" />" +
            "<Parameter id=\"Family\" value=\"Standard\" /><Parameter id=\"OptionBoard1\" value=\"0\" /></ParameterGroup>" +
            "<ParameterGroup id=\"EthernetParameters\"><Parameter id=\"DeviceName\" value=\"LINE-4\" /></ParameterGroup>" +
            "</ControlParameters>";

        [Fact]
        public void TheHostsControlParametersSetTheTopologyAndTheDeviceName()
        {
            DtmHost host = TestHost.Start();
            Assert.Equal(new object[] { string.Empty }, host.Run("System", "SetControlParameters", ControlParameters));
            Assert.Equal("OPAL2S", host.Value(Current + "Reference"));
            Assert.Equal("Size 1-3 : Sercos", host.Value(Current + "HardwareType"));
            Assert.Equal("NO", host.Value(Current + "IsStandardMode"));
            Assert.Equal("false", host.Value(States + "AllowTopologyModification"));
            Assert.Equal(ControlParameters, host.Value(States + "ControlParameters"));
            Assert.Equal("LINE-4", host.Value(Environment + "CFG#ProjectInformation|ATB#DeviceName"));
            Assert.Equal("true", host.Value(States + "ProcessParameterModified"));
            Assert.Contains(host.Kernel.ServicesManager.Events, e => e.Key == "<OnParameterChanged/>");
        }

        [Fact]
        public void TheModulesFollowTheVgpTheModeAndTheCards()
        {
            DtmHost host = TestHost.Start();
            host.Set(TempIdentification + "IsStandardMode", "NO");
            host.Set(Temp + "CFG#OB1_Temp|PRM#OB1_Identification|ATB#OB1_CardType", "37");
            host.Set(Temp + "CFG#OB2_Temp|PRM#OB2_Identification|ATB#OB2_CardType", "138");
            host.Run("System", "GetDevicesModulesToLoad");
            Assert.Equal(@"{data\Drive.V11}", host.Value(Temp + "ATB#DeviceModuleToLoad"));
            Assert.Equal(@"{data\OpalDtm.OB.Profinet}", host.Value(Temp + "CFG#OB1_Temp|ATB#DeviceModuleToLoad"));
            Assert.Equal(@"{data\OpalDtm.OB.Resolver}", host.Value(Temp + "CFG#OB2_Temp|ATB#DeviceModuleToLoad"));
            Assert.Equal(@"{data\OpalDtm.Emb.Ethernet}", host.Value(Temp + "CFG#Ethernet_Temp|ATB#DeviceModuleToLoad"));

            // A drive with CAL policies has the CAL modules; a VGP that no drive module names has none.
            host.Set(TempIdentification + "IsCALPolicySupported", "YES");
            host.Set(TempIdentification + "VGP", "7");
            host.Run("System", "GetDevicesModulesToLoad");
            Assert.Equal("{}", host.Value(Temp + "ATB#DeviceModuleToLoad"));
            Assert.Equal(@"{data\OpalDtm.OB.Profinet.CAL}", host.Value(Temp + "CFG#OB1_Temp|ATB#DeviceModuleToLoad"));
            Assert.Equal(@"{data\OpalDtm.Emb.Ethernet.CAL}", host.Value(Temp + "CFG#Ethernet_Temp|ATB#DeviceModuleToLoad"));
        }

        [Fact]
        public void TheTopologyServicesRunAroundAnAppliedTopology()
        {
            DtmHost host = TestHost.Start();
            host.SystemDevice.PrepareForEditTopology(true);
            host.Set(TempIdentification + "IsCALPolicySupported", "YES");
            // The embedded Ethernet no longer found: its module is unloaded, yet the reference's "E" loads the CAL one.
            host.Set(Temp + "CFG#Ethernet_Temp|PRM#Ethernet_Identification|ATB#Ethernet_EmbededSupported", "NO");
            host.SystemDevice.ApplyTopology(true);

            Assert.Equal(@"data\OpalDtm.Emb.Ethernet.CAL", host.SystemDevice.LoadedModules[@"DEV#Drive$DEV#Ethernet"]);
            Assert.Equal(@"data\None.v1", host.SystemDevice.LoadedModules[@"DEV#Drive$DEV#OB1"]);
            Assert.Empty(host.Kernel.ServicesManager.Errors);
            List<string> slotA = (List<string>)host.Attribute(Temp + "CFG#OB1_Temp|PRM#OB1_Identification|ATB#OB1_Name|PPT#SupportedValues").AsObject();
            Assert.Contains("Profinet (VW3A3627)", slotA);
            Assert.Contains("Profinet (VW3A3647)", slotA);
            Assert.Equal(slotA.Count, slotA.Distinct().Count());
            // The new topology's VGP (8) is below the RSTP's (11).
            Assert.Equal("OLD", host.Value(Environment + "CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#SupportRstpFunction|ATB#value"));
        }
    }
}
