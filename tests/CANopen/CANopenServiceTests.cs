/*
 * Checks the CANopen access path through the host. The System device's set and get services reach
 * a drive parameter by index and sub-index, and the Drive and System EDS provider services return
 * the EDS file path named by the data folder's configuration. Once that configuration file is
 * gone, they return no path. Each test starts its own host, the last one on a temporary copy of
 * the data folder.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Host;
using Xunit;

namespace OpalDtm.Tests.CANopen
{
    // J49: parameters by CANopen index and sub-index, and the EDS file providers (003).
    public class CANopenServiceTests
    {
        /// <summary>
        /// The model path of the attribute that index 8193, sub-index 2 is expected to reach.
        /// </summary>
        private const string Bdco = "{domain}#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters|CFG#RAM|PRM#BDCO|ATB#Value";

        [Fact]
        public void SystemServicesReadAndWriteTheDriveParametersByIndexAndSubIndex()
        {
            var host = TestHost.Start();

            host.Run("System", "SystemSetParameters", "<Params><Param index=\"8193\" subIndex=\"2\" value=\"500\" /></Params>");
            Assert.Equal("500", host.Attribute(Bdco).AsString());
            Assert.Contains(host.Kernel.ServicesManager.Events, e => e.Key == "OnParameterChanged");

            string reply = (string)host.Run("System", "SystemGetParameters",
                "<Params><Param index=\"8193\" subIndex=\"1\" /><Param index=\"8193\" subIndex=\"2\" /><Param index=\"8193\" subIndex=\"9\" /></Params>")[0];
            var values = XDocument.Parse(reply).Root.Elements("Param").Select(p => (string)p.Attribute("value")).ToArray();
            // Values come back in request order, one per Param element, and sub-index 9 is
            // expected to give "0".
            Assert.Equal(new[] { "1", "500", "0" }, values);
        }

        [Fact]
        public void EdsProvidersGiveTheFileTheConfigurationNames()
        {
            var host = TestHost.Start();
            string expected = Path.Combine(DtmHost.DefaultDataFolder, "OpalDrive.eds");

            Assert.Equal(new object[] { expected }, host.Run("Drive", "EDSFileProvider"));
            Assert.Equal(new object[] { expected }, host.Run("System", "SystemEDSFileProvider"));
            Assert.True(File.Exists(expected));
        }

        [Fact]
        public void AMissingConfigurationGivesNoPathInsteadOfThrowing()
        {
            string data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            foreach (string file in Directory.GetFiles(DtmHost.DefaultDataFolder, "*", SearchOption.AllDirectories))
            {
                // The path relative to the data folder is kept: the Substring drops the folder and
                // its separator, so nested files land in the same subfolders of the copy.
                string copy = Path.Combine(data, file.Substring(DtmHost.DefaultDataFolder.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            File.Delete(Path.Combine(data, "EDSProviderConfiguration.xml"));
            try
            {
                var host = DtmHost.Start(data, null);
                // The two providers answer a missing configuration in different shapes: the Drive
                // service returns null itself, while the System service returns a one-element
                // array holding null.
                Assert.Null(host.Run("Drive", "EDSFileProvider"));
                Assert.Equal(new object[] { null }, host.Run("System", "SystemEDSFileProvider"));
            }
            finally
            {
                Directory.Delete(data, true);
            }
        }
    }
}
