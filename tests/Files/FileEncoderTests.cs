/*
 * The tests encode a file of the drive model by name with "V1", check its bytes, and decode them
 * into the model of a newly started host, then compare parameter values as text. Var and PRM files
 * are checked through the data block between an 8-byte header and a 4-byte CRC. The Ethernet files
 * carry their CRC in the header instead and are checked at fixed offsets. Validation tests check
 * the change flags reported for a short file and for a changed P001. The last test checks the text
 * file of the Profinet V2 security policy and the password history raised while encoding it.
 */
using System;
using System.Linq;
using CfgBaseNotFactVarFileEncoder;
using CfgCheckCompatNotFactVar;
using CfgHmiLastModifiedParamVar;
using CfgParametersProtectionVarFileEncoder;
using CommonNotFactVarFilesEncoder;
using CommonParameterTemplates;
using EtherNet;
using Host;
using KernelInterfaces.Techno;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using Xunit;

namespace OpalDtm.Tests.Files
{
    // J44-J47: the file encoders, called by name through the drive model's files.
    public class FileEncoderTests
    {
        private const string Model = "{domain}#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters";

        private static IModel DriveModel(DtmHost host)
        {
            return (IModel)host.Element(Model);
        }

        /// <summary>
        /// Builds the attribute path from the configuration, parameter and attribute names; by
        /// default it is Value in RAM.
        /// </summary>
        private static IAttribute Value(DtmHost host, string parameter, string configuration = "RAM", string attribute = "Value")
        {
            return host.Attribute(Model + "|CFG#" + configuration + "|PRM#" + parameter + "|ATB#" + attribute);
        }

        private static void Set(DtmHost host, string parameter, object value, string configuration = "RAM")
        {
            Value(host, parameter, configuration).ChangeFrom(null, value);
        }

        /// <summary>
        /// An empty confName encodes the default configuration; callers pass "OEM/Conf0" or a
        /// Custom configuration where it matters.
        /// </summary>
        private static byte[] Encode(DtmHost host, string file, string confName = "")
        {
            return DriveModel(host).GetFileContent(file, "V1", confName);
        }

        /// <summary>Decodes the bytes into a fresh model and hands it back.</summary>
        private static DtmHost DecodeInFreshModel(string file, byte[] bytes, string confName = "", string usecase = "")
        {
            // A newly started host, so the values read back can only come from the bytes;
            // SetFileContent must answer true.
            DtmHost fresh = TestHost.Start();
            Assert.True(DriveModel(fresh).SetFileContent(file, "V1", bytes, confName, usecase));
            return fresh;
        }

        /// <summary>The data block of a var or PRM file: after the 8-byte header, before the 4-byte CRC.</summary>
        private static byte[] DataBlock(byte[] file)
        {
            // Skips 8 header bytes and takes Length - 12, which leaves the last 4; for a 13-byte
            // file this gives the single byte at index 8.
            return file.Skip(8).Take(file.Length - 12).ToArray();
        }

        [Fact]
        public void CfgBaseNotFactVarIsTheDrivesFileAndDecodesIntoAFreshModel()
        {
            DtmHost host = TestHost.Start();
            // The default encoding is 13 bytes, so its data block is one byte.
            Assert.Equal(new byte[] { 0, 1, 7, 16, 0, 3, 0, 1, 0, 61, 60, 15, 23 }, Encode(host, "CfgBaseNotFactVar"));

            Set(host, "CGTY", 10);
            byte[] file = Encode(host, "CfgBaseNotFactVar");

            // The OEM file that the export writes as a fixed block (ExportService).
            Assert.Equal(new byte[] { 0, 1, 7, 16, 0, 3, 0, 1, 10, 18, 182, 217, 193 }, file);
            // CGTY sits at its enum position within the data block, holding 10.
            Assert.Equal(10, DataBlock(file)[(int)CfgBaseNotFactVarBytePosition.CGTY]);
            Assert.Equal("10", Value(DecodeInFreshModel("CfgBaseNotFactVar", file), "CGTY").AsString());
        }

