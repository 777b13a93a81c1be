/*
 * Checks the operate presenters: the settings, motor settings, terminal and monitoring lists they
 * build for the drive family, and how those lists change when option modules are plugged in. A
 * module is simulated by writing its code into a RAM attribute (O1CT, O2CT or O3CT), and panel
 * events show which controls are told to update. The monitoring test runs one step of the
 * monitoring service against a simulated drive.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using OpalDrivePanelPresenters.Operate;
using UIMessagesLibrary.UISpecificMessages;
using Xunit;

namespace OpalDtm.Tests.Panels
{
    /// <summary>J59: the operate presenters (032 Operate and OperateV2) build their lists for the drive family and option modules.</summary>
    public class OperateTests
    {
        private const string DriveFamily = "{domain}#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Family";

        /// <summary>
        /// Fetching the panel data starts the business presenter, and its model is read directly
        /// instead of through events.
        /// </summary>
        private static OpalOperateModel Model(DtmHost host)
        {
            return (OpalOperateModel)((OpalOperateBusinessPresenter)host.Gui().GetPanelData("OperatePanel").Presenter).Model;
        }

        /// <summary>
        /// Strips the InputOutputTerminal_ prefix from each key, keeping the model's key order.
        /// </summary>
        private static IEnumerable<string> Terminals(OpalOperateModel model)
        {
            return model.CurrentIOParameters.Keys.Select(k => k.Substring("InputOutputTerminal_".Length));
        }

        [Fact]
        public void TheOperateModelListsTheSettingsAndTheTerminalsOfTheDriveAndItsModules()
        {
            DtmHost host = TestHost.Start();
            var events = host.Events("OperatePanel");
            OpalOperateModel model = Model(host);

            Assert.Equal(new[] { "Setting_ACC", "Setting_DEC", "Setting_TCC" }, model.CurrentSettingsParameters.Keys);
            Assert.Equal(new[] { "2-wire control", "3-wire control" }, model.CurrentSettingsParameters["Setting_TCC"].EnumItems);
            Assert.Equal("3.0 s", model.CurrentSettingsParameters["Setting_ACC"].Value);
            Assert.Equal(new[] { "MotorSetting_UNS", "MotorSetting_FRS" }, model.CurrentMotorSettingsParameters.Keys);
            // With no module, the terminals are the base drive's, in this order.
            Assert.Equal(new[] { "STOA", "STOB", "LI1", "LI2", "LI3", "AI1A", "R1", "R2", "DO1", "AO1" }, Terminals(model));
            Assert.Equal("Forward(FRD)", model.CurrentIOParameters["InputOutputTerminal_LI1"].Value);

            // "IOSTD" in O2CT adds LI7 and LI8 after LI3 and sends UpdateIOControls.
            host.Set(PanelHost.Ram + "O2CT|ATB#Value", "IOSTD");

            Assert.Equal(new[] { "STOA", "STOB", "LI1", "LI2", "LI3", "LI7", "LI8", "AI1A", "R1", "R2", "DO1", "AO1" }, Terminals(model));
            Assert.Equal("UpdateIOControls", ((EventInfo)events.Last()).InfoId);
            // Setting O2CT back to "0" drops the module's terminals again.
            host.Set(PanelHost.Ram + "O2CT|ATB#Value", "0");
            Assert.DoesNotContain("LI7", Terminals(model));
        }

        [Fact]
        public void TheMonitoredValuesThatTheMonitoringServiceReadsAreListed()
        {
            var drive = new Drive.SimulatedDrive();
            // Raw readings 500 and 12 come back as "50.0 Hz" and "1.2 A", one decimal place for
            // each.
            drive.Parameters[3202] = 500;
            drive.Parameters[3204] = 12;
            drive.Parameters[1501] = drive.Parameters[1521] = drive.Parameters[7341] = 0;
            DtmHost host = TestHost.Start(drive);
            OpalOperateModel model = Model(host);
            // A single step of the monitoring service is what fills the model's monitoring values.
            DeviceServices.DeviceServicesHost.Step(host, "OperateMonitoringService");

            Assert.Equal(new[] { "50.0 Hz", "1.2 A" }, model.CurrentMonitoringParameters.Values.Select(p => p.Value));
        }

        [Fact]
        public void AnotherFamilyTakesItsOwnTerminalsAndSettingsFollowTheMotor()
        {
            DtmHost host = TestHost.Start();
            // The family and the motor state are both set before the model is read, so the model
            // is built for Fortis with the motor running.
            host.Set(DriveFamily, "Fortis");
            host.Set(TestHost.SystemExtraData + "MDL#Environment|CFG#DeviceStates|PRM#MotorRunning|ATB#value", "true");

            OpalOperateModel model = Model(host);

            Assert.Equal(new[] { "LI1", "LI2", "AI1A", "R1" }, Terminals(model));
            // While the motor runs, the TCC setting is locked and ACC stays editable.
            Assert.False(model.CurrentSettingsParameters["Setting_TCC"].ValueControlEnabled);
            Assert.True(model.CurrentSettingsParameters["Setting_ACC"].ValueControlEnabled);
        }

        [Fact]
        public void TheIoPanelAddsTheRelayModuleAndKnowsTheSafetyInputs()
        {
            DtmHost host = TestHost.Start();
            // "IOREL" in O3CT adds relays R4 and R5 after R2.
            host.Set(PanelHost.Ram + "O3CT|ATB#Value", "IOREL");
            host.Set(PanelHost.Drive + "CFG#SafetyIO|PRM#STOA|ATB#AssignedValues", "STO A");
            // Events are hooked only after both attributes are set, and exactly one
            // UpdateIOControl is seen from that point on.
            var events = host.Events("OperateIOPanel");

            Assert.Equal(new[] { "STOA", "STOB", "LI1", "LI2", "LI3", "AI1A", "R1", "R2", "R4", "R5", "DO1", "AO1" }, (List<string>)host.GetInfo("OperateIOPanel", "SelectedParameters"));
            Assert.Equal("UpdateIOControl", ((EventInfo)events.Single()).InfoId);
            Assert.Equal(new[] { "STOA" }, (List<string>)host.GetInfo("OperateIOPanel", "SafetyIOs"));
        }

        [Fact]
        public void TheApplicationModuleAddsItsParametersToTheDisplayAndSettingsPanels()
        {
            DtmHost host = TestHost.Start();
            var display = host.Events("OperateDisplayPanel");
            var settings = host.Events("OperateDriveSettingsPanel");
            host.Gui().GetPanelData("OperateDisplayPanel");
            host.Gui().GetPanelData("OperateDriveSettingsPanel");
            Assert.Equal(new[] { "UpdateMonitoringControl" }, display.Cast<EventInfo>().Select(e => e.InfoId));
            Assert.Equal(new[] { "UpdateSettingsControl" }, settings.Cast<EventInfo>().Select(e => e.InfoId));

            // "ADV" in O1CT sends SupportedParameters with APV1 to the display panel, sends it to
            // the settings panel too, and adds APV1 under the supported-parameter group.
            host.Set(PanelHost.Ram + "O1CT|ATB#Value", "ADV");

            var supported = (EventInfo)display.Last();
            Assert.Equal(new object[] { "SupportedParameters", "APV1" }, new[] { supported.InfoId, ((List<string>)supported.Value).Single() });
            Assert.Equal("SupportedParameters", ((EventInfo)settings.Last()).InfoId);
            const string Dpac = PanelHost.Drive + "GRP#OperateMonitoringSupportedParameters|GRP#DpacSupportedParameters|PRM#APV1";
            Assert.NotNull(host.Element(Dpac));
            // Another module code removes that APV1 element and sends UpdateMonitoringControl to
            // the display panel.
            host.Set(PanelHost.Ram + "O1CT|ATB#Value", "IOSTD");
            Assert.Null(host.Element(Dpac));
            Assert.Equal("UpdateMonitoringControl", ((EventInfo)display.Last()).InfoId);
        }
    }
}
