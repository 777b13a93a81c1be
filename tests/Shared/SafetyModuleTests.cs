/*
 * Checks SafetyModuleUtilityClass against a simulated drive whose safety section is written as
 * XML. Host wraps the given element in a Drive root, loads it through a temporary file and starts
 * a host. The tests then run the status read and the unlock, validate, confirm and configure steps
 * in order and check the drive's safety fields.
 */
using System.IO;
using CommonDtmShared.SafetyModule;
using Drive;
using Host;
using Xunit;

namespace OpalDtm.Tests.Shared
{
    // J68: the safety-module transfer steps (026 SafetyModuleUtilityClass), sent through the root device as 017's
    // safety transfer presenter sends them; each request is followed with GetAsyncServiceStatus until it is done.
    public class SafetyModuleTests
    {
        internal static DtmHost Host(string safety)
        {
            // The temporary file is deleted right after Load, so the loaded drive keeps no use of
            // it.
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<Drive>" + safety + "</Drive>");
            var drive = SimulatedDrive.Load(path);
            File.Delete(path);
            return TestHost.Start(drive);
        }

        [Fact]
        public void UnlockValidateConfirmAndConfigureEachWaitForTheirRequest()
        {
            var host = Host("<Safety status='3' crc1='0x1234' crc2='0x5678' locked='true' password='111111' polls='3' />");
            var safety = new SafetyModuleUtilityClass();
            ushort crc1 = 0, crc2 = 0, status = 0;
            bool locked = false;

            // The status is read through the drive device, while the later steps go through the
            // system device.
            Assert.True(safety.GetSafetyConfigurationStatus(host.Device("Drive"), ref crc1, ref crc2, ref status, ref locked));
            Assert.Equal(new[] { 0x1234, 0x5678, 3 }, new int[] { crc1, crc2, status });
            Assert.True(locked);

            Assert.True(safety.UnlockSafetyConfigurtion(host.SystemDevice));
            Assert.False(host.Drive.SafetyLocked);
            // crc2 goes before crc1 in this call, while the status read returns them in the order
            // crc1, crc2.
            Assert.True(safety.ValidateSafetyConfigurtion(host.SystemDevice, crc2, crc1));
            Assert.Equal(SimulatedDrive.SafetyValidated, host.Drive.SafetyStatus);
            Assert.True(safety.ConfirmSafetyConfigurtion(host.SystemDevice, crc2));
            // The array holds the new password first and the current one second. Afterwards the
            // drive's password is "222222", and the module is locked again with confirmed status.
            Assert.True(safety.ConfigureSafetyConfigurtion(host.SystemDevice, new object[] { "222222", "111111" }));

            Assert.True(safety.GetSafetyConfigurationStatus(host.Device("Drive"), ref crc1, ref crc2, ref status, ref locked));
            Assert.Equal(SimulatedDrive.SafetyConfirmed, status);
            Assert.True(locked);
            Assert.Equal("222222", host.Drive.SafetyPassword);
        }

        [Fact]
        public void ARefusedStepReportsFalseAndChangesNothing()
        {
            // Unlike the first test, the password is 999999 and no polls attribute is given, and
            // each step is refused in turn.
            var host = Host("<Safety status='3' crc1='1' crc2='2' locked='true' password='999999' />");
            var safety = new SafetyModuleUtilityClass();

            Assert.False(safety.UnlockSafetyConfigurtion(host.SystemDevice));
            Assert.False(safety.ValidateSafetyConfigurtion(host.SystemDevice, 2, 1));
            Assert.False(safety.ConfirmSafetyConfigurtion(host.SystemDevice, 2));
            // The refused steps leave the module locked with its starting status 3.
            Assert.True(host.Drive.SafetyLocked);
            Assert.Equal(3, host.Drive.SafetyStatus);
        }
    }
}