        [Fact]
        public void AVarFileWithAWrongCrcIsRefused()
        {
            DtmHost host = TestHost.Start();
            byte[] file = Encode(host, "CfgBaseNotFactVar");
            // Index 8 is the first data byte; it is changed without recomputing the CRC, so the
            // file must be refused.
            file[8] = 10;

            Assert.False(DriveModel(host).SetFileContent("CfgBaseNotFactVar", "V1", file, "", ""));
            // A refused file leaves CGTY at its start value.
            Assert.Equal("0", Value(host, "CGTY").AsString());
        }

        [Fact]
        public void CompatibilityFileCarriesTheCompatFieldsAndTheIdentificationFromRam()
        {
            DtmHost host = TestHost.Start();
            // Multi-byte values are written high byte first: 0x1234 becomes 0x12, 0x34, and VGP
            // 0x0102 becomes 1, 2.
            Set(host, "CO1G", 0x1234);
            Set(host, "CO2C", 7);
            Set(host, "WCAL", 1);
            Set(host, "VGP", 0x0102);
            Set(host, "NCV", 5);

            byte[] file = Encode(host, "CfgCheckCompatNotFactVar");
            byte[] data = DataBlock(file);
            Assert.Equal(new byte[] { 0x12, 0x34 }, data.Skip((int)CfgCheckCompatNotFactVarBytePosition.CO1G).Take(2));
            Assert.Equal(new byte[] { 1, 2 }, data.Skip((int)CommonNotFactVarFileInfoOffset.VGP).Take(2));
            Assert.Equal(5, data[(int)CommonNotFactVarFileInfoOffset.NCV]);
            // Bytes 6 and 7 of the header are expected to hold 0 and 17.
            Assert.Equal(new byte[] { 0, 17 }, file.Skip(6).Take(2));

            DtmHost fresh = DecodeInFreshModel("CfgCheckCompatNotFactVar", file);
            foreach (string parameter in new[] { "CO1G", "CO2C", "WCAL", "VGP", "NCV" })
            {
                // Each of the five values must read back as the same text after decoding.
                Assert.Equal(Value(host, parameter).AsString(), Value(fresh, parameter).AsString());
            }
        }

        [Fact]
        public void ProtectionFileCarriesTheHiddenFlagsOfTheConfigurationByRank()
        {
            DtmHost host = TestHost.Start();
            Set(host, "ULR", 3);
            // 0x0102 is 258, the text read back from the fresh model below.
            Set(host, "PCD", 0x0102);
            Value(host, "UFR", attribute: "Hidden").ChangeFrom(null, true);
            Value(host, "STA", attribute: "Hidden").ChangeFrom(null, true);
            Value(host, "FLG", attribute: "OemHidden").ChangeFrom(null, true);

            byte[] data = DataBlock(Encode(host, "CfgParametersProtectionVar"));
            Assert.Equal(new byte[] { 1, 2 }, data.Skip((int)CfgParametersProtectionVarBytePosition.PCD).Take(2));
            // With UFR and STA hidden, byte 5 is 0x05, which is bits 0 and 2. For OEM/Conf0, only
            // FLG's OemHidden counts and gives 0x02, which is bit 1. This fits the read-back order
            // UFR, FLG, STA at the end of the test.
            Assert.Equal(0x05, data[5]);
            Assert.Equal(0x02, DataBlock(Encode(host, "CfgParametersProtectionVar", "OEM/Conf0"))[5]);

            DtmHost fresh = DecodeInFreshModel("CfgParametersProtectionVar", Encode(host, "CfgParametersProtectionVar"));
            Assert.Equal("3", Value(fresh, "ULR").AsString());
            Assert.Equal("258", Value(fresh, "PCD").AsString());
            Assert.Equal(new[] { true, false, true }, new[] { "UFR", "FLG", "STA" }.Select(p => Value(fresh, p, attribute: "Hidden").AsBoolean()));
        }

