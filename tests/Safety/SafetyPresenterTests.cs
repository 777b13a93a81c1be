/*
 * Drives the safety module's panels through requests to the GUI manager: GetInfo for pages and
 * status, SetInfo for edits and reset, and PerformAction for the download. Values are read back
 * from the OB3 safety parameters. Some tests build their host with Shared.SafetyModuleTests.Host
 * from an XML fragment that sets the simulated drive's objects, parameters and safety state.
 * Transfers are tried offline and then after Synchronized is set to YES.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CommonDtmShared.Common;
using CommonDtmShared.SafetyModule;
using Drive;
using Host;
using OpalDtm.Tests.Panels;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using UIMessagesLibrary.UISpecificMessages;
using Xunit;

namespace OpalDtm.Tests.Safety
{
    /// <summary>J63: the safety module's presenters (017): pages, editing, status display, transfer, reset and settings.</summary>
    public class SafetyPresenterTests
    {
        /// <summary>
        /// The safety parameters sit under the OB3 module of the drive, not under the drive's own
        /// model.
        /// </summary>
        private const string SafetyParameters = "{domain}#DEV#Drive$DEV#OB3#DeviceModule.CD.ParameterModel|MDL#DeviceParameters|CFG#SafetyParameters|PRM#";
        private const string Editor = "SafetyParametersPanel";

        private static string Value(DtmHost host, string parameter)
        {
            return host.Attribute(SafetyParameters + parameter + "|ATB#Value").AsString();
        }

        private static bool Set(DtmHost host, string panelId, string infoId, object value)
        {
            // Reports only the response's Success flag; some callers ignore it and check the
            // stored value instead.
            return ((SetInfoRsp)host.Request(panelId, new SetInfoRqst(panelId) { InfoId = infoId, Value = value })).Success;
        }

        [Fact]
        public void TheWizardGivesThePagesOfItsPanelModel()
        {
            DtmHost host = TestHost.Start();

            var pages = (SafetyPanelInfo)host.GetInfo("SafetyWizardPanel", "GetPanels");

            Assert.Equal("Safety", pages.PanelHeaderString);
            // Pages come in this order, and only the display page is set to show separately.
            Assert.Equal(new[] { "SafetySettingsPanel", "SafetyParametersPanel", "SafetyDisplayPanel", "TransferSafetyConfigPanel" }, pages.SafetyPanelsDictionary.Keys);
            IndividualPanelInfo parameters = pages.SafetyPanelsDictionary["SafetyParametersPanel"];
            Assert.Equal(new[] { "Parameters", "Blue" }, new[] { parameters.PanelTitle, parameters.PanelTitleFontColor });
            Assert.Equal(new[] { false, false, true, false }, pages.SafetyPanelsDictionary.Values.Select(p => p.PanelSeparateDisplay));
            Assert.Equal("Black", pages.SafetyPanelsDictionary["SafetySettingsPanel"].PanelTitleFontColor);
        }

        [Fact]
        public void AValueIsSteppedWithinItsRangeAndWrittenWithoutItsUnit()
        {
            DtmHost host = TestHost.Start();
            var controls = new Dictionary<string, SketchviewControlInfo>
            {
                ["sc01"] = new SketchviewControlInfo { Id = "sc01", ParameterCode = "SC01", ValueControlType = ValueControlType.NumericUpDown },
                ["sc02"] = new SketchviewControlInfo { Id = "sc02", ParameterCode = "SC02", ValueControlType = ValueControlType.TextBox }
            };
            // The presenter fills each control's Value, with its unit, from the model.
            Assert.True(Set(host, Editor, "SketchviewControlsInfo", controls));
            Assert.Equal("2.5 s", controls["sc01"].Value);
            // Typed dynamic to call the presenter's edit helpers, which this file has no interface
            // for.
            dynamic editor = host.Gui().GetPanelData(Editor).Presenter;

            // The step is 0.1: 2.5 goes up to 2.6, and back down to 2.5 below.
            Assert.Equal("2.6", editor.GetIncrementedEditModeValue("SC01", "2.5"));
            Assert.Equal("2.6 s", editor.GetDisplayModeValue("SC01", "Value"));
            Assert.Equal("2.5", editor.GetDecrementedEditModeValue("SC01", "2.6"));
            // The model keeps tenths, so a raw 100 is 10.0 s.
            host.Set(SafetyParameters + "SC01|ATB#Value", "100");
            // 10.0 is the top of the range, so incrementing it gives 10.0 again; the helper only
            // returns text and leaves the model at 100.
            Assert.Equal("10.0 s", editor.GetIncrementedEditModeValue("SC01", "10.0 s"));
            Assert.Equal("100", Value(host, "SC01"));

            // The unit is dropped and the value stored in tenths: "7.5 s" becomes 75.
            Assert.True(Set(host, Editor, "ControlValue", new SketchviewControlInfo { ParameterCode = "SC01", Value = "7.5 s", ValueControlType = ValueControlType.NumericUpDown }));
            Assert.Equal("75", Value(host, "SC01"));
            // 12 s is above the 10.0 maximum, so the earlier 75 stays.
            Set(host, Editor, "ControlValue", new SketchviewControlInfo { ParameterCode = "SC01", Value = "12 s", ValueControlType = ValueControlType.NumericUpDown });
            Assert.Equal("75", Value(host, "SC01"));
            // Where the decimal separator is a comma, the control's "3.5" is still 3.5.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under de-DE a comma is the decimal separator, and "3.5" must still be read as 3.5.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Set(host, Editor, "ControlValue", new SketchviewControlInfo { ParameterCode = "SC01", Value = "3.5 s", ValueControlType = ValueControlType.NumericUpDown });
            }
            finally
            {
                // Restored in finally so that a throwing request does not leave the thread's
                // culture changed.
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Equal("35", Value(host, "SC01"));
            // A TextBox value loses its unit and is stored without scaling.
            Set(host, Editor, "ControlValue", new SketchviewControlInfo { ParameterCode = "SC02", Value = "1200 rpm", ValueControlType = ValueControlType.TextBox });
            Assert.Equal("1200", Value(host, "SC02"));
            // SC29 has no range: an UpDown edit of it is not written.
            Set(host, Editor, "ControlValue", new SketchviewControlInfo { ParameterCode = "SC29", Value = "7", ValueControlType = ValueControlType.NumericUpDown });
            // 5 is SC29's earlier value, kept.
            Assert.Equal("5", Value(host, "SC29"));
        }

        [Fact]
        public void TheDisplayReadsTheSafetyIosStatusAndErrorsFromTheDrive()
        {
            // Objects 625 and 626 give the two I/O status lists and 0x2405 the configuration
            // status. Parameters 64400 to 64409 are the ten error words, with 64403 set to 7.
            DtmHost host = Shared.SafetyModuleTests.Host("<Object id='625' value='00 00 00 00 00 01 00 00 00 00 00' /><Object id='626' value='00 00 00 00 00 00 00 00 00 00 01' />"
                                + "<Object id='0x2405' value='01 00 00 00 00 00 01 02 04 00' />"
                                + string.Concat(Enumerable.Range(0, 10).Select(i => "<Parameter address='" + (64400 + i) + "' value='" + (i == 3 ? 7 : 0) + "' />")));
            const string Display = "SafetyDisplayPanel";
            // Subscribed before any request, so every event sent to the display panel is caught.
            var events = host.Events(Display);

            var io = (object[])host.GetInfo(Display, "GetSafetyIOStatus");
            Assert.Equal(new[] { true, false }, (IList<bool>)io[0]);
            Assert.Equal(new[] { false, true }, (IList<bool>)io[1]);
            // 0x0201 is 513, so this code is given in decimal and in hex.
            Assert.Equal(new object[] { "VAL|0x0004", "513|0x0201" }, (object[])host.GetInfo(Display, "GetSafetyConfStatus"));
            var errors = (IList<string>)host.GetInfo(Display, "GetSafetyErrorStatusCodes");
            Assert.Equal(10, errors.Count);
            // A zero word shows as "NOF|No error"; code 7 has no text of its own, so it shows as
            // "7|7".
            Assert.Equal(new[] { "NOF|No error", "7|7" }, new[] { errors[0], errors[3] });

            host.GetInfo(Display, "GetEncoderDetails");
            // Asked twice; the Single below fails if this registered two listeners.
            host.GetInfo(Display, "GetEncoderDetails");
            host.Set("{domain}#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#System_Current|CFG#Drive_Current|CFG#OB2_Current|PRM#OB2_Identification|ATB#OB2_Name", "None");
            // Changing OB2's name to "None" sends one event, with the value false.
            Assert.Equal(false, ((EventInfo)events.Single(e => ((EventInfo)e).InfoId == "GetEncoderDetails")).Value);
        }

        [Fact]
        public void ASafetyModuleWithFewerErrorWordsGivesEachOfThem()
        {
            // Only the first two error words are set.
            DtmHost host = Shared.SafetyModuleTests.Host("<Parameter address='64400' value='7' /><Parameter address='64401' value='0' />");
            IGroup errors = ((IModel)host.Element(PanelHost.Drive.TrimEnd('|'))).GetGroup("SafetyModuleErrors");
            // ToList copies the parameters before removing them, so the group is not changed while
            // it is being enumerated.
            foreach (IParameter parameter in errors.GetParameters().Skip(2).ToList()) errors.RemoveParameter(parameter);

            // One entry for each remaining word, in order: 7, then zero.
            Assert.Equal(new[] { "7|7", "NOF|No error" }, (IList<string>)host.GetInfo("SafetyDisplayPanel", "GetSafetyErrorStatusCodes"));
        }

        [Fact]
        public void TheConfigurationIsSentToTheModuleWhichValidatesAndConfirmsIt()
        {
            // Status 1, with the module locked under an empty password.
            DtmHost host = Shared.SafetyModuleTests.Host("<Safety status='1' crc1='0' crc2='0' locked='true' password='' />");
            const string Transfer = "TransferSafetyConfigPanel";

            var offline = (PerformActionRspExt)host.Request(Transfer, new PerformActionRqst(Transfer) { ActionId = "Download_SafetyConfiguration" });
            // Offline, the download fails and writes no file to the drive.
            Assert.Equal(false, offline.Result);
            Assert.False(host.Drive.Files.ContainsKey(SimulatedDrive.SafetyConfigurationFile));

            host.Set(TestHost.Synchronized, "YES");
            var online = (PerformActionRspExt)host.Request(Transfer, new PerformActionRqst(Transfer) { ActionId = "Download_SafetyConfiguration" });

            Assert.Equal(true, online.Result);
            byte[] file = host.Drive.Files[SimulatedDrive.SafetyConfigurationFile];
            // The drive receives exactly the model's CfgSafetyConfigurationVar file content.
            Assert.Equal(host.Device("Drive").ParametersManager.GetModel("DeviceParameters").GetFileContent("CfgSafetyConfigurationVar", "V1"), file);
            Assert.Equal(new object[] { SimulatedDrive.SafetyConfirmed, true, "111111" }, new object[] { host.Drive.SafetyStatus, host.Drive.SafetyLocked, host.Drive.SafetyPassword });
            // SFMPW holds the password's six '1' bytes, padded to eight and read as a
            // little-endian 64-bit number.
            Assert.Equal(BitConverter.ToUInt64(new byte[] { 0x31, 0x31, 0x31, 0x31, 0x31, 0x31, 0, 0 }, 0).ToString(),
                host.Attribute(PanelHost.Drive + "CFG#SafetyModule|PRM#SFMPW|ATB#Value").AsString());
        }

        [Fact]
        public void AConfigurationTheModuleDoesNotTakeIsNeitherValidatedNorConfirmed()
        {
            // The module is locked by another password: the file is refused and the status stays 1.
            DtmHost host = Shared.SafetyModuleTests.Host("<Safety status='1' crc1='0' crc2='0' locked='true' password='222222' />");
            var log = new List<string>();
            // Collects every line the drive logs, to check which safety requests arrived.
            host.Drive.Log += log.Add;
            host.Set(TestHost.Synchronized, "YES");
            const string Transfer = "TransferSafetyConfigPanel";

            var response = (PerformActionRspExt)host.Request(Transfer, new PerformActionRqst(Transfer) { ActionId = "Download_SafetyConfiguration" });

            Assert.Equal(false, response.Result);
            // After the refused file, neither request 0x03 nor 0x04 is sent to the drive.
            Assert.DoesNotContain(log, line => line.Contains("safety request 0x03") || line.Contains("safety request 0x04"));
        }

        [Fact]
        public void ResetPutsTheFactoryValuesBackButSC29AndTheMappingReadsItsCode()
        {
            DtmHost host = TestHost.Start();
            // Before the reset, the mapping reads as "STD".
            Assert.Equal("STD", host.GetInfo("SafetySettingsPanel", "IOMACHINE_MAPPING"));

            // The reset is a SetInfo with no value, sent to the cancel dialog's panel.
            Assert.True(Set(host, "CancelSafetyParameterChangesDialog", "ResetSafetyMode", null));

            // SC01 returns to 10 (1.0 s) and SC02 to 1000, while SC29 keeps 5 and the mapping
            // becomes "NONE".
            Assert.Equal(new[] { "10", "1000", "5", "NONE" }, new[] { "SC01", "SC02", "SC29", "SFTYA_PARAM_IOMACHINE_MAPPING" }.Select(p => Value(host, p)));
            Assert.Equal("NONE", host.GetInfo("SafetySettingsPanel", "IOMACHINE_MAPPING"));
        }
    }
}
