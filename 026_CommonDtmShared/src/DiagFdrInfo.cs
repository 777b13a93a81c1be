/*
 * Two parallel sets of constants: string IDs that name FDR diagnostic parameters, and ushort
 * offsets that give where values sit in the communication array. Only twelve of the fifteen IDs
 * have an offset, because DeviceType, DeviceFile and FileChecksum have none here. The offsets are
 * declared in neither the ID order nor ascending order.
 */
namespace CommonDtmShared
{
    /// <summary>
    /// This list contains the FDR diagnostic parameter IDs and their positions in the communication array. 
    /// </summary>
    public class DiagFdrInfo
    {
        //ParametersIDs
        public const string Ipaddress = "DiagIpAddress";
        public const string Subnetmask = "DiagSubnet";
        public const string Gateway = "DiagGateway";
        public const string DeviceType = "DiagDeviceType";
        public const string DeviceName = "DiagDeviceName";
        public const string DeviceFile = "DiagDeviceFile";
        public const string FileChecksum = "DiagFileChecksum";
        public const string ServerIpAddress = "DiagServerIpAddress";
        public const string FdrStatus = "DiagFDRStatus";
        public const string FdrError = "DiagFDRError";
        public const string ManualSaveCounter = "DiagManualSaveCounter";
        public const string ManualRestoreCounter = "DiagManualRestoreCounter";
        public const string AutoSaveCounter = "DiagAutoSaveCounter";
        public const string AutoRestoreCounter = "DiagAutoRestoreCounter";
        public const string ErrorCounter = "DiagErrorCounter";

        /// <summary>
        /// The four address offsets are four apart (26, 30, 34, 38). The status is at 6, the device
        /// name at 8 and the error at 46.
        /// </summary>
        public const ushort IpAddPos = 26;
        public const ushort SubnetMaskPos = 30;
        public const ushort GatewayPos = 34;
        public const ushort DeviceNamePos = 8;
        public const ushort ServerIpAddressPos = 38;
        public const ushort FdrClientStatusPos = 6;
        public const ushort FdrErrorPos = 46;
        public const ushort ManualSaveCounterPos = 50;
        public const ushort ManualRestoreCounterPos = 54;

        /// <summary>
        /// The counters are two apart and alternate auto and manual: 48 auto save, 50 manual save,
        /// 52 auto restore, 54 manual restore, 56 errors.
        /// </summary>
        public const ushort AutoSaveCounterPos = 48;
        public const ushort AutoRestoreCounterPos = 52;
        public const ushort ErrorCounterPos = 56;

    }
}
