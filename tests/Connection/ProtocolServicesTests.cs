/*
 * Exercises the drive device's connect, disconnect, upload and online compare services through a
 * test host and a SimulatedDrive, by running them by name ("BeforeConnectedMode",
 * "AfterConnectedMode", "UploadDevice", "RefreshConfigurationDevice"). Upload and compare data
 * come from Package, which sets values in a separate donor host and encodes them with
 * ConfPackage.Build. Drive then stores that package at DrivePath, beside name words and counter
 * objects. The tests then read model attributes, the drive's lock and session flags, and whether
 * the launched services are running.
 */
using System.Collections.Generic;
using System.Linq;
using ArchitectureLayer.Services;
using CommonParameterTemplates;
using Drive;
using Host;
using KernelInterfaces.Architecture;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using Xunit;
using static OpalDtm.Tests.Connection.ConfPackage;

namespace OpalDtm.Tests.Connection
{
    // J6-J9: the protocol services of 038 on the drive device: connect, disconnect, upload and online compare.
    public class ProtocolServicesTests
    {
        /// <summary>
        /// Prefix of the drive's RAM parameters; Value appends
        /// "PRM#&lt;name&gt;|ATB#&lt;attribute&gt;" to it.
        /// </summary>
        private const string Ram = "{domain}#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters|CFG#RAM|";
        /// <summary>
        /// Read both as text ("ONLINE", "OFFLINE", "TIMEOUT") and as its raw value, which the
        /// connect test compares with ApplicativeComService.Synchronized.
        /// </summary>
        private const string ConnexionStatus = TestHost.SystemExtraData + "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        /// <summary>
        /// Services that a connect must leave running and a disconnect must leave stopped.
        /// </summary>
        private static readonly string[] Launched =
        {
            "SessionInfoService", "DiagnosticService", "DeviceConfigurationStateService", "EthernetDiagnosticsService", "EthernetConfigSignatureService"
        };

        /// <summary>The drive's configuration files in a package, from a project whose values the test sets.</summary>
        private static readonly Dictionary<string, string> PackageFiles = new Dictionary<string, string>
        {
            { "Common/CfgBaseNotFactVar.cfg", "CfgBaseNotFactVar" },
            { "Custom/Conf0/CfgCheckCompatNotFactVar.cfg", "CfgCheckCompatNotFactVar" },
            { "Custom/Conf0/CfgNetPrm.cfg", "CfgNetPrm" }
        };

        /// <summary>
        /// For example Value(host, "IC04", "CompareValue") reads Ram + "PRM#IC04|ATB#CompareValue";
        /// the default attribute is the parameter's own value.
        /// </summary>
        private static IAttribute Value(DtmHost host, string parameter, string attribute = "Value")
        {
            return host.Attribute(Ram + "PRM#" + parameter + "|ATB#" + attribute);
        }

        /// <summary>A project with CGTY 10, CO1G 0x1234 and the address 10.0.0.7, packed as the drive keeps it.</summary>
        private static byte[] Package(IDictionary<string, byte[]> rawFiles = null)
        {
            // The donor is a host of its own, so any value the tested host shows after an upload
            // can only have come through the package.
            DtmHost donor = TestHost.Start();
            Value(donor, "CGTY").ChangeFrom(null, 10);
            Value(donor, "CO1G").ChangeFrom(null, 0x1234);
            int[] address = { 10, 0, 0, 7 };
            // Sets IC01 to IC04 to 10, 0, 0 and 7; the parameter names count from 1, hence octet +
            // 1.
            for (int octet = 0; octet < 4; octet++) Value(donor, "IC0" + (octet + 1)).ChangeFrom(null, address[octet]);
            // Raw files are placed in Conf.pck before the encoded model files, followed by the
            // compatibility and manifest records.
            return Build(donor, PackageFiles, rawFiles);
        }

        /// <summary>A drive holding the package, the device name "ATV-G1" (PAN0-2) and configuration counters.</summary>
        private static SimulatedDrive Drive(byte[] package)
        {
            var drive = new SimulatedDrive();
            // Uploads look for the package only at this path; removing the key makes an upload
            // fail.
            drive.Files[DrivePath] = package;
            // The first word, 0x4154, is 16724, the value the compare test expects as PAN0's
            // CompareValue.
            ushort[] name = { 0x4154, 0x562D, 0x4731 };
            // Fills parameters 64000 to 64007: the three name words first, then zero for the other
            // five.
            for (ushort word = 0; word < 8; word++) drive.Parameters[(ushort)(64000 + word)] = word < name.Length ? name[word] : 0u;
            // Reset 2, loaded 3, saved 5 (high byte first), one configuration; the signature.
            drive.Objects[0x9A1] = new byte[] { 0, 2, 0, 3, 0, 5, 1, 0, 0 };
            // Uploaded as the configuration signature, shown as "01-02-03-04".
            drive.Objects[0x9A2] = new byte[] { 1, 2, 3, 4 };
            return drive;
        }

