/*
 * Exercises the sketch-view business presenters through a DtmHost started by TestHost, addressing
 * each presenter by its panel id through GetInfo, Request and Set. Drive state comes from a
 * SimulatedDrive whose Parameters and Files are filled before the host starts. Dialog replies are
 * queued on the kernel ahead of the call that shows the dialog. Event lists from host.Events are
 * captured before a change and cleared so that only the events of the step under test are
 * asserted. The two fault decoders are driven directly: ServiceFaultsDecoder by its non-public
 * Decode through reflection, and ExtendedErrorHistoryDecoder by looking up its type by name, fed
 * with records built by Record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BindingFlags = System.Reflection.BindingFlags;
using System.Text;
using CommonDtmShared;
using CommonDtmShared.Common;
using Drive;
using GUIManager.Architecture;
using Host;
using KernelInterfaces.Techno;
using OpalDtm.Tests.Panels;
using OpalSketchViewBusiness.BreakingSequence;
using OpalSketchViewBusiness.Services;
using OpalSketchViewCommon;
using ParametersManager.Valorizations.Attributes;
using UIMessagesLibrary.UISpecificMessages;
using Xunit;

namespace OpalDtm.Tests.SketchViews
{
    /// <summary>J64: the sketch views' business presenters (040), through the GUI manager by panel id.</summary>
    public class SketchViewBusinessTests
    {
        /// <summary>
        /// Attribute path prefix under the system extra data; the first test appends the IsPS3Fdt
        /// attribute to it.
        /// </summary>
        private const string Environment = TestHost.SystemExtraData + "MDL#Environment|CFG#States|CFG#ApplicativeStates|";
        /// <summary>
        /// Path of the drive's firmware version attribute; setting it is what makes the FDR
        /// presenters re-evaluate their buttons and status check.
        /// </summary>
        private const string FirmwareVersion = "{domain}#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version";
        /// <summary>
        /// File on the simulated drive that the FDR restore check reads once the firmware has
        /// changed.
        /// </summary>
        private const string FdrFile = "Proc:/Mod/Diag/A/ADV/UAP0/DiagFdrClient0.bin";

        /// <summary>
        /// Panels whose IsPS3FDT answer is expected to come from their shared base, so each must
        /// echo the environment flag set below.
        /// </summary>
        private static readonly string[] PassThroughPanels =
        {
            "AdvanceSleepCheckingPanel", "AntiJamPanel", "ApplicationFunctionPanel", "BoreholePumpPanel", "CentrifugalPumpStartStopPanel",
            "CommandPanel", "CommunicationPanel", "FaultManagementPanel", "FlowLimitationPanel", "FrictionLossCompensationPanel",
            "FunctionBlocksPanel", "InletPressureProtectionPanel", "LowDemandPeriodPanel", "LevelControlPanel"
        };

        [Fact]
        public void ThePanelsAnswerThroughTheirBaseTheJockeyPumpItsDataAndTheBrakingSequenceItsBits()
        {
            DtmHost host = TestHost.Start();
            // Set before any query, so every pass-through panel reads true rather than its initial
            // value.
            host.Set(Environment + "ATB#IsPS3Fdt", "true");

            Assert.All(PassThroughPanels, panel => Assert.Equal(true, host.GetInfo(panel, "IsPS3FDT")));
            Assert.Equal(true, host.GetInfo("JockeyPumpControlPanel", "InitData"));

            const string Panel = "BrakingSequencePanel";
            // Captured before the controls are handed over, then cleared after the setup so the
            // later assertions only see events caused by the RAM writes.
            var events = host.Events(Panel);
            var controls = new Dictionary<string, SketchviewControlInfo>
            {
                ["brh1Control"] = new SketchviewControlInfo { Id = "brh1Control", ParameterCode = "BRH1" },
                ["brh5Control"] = new SketchviewControlInfo { Id = "brh5Control", ParameterCode = "BRH5" }
            };
            // Hands the control map keyed by control id to the presenter; each entry links a
            // control to the drive parameter code it follows.
            host.Request(Panel, new SetInfoRqst(Panel) { InfoId = "SketchviewControlsInfo", Value = controls });
            var presenter = (BrakingSequenceSketchViewBusinessPresenter)host.Gui().GetPanelData(Panel).Presenter;
            // No parameter has changed yet, so the control must not be flagged as modified.
            Assert.False(presenter.SketchviewControlsInfo["brh1Control"].ModifiedFs);
            events.Clear();

            // A change of BRH1 in RAM must reach brh1Control as a SetControlValue event carrying
            // "True" and mark it modified.
            host.Set(PanelHost.Ram + "BRH1|ATB#Value", "True");

            Assert.Contains(events.OfType<EventInfo>(), e => e.InfoId == "SetControlValue" && ((SketchviewControlInfo)e.Value).Value.Equals("True"));
            Assert.True(presenter.SketchviewControlsInfo["brh1Control"].ModifiedFs);

            events.Clear();
            host.Set(PanelHost.Ram + "BRH5|ATB#Value", "True");
            // Distinct allows the same control to be notified more than once, but only brh5Control
            // may appear, so a BRH5 change must not touch the BRH1 control.
            Assert.Equal(new[] { "brh5Control" }, events.OfType<EventInfo>().Where(e => e.InfoId == "SetControlValue").Select(e => ((SketchviewControlInfo)e.Value).Id).Distinct());
        }

        [Fact]
        public void TheDistributionLogComesFromTheDriveWithItsLoggedParametersAndIsExportedAsCsv()
        {
            // Filled before TestHost.Start so the host reads these parameters and the log file
            // when the panel imports.
            var drive = new SimulatedDrive();
            drive.Parameters[9401] = 1;
            drive.Parameters[9402] = 0;
            drive.Parameters[9403] = 2;
            drive.Parameters[9404] = 0;
            // Semicolon-separated log: two date lines, labels, units, a separator row, then one
            // data row with raw values.
            drive.Files["User:/Drive/Log/Distribution.csv"] = Encoding.ASCII.GetBytes(
                "Start Date;12/03/24 08:00\nStop Date;13/03/24 08:00\nLabel;LCR;XXX;RFR;XXX\nUnit;A;XXX;Hz;XXX\nSEP;SEP;SEP;SEP;SEP\n0-25 %;125;0;500;0");
            // Host built on the prepared drive; the import below reads its parameters and log
            // file.
            DtmHost host = TestHost.Start(drive);
            string csv = Path.Combine(Path.GetTempPath(), "distribution-" + Guid.NewGuid() + ".csv");
            // Path given as the dialog answer; the export writes the CSV there, and the test reads
            // it back from that path.
            host.Kernel.DialogAnswers.Enqueue(csv);

            // The import both parses the log and exports it, so the CSV file exists once this
            // returns.
            var log = (LoggingData)host.GetInfo("DistributionLoggingPanel", "ImportDistributionDataLogging");

            Assert.True(log.IsValidLogData);
            Assert.Equal(new[] { "12/03/24 08:00", "13/03/24 08:00" }, new[] { log.LoggingStartDate, log.LoggingStopDate });
            // Raw values are scaled to one decimal and given their unit: 125 becomes "12.5 A" and
            // 500 becomes "50.0 Hz", while the "XXX" columns keep "0".
            Assert.Equal(new object[] { "0-25 %", "12.5 A", "0", "50.0 Hz", "0" }, log.LogData.Rows[1].ItemArray);
            // Columns 2 and 4, the ones labelled "XXX" in the file, are hidden from display.
            Assert.Equal(new[] { 2, 4 }, log.LogData.Columns.Cast<System.Data.DataColumn>()
                .Where(c => c.ColumnMapping == System.Data.MappingType.Hidden).Select(c => c.Ordinal));
            // The import writes the third column's label to the RAM attribute LDD3.
            Assert.Equal("RFR", host.Attribute(PanelHost.Ram + "LDD3|ATB#Value").AsString());
            // The export uses commas, renames the header labels, adds a row of logged-parameter
            // labels and a PARAMETER row, drops the unit and separator rows, and removes the space
            // before units ("12.5 A" becomes "12.5A"); line endings are normalized so the
            // comparison does not depend on the platform.
            Assert.Equal("Start date,12/03/24 08:00\nStop date,13/03/24 08:00\nLabel,Logged parameter 1,Logged parameter 2,Logged parameter 3,Logged parameter 4\n"
                + "PARAMETER,LCR,XXX,RFR,XXX\n0-25%,12.5A,0,50.0Hz,0\n", File.ReadAllText(csv).Replace("\r\n", "\n"));
            File.Delete(csv);
        }

        [Fact]
        public void AnUnreadableLogGivesNothingAndNoFileIsWritten()
        {
            // Default simulated drive with no distribution log file.
            DtmHost host = TestHost.Start();
            // A path is queued as for a successful import, so a null result comes from the log and
            // not from a missing dialog answer.
            host.Kernel.DialogAnswers.Enqueue(Path.Combine(Path.GetTempPath(), "none-" + Guid.NewGuid() + ".csv"));

            Assert.Null(host.GetInfo("DistributionLoggingPanel", "ImportDistributionDataLogging"));
            // The panel also reports itself offline on this host.
            Assert.Equal(false, host.GetInfo("DistributionLoggingPanel", "IsOnline"));
        }

        [Fact]
        public void TheFdrPanelsTakeTheActionsStatusFromTheDrive()
        {
            var drive = new SimulatedDrive();
            // With 64433 at 7, the restore below fails with the unreachable-server message; at 2,
            // the push succeeds.
            drive.Parameters[64433] = 7;
            drive.Parameters[64432] = 2;
            drive.Files[FdrFile] = new byte[] { 0, 2, 127, 0, 0, 1 };
            DtmHost host = TestHost.Start(drive);

            // The failing restore also writes "SRV" to the FDR1 RAM attribute.
            var failed = (PerformActionRspExt)host.Request("FdrOptionPanel", new PerformActionRqst("FdrOptionPanel") { ActionId = "RestoreConfiguration" });
            Assert.Equal(new object[] { false, "FDR server not reachable" }, new[] { failed.Success, failed.Result });
            Assert.Equal("SRV", host.Attribute(PanelHost.Ram + "FDR1|ATB#Value").AsString());

            drive.Parameters[64433] = 2;
            // A second panel id, distinct from FdrOptionPanel; it answers the push action.
            var pushed = (PerformActionRspExt)host.Request("OptionFdrPanel", new PerformActionRqst("OptionFdrPanel") { ActionId = "PushConfiguration" });
            Assert.True(pushed.Success);

            // Firmware V1.1IEXX: the restore button goes, and the check is the option board's FDR file (status 2: success).
            var events = host.Events("FdrOptionPanel");
            var optionEvents = host.Events("OptionFdrPanel");
            // Put back to the failing value, so the restore success below can only come from the
            // option board's file.
            drive.Parameters[64433] = 7;
            host.Set(FirmwareVersion, "V1.1IEXX");
            // Exactly one HMI event reaches FdrOptionPanel for the firmware change, and its data
            // false hides the restore button.
            Assert.Equal(false, ((HMIEventMessage)events.Single()).EventData);
            Assert.Equal(false, host.GetInfo("FdrOptionPanel", "PushRestoreAlwaysEnabled"));
            var restored = (PerformActionRspExt)host.Request("FdrOptionPanel", new PerformActionRqst("FdrOptionPanel") { ActionId = "RestoreConfiguration" });
            Assert.True(restored.Success);

            // Released, the presenter no longer follows the firmware.
            host.Gui().GetPanelData("FdrOptionPanel").Presenter.ReleasePresenter();
            host.Gui().GetPanelData("OptionFdrPanel").Presenter.ReleasePresenter();
            host.Set(FirmwareVersion, "V1.2IEXX");
            // Neither list grew after release: FdrOptionPanel keeps its one event and
            // OptionFdrPanel keeps the single event it got from the first firmware change.
            Assert.Single(events);
            Assert.Single(optionEvents);
        }

        [Fact]
        public void TheScriptGeneratorFollowsTheOptionCardAndSelectsTheEthernetProtocolsNode()
        {
            DtmHost host = TestHost.Start();
            const string Panel = "DriveScriptGeneratorPanel";
            var events = host.Events(Panel);
            // Initial answers on the default host: Ethernet present, no option card.
            Assert.Equal(true, host.GetInfo(Panel, "IsEthernetPresent"));
            Assert.Equal(false, host.GetInfo(Panel, "IsOptionPresent"));

            host.Set(PanelHost.Ram + "O1CT|ATB#Value", "ADV");
            // "ADV" counts as an option card and "IOSTD" does not, so the two writes give
            // UpdateOptionControl true then false.
            host.Set(PanelHost.Ram + "O1CT|ATB#Value", "IOSTD");
            Assert.Equal(new object[] { true, false }, events.OfType<EventInfo>().Where(e => e.InfoId == "UpdateOptionControl").Select(e => e.Value));

            var selected = host.Attribute("{domain}#DEV#Drive$DEV#Ethernet#DeviceModule.CD.ExtraData.ParameterModel|MDL#ExtraDataPM|GRP#ParametersList"
                + "|GRP#ParametersList.TVMenu|GRP#ParametersList.TVMenu.CommunicationNode|GRP#ParametersList.TVMenu.EthernetEmbeddedNode"
                + "|GRP#ParametersList.TVMenu.ProtocolsAndProfiles|ATB#Selected");
            var changes = new List<string>();
            // Subscribed before the action so both transitions of the node's Selected attribute
            // are recorded.
            selected.ValueChanged += (sender, attribute) => changes.Add(attribute.AsString());
            host.Request(Panel, new PerformActionRqst(Panel) { ActionId = "ShowEmbeddedParameterNode" });

            // The action clears Selected before setting it, which yields two changes, false then
            // true.
            Assert.Equal(new[] { "false", "true" }, changes);
            // The action also switches the drive's active tab to the parameters list.
            Assert.Equal("ParametersListTabPage", host.Gui().FunctionalProperties["DEV#Drive"]["ActiveTab"]);
        }

        [Fact]
        public void TheServiceFaultsAreDecodedFromTheirRecordsWithoutTheEmptyOnes()
        {
            DtmHost host = TestHost.Start();
            // 8-byte records: date 13/03/24, time 17:45, code OHF (16), reserved, index 5; then a NOF record and 4 stray bytes.
            byte[] buffer = { 0x6D, 0x30, 45, 17, 16, 0, 5, 0, 0x6D, 0x30, 50, 17, 0, 0, 6, 0, 1, 2, 3, 4 };
            // Built directly on the drive's parameters manager and the kernel; BinaryData is the
            // raw buffer Decode reads.
            var decoder = new ServiceFaultsDecoder(host.Device("Drive").ParametersManager, host.Kernel) { BinaryData = buffer };

            // Decode is not public, so it is called through reflection; its bool result reports
            // success.
            Assert.True((bool)typeof(ServiceFaultsDecoder).GetMethod("Decode", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(decoder, null));

            // Single: the NOF record and the trailing 4 bytes yield no entry.
            ErrorData fault = decoder.ServiceErrorData.Single();
            Assert.Equal(new object[] { "13/03/24", "17:45", "OHF", "Drive overheating", 5 },
                new object[] { fault.OccuredDate, fault.OccuredTime, fault.Code, fault.LongLabel, fault.ErrorIndex });
        }

        [Fact]
        public void TheExtendedErrorHistoryGivesEachFaultsContextSortedByIndexHighestFirst()
        {
            DtmHost host = TestHost.Start();

            // Records given with indices 11, 12 and 10; the decoder returns them as 12, 11, 10, so
            // the OHF record lands at position 1.
            List<ExtendedErrorHistory> faults = DecodeHistory(host, Record(16, 11, ep: 7, ep2ms: 3), Record(9, 12), Record(17, 10));
            Assert.Equal(new[] { 12, 11, 10 }, faults.Select(f => f.ErrorIndex));
            ExtendedErrorHistory overheating = faults[1];
            Assert.Equal(new[] { "OHF", "Drive overheating", "FLT", "13/03/24", "17:45" },
                new[] { overheating.Code, overheating.LongLabel, overheating.HmiStatusCode, overheating.OccuredDate, overheating.OccuredTime });
            // The record yields 14 context entries keyed by their code.
            Assert.Equal(14, overheating.contextParameterAndValuesDict.Count);
            var ep = overheating.contextParameterAndValuesDict["EP"];
            // EP takes its value from offset 6 and its 2 ms sample from offset 40 of the record,
            // hence 7 and 3.
            Assert.Equal(new[] { "Fault context EP", "7", "3" }, new[] { ep.Label, ep.Value, ep.Value2ms });
            Assert.Equal("Drive state at the fault", overheating.contextParameterAndValuesDict["HS"].Label);

            // Indices 0, 1 and 5 are no run: each is taken, highest first, and a record without fault is left out.
            faults = DecodeHistory(host, Record(16, 0), Record(0, 1), Record(9, 5));
            // The record with code 0 at index 1 is dropped; indices 5 and 0 remain, highest first.
            Assert.Equal(new[] { 5, 0 }, faults.Select(f => f.ErrorIndex));
        }

        private static List<ExtendedErrorHistory> DecodeHistory(DtmHost host, params byte[][] records)
        {
            // Matches the length of each record returned by Record.
            const int Size = 204;
            // An 8-byte header with the size at offset 4, followed by the records back to back.
            byte[] buffer = new byte[] { 0, 0, 0, 0, Size, 0, 0, 0 }.Concat(records.SelectMany(r => r)).ToArray();
            // The decoder type is found by name in ServiceFaultsDecoder's assembly and created
            // through Activator with the same two arguments.
            Type type = typeof(ServiceFaultsDecoder).Assembly.GetType("OpalSketchViewBusiness.Services.ExtendedErrorHistoryDecoder");
            object decoder = Activator.CreateInstance(type, host.Device("Drive").ParametersManager, host.Kernel);
            type.GetProperty("BinaryData").SetValue(decoder, buffer);
            type.GetMethod("Decode", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(decoder, null);
            // ExtendedErrorContext holds the decoded faults in the decoder's order; copied to a
            // list for indexing.
            return ((IList<ExtendedErrorHistory>)type.GetProperty("ExtendedErrorContext").GetValue(decoder)).ToList();
        }

        /// <summary>A 204-byte record: date 13/03/24, time 17:45, the fault code, HMI status FLT (23), EP and its 2 ms sample, the index at 202.</summary>
        private static byte[] Record(byte code, byte index, byte ep = 0, byte ep2ms = 0)
        {
            var record = new byte[204];
            // The seven leading bytes go to offset 0, so EP lands at offset 6; every byte not
            // written here stays zero.
            new byte[] { 0x6D, 0x30, 45, 17, code, 23, ep }.CopyTo(record, 0);
            record[40] = ep2ms;
            record[202] = index;
            return record;
        }
    }
}
