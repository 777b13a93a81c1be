using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Drive;
using Host;
using Ionic.Zip;
using Xunit;
using static OpalDtm.Tests.Connection.ConfPackage;
using static OpalDtm.Tests.SystemServices.SystemHost;

namespace OpalDtm.Tests.SystemServices
{
    // J14-J17: the drive's state check, the project downloaded to and uploaded from the drive, the export package that
    // stops at its packing tool's check, and the imports of a package and of a spreadsheet's text.
    public class TransferTests
    {
        private const string Current = Topology + "CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_";

        [Fact]
        public void TheDriveIsInTheExpectedStateWhenStoppedOrNotLinked()
        {
            SimulatedDrive drive = SystemDrive();
            DtmHost host = TestHost.Start(drive);
            foreach (uint state in new uint[] { 3, 11, 4 })
            {
                drive.Parameters[3240] = state;
                Assert.Equal(new object[] { state != 4 }, host.Run("Drive", "SynchronizeStatesDriveService", "check"));
            }
        }

        [Fact]
        public void TheProjectIsDownloadedToTheDriveAndUploadedBack()
        {
            SimulatedDrive drive = SystemDrive();
            DtmHost host = Online(drive);
            host.Set(Ram + "PRM#LAC|ATB#Value", 2);
            Assert.Equal(new object[] { true }, host.RunToEnd("DownloadSystem"));
            using (ZipFile package = ZipFile.Read(new MemoryStream(drive.Files[DrivePath])))
            {
                Assert.Equal(new[] { "Conf.pck", "MANIFEST.MF", "PrdConfigPackCompat.cfg" }, package.Entries.Select(e => e.FileName).OrderBy(n => n));
            }

            host.Set(Ram + "PRM#LAC|ATB#Value", 0);
            Assert.Equal(new object[] { true }, host.RunToEnd("UploadSystem"));
            Assert.Equal("2", host.Value(Ram + "PRM#LAC|ATB#Value"));
        }

        [Fact]
        public void TheExportStopsAtThePackingToolsCheck()
        {
            string tool = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "minizip.exe");
            File.WriteAllBytes(tool, Encoding.ASCII.GetBytes("a packing tool"));
            try
            {
                DtmHost host = TestHost.Start(SystemDrive());
                using (host.AnswerMessageBoxes())
                {
                    Assert.Empty(host.Run("System", "ExportDtmDataService"));
                }
                Assert.Contains(host.Kernel.ServicesManager.Events, e => e.Key == "MessageBox" && e.Value.StartsWith("Warning"));
            }
            finally
            {
                File.Delete(tool);
            }
        }

        /// <summary>The compatibility words of an import: NCV 6, VCAL 4, CTVU 2 (Sercos), PWT 5; 8-byte header, 4-byte check.</summary>
        private static byte[] Compatibility()
        {
            ushort[] words = { 0x4154, 0x5633, 0, 0, 0, 0, 0, 8, 8, 0, 2, 6, 4, 0, 5, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0 };
            return new byte[8].Concat(words.SelectMany(word => new[] { (byte)(word >> 8), (byte)word })).Concat(new byte[4]).ToArray();
        }

        [Fact]
        public void APackageOfThreeFilesIsImported()
        {
            DtmHost donor = TestHost.Start();
            donor.Set(Ram + "PRM#LAC|ATB#Value", 2);
            byte[] pck = Pck(new[] { Pair("/Custom/Conf0/CfgParametersProtectionVar.cfg", Model(donor).GetFileContent("CfgParametersProtectionVar", "V1", "")) });

            DtmHost host = TestHost.Start();
            Assert.Equal(new object[] { false }, host.Run("System", "SetDataFromImport", Zip(Pair("Conf.pck", pck), Pair("PrdConfigPackCompat.cfg", Compatibility()))));
            Assert.Equal("0", host.Value(Ram + "PRM#LAC|ATB#Value"));

            byte[] package = Zip(Pair("Conf.pck", pck), Pair("PrdConfigPackCompat.cfg", Compatibility()), Pair("MANIFEST.MF", Manifest));
            Assert.Equal(new object[] { true }, host.Run("System", "SetDataFromImport", package));
            Assert.Equal("OPAL2S", host.Value(Current + "Reference"));
            Assert.Equal("2", host.Value(Ram + "PRM#LAC|ATB#Value"));
        }

        [Fact]
        public void ASpreadsheetsReferenceAndValuesAreImported()
        {
            byte[] topology = Encoding.ASCII.GetBytes("OPAL3|V1.5|||");
            byte[] values = Encoding.ASCII.GetBytes("ACC;42.5\nTCC;3C");
            byte[] import = Encoding.ASCII.GetBytes("2").Concat(new byte[] { 2 }).Concat(Encoding.ASCII.GetBytes(topology.Length.ToString()))
                .Concat(new byte[] { 2 }).Concat(Encoding.ASCII.GetBytes(values.Length.ToString())).Concat(topology).Concat(values).ToArray();

            DtmHost host = TestHost.Start();
            Assert.Equal(new object[] { true }, host.Run("System", "SetDataFromImportExcel", import));
            Assert.Equal("OPAL3", host.Value(Current + "Reference"));
            Assert.Equal("V1.5IEXX", host.Value(Current + "Firmware Version"));
            Assert.Equal("425", host.Value(Ram + "PRM#ACC|ATB#Value"));
            Assert.Equal("3C", host.Value(Ram + "PRM#TCC|ATB#Value"));
        }

        private static ParametersManager.Valorizations.Model.IModel Model(DtmHost host)
        {
            return (ParametersManager.Valorizations.Model.IModel)host.Element("{domain}#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters");
        }
    }
}
