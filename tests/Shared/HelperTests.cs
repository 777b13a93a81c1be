/*
 * Exercises small standalone helpers one at a time: IP address text split into four parameter
 * values, a JSON converter for energy log points, the MD5 checksum check, root device lookup,
 * import status notifications, EthernetInfo equality and LED state decoding. Each test builds its
 * objects directly, except the root device test, which starts a host.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using CommonDtmShared;
using CommonDtmShared.Common;
using CommonDtmShared.Ethernet;
using CommonDtmShared.Services.LEDStatus;
using Newtonsoft.Json;
using Xunit;

namespace OpalDtm.Tests.Shared
{
    // J69: the small helpers of 026.
    public class HelperTests
    {
        [Fact]
        public void IpAddressMapsItsTextToTheFourParameterCodes()
        {
            // The four codes line up with the four dotted parts, so IC03 is index 2 and maps to
            // the third part, "1".
            var ip = new IpAddress { IP = "192.168.1.20", IpCodes = new List<string> { "IC01", "IC02", "IC03", "IC04" } };

            Assert.Equal("1", ip.ParamValueByCode("IC03"));
            Assert.Equal(2, ip.ParamIndexByCode("IC03"));
            Assert.Equal("192.168.7.20", ip.UpdateIpAddress("IC03", "7"));
            Assert.Equal("7", ip.ParamValueByIndex(2));
            // A code that is not in IpCodes gives null instead of an address.
            Assert.Null(ip.UpdateIpAddress("IM01", "1"));
            // Index 3 is the last part, so replacing 1 with 9 gives 10.0.0.9.
            Assert.Equal("10.0.0.9", new IpAddress("10", "0", "0", "1").UpdateIpAddress(3, 9));
        }

        [Fact]
        public void IpAddressMadeFromTextCanChangeOneByte()
        {
            Assert.Equal("10.0.5.1", new IpAddress("10.0.0.1").UpdateIpAddress(2, 5));
        }

        [Fact]
        public void EnergyLogPointsReadIntoADictionary()
        {
            // P1 appears twice and the later "13" wins; P2 holds a number, not a string, and reads
            // back as an empty string.
            var points = JsonConvert.DeserializeObject<Dictionary<string, string>>(
                "{\"P1\":\"12.5\",\"P2\":3,\"P1\":\"13\"}", new EnergyLogPointConverter());

            Assert.Equal("13", points["P1"]);
            Assert.Equal("", points["P2"]);
        }

        [Fact]
        public void ChecksumValidatorAcceptsOnlyAListedMd5()
        {
            // A real temporary file is needed because ValidateChecksum is given a path and hashes
            // what it reads there.
            var path = Path.GetTempFileName();
            File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
            byte[] md5;
            using (var hash = MD5.Create()) md5 = hash.ComputeHash(File.ReadAllBytes(path));

            // True when any listed hash equals the file's MD5, false when none does, and false for
            // a path that does not exist, without throwing.
            Assert.True(ChecksumValidator.ValidateChecksum(path, new[] { new byte[16], md5 }));
            Assert.False(ChecksumValidator.ValidateChecksum(path, new[] { new byte[16] }));
            Assert.False(ChecksumValidator.ValidateChecksum(path + ".missing", new[] { md5 }));
            File.Delete(path);
        }
        [Fact]
        public void EveryDeviceLeadsToTheSystemDevice()
        {
            var host = TestHost.Start();

            // GetRootDevice climbs from the drive to the system device, and on the system device
            // it returns that same instance.
            Assert.Same(host.SystemDevice, host.Device("Drive").GetRootDevice());
            Assert.Same(host.SystemDevice, host.SystemDevice.GetRootDevice());
        }

        [Fact]
        public void ImportStatusDataTellsOfStatusAndCompletionOnly()
        {
            var data = new ImportStatusData();
            int changes = 0;
            data.OnImportStatusDataChanged += (sender, e) => changes++;

            // Four assignments, one of them a repeat of the same Status value, must raise exactly
            // three notifications.
            data.Status = "Importing";
            data.Status = "Importing";
            data.CanbeImportedToDevice = true;
            data.ImportCompleted = true;

            Assert.Equal(3, changes);
        }

        [Fact]
        public void EthernetInfoIsEqualByItsAddressesNotByItsModeLabel()
        {
            var info = new EthernetInfo { DeviceName = "ATV", IPMode = 1, IPModeLabel = "Fixed", IPAddess = "10.0.0.2", SubnetMask = "255.0.0.0", Gateway = "10.0.0.1" };
            var relabelled = new EthernetInfo { DeviceName = "ATV", IPMode = 1, IPModeLabel = "Manual", IPAddess = "10.0.0.2", SubnetMask = "255.0.0.0", Gateway = "10.0.0.1" };
            var moved = new EthernetInfo { DeviceName = "ATV", IPMode = 1, IPModeLabel = "Fixed", IPAddess = "10.0.0.3", SubnetMask = "255.0.0.0", Gateway = "10.0.0.1" };

            // Equality and the hash code ignore IPModeLabel, while a different IP address makes
            // the objects unequal; equal objects must also hash alike.
            Assert.Equal(info, relabelled);
            Assert.Equal(info.GetHashCode(), relabelled.GetHashCode());
            Assert.NotEqual(info, moved);
        }

        [Fact]
        public void LedsTakeTheirStatusPictureAndLabelFromTheDriveCodes()
        {
            var fault = new LED202(202);
            // Red with code 0x01 decodes to fixed on with the Fault label; yellow with 0x02
            // decodes to slow blink with the Alarm label.
            fault.UpdateLEDState((byte)LEDColor.Red, 0x01);
            Assert.Equal(new object[] { LEDStatus.FixedOn, LEDImage.RedFixedOn, "Fault" }, new object[] { fault.Status, fault.Image, fault.Description });

            fault.UpdateLEDState((byte)LEDColor.Yellow, 0x02);
            Assert.Equal(new object[] { LEDStatus.SlowBlink, LEDImage.YellowSlowBlink, "Alarm" }, new object[] { fault.Status, fault.Image, fault.Description });

            // Code 0x00 turns the LED off, with status and image both No, but the description
            // keeps the previous "Alarm".
            fault.UpdateLEDState((byte)LEDColor.Red, 0x00);
            Assert.Equal(new object[] { LEDStatus.No, LEDImage.No, "Alarm" }, new object[] { fault.Status, fault.Image, fault.Description });
        }
    }
}
