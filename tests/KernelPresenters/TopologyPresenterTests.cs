/*
 * Checks that the topology panel turns a chosen drive reference and option boards into values in
 * the edited topology, and that the HMI presenter fills the panel's combo boxes. Every test starts
 * its own test host, sends SetInfo requests or writes attributes, and reads the model back through
 * host.Attribute. The downgrade test answers the safety dialog from the kernel's queued dialog
 * answers and watches each dialog through the DialogShown event before it is answered.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DD.FM.Architecture;
using Host;
using OpalDtm.Tests.Panels;
using OpalDtmKernelPanels.TopologyPanel;
using OpalDtmKernelPresenters.Helpers;
using ParametersManager.Valorizations.Attributes;
using UIMessagesLibrary.UISpecificMessages;
using Xunit;

namespace OpalDtm.Tests.KernelPresenters
{
    /// <summary>J61: the topology presenter (035) with its HMI presenter and panel (034) and the downgrade dialog.</summary>
    public class TopologyPresenterTests
    {
        private const string Panel = "TopologyPanel";
        private const string Topology = "{domain}#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|";
        private const string EditedDrive = Topology + "CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#";
        private const string Board1 = Topology + "CFG#OB1_Temp|PRM#OB1_Identification|ATB#OB1_Name";
        private const string Environment = TestHost.SystemExtraData + "MDL#Environment|";
        private const string OkButton = Environment + "CFG#ApplicativeStates|PRM#Topology_OK_Button_State|ATB#value";

        /// <summary>
        /// Sends a SetInfoRqst to the topology panel and returns its Success flag as an object, so
        /// tests compare it with Assert.Equal(true, ...) or Assert.Equal(false, ...).
        /// </summary>
        private static object Set(DtmHost host, string infoId, object value)
        {
            return ((SetInfoRsp)host.Request(Panel, new SetInfoRqst(Panel) { InfoId = infoId, Value = value })).Success;
        }

        [Fact]
        public void TheChosenReferenceAndBoardsAreWrittenIntoTheEditedTopology()
        {
            // Right after start, board 1's supported values are replaced with two entries, and the
            // comboBoxOptionBoard1 event read below carries exactly that list.
            DtmHost host = TestHost.Start();
            ((IExtendedAttribute)host.Attribute(Board1)).GetProperty("SupportedValues").ChangeFromString(null, "empty|EtherNet/IP - ModbusTCP");
            var events = host.Events(Panel);

            // Before anything is chosen, the previous selection mirrors the default topology, with
            // board 1 still "empty".
            var previous = (SelectedReferenceData)host.GetInfo(Panel, "GET_PREVIOUS_SELECTION");

            Assert.Equal(new[] { "Standard", "OPAL1E", "V1.6IEXX", "empty" }, new[] { previous.Family, previous.Reference, previous.Version, previous.OptionBoard1 });
            EventInfo board1 = events.OfType<EventInfo>().Single(e => e.InfoId == "comboBoxOptionBoard1");
            Assert.Equal(new[] { "empty", "EtherNet/IP - ModbusTCP" }, (List<string>)board1.Value);
            // The OK button stays disabled until a communication protocol is set further down.
            Assert.False(host.Attribute(OkButton).AsBoolean());

            var chosen = new SelectedReferenceData
            {
                Family = "Fortis", Reference = "OPAL45", Version = "V1.6IEXX", IP = "IP55", Voltage = "380...480V", Power = "45",
                Current = "90.0", HardwareType = "Size 4-5", OptionBoard1 = "EtherNet/IP - ModbusTCP", DeviceName = "Pump1"
            };
            // A single updateValueToModel request writes the whole selection into the Drive_Temp
            // attributes under System_Temp.
            Assert.Equal(true, Set(host, "updateValueToModel", chosen));

            // Besides the copied fields, OCCT comes back as "0", and the hardware type "Size 4-5"
            // gives IsSize45Device "YES"; the next test shows a Standard drive with "NO" for both
            // flags.
            Assert.Equal(new[] { "Fortis", "IP55", "OPAL45", "V1.6IEXX", "380...480V", "45", "90.0", "Size 4-5", "0", "YES", "YES" },
                new[] { "Family", "IP", "Reference", "Firmware Version", "Supply Voltage", "Nominal Power", "Nominal Current", "HardwareType", "OCCT",
                        "IsCALPolicySupported", "IsSize45Device" }.Select(a => host.Attribute(EditedDrive + "Drive_" + a).AsString()));
            Assert.Equal("EtherNet/IP - ModbusTCP", host.Attribute(Board1).AsString());
            // An EtherNet/IP board in slot 1 turns the Ethernet type to "Option" and clears
            // Ethernet_EmbededSupported to "NO".
            Assert.Equal("Option", host.Attribute(Environment + "CFG#ApplicativeStates|ATB#EthernetType").AsString());
            Assert.Equal("NO", host.Attribute(Topology + "CFG#System_Temp|CFG#Drive_Temp|CFG#Ethernet_Temp|PRM#Ethernet_Identification|ATB#Ethernet_EmbededSupported").AsString());
            var read = (SelectedReferenceData)host.GetInfo(Panel, "GET_PREVIOUS_SELECTION");
            Assert.Equal(new[] { "Fortis", "OPAL45", "EtherNet/IP - ModbusTCP" }, new[] { read.Family, read.Reference, read.OptionBoard1 });

            // Setting the current protocol is what OPTION_BOARD_SELECTION then reports, and it
            // also turns the OK button on.
            host.Set(Environment + "CFG#States|CFG#ApplicativeStates|ATB#CurrentCommProtocol", "ModbusTCP");
            Assert.Equal("ModbusTCP", host.GetInfo(Panel, "OPTION_BOARD_SELECTION"));
            Assert.True(host.Attribute(OkButton).AsBoolean());
        }

        [Fact]
        public void AReferenceEndingInSIsEmbeddedSercosAndAStandardDriveNoSize45()
        {
            DtmHost host = TestHost.Start();

            Set(host, "updateValueToModel", new SelectedReferenceData { Family = "Standard", Reference = "OPAL2S", Version = "V1.5IEXX" });

            Assert.Equal("Embeded", host.Attribute(Environment + "CFG#ApplicativeStates|ATB#EthernetType").AsString());
            Assert.Equal("YES", host.Attribute(Topology + "CFG#System_Temp|CFG#Drive_Temp|CFG#Sercos_Temp|PRM#Sercos_Identification|ATB#Sercos_SercosSupported").AsString());
            Assert.Equal("NO", host.Attribute(EditedDrive + "Drive_IsSize45Device").AsString());
            Assert.Equal("NO", host.Attribute(EditedDrive + "Drive_IsCALPolicySupported").AsString());
        }

        [Fact]
        public void ADowngradeAsksWithItsOwnTextsAndReloadsTheModulesOnlyWhenConfirmed()
        {
            DtmHost host = TestHost.Start();
            var shown = new List<ModifyTopologySafetyDialogBox>();
            var cancelShown = new List<bool>();
            // The handler records each safety dialog and whether its Cancel button is visible
            // before the dialog is answered.
            host.Kernel.ElementsProvider.GetElements<FunctionsManagerBrick>().Single().DialogShown += (id, dialog) =>
            {
                shown.Add((ModifyTopologySafetyDialogBox)dialog);
                cancelShown.Add(PanelHost.Find<Button>(dialog).Single(b => b.Text == "Cancel").Visible);
            };
            host.Kernel.DialogAnswers.Enqueue("Cancel");

            // The queued "Cancel" answers only the first dialog: the request fails and no
            // Standard/Expert mode change starts.
            Assert.Equal(false, Set(host, "DOWNGRADE_TOPOLOGY_MSG", null));
            Assert.False(host.SystemDevice.ModeChangingBetweenStandardAndExpert);

            // With the queue empty, the second dialog goes through and the mode change flag is
            // set.
            Assert.Equal(true, Set(host, "DOWNGRADE_TOPOLOGY_MSG", null));
            Assert.True(host.SystemDevice.ModeChangingBetweenStandardAndExpert);

            // Two dialogs are recorded, one per request, and the texts are checked on the last
            // one.
            ModifyTopologySafetyDialogBox dialog = shown.Last();
            Assert.Equal(2, shown.Count);
            Assert.Equal("Time-Out!", dialog.StatementOfHazard);
            Assert.Equal("Exceeded the selected timeout, it is advised to check the availability of the device.", dialog.StatementOfAvoidance);
            Assert.Equal(new[] { true, true }, cancelShown);
        }

        [Fact]
        public void TheHmiPresenterBringsTheReferencesAndTheBoardListsToThePanel()
        {
            DtmHost host = TestHost.Start();

            // Opening the panel through the GUI manager is enough for the HMI presenter to fill
            // every combo box.
            var panel = (OpalTopology)host.Gui().OpenPanel(Panel);

            List<ComboBox> boxes = PanelHost.Find<ComboBox>(panel);
            Assert.Equal("Standard", boxes.Single(b => b.Name == "comboBoxFamily").SelectedItem);
            Assert.Contains("OPAL1E", boxes.Single(b => b.Name == "comboBoxReference").Items.Cast<string>());
            // Slots 1 to 3 each get their own board list, picked by the control names
            // comboBoxOptionBoard1 to comboBoxOptionBoard3.
            var boards = new[] { 1, 2, 3 }.Select(slot => boxes.Single(b => b.Name == "comboBoxOptionBoard" + slot).Items.Cast<string>().ToList()).ToList();
            Assert.Contains("Profinet (VW3A3627)", boards[0]);
            Assert.Contains("Resolver (VW3A3423)", boards[1]);
            Assert.Contains("PROFIsafe (VW3A3807)", boards[2]);
        }
    }
}
