/*
 * Checks how a SimulatedDrive's configuration status bytes and 16-byte signature reach the
 * DeviceConfigStateParameters element through DeviceConfigStateCounterUtility, and how a
 * ComputeDynamicSignature subclass builds its file signature. Each test starts a host with Host,
 * gets the drive device and the state element, then calls the utility or the signature builder and
 * reads the element back. The first test runs its steps in order on one element, so each assertion
 * depends on the ones before it. The reset test compares the project's signature with the drive's
 * to decide which counters are kept.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using CommonDtmShared;
using CommonDtmShared.DeviceConfigurationCountersImpl;
using CommonDtmShared.Ethernet;
using CommonParameterTemplates;
using Drive;
using Host;
using RENLAVO.SysDev.Architecture;
using Xunit;
using Operation = CommonDtmShared.DeviceConfigurationCountersImpl.DeviceConfigStateCounterUtility.StateOperation;

namespace OpalDtm.Tests.Shared
{
    // J67: configuration counters and signatures on the drive device: 026 DeviceConfigStateCounterUtility as 038's upload
    // and refresh use it, ComputeDynamicSignature as a library call (only 030's never-called CheckDeviceSignatureState
    // reaches it in the program).
    public class ConfigurationStateTests
    {
        /// <summary>
        /// Key in SimulatedDrive.Objects for the ten status bytes the counter utility loads.
        /// </summary>
        private const ushort ConfigStatus = 0x9A1;
        /// <summary>
        /// Key for the signature object; both GetSignatureFromDrive and the ConfigSignature stored
        /// on load come from these bytes.
        /// </summary>
        private const ushort ConfigSignature = 0x9A2;
        // Reset 2, loaded 3, saved 5 (high byte first), multi-configuration 2, OEM 0, active 3, stored bits 1 and 3.
        private static readonly byte[] Status = { 0, 2, 0, 3, 0, 5, 2, 0, 3, 0x0A };
        /// <summary>
        /// Sixteen bytes whose BitConverter.ToString form, "01-02-...-0F-10", is the hyphenated hex
        /// text the element keeps as ConfigSignature.
        /// </summary>
        private static readonly byte[] Signature = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 };

        /// <summary>
        /// Builds a fresh simulated drive with the given status and signature objects and starts a
        /// host on it, so every test gets its own drive and model.
        /// </summary>
        private static DtmHost Host(byte[] status, byte[] signature)
        {
            var drive = new SimulatedDrive();
            drive.Objects[ConfigStatus] = status;
            drive.Objects[ConfigSignature] = signature;
            return TestHost.Start(drive);
        }

        /// <summary>
        /// Looks up the configuration-state element by its full model path; the cast throws if the
        /// element there is of another type.
        /// </summary>
        private static DeviceConfigStateParameters ConfigState(DtmHost host)
        {
            return (DeviceConfigStateParameters)host.Element("{domain}#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters|CFG#DeviceConfigStateManagement|PRM#DeviceConfigStatePrm");
        }

        [Fact]
        public void CountersStatesAndSignatureAreTakenFromTheDrive()
        {
            var host = Host(Status, Signature);
            var drive = host.Device("Drive");
            var state = ConfigState(host);

            // Loading must return true and copy the status bytes: reset 0,2 gives 2, loaded 0,3
            // gives 3, saved 0,5 gives 5. The stored byte 0x0A is binary 1010, so Conf1 and Conf3
            // are stored and Conf2 is not.
            Assert.True(DeviceConfigStateCounterUtility.UpdateDeviceConfigCounters(drive, Operation.LoadFromDevice));

            Assert.Equal(new[] { 2, 3, 5 }, new int[] { state.ConfigResetCounter, state.ConfigLoadedCounter, state.ConfigSavedCounter });
            Assert.Equal(new[] { 2, 0, 3 }, new int[] { state.MultiConfState, state.OEMConfState, state.ActiveConfNb });
            Assert.Equal(new[] { true, false, true }, new[] { state.Conf1Stored, state.Conf2Stored, state.Conf3Stored });
            Assert.Equal(BitConverter.ToString(Signature), state.ConfigSignature);
            // The signature read straight from the drive equals the text stored on load, in the
            // same hyphenated form.
            Assert.Equal(state.ConfigSignature, DeviceConfigStateCounterUtility.GetSignatureFromDrive(drive));

            // Together these two operations raise loaded from 3 to 4 and saved from 5 to 6 and
            // leave reset at 2. They count up on the element and do not reread the drive, whose
            // bytes still say 3 and 5.
            DeviceConfigStateCounterUtility.UpdateDeviceConfigCounters(drive, Operation.Saved);
            DeviceConfigStateCounterUtility.UpdateDeviceConfigCounters(drive, Operation.OemFactorySetting);
            Assert.Equal(new[] { 2, 4, 6 }, new int[] { state.ConfigResetCounter, state.ConfigLoadedCounter, state.ConfigSavedCounter });

            // The Ethernet signature is stored only on a load from the device: Saved returns
            // false, and LoadFromDevice returns true and keeps "AA-BB".
            Assert.False(DeviceConfigStateCounterUtility.UpdateEthernetSignature(state, "AA-BB", Operation.Saved));
            Assert.True(DeviceConfigStateCounterUtility.UpdateEthernetSignature(state, "AA-BB", Operation.LoadFromDevice));
            Assert.Equal("AA-BB", state.EmbeddedEthSignature);

            // Takes the multi-configuration state and the active configuration number as text and
            // writes them to the element as 3 and 2.
            new DriveFunctionsUtility().UpdateMultiConfStatus(drive, "3", "2");
            Assert.Equal(new[] { 3, 2 }, new int[] { state.MultiConfState, state.ActiveConfNb });
        }

        [Fact]
        public void AResetDriveGivesItsCountersOnlyToAProjectWithItsSignature()
        {
            // Ten zero status bytes give a drive whose counters all read 0; the signature is the
            // usual one.
            var host = Host(new byte[10], Signature);
            var drive = host.Device("Drive");
            var state = ConfigState(host);

            // With all three arguments 0 the element starts at its default counters.
            DeviceConfigStateCounterUtility.CheckForDeviceConfigurationState(drive, 0, 0, 0);
            Assert.True(state.AreCountersAtDefaultValue());

            // The project holds counters of 4 and a ConfigSignature equal to the drive's. The
            // check then takes the drive's zero counters, so all three go from 4 to 0.
            state.ConfigSavedCounter = state.ConfigLoadedCounter = state.ConfigResetCounter = 4;
            state.SetAttributeValue("ConfigSignature", BitConverter.ToString(Signature));
            DeviceConfigStateCounterUtility.CheckForDeviceConfigurationState(drive, 0, 0, 0);
            Assert.Equal(new[] { 0, 0, 0 }, new int[] { state.ConfigResetCounter, state.ConfigLoadedCounter, state.ConfigSavedCounter });

            // With a signature that differs from the drive's, the saved counter of 4 is not kept
            // and the counters end at their default values.
            state.ConfigSavedCounter = 4;
            state.SetAttributeValue("ConfigSignature", "00-11");
            DeviceConfigStateCounterUtility.CheckForDeviceConfigurationState(drive, 0, 0, 0);
            Assert.True(state.AreCountersAtDefaultValue());
        }

        [Fact]
        public void TheDynamicSignatureIsTheMd5OfTheFileTable()
        {
            var host = Host(Status, Signature);
            // Cast to DeviceBrick because PrepareFileUtility and the signature subclass take that
            // type.
            var drive = (DeviceBrick)host.Device("Drive");
            // Source of the CRC bytes copied into the expected table.
            var files = new PrepareFileUtility(drive);

            // Header: first slot at 10; Common file 1 at 10 (4 bytes), External file 15 at 14 (16 bytes).
            var table = new byte[30];
            // Ten header bytes, then 4 bytes of file 1's CRC at offset 10 and 16 bytes of file
            // 15's signature at offset 14, end exactly at 30. That is the length TwoFileSignature
            // declares; anything longer would overflow the array.
            new byte[] { 0, 10, 1, 1, 0, 10, 15, 3, 0, 14 }.CopyTo(table, 0);
            int offset = 10;
            // Each 4-byte CRC is copied to the next free offset, starting at 10; the table has
            // room for one before offset 14.
            foreach (byte[] crc in files.GetFileCrc(ComputeDynamicSignature.FileType.Common, "CfgBaseNotFactVar", CommonEthernetInfo.AdvancedBoardType.Embedded))
            {
                Array.Copy(crc, 0, table, offset, 4);
                offset += 4;
            }
            // Every item is copied to the same offset 14, so if the call yields more than one, the
            // last one wins.
            foreach (byte[] signature in files.GetFileCrc(ComputeDynamicSignature.FileType.External, "EthernetEmbV2", CommonEthernetInfo.AdvancedBoardType.Embedded))
            {
                Array.Copy(signature, 0, table, 14, 16);
            }

            // The builder lays out its table from the overrides below, and its result must equal
            // the MD5 of the table built by hand.
            byte[] built = new TwoFileSignature(drive).BuildFileSignature();

            using (MD5 md5 = MD5.Create())
            {
                Assert.Equal(md5.ComputeHash(table), built);
            }
            // Building the signature leaves the saved counter at 5, the value in the drive's
            // status bytes.
            Assert.Equal(5, ConfigState(host).ConfigSavedCounter);
        }

        /// <summary>A device whose signature covers two files, as 030's OpalComputeDynamicSignature names its own.</summary>
        private class TwoFileSignature : ComputeDynamicSignature
        {
            /// <summary>
            /// Fixes the board type to Embedded, the same one the expected table's CRCs are fetched
            /// with.
            /// </summary>
            public TwoFileSignature(DeviceBrick drive)
                : base(drive, CommonEthernetInfo.AdvancedBoardType.Embedded)
            {
            }

            /// <summary>
            /// 30 bytes: 10 of header, 4 for the Common CRC and 16 for the External signature.
            /// </summary>
            protected override ushort DynamicSignatureByteLength => 30;

            /// <summary>
            /// Names the two files, with the Common file first, as in the expected table.
            /// </summary>
            protected override void InitilizeFileList()
            {
                fileList = new List<string> { "CfgBaseNotFactVar", "EthernetEmbV2" };
            }

            /// <summary>
            /// Ids 1 and 15, the values at header bytes 2 and 6 of the expected table.
            /// </summary>
            protected override void UpdateFileIdDetails()
            {
                _driveFileIdList.Add("CfgBaseNotFactVar", 1);
                _driveFileIdList.Add("EthernetEmbV2", 15);
            }

            /// <summary>
            /// Common and External are the FileType values the expected table's two GetFileCrc
            /// calls use for these files.
            /// </summary>
            protected override void UpdateFileTypeDetails()
            {
                _driveFileTypeList.Add("CfgBaseNotFactVar", FileType.Common);
                _driveFileTypeList.Add("EthernetEmbV2", FileType.External);
            }
        }
    }
}