        [Fact]
        public void MenuFileCarriesTheMenuCountAndTheBase64MenuValues()
        {
            DtmHost host = TestHost.Start();
            // Eight raw bytes with a count of 3: the data block is the count as two bytes, 0 and
            // 3, followed by the eight bytes decoded from base64.
            byte[] menus = { 1, 2, 3, 4, 5, 6, 7, 8 };
            Set(host, "NoOfMenus", 3, "CfgHmiPresenceTokenMenuVar");
            Set(host, "HmiMenuValues", Convert.ToBase64String(menus), "CfgHmiPresenceTokenMenuVar");

            byte[] file = Encode(host, "CfgHmiPresenceTokenMenuVar");
            Assert.Equal(new byte[] { 0, 3 }.Concat(menus), DataBlock(file));

            DtmHost fresh = DecodeInFreshModel("CfgHmiPresenceTokenMenuVar", file);
            Assert.Equal("3", Value(fresh, "NoOfMenus", "CfgHmiPresenceTokenMenuVar").AsString());
            Assert.Equal(Convert.ToBase64String(menus), Value(fresh, "HmiMenuValues", "CfgHmiPresenceTokenMenuVar").AsString());
        }

        [Fact]
        public void LastModifiedFileIsTheBase64ImageOfTheAttribute()
        {
            DtmHost host = TestHost.Start();
            // An image of exactly the field's size, holding bytes 1, 2, 3 and so on, so a shift by
            // one byte would show.
            byte[] image = Enumerable.Range(1, (int)CfgHmiLastModifiedParamVarByteSize.HmiModifiedParams).Select(i => (byte)i).ToArray();
            Set(host, "HmiModifiedParams", Convert.ToBase64String(image), "CfgHmiLastModifiedParamVar");

            byte[] file = Encode(host, "CfgHmiLastModifiedParamVar");
            Assert.Equal(image, DataBlock(file).Skip((int)CfgHmiLastModifiedParamVarBytePosition.HmiModifiedParams));

            DtmHost fresh = DecodeInFreshModel("CfgHmiLastModifiedParamVar", file);
            Assert.Equal(Convert.ToBase64String(image), Value(fresh, "HmiModifiedParams", "CfgHmiLastModifiedParamVar").AsString());
        }

        [Fact]
        public void AValueNarrowerThanItsFieldIsWrittenBigEndianInTheField()
        {
            // A one-byte value of 10 in a 2-byte field is written as 0 then 10, the high byte
            // first.
            var attribute = new ByteAttribute("CGTY", null);
            attribute.ChangeFrom(null, 10);

            Assert.Equal(new byte[] { 0, 10 }, new CfgBaseNotFactVarEncoder().GetBytesOfAttribute(attribute, 2, ""));
        }

        [Fact]
        public void NetworkPrmFileRoundTripsAndSkipsThePxxxParametersOfCustomConf0()
        {
            DtmHost host = TestHost.Start();
            Set(host, "IC01", 127);
            Set(host, "IC04", 1);
            // 0x2345 is 9029, the text expected after decoding into Conf1.
            Set(host, "P001", 0x2345);
            Set(host, "P051", 7);

            byte[] file = Encode(host, "CfgNetPrm");
            // IC01 opens the data block as two bytes, 0 and 127.
            Assert.Equal(new byte[] { 0, 127 }, DataBlock(file).Take(2));

            DtmHost conf1 = DecodeInFreshModel("CfgNetPrm", file, "Custom/Conf1");
            Assert.Equal(new[] { "127", "1", "9029", "7" }, new[] { "IC01", "IC04", "P001", "P051" }.Select(p => Value(conf1, p).AsString()));

            // Decoded into Custom/Conf0, the P001 and P051 values are skipped and stay at 0.
            DtmHost conf0 = DecodeInFreshModel("CfgNetPrm", file, "Custom/Conf0");
            Assert.Equal(new[] { "127", "1", "0", "0" }, new[] { "IC01", "IC04", "P001", "P051" }.Select(p => Value(conf0, p).AsString()));
        }

        [Fact]
        public void UserProgramPrmFileRoundTrips()
        {
            DtmHost host = TestHost.Start();
            Set(host, "FbUserPrg1", 300);
            Set(host, "FbUserPrg2", 5);

            byte[] file = Encode(host, "CfgFBUserPrgPrm");
            // 300 is 0x012C, which gives 1 and 44; 5 gives 0 and 5.
            Assert.Equal(new byte[] { 1, 44, 0, 5 }, DataBlock(file));

            DtmHost fresh = DecodeInFreshModel("CfgFBUserPrgPrm", file);
            Assert.Equal("300", Value(fresh, "FbUserPrg1").AsString());
            Assert.Equal("5", Value(fresh, "FbUserPrg2").AsString());
        }

