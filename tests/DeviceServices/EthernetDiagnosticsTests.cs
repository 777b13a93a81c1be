/*
 * The tests give a simulated drive two diagnostic files and start a host on it. They then name a
 * node in the applicative states and run one step of the drive's Ethernet diagnostics loop on the
 * test thread. That step writes the node's data into the drive model's parameters, and the asserts
 * read those back as text. The node set just before each step decides the source: a diagnostic
 * file for the TVDiagnostic nodes, or the monitored parameter group, read from the drive in
 * batches, for the encoder panel.
 */
using Drive;
using Host;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using Xunit;
using static OpalDtm.Tests.DeviceServices.DeviceServicesHost;

namespace OpalDtm.Tests.DeviceServices
{
    // J26: the Ethernet diagnostics loop of 030 decodes the diagnostic file of the node shown, or reads its monitored
    // parameters.
    public class EthernetDiagnosticsTests
    {
        /// <summary>
        /// The attribute whose value names the node shown; each step reads it, so it must be set
        /// before Step is called.
        /// </summary>
        private const string ActiveNode = States + "ATB#ActiveNode";

        private static DtmHost Host()
        {
            var drive = new SimulatedDrive();
            // Drive file paths mapped to their contents; the first test expects the loop to decode
            // the basic file for the generic settings node and the FDR client file for the FDR
            // node.
            drive.Files["Proc:/Mod/Diag/1/ADV/IPCL/DiagBasic0.bin"] = Bytes("00 80 F4 01 02 03 00 00 00 00 04 D2 00 00 02 37");
            drive.Files["Proc:/Mod/Diag/1/ADV/IPCL/DiagFdrClient0.bin"] = Bytes("00 02 7F 00 00 01");
            return TestHost.Start(drive);
        }

        [Fact]
        public void TheDiagnosticsLoopDecodesTheFileOfTheNodeShown()
        {
            var host = Host();
            // The launcher is run once and must answer true before the loop service is stepped.
            Assert.Equal(new object[] { true }, host.Run("Drive", "EthernetDiagnosticsServiceLauncher"));

            host.Set(ActiveNode, "DiagnosticDataSources.TVDiagnostic.GenericSettings");
            // Step runs the loop on this thread, so the decoded values are in the model as soon as
            // it returns.
            host.Step("EthernetDiagnosticsService");
            Assert.Equal("00-80-F4-01-02-03", host.Text(DriveModel + "CFG#DiagAdvancedNetworkData|PRM#DiagMacAddress|ATB#Value"));
            Assert.Equal("1234", host.Text(DriveModel + "CFG#DiagAdvancedNetworkData|PRM#DiagEtherRecOk|ATB#Value"));
            Assert.Equal("567", host.Text(DriveModel + "CFG#DiagAdvancedNetworkData|PRM#DiagEtherTransOk|ATB#Value"));

            host.Set(ActiveNode, "DiagnosticDataSources.TVDiagnostic.FDRDiagnostics");
            host.Step("EthernetDiagnosticsService");
            Assert.Equal("Success", host.Text(DriveModel + "CFG#DiagAdvancedFDR|PRM#DiagFdrStatus|ATB#Value"));
            Assert.Equal("127.0.0.1", host.Text(DriveModel + "CFG#DiagAdvancedFDR|PRM#DiagFdrServerIp|ATB#Value"));
        }

        [Fact]
        public void EveryMonitoredParameterIsReadWhenTheGroupTakesSeveralBatches()
        {
            var host = Host();
            // TrimEnd drops the final '|' of the shared prefix so the path names the model element
            // itself.
            var model = (IModel)host.Element(DriveModel.TrimEnd('|'));
            var configuration = (Configuration)model.GetConfiguration("EncoderMonitoring");
            IGroup group = model.GetGroup("EncoderMonitoringParameters");
            // Two parameters in the model and twelve more of 4 bytes: a batch holds 48 bytes, so two batches.
            for (ushort address = 4000; address < 4012; address++)
            {
                // Each added parameter needs a UInt32 Value and an mbAddress holding its drive
                // address. It goes into the configuration, where the asserts read it, and into the
                // group that the loop reads.
                var parameter = new Parameter("Monitored" + address, null);
                parameter.AddAttribute(ParametersManagerBrick.CreateAttribute("Value", "UInt32"));
                var mbAddress = ParametersManagerBrick.CreateAttribute("mbAddress", "UInt16");
                mbAddress.ChangeFrom(null, address);
                parameter.AddAttribute(mbAddress);
                configuration.AddParameter(parameter);
                group.AddParameter(parameter);
                // The drive answers every address with address + 1, for example 4000 gives 4001,
                // so a value taken from the wrong address would fail the check below.
                host.Drive.Parameters[address] = address + 1u;
            }
            // The two parameters already in the model; 65536 does not fit in 16 bits.
            host.Drive.Parameters[3290] = 1480;
            host.Drive.Parameters[3292] = 65536;

            host.Set(ActiveNode, "FunctionsDataSources.TVFunctions.DigitalEncoderPanel");
            host.Step("EthernetDiagnosticsService");

            Assert.Equal("1480", host.Text(DriveModel + "CFG#EncoderMonitoring|PRM#EncoderSpeed|ATB#Value"));
            Assert.Equal("65536", host.Text(DriveModel + "CFG#EncoderMonitoring|PRM#EncoderPosition|ATB#Value"));
            // All twelve added parameters are checked, including those that fall into the second
            // batch.
            for (ushort address = 4000; address < 4012; address++)
            {
                Assert.Equal((address + 1).ToString(), host.Text(DriveModel + "CFG#EncoderMonitoring|PRM#Monitored" + address + "|ATB#Value"));
            }
        }
    }
}
