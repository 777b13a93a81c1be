/*
 * The tests run ExportService, or PrmFileTransferService for the offline FDR file, with message
 * boxes answered. They then read by reflection the private dictionary in which the service
 * gathered package paths and file bytes. Each test checks the gathered names and bytes, expects a
 * message box starting with "Warning", and expects no file at the target path. The export test
 * then changes one drive identification value on the same host and runs the export again to check
 * that a safety configuration file is gathered.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Host;
using Xunit;

namespace OpalDtm.Tests.DriveFunctions
{
    // J33, J34: ExportService and the offline FDR file (PrmFileTransferService) gather the model's files into a package,
    // which the integrity check of minizip (029's placeholder keys) refuses: no file is written.
    public class ExportServiceTests
    {
        /// <summary>
        /// The two services keep the dictionary under different field names, so the caller passes
        /// the name; a wrong name makes GetField return null and the cast call throw.
        /// </summary>
        private static Dictionary<string, byte[]> Gathered(DtmHost host, string serviceId, string field)
        {
            object service = host.Device("Drive").GetService(serviceId);
            return (Dictionary<string, byte[]>)service.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(service);
        }

        [Fact]
        public void TheExportGathersTheModelsFilesAndTheMinizipCheckRefusesIt()
        {
            // A random name under the temp folder, so no leftover file can make the final
            // File.Exists checks pass or fail.
            string target = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + "Export");
            DtmHost host = TestHost.Start();
            using (host.AnswerMessageBoxes())
            {
                // The export's file dialog takes the target path from this queue, so the path must
                // be queued before the run.
                host.Kernel.DialogAnswers.Enqueue(target);
                host.RunFunction("ExportService");
            }

            Dictionary<string, byte[]> files = Gathered(host, "ExportService", "dictionaryOfFileNameAndData");
            Assert.Contains("/Custom/Conf0/CfgNetPrm.cfg", files.Keys);
            Assert.Contains("/Custom/ConfCmn/CfgBaseNotFactVar.cfg", files.Keys);
            // Keys are full package paths; the bare file name must not appear as a key.
            Assert.DoesNotContain("CfgBaseNotFactVar.cfg", files.Keys);
            Assert.Equal(new byte[] { 0, 15 }, files["/Custom/Conf0/Consistent.log"]);
            Assert.Contains(host.MessageBoxes(), text => text.StartsWith("Warning"));
            // Neither the path as given nor the path with ".cfg" appended may exist.
            Assert.False(File.Exists(target) || File.Exists(target + ".cfg"));

            // Without a safety token the safety configuration stays out; a later export once one is fitted carries it.
            Assert.DoesNotContain(files.Keys, name => name.Contains("CfgSafety"));
            // Changes the drive's O3CT identification on the same host; the second export is
            // expected to gather a CfgSafetyConfigurationVar file.
            host.Attribute("{domain}#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_O3CT").ChangeFrom(null, "142");
            using (host.AnswerMessageBoxes())
            {
                host.Kernel.DialogAnswers.Enqueue(target);
                host.RunFunction("ExportService");
            }
            Assert.Contains(Gathered(host, "ExportService", "dictionaryOfFileNameAndData").Keys, name => name.Contains("CfgSafetyConfigurationVar"));
        }

        [Fact]
        public void TheOfflineFdrFileIsGatheredAndRefusedTheSameWay()
        {
            string target = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".prm");
            DtmHost host = TestHost.Start();
            object[] result;
            using (host.AnswerMessageBoxes())
            {
                // Run is called directly because the target path is passed as an argument and the
                // service's result is checked.
                result = host.Run("Drive", "PrmFileTransferService", target);
            }

            Assert.Equal(new object[] { false }, result);
            Dictionary<string, byte[]> files = Gathered(host, "PrmFileTransferService", "_dictionaryOfFileNameAndData");
            Assert.Contains("/Custom/ConfCmn/CfgBaseNotFactVar.cfg", files.Keys);
            // The same 13 bytes the default CfgBaseNotFactVar encoding gives in the file encoder
            // tests, gathered here under /Common.
            Assert.Equal(new byte[] { 0, 1, 7, 16, 0, 3, 0, 1, 0, 61, 60, 15, 23 }, files["/Common/CfgBaseNotFactVar.cfg"]);
            Assert.Contains(host.MessageBoxes(), text => text.StartsWith("Warning"));
            Assert.False(File.Exists(target));
        }
    }
}