        /// <summary>An embedded Ethernet configuration: address 127.0.0.1/255.255.255.0, gateway, IPAM, IO scanning, QoS, services.</summary>
        private static void SetEthernet(DtmHost host)
        {
            // Octet n of each address goes to the parameters IC0n, IM0n and IG0n, for n from 1 to
            // 4.
            int[] address = { 127, 0, 0, 1 }, mask = { 255, 255, 255, 0 }, gateway = { 127, 0, 0, 254 };
            for (int octet = 0; octet < 4; octet++)
            {
                Set(host, "IC0" + (octet + 1), address[octet]);
                Set(host, "IM0" + (octet + 1), mask[octet]);
                Set(host, "IG0" + (octet + 1), gateway[octet]);
            }
            Set(host, "IM00", 1);
            Set(host, "P001", 0x2345);
            Set(host, "P051", 9);
            Set(host, "EnableQOS", "Enable", "QOS");
            Set(host, "UrgentPriority", 46, "QOS");
            Set(host, "HighPriority", 30, "QOS");
            Set(host, "EnableACL", "Enable", "AdvanceEthernetServicesConfiguration");
            Set(host, "EnableHTTP", true, "AdvanceEthernetServicesConfiguration");
            Set(host, "EnableSnmp", true, "AdvanceEthernetServicesConfiguration");
        }

        /// <summary>
        /// Values compared between the encoding host and the decoded one in both Ethernet round
        /// trips.
        /// </summary>
        private static readonly string[] EthernetValues = { "IC01", "IC04", "IM03", "IM04", "IG04", "IM00", "P001", "P051" };

        [Fact]
        public void EmbeddedEthernetFileRoundTripsWithItsCrcInTheHeader()
        {
            DtmHost host = TestHost.Start();
            SetEthernet(host);

            byte[] file = Encode(host, "EthernetEmb");
            // The embedded Ethernet file has a fixed size of 2992 bytes.
            Assert.Equal(2992, file.Length);
            // The CRC covers everything after the 8-byte header and is stored big-endian in its
            // first 4 bytes.
            uint crc = CRC32.CalculateCRC(file.Skip(8).ToArray());
            Assert.Equal(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc }, file.Take(4));
            // Four bytes are read at the advanced internet protocol data index plus 6, and the
            // expected pattern is asserted.
            int mask = new EtherNetConfConstants().InternetProtocol_Advanced_DataIndex + 6;
            Assert.Equal(new byte[] { 255, 255, 0, 255 }, file.Skip(mask).Take(4));

            DtmHost fresh = DecodeInFreshModel("EthernetEmb", file);
            Assert.Equal(EthernetValues.Select(p => Value(host, p).AsString()), EthernetValues.Select(p => Value(fresh, p).AsString()));
            // The decoded P001 also fills CustomProfile, with 0x2345 read back as 9029.
            Assert.Equal("9029", Value(fresh, "P001", attribute: "CustomProfile").AsString());
            Assert.Equal("Custom", Value(fresh, "ModbusTCPIOAdvanceProfile", "IOScanningConfiguration").AsString());
            Assert.Equal(new[] { "Enable", "46", "0", "30" }, new[] { "EnableQOS", "UrgentPriority", "SchedulePriority", "HighPriority" }.Select(p => Value(fresh, p, "QOS").AsString()));
            Assert.Equal(new[] { "Enable", "true", "true", "false" }, new[] { "EnableACL", "EnableHTTP", "EnableSnmp", "EnableEIP" }.Select(p => Value(fresh, p, "AdvanceEthernetServicesConfiguration").AsString()));
            // The whole file is kept as base64 in the model, so the image read back must equal the
            // encoded bytes.
            Assert.Equal(Convert.ToBase64String(file), Value(fresh, "EthernetEmbFile", "EtherNetFileRelatedParameters").AsString());
        }

