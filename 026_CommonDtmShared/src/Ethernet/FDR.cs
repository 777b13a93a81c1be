using System;

namespace CommonDtmShared.Ethernet
{
    /// <summary>
    /// Encapsulates FDR EventId's.
    /// </summary>
    public class FDRInfo
    {
        /// <summary>
        /// Event ID to the get the FDR params info such as FS value.
        /// </summary>
        public const string GetFdrInfo = "GetFdrInfo";

        /// <summary>
        /// Event ID to enable Fdr
        /// </summary>
        public const string EnableFDR = "EnableFDR";


        /// <summary>
        /// Event ID to enable Synchronization mode
        /// </summary>
        public const string SynchroMode = "SynchroMode";
        /// <summary>
        /// Event ID that updates UI Synchronization mode in case of fall back to previous version
        /// </summary>
        public const string SynchroModeV2 = "SynchroModeV2";

        /// <summary>
        /// Event ID to enable Synchronization direction
        /// </summary>
        public const string SynchroDirection = "SynchroDirection";

        /// <summary>
        /// Event ID to enable Configuration transfer
        /// </summary>
        public const string TransferConfiguration = "TransferConfiguration";

        /// <summary>
        /// Event ID to enable Push Configuration
        /// </summary>
        public const string PushConfiguration = "PushConfiguration";

        /// <summary>
        /// Event ID to enable Restore Configuration
        /// </summary>
        public const string RestoreConfiguration = "RestoreConfiguration";

        /// <summary>
        /// Event ID to enable Automatic Synchronizatioin Cycle
        /// </summary>
        public const string AutomaticSynchroCycle = "AutomaticSynchroCycle";
        /// <summary>
        /// Event ID to fallback Automatic Synchronization Cycle to it's previous state
        /// </summary>
        public const string AutomaticSynchroCycleV2 = "AutomaticSynchroCycleV2";

        /// <summary>
        /// Event ID to enable Breakdown
        /// </summary>
        public const string FaultBreakDown = "FaultBreakDown";

        /// <summary>
        /// Event ID to update Control enable
        /// </summary>
        public const string EnableFdrControl = "EnableFdrControl";

        /// <summary>
        /// Event ID to update Action Enable Fdr
        /// </summary>
        public const string EnableFDRAction = "EnableFDRAction";
        
        /// <summary>
        /// EventId to get Motor status
        /// </summary>
        public const string IsMotorRunning = "IsMotorRunning";

        /// <summary>
        /// Event ID to get Device Name
        /// </summary>
        public const string DeviceName = "DeviceName";
        
        /// <summary>
        /// Event ID to get Device Reference
        /// </summary>
        public const string DeviceReference = "DeviceReference";

        /// <summary>
        /// Event ID to get Device Parameter File Name
        /// </summary>
        public const string DeviceParameterFileName = "DeviceParameterFileName";
        
        /// <summary>
        /// Event ID to get Device Parameter File Checksum
        /// </summary>
        public const string DeviceParameterFileChecksum = "DeviceParameterFileChecksum";

        /// <summary>
        /// Event ID to get FDR Error Code
        /// </summary>
        public const string FDRErrorCode = "FDRErrorCode";

        /// <summary>
        /// Event ID to get Save Configuration Counter
        /// </summary>
        public const string SaveCounter = "SaveCounter";

        /// <summary>
        /// Event ID to get Rstore Configuration Counter
        /// </summary>
        public const string RestoreCounter = "RestoreCounter";

        /// <summary>
        /// Event ID to get Delete Configuration Counter
        /// </summary>
        public const string DeleteCounter = "DeleteCounter";

        
        /// <summary>
        /// Event ID to get Server Ip address
        /// </summary>
        public const string FDRServer_IPAddress = "FDRServer_IPAddress";

        /// <summary>
        /// Event ID to get Sub net mask
        /// </summary>
        public const string FDRServer_SubNetMask = "FDRServer_SubNetMask";

        /// <summary>
        /// Event ID to get Server Gate Way
        /// </summary>
        public const string FDRServer_GateWay = "FDRServer_GateWay";

        /// <summary>
        /// Event ID to get Server Ip address
        /// </summary>
        public const string DHCPServer_IPAddress = "DHCPServer_IPAddress";

        /// <summary>
        /// Event ID to update Push Enable code
        /// </summary>
        public const string PushRestoreAlwaysEnabled = "PushRestoreAlwaysEnabled";

        /// <summary>
        /// Event ID when user changes any value for Fdr (return event)
        /// </summary>
        public const String FDRAutomaticSync = "UpdateParameterEvent";
    }


    /// <summary>
    /// Encapsulates information about the device and the data shared to UI.
    /// </summary>
    [Serializable]
    public class FDRData
    {
        /// <summary>
        /// Holds the value for boolean FDR controls. String values go in currentValue.
        /// </summary>
        public bool currentBoolValue;
        public string currentValue;
        public bool isDirectMode;
        public bool modifiedValue;
        /// <summary>
        /// Marks a current value that differs from the stored configuration, apart from the default
        /// comparison in modifiedValue.
        /// </summary>
        public bool modifiedValueCv;
        public string uiControl;
        public object uiValue;
    }

    /// <summary>
    /// Encapsulates information about FDR server ip addrss
    /// </summary>
    [Serializable]
    public class FDRIpAddressByteObject
    {
        /// <summary>
        /// One byte change of an FDR server address. The field index is 0 to 3, and the type tells
        /// which address it is.
        /// </summary>
        public byte ipAddressByte;
        public int ipAddressFieldIndex;
        public string ipAddressType;
    }

    /// <summary>
    /// FDR parameters on UI.
    /// </summary>
    [Serializable]
    public class FDRControlsInfo
    {
        /// <summary>
        /// Parameter id paired with its value. The value type depends on the control.
        /// </summary>
        public string ID { get; set; }
        public object Value { get; set; }
    }
}
