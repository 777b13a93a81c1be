/*
 * Tests the service that switches the drive between standard and expert mode. The dialog's answer
 * is queued in the kernel, the service runs asynchronously, and it reports back through a
 * Launcher. The chosen mode ends up in both the temporary and the current topology, and the
 * topology is initialized.
 */
using System.Reflection;
using System.Threading;
using ArchitectureLayer.Services;
using Host;
using Xunit;

namespace OpalDtm.Tests.Safety
{
    // J52: the change of the drive's mode between standard and expert through its dialog (028).
    public class ChangeModeTypeTests
    {
        private const string Topology = "{domain}#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|";
        private const string TempMode = Topology + "CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_IsStandardMode";
        private const string CurrentMode = Topology + "CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_IsStandardMode";

        /// <summary>Runs the function and waits for its end; its result says whether it ran.</summary>
        private static object[] ChangeMode(DtmHost host, string answer)
        {
            // The answer is queued before the service starts, so it is waiting in the kernel by
            // the time the dialog opens.
            host.Kernel.DialogAnswers.Enqueue(answer);
            object[] result = null;
            // The event lets the test block until the launcher reports that the service has
            // finished.
            var done = new ManualResetEvent(false);
            host.RunService(host.SystemDevice, "ChangeModeTypeService", new object[0], new Launcher((r) => { result = r; done.Set(); }));
            // The wait lasts at most 30 seconds, so a service that never finishes fails this
            // assertion instead of hanging the run.
            Assert.True(done.WaitOne(30000));
            return result;
        }

        [Fact]
        public void TheChosenModeIsWrittenAndTheTopologyApplied()
        {
            var host = TestHost.Start();

            // A result of { true } means the function ran; choosing expert writes "NO" into
            // Drive_IsStandardMode.
            Assert.Equal(new object[] { true }, ChangeMode(host, "radioBtnExpert"));

            Assert.Equal("NO", host.Attribute(TempMode).AsString());
            Assert.Equal("NO", host.Attribute(CurrentMode).AsString());
            Assert.True(host.SystemDevice.IsTopologyInitialized);
            Assert.Contains(host.Kernel.ServicesManager.Events, e => e.Key == "FunctionsListChanged");
        }

        [Fact]
        public void StandardChosenOnTheFirstRunForAnExpertDriveIsWritten()
        {
            var host = TestHost.Start();
            // The drive starts in expert mode in both topologies.
            host.Attribute(TempMode).ChangeFrom(this, "NO");
            host.Attribute(CurrentMode).ChangeFrom(this, "NO");

            // The first run of the process proposes standard mode whatever the drive's mode is.
            typeof(OpalChangeModeType.ChangeModeType).GetField("isFirstTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            // Choosing standard then writes "YES" into both topologies.
            ChangeMode(host, "radioBtnStandard");
            Assert.Equal("YES", host.Attribute(TempMode).AsString());
            Assert.Equal("YES", host.Attribute(CurrentMode).AsString());

        }

        /// <summary>
        /// Passes the service's completion result to the test's callback and ignores the service id
        /// and owner.
        /// </summary>
        private class Launcher : IAsynchronousServiceLauncher
        {
            private readonly System.Action<object[]> finished;

            public Launcher(System.Action<object[]> finished)
            {
                this.finished = finished;
            }

            public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner serviceOwner, object[] result)
            {
                finished(result);
            }
        }
    }
}
