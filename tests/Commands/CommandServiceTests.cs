/*
 * Drives the Drive device's command services against a simulated drive and checks both the drive's
 * state and the flags of the one command service tool, which is fetched from the elements provider
 * under "ServiceTool". Connecting takes the drive's command lock, and disconnecting releases it
 * only once the system is synchronized. The order services only set tool flags; the background
 * service is what carries them, with the speed, to the drive.
 */
using System.Threading;
using Drive;
using OpalCommandServices.Commands;
using Xunit;

namespace OpalDtm.Tests.Commands
{
    // J1-J5: the drive command services of 008.
    public class CommandServiceTests
    {
        private const string CommandValue = TestHost.SystemExtraData + "MDL#Environment|CFG#ATVCommandState|PRM#Command_Value|ATB#command.value";
        private const string ForcedLocal = TestHost.SystemExtraData + "MDL#Environment|CFG#ATVCommandState|PRM#State_LocalForcingActive|ATB#command.state";

        /// <summary>
        /// Builds a drive whose object 0x0101 holds four bytes, with channel at index 1 and bits at
        /// index 2, so a test can choose what the background service reads.
        /// </summary>
        private static SimulatedDrive Drive(byte channel = 0, byte bits = 0)
        {
            var drive = new SimulatedDrive();
            drive.Objects[0x0101] = new byte[] { 0, channel, bits, 0 };
            return drive;
        }

        [Fact]
        public void ConnectTakesTheCommandAndDisconnectReleasesItOnlyWhenSynchronized()
        {
            var drive = Drive();
            var host = TestHost.Start(drive);

            Assert.Equal(new object[] { true }, host.Run("Drive", "ConnectCommandService"));
            Assert.True(drive.CommandLocked);
            Assert.True(((OpalCommandServiceTool)host.Kernel.ElementsProvider.GetElement("ServiceTool")).IsCommandActive);

            // Until the Synchronized attribute reads "YES", disconnecting answers false and the
            // drive keeps its command lock.
            Assert.Equal(new object[] { false }, host.Run("Drive", "DisconnectCommandService"));
            Assert.True(drive.CommandLocked);

            host.Attribute(TestHost.Synchronized).ChangeFrom(this, "YES");
            Assert.Equal(new object[] { true }, host.Run("Drive", "DisconnectCommandService"));
            Assert.False(drive.CommandLocked);
        }

        [Fact]
        public void ConnectFailsWhileTheDriveRefusesTheCommand()
        {
            var drive = Drive();
            drive.CommandRefused = true;
            var host = TestHost.Start(drive);

            // While the drive refuses the command, connecting answers false and the lock is never
            // taken.
            Assert.Equal(new object[] { false }, host.Run("Drive", "ConnectCommandService"));
            Assert.False(drive.CommandLocked);
        }

        [Fact]
        public void OrdersSetTheFlagsOfTheOneServiceTool()
        {
            var host = TestHost.Start(Drive());
            host.Run("Drive", "RunCommandService");
            host.Run("Drive", "ReverseCommandService");
            host.Run("Drive", "ResetCommandService");
            Assert.Equal(new object[] { true }, host.Run("Drive", "CommandValueService"));

            var tool = (OpalCommandServiceTool)host.Kernel.ElementsProvider.GetElement("ServiceTool");
            Assert.True(tool.RunOrder && tool.ReverseOrder && tool.ResetOrder);

            // Stop and Forward clear the Run and Reverse flags that the earlier orders set on the
            // same tool instance.
            host.Run("Drive", "StopCommandService");
            host.Run("Drive", "ForwardCommandService");
            Assert.False(tool.RunOrder || tool.ReverseOrder);
        }

        [Fact]
        public void BackgroundExchangeSendsTheOrdersAndSpeedAndClearsReset()
        {
            var drive = Drive();
            var host = TestHost.Start(drive);
            host.Run("Drive", "ConnectCommandService");
            host.Run("Drive", "RunCommandService");
            host.Run("Drive", "ReverseCommandService");
            host.Run("Drive", "ResetCommandService");
            // The speed is taken from the Command_Value attribute given as text; -250 here is
            // expected to reach the drive unchanged as Speed.
            host.Attribute(CommandValue).ChangeFrom(this, "-250");

            host.Run("Drive", "CommandBackgroundService");
            Assert.True(drive.Running && drive.Reverse);
            Assert.Equal(-250, drive.Speed);
            Assert.Equal(1, drive.Resets);

            host.Run("Drive", "StopCommandService");
            // After one background exchange the reset order is cleared, so this second exchange
            // leaves the reset count at 1 while the Stop order takes Running down.
            host.Run("Drive", "CommandBackgroundService");
            Assert.False(drive.Running);
            Assert.Equal(1, drive.Resets);
        }

        [Fact]
        public void ForcedLocalFollowsTheStatusWordOnlyWhileTheToolHoldsTheCommand()
        {
            var drive = Drive(channel: 2);
            var host = TestHost.Start(drive);
            var forcedLocal = host.Attribute(ForcedLocal);

            // Without a connect the tool does not hold the command, so channel 2 in the status
            // object still leaves forced local false.
            host.Run("Drive", "CommandBackgroundService");
            Assert.False(forcedLocal.AsBoolean());

            host.Run("Drive", "ConnectCommandService");
            host.Run("Drive", "CommandBackgroundService");
            Assert.True(forcedLocal.AsBoolean());

            // Channel 1 in byte 1 is expected to clear forced local on the next background step.
            drive.Objects[0x0101] = new byte[] { 0, 1, 0, 0 };
            host.Run("Drive", "CommandBackgroundService");
            Assert.False(forcedLocal.AsBoolean());
        }

        [Fact]
        public void LocalizationMakesTheDriveBlink()
        {
            var drive = Drive();
            var host = TestHost.Start(drive);
            Assert.Equal(new object[] { true }, host.Run("Drive", "DeviceVisualLocalizationCommandService"));
            Assert.Equal(1, drive.Localizations);
        }

        [Fact]
        public void AutotuneAndClearReachTheDrive()
        {
            var drive = Drive();
            var host = TestHost.Start(drive);
            host.Run("Drive", "AutotuneCommandService");
            // Autotune and its clear reach the drive after the service call returns, so the test
            // polls for up to 5000 ms instead of checking at once.
            Assert.True(SpinWait.SpinUntil(() => drive.Autotuned, 5000));
            host.Run("Drive", "AutotuneClearCommandService");
            Assert.True(SpinWait.SpinUntil(() => !drive.Autotuned, 5000));
        }
    }
}
