/*
 * Checks ProtectionManager against a simulated drive: passwords written offline to the model's
 * CODA and CODB values, passwords and transfer rights written online to the drive, and locking and
 * unlocking the drive. Each test builds the drive with Drive, starts a host and gets a manager
 * from Manager, which first sets the host's Synchronized attribute to choose online or offline
 * work. Results are read back from the drive's fields and from model attributes under the RAM
 * path.
 */
using CommonDtmShared.Protection;
using CommonParameterTemplates;
using Drive;
using Host;
using Xunit;

namespace OpalDtm.Tests.Shared
{
    // J66: passwords and transfer rights (026 ProtectionManager), made on the drive device as 038's connect and
    // upload services and 031's import make it.
    public class ProtectionManagerTests
    {
        /// <summary>
        /// Prefix of the RAM parameter paths; append a PRM#code|ATB#Value segment to reach one
        /// parameter.
        /// </summary>
        private const string Ram = "{domain}#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters|CFG#RAM|";
        private const string DataSourceDevice = TestHost.SystemExtraData
            + "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSourceDevice.Value";
        /// <summary>
        /// Drive parameter address that starts at 0 and reads 2 after the online password clear and
        /// after the transfer-rights write.
        /// </summary>
        private const ushort Cmi = 8504;

        private static SimulatedDrive Drive(string password = "", bool locked = false)
        {
            // Cgty 10, upload right 1 and download right 3 are the values ReadConfigurationInfo
            // returns later.
            var drive = new SimulatedDrive { Password = password, Locked = locked, Cgty = 10 };
            drive.Parameters[SimulatedDrive.UlrAddress] = 1;
            drive.Parameters[SimulatedDrive.DlrAddress] = 3;
            drive.Parameters[Cmi] = 0;
            return drive;
        }

        private static ProtectionManager Manager(DtmHost host, bool online)
        {
            // YES makes the manager work online against the drive and NO offline against the
            // model. A later change is seen too, as the transfer-rights test shows.
            host.Attribute(TestHost.Synchronized).ChangeFrom(null, online ? "YES" : "NO");
            return new ProtectionManager(host.Device("Drive"));
        }

        private static DeviceConfigStateParameters ConfigState(DtmHost host)
        {
            return (DeviceConfigStateParameters)host.Element("{domain}#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters|CFG#DeviceConfigStateManagement|PRM#DeviceConfigStatePrm");
        }

        [Fact]
        public void APasswordWrittenOfflineIsReadBackFromTheModel()
        {
            var host = TestHost.Start(Drive());
            var manager = Manager(host, false);

            // Offline, the password goes only into the model, two characters per 16-bit value with
            // the first in the low byte. So "AB" gives 0x4241 ('B' 0x42, 'A' 0x41) and "12" gives
            // 0x3231.
            Assert.True(manager.WritePasswordOffline("AB12"));

            Assert.Equal((ushort)0x4241, host.Attribute(Ram + "PRM#CODA|ATB#Value").AsObject());
            Assert.Equal((ushort)0x3231, host.Attribute(Ram + "PRM#CODB|ATB#Value").AsObject());
            // Reading back pads to six characters with '0', so "AB12" reads "AB1200"; the drive's
            // own password stays empty.
            Assert.Equal("AB1200", manager.ReadPassword());
            Assert.Equal(string.Empty, host.Drive.Password);
        }

        [Fact]
        public void OnlineThePasswordIsConfiguredOnTheDriveWithTheCurrentOne()
        {
            var drive = Drive();
            var host = TestHost.Start(drive);
            var manager = Manager(host, true);

            // An empty current password is accepted while the drive has none. The new password is
            // padded to six characters as "XYZ000", and one save is counted.
            Assert.True(manager.WritePassword("XYZ", string.Empty));
            Assert.Equal("XYZ000", drive.Password);
            Assert.Equal("XYZ000", manager.ReadPasswordOnline());
            Assert.Equal(drive.Parameters[SimulatedDrive.PasswordAddress], System.Convert.ToUInt32(host.Attribute(Ram + "PRM#CODA|ATB#Value").AsObject()));
            Assert.Equal(1, ConfigState(host).ConfigSavedCounter);

            // Refused with a wrong current password, and with "TOOLONG", seven characters, one
            // more than the padded six; neither call changes the drive password.
            Assert.False(manager.WritePassword("NEW", "BAD"));
            Assert.False(manager.WritePassword("TOOLONG", "XYZ"));
            Assert.Equal("XYZ000", drive.Password);

            // An empty new password clears the drive's password, sets the Cmi parameter to 2 and
            // counts a second save.
            Assert.True(manager.WritePassword(string.Empty, "XYZ"));
            Assert.Equal(string.Empty, drive.Password);
            Assert.Equal(2u, drive.Parameters[Cmi]);
            Assert.Equal(2, ConfigState(host).ConfigSavedCounter);
        }

        [Fact]
        public void TransferRightsComeFromObject129AndAreWrittenThroughALockedDrive()
        {
            var drive = Drive("SECRET", locked: true);
            var host = TestHost.Start(drive);
            var manager = Manager(host, true);

            var info = new ProtectionOptions();
            // Cgty, Psst, Ulr and Dlr come from the locked, password-protected drive set up above:
            // 10, 2, 1 and 3.
            manager.ReadConfigurationInfo(info);
            Assert.Equal(new short[] { 10, 2, 1, 3 }, new[] { info.Cgty, info.Psst, info.Ulr, info.Dlr });
            Assert.True(manager.UpdateConfigurationIntoToModel(info));
            Assert.Equal("10", host.Attribute(Ram + "PRM#CGTY|ATB#Value").AsString());
            // Writes the value 2 into the system's DataSourceDevice attribute.
            manager.UpdateDataSourceStatus();
            Assert.Equal("2", host.Attribute(DataSourceDevice).AsString());

            // Writing rights to a locked drive succeeds and leaves the drive locked; the drive,
            // Cmi and the model's ULR and DLR all take the new values.
            Assert.True(manager.WriteTransferRights(new ProtectionOptions { Ulr = 0, Dlr = 2 }));

            Assert.Equal(new uint[] { 0, 2, 2 }, new[] { drive.Parameters[SimulatedDrive.UlrAddress], drive.Parameters[SimulatedDrive.DlrAddress], drive.Parameters[Cmi] });
            Assert.True(drive.Locked);
            Assert.Equal("0", host.Attribute(Ram + "PRM#ULR|ATB#Value").AsString());
            Assert.Equal("2", host.Attribute(Ram + "PRM#DLR|ATB#Value").AsString());
            // Once offline, ReadTransferRights answers from the model, which still holds Dlr 2.
            host.Attribute(TestHost.Synchronized).ChangeFrom(null, "NO");
            Assert.Equal(2, manager.ReadTransferRights().Dlr);
        }

        [Fact]
        public void TheDriveIsUnlockedAndLockedOnlyWithItsPassword()
        {
            var drive = Drive("SECRET", locked: true);
            var manager = Manager(TestHost.Start(drive), true);

            // A wrong password leaves the drive locked. The right one, given as a SecureString or
            // as plain text, toggles it unlocked and then locked again.
            Assert.False(manager.LockUnlockDrive("OTHER"));
            Assert.True(drive.Locked);
            Assert.True(manager.LockUnlockDrive(ProtectionUtilities.ToSecureString("SECRET")));
            Assert.False(drive.Locked);
            Assert.True(manager.LockUnlockDrive("SECRET"));
            Assert.True(drive.Locked);
        }
    }
}