        [Fact]
        public void EthernetValidationRefusesAWrongSizeAndTellsAnIoScanningChange()
        {
            DtmHost host = TestHost.Start();
            SetEthernet(host);
            byte[] file = Encode(host, "EthernetEmb");
            DtmHost project = DecodeInFreshModel("EthernetEmb", file);
            IModel model = DriveModel(project);

            // A file two bytes short is reported as ConfigurationModified.
            Assert.Equal(TypeOfDatasetChange.ConfigurationModified, model.ValidateFileContent("EthernetEmb", "V1", file.Take(2990).ToArray(), ""));
            // The project's own file gives StartingParameter alone.
            Assert.Equal(TypeOfDatasetChange.StartingParameter, model.ValidateFileContent("EthernetEmb", "V1", file, ""));

            // After P001 changes on the encoding host, the file also reports CommunicationData.
            // Validation leaves the project unchanged: its P001 still reads 9029.
            Set(host, "P001", 0x0101);
            Assert.Equal(TypeOfDatasetChange.StartingParameter | TypeOfDatasetChange.CommunicationData,
                         model.ValidateFileContent("EthernetEmb", "V1", Encode(host, "EthernetEmb"), ""));
            Assert.Equal("9029", Value(project, "P001").AsString());
        }

        [Theory]
        [InlineData("EthernetEmbV2", "EthernetEmbV2File", AdvancedBoardType.V2)]
        [InlineData("ComOption", "ComOptionFile", AdvancedBoardType.StandardNoRSTP)]
        public void SecondGenerationEthernetFilesRoundTrip(string fileName, string imageParameter, AdvancedBoardType boardType)
        {
            DtmHost host = TestHost.Start();
            SetEthernet(host);

            byte[] file = Encode(host, fileName);
            // Header bytes 4 to 7 hold 0x0B, 0xE6, 0 and the board type of each case.
            Assert.Equal(new byte[] { 0x0B, 0xE6, 0, (byte)boardType }, file.Skip(4).Take(4));
            // The namespace is spelled EthetNet.
            int mask = new EthetNet.EtherNetConfConstantsV2().InternetProtocol_Advanced_DataIndex + 6;
            Assert.Equal(new byte[] { 255, 255, 0, 255 }, file.Skip(mask).Take(4));

            DtmHost fresh = DecodeInFreshModel(fileName, file);
            Assert.Equal(EthernetValues.Select(p => Value(host, p).AsString()), EthernetValues.Select(p => Value(fresh, p).AsString()));
            Assert.Equal(Convert.ToBase64String(file), Value(fresh, imageParameter, "EtherNetFileRelatedParameters").AsString());
        }

        [Fact]
        public void ProfinetV2PolicyRaisesAPasswordHistoryOfZeroToOne()
        {
            DtmHost host = TestHost.Start();
            const string path = Model + "|CFG#SecurityPolicyConfiguration|PRM#SecurityPolicyPrmOption";
            // The policy starts with a password history of zero entries.
            Assert.Equal(CALSecurityPolicyParameters.Password_History_Max_Entries.Entries_zero, ((CALSecurityPolicyParameters)host.Element(path)).PasswordHistory);
            host.Attribute(path + "|ATB#MinimumLength").ChangeFrom(null, 12);

            // Encoding raises the model's history to one entry, checked below, and writes it into
            // the text.
            byte[] file = Encode(host, "SecurityPolicyFileEncoderForProfinetV2");
            // The file is text with one key=value line per setting, each ended by '\n', and the
            // slot line comes first.
            Assert.Contains("PasswordHistory=1\n", System.Text.Encoding.UTF8.GetString(file));
            Assert.StartsWith("SlotId=SLOT_1_6\n", System.Text.Encoding.UTF8.GetString(file));
            Assert.Equal(CALSecurityPolicyParameters.Password_History_Max_Entries.Entries_one, ((CALSecurityPolicyParameters)host.Element(path)).PasswordHistory);

            DtmHost fresh = DecodeInFreshModel("SecurityPolicyFileEncoderForProfinetV2", file);
            var policy = (CALSecurityPolicyParameters)fresh.Element(path);
            Assert.Equal(CALSecurityPolicyParameters.Password_History_Max_Entries.Entries_one, policy.PasswordHistory);
            Assert.Equal("12", policy.GetAttributeValue("MinimumLength"));
            // After decoding, PasswordHistory is not marked modified.
            Assert.False(policy.GetAttribute("PasswordHistory").Modified);
        }
    }
}
