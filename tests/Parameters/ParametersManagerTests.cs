/*
 * Tests the drive's parameters manager as the host loads it. It covers the configuration state set
 * at project load and the path a RAM value takes through the interpreter into configuration copies
 * and the data set state. It also covers switching and restoring configurations, factory settings,
 * locks during synchronization or while the motor runs, parameter set selection, and copying
 * topology identification into RAM. Attributes are read and written as strings through their model
 * paths.
 */
using System.Linq;
using CommonParametersManager;
using GUIManager.Architecture;
using Host;
using OpalParametersManager;
using Xunit;

namespace OpalDtm.Tests.Parameters
{
    /// <summary>The drive's parameters manager (037) as the host builds it from data/: J37–J43.</summary>
    public class ParametersManagerTests
    {
        private const string Brick = "{domain}#DEV#Drive#DeviceModule.CD.ParameterModel";
        private const string Ram = Brick + "|MDL#DeviceParameters|CFG#RAM|PRM#";
        private const string ConfigState = Brick + "|MDL#DeviceParameters|CFG#DeviceConfigStateManagement|PRM#DeviceConfigStatePrm|ATB#";
        private const string Environment = TestHost.SystemExtraData + "MDL#Environment|";
        private const string ActiveSet = Environment + "CFG#SketchviewStates|PRM#ParameterSwitchingSet|ATB#ActiveSet";
        private const string Functions = "{domain}#FunctionModule#FunctionModule.CD.ParameterModel|MDL#DEV#DriveFunctions|CFG#DEV#DriveFunctions|CFG#DriveV1Functions|";
        private const string DriveNew = "{domain}#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#System_New|CFG#Drive_New|PRM#Drive_Identification|ATB#";

        private static string Value(DtmHost host, string path)
        {
            return host.Attribute(path).AsString();
        }

        private static void Set(DtmHost host, string path, string value)
        {
            host.Attribute(path).ChangeFromString(null, value);
        }

        /// <summary>
        /// Builds the path of a function's enabled flag. Ids starting with "Config" sit under the
        /// multi-configuration switching node: "Config0Service" gives Functions +
        /// "CFG#MultiConfigService|CFG#ActiveSwitching|CFG#Config0Service|PRM#Status|ATB#enabled",
        /// while "ImportService" gives Functions + "CFG#ImportService|PRM#Status|ATB#enabled".
        /// </summary>
        private static string Function(string id)
        {
            return Functions + (id.StartsWith("Config") ? "CFG#MultiConfigService|CFG#ActiveSwitching|" : string.Empty) + "CFG#" + id + "|PRM#Status|ATB#enabled";
        }

        private static IDtmParametersManagerPort Port(DtmHost host)
        {
            // The cast throws if the Drive device's manager does not implement the port, which
            // fails the test at once.
            return (IDtmParametersManagerPort)host.Device("Drive").ParametersManager;
        }

        [Fact]
        public void ProjectLoadSetsTheConfigurationStateAndResetsTheModificationRight()
        {
            DtmHost host = TestHost.Start();
            var brick = (OpalParametersManagerBrick)host.Element(Brick);

            Assert.Equal("true", Value(host, Environment + "CFG#ApplicativeStates|ATB#AllowModification"));
            // After load there is a single configuration and it is the active one, so only
            // Config0Service is enabled.
            Assert.Equal(new[] { "1", "1" }, new[] { brick.ActiveConf, brick.MultiConf });
            Assert.Equal(new[] { "true", "false" }, new[] { Value(host, Function("Config0Service")), Value(host, Function("Config1Service")) });
            Assert.Equal("3.0 s", Value(host, Ram + "ACC|ATB#DisplayedValue"));
            // Later tests depend on these types: ACC is User, HSP is Motor and LSP is
            // NotClassified.
            Assert.Equal(new[] { "User", "Motor", "Common", "NotClassified" }, new[] { "ACC", "HSP", "TCC", "LSP" }.Select(p => Value(host, Ram + p + "|ATB#ParamType")));
        }

