/*
 * Runs the drive's operate monitoring loop service one step at a time on the test thread, through
 * Step, against a SimulatedDrive that Host fills with monitored parameters and I/O and analog
 * objects. Each test then reads the written attributes as text under RAM or SafetyIO, in some
 * cases after changing the model's monitoring groups first.
 */
using Drive;
using Host;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using Xunit;
using static OpalDtm.Tests.DeviceServices.DeviceServicesHost;

namespace OpalDtm.Tests.DeviceServices
{
    // J27: the operate monitoring loop of 030 writes the monitored values, the I/O states, the analog values and the
    // STO flags into the drive's model.
    public class OperateMonitoringTests
    {
        /// <summary>
        /// The relays argument replaces object 0x241, so a test can feed its own relay list. The
        /// default is one I/O, id 0x46 (70, R1), with one code 00 01 and state 01.
        /// </summary>
        private static DtmHost Host(string relays = "01 46 01 00 01 01")
        {
            var drive = new SimulatedDrive();
            // Read into MonitoredFrequency and MonitoredCurrent, as 500 and 12.
            drive.Parameters[3202] = 500;
            drive.Parameters[3204] = 12;
            drive.Parameters[1501] = 0;     // R1 active high
            drive.Parameters[1521] = 1;     // DO1 active low
            drive.Parameters[7341] = 1;     // STO A on, STO B off
            // A count, then per I/O: id, count of codes, codes (2 bytes each), state.
            drive.Objects[0x221] = Bytes("02 1E 01 00 02 01 1F 01 00 02 00");
            drive.Objects[0x229] = Bytes("01 1E 01 00 02 00");
            drive.Objects[0x241] = Bytes(relays);
            drive.Objects[0x231] = Bytes("01 14 01 00 02 00");
            // Analog: id, count of codes, codes, then value, sign, decimals and the text with its length first.
            drive.Objects[0x201] = Bytes("01 00 01 00 81 04 D2 00 02 02 48 7A");
            return TestHost.Start(drive);
        }

        [Fact]
        public void OneStepWritesTheMonitoredValuesTheIoStatesAndTheStoFlags()
        {
            var host = Host();
            host.Step("OperateMonitoringService");

            Assert.Equal("500", host.Text(Ram + "PRM#MonitoredFrequency|ATB#Value"));
            Assert.Equal("12", host.Text(Ram + "PRM#MonitoredCurrent|ATB#Value"));
            Assert.Equal("Forward(LIFRD)", host.Text(Ram + "PRM#L1H|ATB#AssignedValues"));
            Assert.Equal("true", host.Text(Ram + "PRM#L1H|ATB#Activated"));
            Assert.Equal("false", host.Text(Ram + "PRM#L2H|ATB#Activated"));
            Assert.Equal("true", host.Text(Ram + "PRM#L1L|ATB#Activated"));
            Assert.Equal("Fault(FLT)", host.Text(Ram + "PRM#R1|ATB#AssignedValues"));
            Assert.Equal("true", host.Text(Ram + "PRM#R1|ATB#Activated"));
            Assert.Equal("Running(RUN)", host.Text(Ram + "PRM#DO1|ATB#AssignedValues"));
            Assert.Equal("true", host.Text(Ram + "PRM#DO1|ATB#Activated"));
            Assert.Equal("Reference frequency 1(AIFR1)", host.Text(Ram + "PRM#AI1A|ATB#AssignedValues"));
            Assert.Equal("12.34Hz", host.Text(Ram + "PRM#AI1A|ATB#AnalogValue"));
            Assert.Equal("true", host.Text(DriveModel + "CFG#SafetyIO|PRM#STOA|ATB#Activated"));
            Assert.Equal("false", host.Text(DriveModel + "CFG#SafetyIO|PRM#STOB|ATB#Activated"));
            Assert.Equal("STO A", host.Text(DriveModel + "CFG#SafetyIO|PRM#STOA|ATB#AssignedValues"));
        }

        [Fact]
        public void AMonitoredParameterWithoutAnAddressIsNotRead()
        {
            var host = Host();
            var model = (IModel)host.Element(DriveModel.TrimEnd('|'));
            // CO1G is added to the monitored current group with no address, so the step must skip
            // it and still read MonitoredCurrent.
            model.GetGroup("OperateMonitoringCurrentParameters").AddParameter(model.GetConfiguration("RAM").GetParameter("CO1G"));
            host.Step("OperateMonitoringService");

            Assert.Equal("12", host.Text(Ram + "PRM#MonitoredCurrent|ATB#Value"));
            // CO1G keeps 0 because nothing was read for it.
            Assert.Equal("0", host.Text(Ram + "PRM#CO1G|ATB#Value"));
        }

        [Fact]
        public void AnIoThatTheModelDoesNotHoldIsPassedOver()
        {
            // Id 99 has no parameter; R1 (70) follows it.
            var host = Host("02 63 02 00 01 00 02 01 46 01 00 01 01");
            host.Step("OperateMonitoringService");

            Assert.Equal("Fault(FLT)", host.Text(Ram + "PRM#R1|ATB#AssignedValues"));
            Assert.Equal("true", host.Text(Ram + "PRM#R1|ATB#Activated"));
        }

        [Fact]
        public void ARestartForgetsTheLowInputsOfThePreviousRun()
        {
            var host = Host();
            host.Step("OperateMonitoringService");
            // After the first step, L1L is shown as activated.
            Assert.Equal("true", host.Text(Ram + "PRM#L1L|ATB#Activated"));

            var model = (IModel)host.Element(DriveModel.TrimEnd('|'));
            IGroup lowInputs = model.GetGroup("OperateIOLowParameters");
            // L1L leaves the low input group, and then the drive reports it with state 01.
            lowInputs.RemoveParameter(lowInputs.GetParameter("L1L"));
            host.Drive.Objects[0x229] = Bytes("01 1E 01 00 02 01");
            host.Step("OperateMonitoringService");

            // The second step no longer writes L1L, so the value from the first run stays.
            Assert.Equal("true", host.Text(Ram + "PRM#L1L|ATB#Activated"));
        }
    }
}