        private static DtmHost Online(SimulatedDrive drive)
        {
            // Starting in online mode only sets the mode; no session is open until a test runs
            // BeforeConnectedMode.
            DtmHost host = TestHost.Start(drive);
            host.SetMode(DtmMode.Online);
            return host;
        }

        private static bool Running(DtmHost host, string serviceId)
        {
            // Cast to AsynchronousService to read IsRunning; each id in Launched must name such a
            // service.
            return ((AsynchronousService)host.Device("Drive").GetService(serviceId)).IsRunning;
        }

        private static bool Connected(DtmHost host)
        {
            return ((ProtocolsManagerPort)host.Device("Drive").ProtocolsManager).Connected;
        }

        [Fact]
        public void ConnectOpensTheSessionStartsTheLaunchersAndSynchronizes()
        {
            var drive = new SimulatedDrive();
            DtmHost host = Online(drive);

            // The service returns a one-element array holding its success flag.
            Assert.Equal(new object[] { true }, host.Run("Drive", "BeforeConnectedMode"));

            Assert.Equal("ONLINE", host.Attribute(ConnexionStatus).AsString());
            Assert.Equal((uint)ApplicativeComService.Synchronized, host.Attribute(ConnexionStatus).AsObject());
            Assert.True(drive.SessionOpen);
            Assert.True(Connected(host));
            Assert.All(Launched, id => Assert.True(Running(host, id)));
            // DtmSutService finishes on its own thread, so the test polls it for about one second
            // (100 waits of 10 ms) before reading what it reported.
            var usage = (global::DeviceServices.DtmSutService)host.Device("System").GetService("DtmSutService");
            for (int wait = 0; wait < 100 && usage.IsRunning; wait++) System.Threading.Thread.Sleep(10);
            Assert.Equal(new[] { "OtherOptionCardCounter", "", "" }, (IEnumerable<string>)usage.Reported["OptionCardList"]);
            // Disconnects so the launched services stop after the test.
            host.Run("Drive", "AfterConnectedMode");
        }

        [Fact]
        public void AProtectedDriveIsUnlockedWithItsPasswordAndACancelLeavesItUnsynchronized()
        {
            var drive = new SimulatedDrive { Password = "1234", Locked = true };
            DtmHost host = Online(drive);
            // Set to YES first, so that the cancelled connect's reset to NO can be seen.
            host.Attribute(TestHost.Synchronized).ChangeFrom(null, "YES");
            // Each connect attempt takes the next answer: first "Cancel", then the wrong "9999",
            // then the right "1234".
            host.Kernel.DialogAnswers.Enqueue("Cancel");
            host.Kernel.DialogAnswers.Enqueue("9999");
            host.Kernel.DialogAnswers.Enqueue("1234");

            Assert.Equal(new object[] { false }, host.Run("Drive", "BeforeConnectedMode"));
            Assert.Equal("NO", host.Attribute(TestHost.Synchronized).AsString());
            Assert.False(Connected(host));

            // A wrong password also fails, and the drive stays locked with no session.
            Assert.Equal(new object[] { false }, host.Run("Drive", "BeforeConnectedMode"));
            Assert.True(drive.Locked);
            Assert.False(drive.SessionOpen);
            Assert.Equal("OFFLINE", host.Attribute(ConnexionStatus).AsString());

            // The third answer unlocks the drive and completes the connection.
            Assert.Equal(new object[] { true }, host.Run("Drive", "BeforeConnectedMode"));
            Assert.False(drive.Locked);
            Assert.Equal("ONLINE", host.Attribute(ConnexionStatus).AsString());
            host.Run("Drive", "AfterConnectedMode");
        }

        [Fact]
        public void DisconnectRelocksStopsTheLaunchersAndClosesTheSession()
        {
            var drive = new SimulatedDrive { Password = "1234", Locked = true };
            DtmHost host = Online(drive);
            // Answers the password prompt of the connect below, so the drive is unlocked before
            // the disconnect.
            host.Kernel.DialogAnswers.Enqueue("1234");
            host.Run("Drive", "BeforeConnectedMode");

            host.Run("Drive", "AfterConnectedMode");

            Assert.True(drive.Locked);
            Assert.False(drive.SessionOpen);
            Assert.False(Connected(host));
            Assert.All(Launched, id => Assert.False(Running(host, id)));
            Assert.Equal("OFFLINE", host.Attribute(ConnexionStatus).AsString());
        }

        [Fact]
        public void ALinkLostBeforeTheDisconnectEndsInTimeoutWithoutRelocking()
        {
            var drive = new SimulatedDrive { Password = "1234", Locked = true };
            DtmHost host = Online(drive);
            host.Kernel.DialogAnswers.Enqueue("1234");
            host.Run("Drive", "BeforeConnectedMode");
            // The link is cut only after connecting, so the disconnect cannot reach the drive to
            // lock it again.
            drive.InTimeout = true;

            host.Run("Drive", "AfterConnectedMode");

            Assert.Equal("TIMEOUT", host.Attribute(ConnexionStatus).AsString());
            Assert.False(drive.Locked);
        }