        [Fact]
        public void ARamValueGoesThroughTheInterpreterIntoTheActiveConfigurationAndTheDataSet()
        {
            DtmHost host = TestHost.Start();
            // Clearing the events first means the assertion below sees only events raised by this
            // change.
            host.Kernel.ServicesManager.Events.Clear();

            Set(host, Ram + "ACC|ATB#Value", "50");

            Assert.Equal(50, ((OpalParametersManagerPort)Port(host)).ActiveInterpreter.GetParameterCurrentValue("ACC"));
            // The value reaches the active configuration's copy (CusConf0Value), the displayed
            // "5.0 s" and the ModifiedFS flag, and the data set state becomes VALID_MODIFIED.
            Assert.Equal(new[] { "50", "5.0 s", "true" }, new[] { "CusConf0Value", "DisplayedValue", "Value|PPT#ModifiedFS" }.Select(a => Value(host, Ram + "ACC|ATB#" + a)));
            Assert.Equal("VALID_MODIFIED", Value(host, Environment + "CFG#States|CFG#ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSetState.Value"));
            Assert.Contains(host.Kernel.ServicesManager.Events, e => e.Key == "OnParameterChanged" && e.Value == "<OnParameterChanged/>");
            var acc = host.Attribute(Ram + "ACC|ATB#Value");
            // Both transforms scale by ten: real "123" displays as "12.3", and displayed "7.5"
            // becomes real "75".
            Assert.Equal(new[] { "12.3", "75" }, new[] { Port(host).TransformRealValueToDisplayedValue(acc, "123"), Port(host).TransformDisplayedValueToRealValue(acc, "7.5") });
        }

        [Fact]
        public void OnlyClassifiedParametersReachTheConfigurationCopiesAndMotorValuesSpreadWhenConfigurationsAreSwitched()
        {
            DtmHost host = TestHost.Start();

            Set(host, Ram + "LSP|ATB#Value", "100");
            // LSP is NotClassified, so its value never reaches copy 0, which stays "0".
            Assert.Equal("0", Value(host, Ram + "LSP|ATB#CusConf0Value"));

            // Assigning CNF1 to an input raises the number of configurations from 1 to 2.
            Set(host, Ram + "CNF1|ATB#Value", "LI1");
            Set(host, Ram + "HSP|ATB#Value", "600");
            Assert.Equal("2", ((OpalParametersManagerBrick)host.Element(Brick)).MultiConf);
            // HSP is a Motor parameter, so 600 is written into all four configuration copies.
            Assert.All(new[] { 0, 1, 2, 3 }, n => Assert.Equal("600", Value(host, Ram + "HSP|ATB#CusConf" + n + "Value")));
            Set(host, Ram + "ACC|ATB#Value", "40");
            // ACC is a User parameter, so only copy 0 takes 40 and copy 1 keeps its 30.
            Assert.Equal(new[] { "40", "30" }, new[] { 0, 1 }.Select(n => Value(host, Ram + "ACC|ATB#CusConf" + n + "Value")));
        }

        [Fact]
        public void SwitchingTheActiveConfigurationCopiesItsValuesAndRestoreBringsASavedOneBack()
        {
            DtmHost host = TestHost.Start();
            Set(host, Ram + "ACC|ATB#Value", "50");
            // 50 is saved into copy 1, and the 70 written after it lands in Value and copy 0 while
            // configuration 1 is still active.
            Port(host).CopyConfiguration("CusConf1Value");
            Set(host, Ram + "ACC|ATB#Value", "70");
            Set(host, ConfigState + "Conf1Stored", "true");
            Port(host).UpdateMultiConfigStatus("2");

            // Pointing CNFS at CNF1 makes configuration 2 active. Value takes copy 1's 50, copy 0
            // keeps 70, and Config1Service gets the green icon.
            Set(host, Ram + "CNFS|ATB#Value", "CNF1");

            Assert.Equal(new[] { "50", "70" }, new[] { "Value", "CusConf0Value" }.Select(a => Value(host, Ram + "ACC|ATB#" + a)));
            Assert.Equal("2", ((OpalParametersManagerBrick)host.Element(Brick)).ActiveConf);
            Assert.Equal(@"Bitmaps\ATV340\Conf1_Green.png", Value(host, Functions + "CFG#MultiConfigService|CFG#ActiveSwitching|CFG#Config1Service|PRM#Icon|ATB#path"));
            // Restoring copy 0 puts its 70 back into Value.
            Port(host).RestoreConfiguration("CusConf0Value");
            Assert.Equal("70", Value(host, Ram + "ACC|ATB#Value"));
        }

