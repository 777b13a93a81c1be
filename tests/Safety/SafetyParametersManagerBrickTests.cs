/*
 * Tests that the safety module's parameters manager, on Init, copies Drive_O3SV from the temporary
 * topology into the drive's O3SV parameter and into the module's version in the topology. A
 * version that is not a number becomes 1.
 */
using ParametersManager.Architecture;
using Xunit;

namespace OpalDtm.Tests.Safety
{
    // J51: the safety module's parameters manager copies the module's version (O3SV) from the topology (039).
    public class SafetyParametersManagerBrickTests
    {
        private const string Topology = "{domain}#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|";
        private const string TempO3sv = Topology + "CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_O3SV";
        private const string DriveO3sv = "{domain}#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters|CFG#RAM|PRM#O3SV|ATB#Value";
        private const string TempVersion = Topology + "CFG#System_Temp|CFG#Drive_Temp|CFG#OB3_Temp|PRM#OB3_Identification|ATB#OB3_SM_Version";
        private const string CurrentVersion = Topology + "CFG#System_Current|CFG#Drive_Current|CFG#OB3_Current|PRM#OB3_Identification|ATB#OB3_SM_Version";
        private const string SafetyBrick = "{domain}#DEV#Drive$DEV#OB3#DeviceModule.CD.ParameterModel";

        [Fact]
        public void InitCopiesTheTopologyVersionIntoTheDriveAndTheModuleIdentification()
        {
            var host = TestHost.Start();

            // After start, all three values read 3.
            Assert.Equal("3", host.Attribute(DriveO3sv).AsString());
            Assert.Equal("3", host.Attribute(TempVersion).AsString());
            Assert.Equal("3", host.Attribute(CurrentVersion).AsString());

            // After the topology value changes, running Init again copies 7 into the drive
            // parameter and the current topology version.
            host.Attribute(TempO3sv).ChangeFrom(this, "7");
            ((ParametersManagerBrick)host.Element(SafetyBrick)).Init();
            Assert.Equal("7", host.Attribute(DriveO3sv).AsString());
            Assert.Equal("7", host.Attribute(CurrentVersion).AsString());
        }

        [Fact]
        public void AVersionThatIsNoNumberCountsAsOne()
        {
            var host = TestHost.Start();
            // An empty string is not a number, so Init writes 1 to O3SV and to the temporary
            // version.
            host.Attribute(TempO3sv).ChangeFrom(this, "");

            ((ParametersManagerBrick)host.Element(SafetyBrick)).Init();

            Assert.Equal("1", host.Attribute(DriveO3sv).AsString());
            Assert.Equal("1", host.Attribute(TempVersion).AsString());
        }
    }
}