        [Fact]
        public void UploadDecodesEachFileOfTheDrivesPackageIntoTheModelAndTakesItsCounters()
        {
            // The raw Config.sig file travels in Conf.pck beside the encoded files and reaches the
            // model as EmbeddedEthSignature "AA-BB".
            SimulatedDrive drive = Drive(Package(new Dictionary<string, byte[]> { { "Modules/Conf/1/ADV/IPCL/Config.sig", new byte[] { 0xAA, 0xBB } } }));
            var host = TestHost.Start(drive);

            Assert.Equal(new object[] { true }, host.Run("Drive", "UploadDevice"));

            Assert.Equal("10", Value(host, "CGTY").AsString());
            // The value comes back as a ushort, 0x1234 as set on the donor.
            Assert.Equal((ushort)0x1234, Value(host, "CO1G").AsObject());
            Assert.Equal(new[] { "10", "0", "0", "7" }, new[] { "IC01", "IC02", "IC03", "IC04" }.Select(p => Value(host, p).AsString()));
            // PAN0 is not in the package; it comes from drive parameter 64000.
            Assert.Equal((uint)0x4154, System.Convert.ToUInt32(Value(host, "PAN0").AsObject()));
            var state = (DeviceConfigStateParameters)host.Element("{domain}#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters|CFG#DeviceConfigStateManagement|PRM#DeviceConfigStatePrm");
            // Counters taken from object 0x9A1: reset 2, loaded 3, saved 5.
            Assert.Equal(new[] { 2, 3, 5 }, new int[] { state.ConfigResetCounter, state.ConfigLoadedCounter, state.ConfigSavedCounter });
            Assert.Equal("01-02-03-04", state.ConfigSignature);
            Assert.Equal("AA-BB", state.EmbeddedEthSignature);

            // Uploaded again with no package on the drive, nothing of the first upload is written again.
            Value(host, "CO1G").ChangeFrom(null, 0);
            drive.Files.Remove(DrivePath);
            Assert.Equal(new object[] { false }, host.Run("Drive", "UploadDevice"));
            Assert.Equal((ushort)0, Value(host, "CO1G").AsObject());
        }

        [Fact]
        public void APackageWithoutItsThreeEntriesLeavesTheModelAsItWas()
        {
            DtmHost donor = TestHost.Start();
            Value(donor, "CO1G").ChangeFrom(null, 0x1234);
            byte[] confPck = Pck(Encoded(donor, PackageFiles));
            // Both the zip and Conf.pck lack the compatibility entry, and Conf.pck has no manifest
            // record either.
            var host = TestHost.Start(Drive(Zip(Pair("Conf.pck", confPck), Pair("MANIFEST.MF", Manifest))));

            host.Run("Drive", "UploadDevice");

            // CO1G keeps its default of 0 instead of the donor's 0x1234.
            Assert.Equal((ushort)0, Value(host, "CO1G").AsObject());

            // A package whose Conf.pck cannot be read (its first data byte changed) is a failed upload.
            byte[] broken = Package();
            // In a zip local file header the name length is at offset 26, the extra field length
            // at 28, and the header is 30 bytes long. This index is therefore the first data byte
            // of the first entry, which is Conf.pck because Build zips it first.
            broken[30 + System.BitConverter.ToUInt16(broken, 26) + System.BitConverter.ToUInt16(broken, 28)] ^= 0xFF;
            host = TestHost.Start(Drive(broken));
            Assert.Equal(new object[] { false }, host.Run("Drive", "UploadDevice"));
            Assert.Equal((ushort)0, Value(host, "CO1G").AsObject());
        }

        [Fact]
        public void OnlineCompareMarksTheValuesThatDifferFromTheProjectAndKeepsThem()
        {
            // The package holds IC04 = 7, and the host is then given 5.
            var host = TestHost.Start(Drive(Package()));
            Value(host, "IC04").ChangeFrom(null, 5);

            // The compare writes the drive's values into CompareValue and IsDifferentFromValue and
            // leaves Value as it was.
            Assert.Equal(new object[] { true }, host.Run("Drive", "RefreshConfigurationDevice", "OnlineCompare"));

            Assert.Equal("5", Value(host, "IC04").AsString());
            Assert.Equal("7", Value(host, "IC04", "CompareValue").AsString());
            Assert.True(Value(host, "IC04", "IsDifferentFromValue").AsBoolean());
            // IC02 is 0 on both sides, so it is not marked.
            Assert.False(Value(host, "IC02", "IsDifferentFromValue").AsBoolean());
            Assert.True(Value(host, "PAN0", "IsDifferentFromValue").AsBoolean());
            Assert.Equal("16724", Value(host, "PAN0", "CompareValue").AsString());
            // The host's own PAN0 value, 20336, stays, while the drive's 16724 goes to
            // CompareValue.
            Assert.Equal((ushort)20336, Value(host, "PAN0").AsObject());
        }
    }
}