        [Fact]
        public void FactorySettingsRestoreTheEngineOemAndEthernetFactoryValues()
        {
            DtmHost host = TestHost.Start();
            IDtmParametersManagerPort port = Port(host);
            Set(host, Ram + "ACC|ATB#Value", "45");
            // 45 is saved as the OEM factory value. After the later 60, ExecuteOemFactorySettings
            // brings ACC back to 45, while ResetToFactorySettings goes to the engine's 30.
            port.CustomizeOemFactorySettings();
            Set(host, Ram + "ACC|ATB#Value", "60");
            port.ExecuteOemFactorySettings();
            Assert.Equal("45", Value(host, Ram + "ACC|ATB#Value"));
            port.ResetToFactorySettings();
            Assert.Equal("30", Value(host, Ram + "ACC|ATB#Value"));

            const string stormProtection = Brick + "|MDL#DeviceParameters|CFG#GenericInformationAdvanced|PRM#StormProtection|ATB#Value";
            Set(host, stormProtection, "Disabled");
            Set(host, Ram + "IC01|ATB#Value", "192");
            // IC01 is listed in the EthernetParameters group, so the Ethernet factory settings
            // keep its 192 while StormProtection returns to Enabled.
            Set(host, Environment + "CFG#States|CFG#ApplicativeStates|ATB#ControlParameters",
                "<ParameterGroups><ParameterGroup id=\"EthernetParameters\"><Parameter id=\"IC01\" /></ParameterGroup></ParameterGroups>");
            port.ExecuteAdvancedEthernetFCS();
            Assert.Equal(new[] { "Enabled", "192" }, new[] { Value(host, stormProtection), Value(host, Ram + "IC01|ATB#Value") });
            // Once the list is emptied, the same call resets IC01 to 0.
            Set(host, Environment + "CFG#States|CFG#ApplicativeStates|ATB#ControlParameters", string.Empty);
            port.ExecuteAdvancedEthernetFCS();
            Assert.Equal("0", Value(host, Ram + "IC01|ATB#Value"));
        }

        [Fact]
        public void SynchronizationAndMotorStateLockFunctionsTabsAndMutableParameters()
        {
            DtmHost host = TestHost.Start();
            var tabs = host.Kernel.ElementsProvider.GetElements<GUIManagerBrick>().Single().FunctionalProperties;
            // ContinueInLockMode is set before synchronizing, so the lock checks below run with it
            // set to true.
            Set(host, Environment + "CFG#ProtectionStates|PRM#ContinueInLockMode|ATB#value", "true");

            // Synchronizing disables the import and configuration functions, disables the
            // parameter list tab and moves the drive to the monitoring tab.
            Set(host, TestHost.Synchronized, "YES");
            Assert.Equal(new[] { "false", "false" }, new[] { "ImportService", "Config0Service" }.Select(f => Value(host, Function(f))));
            Assert.Equal(new object[] { false, "MonitoringTabPage" }, new[] { tabs["DEV#Drive|ParametersListTabPage"]["Enabled"], tabs["DEV#Drive"]["ActiveTab"] });

            Set(host, Environment + "CFG#DeviceStates|PRM#MotorRunning|ATB#value", "true");
            // While the motor runs, TCC turns read-only but ACC does not; stopping the motor makes
            // TCC writable again.
            Assert.Equal(new[] { "true", "false" }, new[] { "TCC", "ACC" }.Select(p => Value(host, Ram + p + "|ATB#Value|PPT#ReadOnly")));
            Set(host, Environment + "CFG#DeviceStates|PRM#MotorRunning|ATB#value", "false");
            Assert.Equal("false", Value(host, Ram + "TCC|ATB#Value|PPT#ReadOnly"));

            // Leaving synchronization enables the import function and the parameter list tab
            // again.
            Set(host, TestHost.Synchronized, "NO");
            Assert.Equal("true", Value(host, Function("ImportService")));
            Assert.Equal(true, tabs["DEV#Drive|ParametersListTabPage"]["Enabled"]);
        }

