using System.Linq;
using Drive;
using Host;
using ParametersManager.Services;
using ParametersManager.Valorizations.Model;
using Xunit;
using static OpalDtm.Tests.SystemServices.SystemHost;

namespace OpalDtm.Tests.SystemServices
{
    // J19: the parameter editing services of the system: value conversions, the apply refused while the motor runs and
    // done online with the Ethernet file downloaded, and the signature flag.
    public class ParametersManagerServicesTests
    {
        /// <summary>
        /// Drive path where an online apply downloads the Ethernet configuration file.
        /// </summary>
        private const string ConfigEth = "Proc:/Mod/Conf/1/ADV/IPCL/Config.eth";

        [Fact]
        public void AValueIsShownInItsUnitAndReadBack()
        {
            DtmHost host = TestHost.Start();
            var acc = host.Attribute(Ram + "PRM#ACC|ATB#Value");
            // ACC is in tenths of a second: raw 50 is shown as 5.0 s.
            Assert.Equal(new object[] { "5.0 s" }, host.Run("System", "ParametersManagerServices", PMServicesType.RawToDisplayed, acc, "50"));
            // DisplayedToRaw takes the number without its unit.
            Assert.Equal(new object[] { "50" }, host.Run("System", "ParametersManagerServices", PMServicesType.DisplayedToRaw, acc, "5.0"));
            var tcc = host.Attribute(Ram + "PRM#TCC|ATB#Value");
            // A listed value is shown by its label, not its raw code.
            Assert.Equal(new object[] { "3-wire control" }, host.Run("System", "ParametersManagerServices", PMServicesType.RawToDisplayed, tcc, "1"));
        }

        [Fact]
        public void TheApplyIsRefusedWhileTheMotorRunsAndDownloadsTheEthernetFileOnline()
        {
            SimulatedDrive drive = SystemDrive();
            DtmHost host = Online(drive);
            host.Set(TestHost.Synchronized, "YES");
            // A changed parameter so that the apply has something to send.
            host.Set(Ram + "PRM#IC01|ATB#Value", 10);
            host.Set(Environment + "CFG#DeviceStates|PRM#MotorRunning|ATB#value", true);
            Assert.Equal(new object[] { false }, host.Run("System", "ParametersManagerServices", PMServicesType.ApplyActionRequest));
            Assert.Contains(host.Kernel.ServicesManager.Events, e => e.Key == "MessageBox");
            // The refused apply downloads nothing.
            Assert.False(drive.Files.ContainsKey(ConfigEth));

            host.Set(Environment + "CFG#DeviceStates|PRM#MotorRunning|ATB#value", false);
            Assert.Equal(new object[] { true }, host.Run("System", "ParametersManagerServices", PMServicesType.ApplyActionRequest));
            var model = (IModel)host.Element("{domain}#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters");
            // The downloaded file is the model's EthernetEmb V1 content.
            Assert.Equal(model.GetFileContent("EthernetEmb", "V1", ""), drive.Files[ConfigEth]);
            Assert.Equal(new object[] { true }, host.Run("System", "ParametersManagerServices", PMServicesType.DoSomethingElse, "GetSignatureFlag"));
        }

        [Fact]
        public void TheSignatureFlagIsSetAndRead()
        {
            DtmHost host = TestHost.Start();
            // The counter update returns nothing but still sets the signature flag.
            Assert.Empty(host.Run("System", "ParametersManagerServices", PMServicesType.UpdateLastModifiedCounter, "UpdateSignatureFlag", true));
            Assert.Equal(new object[] { true }, host.Run("System", "ParametersManagerServices", PMServicesType.DoSomethingElse, "GetSignatureFlag"));
            // The flag can also be cleared through DoSomethingElse.
            host.Run("System", "ParametersManagerServices", PMServicesType.DoSomethingElse, "UpdateSignatureFlag", false);
            Assert.Equal(new object[] { false }, host.Run("System", "ParametersManagerServices", PMServicesType.DoSomethingElse, "GetSignatureFlag"));
        }
    }
}
