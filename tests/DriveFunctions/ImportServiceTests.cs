/*
 * Each test packs a donor project into a user file in a per-test temp folder and queues the file's
 * path as the dialog answer. It then runs ImportService and checks the project's RAM values and
 * the message boxes shown. With Synchronized set to "YES", the service also downloads the package
 * to the simulated drive. The answers are then queued in dialog order: the path, the confirmation
 * and, for a locked drive, the password. The tests check the drive's files, lock state and log.
 */
using System;
using System.IO;
using System.Linq;
using Drive;
using Host;
using Xunit;
using static OpalDtm.Tests.Connection.ConfPackage;

namespace OpalDtm.Tests.DriveFunctions
{
    // J32: ImportService lands a configuration package in the project and, synchronized, stores it in the drive.
    public class ImportServiceTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder, deleted
        /// again in Dispose.
        /// </summary>
        private readonly string directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose()
        {
            // Recursive, so the package files written into the folder are removed too.
            Directory.Delete(directory, true);
        }

        /// <summary>A project with IC04 5 in configuration 0 and ACC 75 in configuration 1, packed as a file of the user's.</summary>
        private string PackageFile(string o1ct = null)
        {
            // A separate donor host, so the values reach the tested host only through the package.
            DtmHost donor = TestHost.Start();
            donor.Attribute(DriveFunctionsHost.Ram + "IC04|ATB#Value").ChangeFrom(null, 5);
            donor.Attribute(DriveFunctionsHost.Ram + "ACC|ATB#Value").ChangeFrom(null, 75);
            // O1CT is set from text; a value different from the tested host's makes the package
            // incompatible.
            if (o1ct != null) donor.Attribute(DriveFunctionsHost.Ram + "O1CT|ATB#Value").ChangeFromString(null, o1ct);
            string path = Path.Combine(directory, "Project.cfg");
            // Conf0's network file carries IC04 and Conf1's configuration file carries ACC, giving
            // a zip of three entries: Conf.pck, the compatibility file and the manifest.
            File.WriteAllBytes(path, DriveFunctionsHost.Package(donor, "/Custom/Conf0/CfgNetPrm.cfg", "/Custom/Conf1/CfgConfigurationPrm.cfg"));
            return path;
        }

        private static string Value(DtmHost host, string parameter)
        {
            return host.Attribute(DriveFunctionsHost.Ram + parameter + "|ATB#Value").AsString();
        }

        [Fact]
        public void ThePackagesFilesLandInTheModel()
        {
            DtmHost host = TestHost.Start();
            // The import's file dialog takes this path.
            host.Kernel.DialogAnswers.Enqueue(PackageFile());

            host.RunFunction("ImportService");

            Assert.Equal("5", Value(host, "IC04"));
            Assert.Equal("75", Value(host, "ACC"));
            Assert.Contains(host.MessageBoxes(), text => text.Contains("Message_ImportSuccesful"));
        }

        [Fact]
        public void SynchronizedThePackageIsStoredInTheDriveBetweenUnlockAndRelock()
        {
            string package = PackageFile();
            var drive = new SimulatedDrive { Password = "1234", Locked = true };
            var log = new System.Collections.Generic.List<string>();
            drive.Log += log.Add;
            DtmHost host = TestHost.Start(drive);
            // Synchronized makes the import also store the package in the drive, which is why a
            // confirmation answer is queued.
            host.Attribute(TestHost.Synchronized).ChangeFrom(null, "YES");
            // Queued in the order the dialogs ask: package path, confirmation, then the locked
            // drive's password.
            foreach (string answer in new[] { package, "Yes", "1234" }) host.Kernel.DialogAnswers.Enqueue(answer);

            host.RunFunction("ImportService");

            // The drive holds the user's file byte for byte.
            Assert.Equal(File.ReadAllBytes(package), drive.Files[DrivePath]);
            // List.IndexOf matches a whole log line, so "drive unlocked" is not confused with
            // "drive locked"; LastIndexOf takes the relock after the download.
            int unlocked = log.IndexOf("drive unlocked");
            int download = log.FindIndex(line => line.StartsWith("download " + DrivePath));
            Assert.True(unlocked >= 0 && unlocked < download && download < log.LastIndexOf("drive locked"));
            Assert.True(drive.Locked);
            Assert.Equal("5", Value(host, "IC04"));
            Assert.Contains(host.MessageBoxes(), text => text.Contains("Message_ImportSuccesfulToDevice"));
        }

        [Fact]
        public void APackageOfAnotherOptionCardOrOfAnotherEntryCountIsRefused()
        {
            DtmHost host = TestHost.Start();
            // "ADV" as O1CT differs from the tested host's, so the package is expected to be
            // refused.
            host.Kernel.DialogAnswers.Enqueue(PackageFile("ADV"));
            host.RunFunction("ImportService");
            // IC04 keeps its fresh value of 0.
            Assert.Equal("0", Value(host, "IC04"));
            Assert.Contains(host.MessageBoxes(), text => text.Contains("Message_ImportNotCompatibleWithProject"));

            // A fourth entry in the zip: nothing is decoded.
            string fourEntries = Path.Combine(directory, "Four.cfg");
            // The valid package is re-read with DotNetZip and saved under a new name with one
            // entry more.
            using (var zip = Ionic.Zip.ZipFile.Read(PackageFile()))
            {
                zip.AddEntry("Extra.txt", new byte[] { 1 });
                zip.Save(fourEntries);
            }
            host.Kernel.DialogAnswers.Enqueue(fourEntries);
            host.RunFunction("ImportService");
            Assert.Equal("0", Value(host, "IC04"));
            // ACC keeps its fresh value of 30, so neither configuration file was decoded.
            Assert.Equal("30", Value(host, "ACC"));
        }

        [Fact]
        public void AnUnlockedDriveTakesThePackageAndAFailedDownloadIsReported()
        {
            string package = PackageFile();
            // The drive is unlocked, so no password answer is queued.
            var drive = new SimulatedDrive { Password = "1234", Locked = false };
            DtmHost host = TestHost.Start(drive);
            host.Attribute(TestHost.Synchronized).ChangeFrom(null, "YES");
            host.Kernel.DialogAnswers.Enqueue(package);
            host.Kernel.DialogAnswers.Enqueue("Yes");

            host.RunFunction("ImportService");

            Assert.True(drive.Files.ContainsKey(DrivePath));
            // The drive is left unlocked, as it was found.
            Assert.False(drive.Locked);

            // Cleared so that the file stored by the first run cannot satisfy the check below.
            drive.Files.Clear();
            // The simulated drive times out, so the download fails and the failure message is
            // expected.
            drive.InTimeout = true;
            host.Kernel.DialogAnswers.Enqueue(package);
            host.Kernel.DialogAnswers.Enqueue("Yes");
            host.RunFunction("ImportService");

            Assert.False(drive.Files.ContainsKey(DrivePath));
            Assert.Contains(host.MessageBoxes(), text => text.Contains("Message_ImportFailedToDevice"));
        }
    }
}