        [Fact]
        public void ChannelsAndCommandBitsSelectTheActiveParameterSetWhileSynchronized()
        {
            DtmHost host = TestHost.Start();
            // Without synchronization, assigning a channel to LI1 leaves the active set at 0.
            Set(host, Ram + "CHA1|ATB#Value", "LI1");
            Assert.Equal("0", Value(host, ActiveSet));

            Set(host, TestHost.Synchronized, "YES");
            // Once synchronized, set 1 gives HSP 400 and LSP 20; after IL1R goes to 1, set 2 gives
            // HSP 450 and LSP 50.
            Assert.Equal("1", Value(host, ActiveSet));
            Assert.Equal(new[] { "400", "20" }, new[] { "HSP", "LSP" }.Select(p => Value(host, Ram + p + "|ATB#Value")));
            Set(host, Ram + "IL1R|ATB#Value", "1");
            Assert.Equal("2", Value(host, ActiveSet));
            Assert.Equal(new[] { "450", "50" }, new[] { "HSP", "LSP" }.Select(p => Value(host, Ram + p + "|ATB#Value")));
            // AD01 holding an address that no parameter of SetParametre has switches nothing.
            Set(host, Ram + "AD01|ATB#Value", "3999");
            // With AD01 at 3999, dropping IL1R to 0 leaves HSP at 450 while LSP reads 20.
            Set(host, Ram + "IL1R|ATB#Value", "0");
            Assert.Equal(new[] { "450", "20" }, new[] { "HSP", "LSP" }.Select(p => Value(host, Ram + p + "|ATB#Value")));
            Set(host, Ram + "IL1R|ATB#Value", "1");
            Set(host, Ram + "CHA2|ATB#Value", "C511");
            // 2048 sets only bit 11 of CMD5; with CHA2 on C511 and IL1R at 1, the active set
            // becomes 3.
            Set(host, Ram + "CMD5|ATB#Value", "2048");
            Assert.Equal("3", Value(host, ActiveSet));
        }

        [Fact]
        public void TopologyAppliedCopiesTheDriveIdentificationIntoTheCurrentConfiguration()
        {
            DtmHost host = TestHost.Start();
            // At load the RAM identification reads O1CT 135, VGP 8 and NCV 6, and no process
            // parameter is marked modified.
            Assert.Equal(new[] { "135", "8", "6" }, new[] { "O1CT", "VGP", "NCV" }.Select(p => Value(host, Ram + p + "|ATB#Value")));
            Assert.Equal("false", Value(host, Environment + "CFG#States|CFG#ApplicativeStates|ATB#ProcessParameterModified"));

            // The new drive identification is edited first. TopologyApplied then copies it into
            // RAM as VGP 9 and O3CT 136, EFW1 reads 17, and ProcessParameterModified becomes true.
            Set(host, DriveNew + "Drive_VGP", "9");
            Set(host, DriveNew + "Drive_O3CT", "136");
            ((OpalParametersManagerBrick)host.Element(Brick)).TopologyApplied();

            Assert.Equal(new[] { "9", "136", "17" }, new[] { "VGP", "O3CT", "EFW1" }.Select(p => Value(host, Ram + p + "|ATB#Value")));
            Assert.Equal("true", Value(host, Environment + "CFG#States|CFG#ApplicativeStates|ATB#ProcessParameterModified"));
        }
    }
}
