namespace CommonDtmShared.Ethernet
{
	using System;
	using System.Collections.ObjectModel;

	/// <summary>
	/// Encapsulates ethernet setting EventId's.
	/// </summary>
	public class EthernetSettingInfo
	{
		/// <summary>
		/// Event ID to get fallback information from the ethernet protocol.
		/// This will be raised when an error encountered when
		/// getting fallback information from TCP/IP tables of device.
		/// </summary>
		public const string GetGenericEthernetSettingFallbackInfo = "GetGenericEthernetSettingFallbackInfo";
		
        /// <summary>
		/// Event ID to get Rate Setting .
		/// </summary>
		public const string GetRateSetting = "GetRateSetting";

        /// <summary>
        /// Event ID to get selected Rate Setting.
        /// </summary>
        public const string GetSelectedRateSetting = "GetSelectedRateSetting";
        /// <summary>
        /// Event ID to get selected Rate Setting 2.
        /// </summary>
        public const string GetSelectedRateSetting2 = "GetSelectedRateSetting2";

        /// <summary>
        /// Event ID to get selected RSTP status enable or disable.
        /// </summary>
        public const string GetRSTPState = "RSTPState";

        /// <summary>
        ///  Event ID to get the IP Assignment Modes.
        /// </summary>
        public const string GetIpAssignmentModes = "GetIPAssignmentModes";

        /// <summary>
        ///  Event ID to get the currnt IP Assignment Modes.
        /// </summary>
        public const string GetSelectedIpAssignmentMode = "GetSelectedIpAssignmentMode";

        /// <summary>
        ///  Event ID to get the storm protection.
        /// </summary>
        public const string GetSelectedStormProtection = "GetSelectedStormProtection";

        /// <summary>
        /// Event ID to Get IP address.
        /// </summary>
        public const string GetIpAddress = "GetIpAddress";

        /// <summary>
        /// Event ID to Get IP sub net mask.
        /// </summary>
        public const string GetIpSubnetMask = "GetIpSubnetMask";

        /// <summary>
        /// Event ID to Get IP gate way address.
        /// </summary>
        public const string GetIpGateway = "GetIpGateway";

        /// <summary>
        /// Event Id to Get device name.
        /// </summary>
        public const string GetDeviceName = "GetDeviceName";


        /// <summary>
        /// Event ID to updae IP address.
        /// </summary>
        public const string UpdateIpAddress = "UpdateIpAddress";

        /// <summary>
        /// Event ID to update sub net mask.
        /// </summary>
        public const string UpdateSubnetMask = "UpdateSubnetMask";

        /// <summary>
        /// Event Id to Update Gateway address.
        /// </summary>
		 public const string UpdateGatewayAddress = "UpdateGatewayAddress";

         /// <summary>
         /// Event ID to update rate setting.
         /// </summary>
		public const string UpdateRateSetting = "UpdateRateSetting";
        /// <summary>
        /// Event ID to update rate setting2.
        /// </summary>
		public const string UpdateRateSetting2 = "UpdateRateSetting2";

        /// <summary>
        /// Event ID to update IP assignment mode.
        /// </summary>
        public const string UpdateIpAssignmentMode = "UpdateIPAssignmentMode";

        /// <summary>
        /// Event ID to update device name.
        /// </summary>
        public const string UpdateDeviceName = "UpdateDeviceName";

        /// <summary>
        /// Event ID to update storm protection.
        /// </summary>
        public const string UpdateStormProtection = "UpdateStormProtection";

        /// <summary>
        /// Event ID to update swap Big Endian to Little Endian.
        /// </summary>
        public const string UpdateSwapToLittleEndian = "UpdateSwapToLittleEndian";

        /// <summary>
        /// Event ID to update fallback mode.
        /// </summary>
        public const string UpdateFallbackMode = "UpdateFallbackMode";

        /// <summary>
        /// Event ID to update timeout value.
        /// </summary>
        public const string UpdateTimeout = "UpdateTimeout";

        /// <summary>
        /// Event ID to update holdup time.
        /// </summary>
        public const string UpdateHoldupTime = "UpdateHoldupTime";
    }
    
    /// <summary>
    /// Encapsulates information about the device and the data shared to UI.
    /// </summary>
    [Serializable]
    public class EthernetSettingsData
    {
        /// <summary>
        /// Every new field starts enabled until the device logic turns it off.
        /// </summary>
        public EthernetSettingsData()
        {
            Enable = true;
        }
        /// <summary>
        /// Value read from the device, passed to the UI as a string.
        /// </summary>
        public string CurrentValue { get; set; }

        public bool Enable { get; set; }

        /// <summary>
        /// Set when the editor works directly against a connected device and not on stored data.
        /// </summary>
        public bool IsDirectMode { get; set; }

        /// <summary>
        /// Marks a value that differs from its default, which the UI shows as modified.
        /// </summary>
        public bool ModifiedValue { get; set; }

        /// <summary>
        /// Marks a current value that differs from the stored configuration.
        /// </summary>
        public bool ModifiedCvValue { get; set; }

        /// <summary>
        /// Id of the target control, one of the EthernetSettingsUiControlsId constants.
        /// </summary>
        public string UiControl { get; set; }

        /// <summary>
        /// Value for the control. Its type depends on the control, so receivers must cast it.
        /// </summary>
        public Object UiValue { get; set; }
    }

    /// <summary>
    /// Contains Ids user controls in Ethernet Editor.
    /// </summary>
    public class EthernetSettingsUiControlsId
    {
        /// <summary>
        /// Field device name Id.
        /// </summary>
        public const string DeviceName = "DeviceName";

        /// <summary>
        /// Field IP method Id.
        /// </summary>
        public const string IpAssignmentMode = "IpAssignmentMode";

        /// <summary>
        /// Field IP address Id.
        /// </summary>
        public const string IpAddress = "IpAddress";

        /// <summary>
        /// Field Gateway address Id.
        /// </summary>
        public const string GatewayAddress = "GatewayAddress";

        /// <summary>
        /// Field Subnet mask Id.
        /// </summary>
        public const string SubnetMask = "SubnetMask";

        /// <summary>
        /// Field Rate setting Id.
        /// </summary>
        public const string RateSetting = "RateSetting";

        /// <summary>
        /// Field Rate setting 2 Id, the second rate setting control beside RateSetting.
        /// </summary>
        public const string RateSetting2 = "RateSetting2";

        /// <summary>
        /// Field Storm protection Id.
        /// </summary>
        public const string StormProtection = "StormProtection";

        /// <summary>
        /// Field Swap to little endian Id.
        /// </summary>
        public const string SwapToLittleEndian = "SwapToLittleEndian";
        /// <summary>
        /// Field fall back mode.
        /// </summary>
        public const string FallbackMode = "FallbackMode";

        /// <summary>
        /// Field time out.
        /// </summary>
        public const string Timeout = "TimeOut";

        /// <summary>
        /// Field hold up time.
        /// </summary>
        public const string HoldupTime = "HoldUpTime";
        
    }

    /// <summary>
    /// Contains EventId's subscribed by the Ethernet Editor.
    /// </summary>
    public class EthernetSettingsEventsId
    {
        /// <summary>
        /// Event ID when the FS value is modified.
        /// </summary>
        public const string ModifiedFSValueChange = "ModifiedFSValueChange";
        
        /// <summary>
        /// Event ID when the CV value is modified.
        /// </summary>
        public const string ModifiedCvValueChange = "ModifiedCVValueChange";

        /// <summary>
        /// Event ID when the Rate setting is changed.
        /// </summary>
        public const string RDSValueChange = "RDSValueChange";

        /// <summary>
        /// Event ID when Rate setting 2 is changed, the pair of RDSValueChange.
        /// </summary>
        public const string RDSValueChange2 = "RDSValueChange2";
        
        /// <summary>
        /// Event ID when the RSTP Status is changed.
        /// </summary>
        public const string RstpStateChange = "RstpStateChange";

        /// <summary>
        /// Event ID when the Device Name is changed.
        /// </summary>
        public const string DeviceNameValueChange = "DeviceNameValueChange";

        /// <summary>
        /// Event ID when the IP Mode is changed.
        /// </summary>
        public const string IPModeValueChange = "IPModeValueChange";

        /// <summary>
        /// Event ID when the Ip address is changed.
        /// </summary>
        public const string IPAddressChange = "IPAddressChange";

        /// <summary>
        /// Event ID when the Gateway address is changed.
        /// </summary>
        public const string IPGatewayAddressChange = "IPGatewayAddressChange";

        /// <summary>
        /// Event ID when the Subnet Mask is changed.
        /// </summary>
        public const string IPSubnetMaskChange = "IPSubnetMaskChange";

        /// <summary>
        /// Event ID when the Swap to little endian is changed.
        /// </summary>
        public const string SwapToLittleEndianChange = "SwapToLittleEndianChange";

        /// <summary>
        /// Event ID when the storm protection  is changed.
        /// </summary>
        public const string StormProtectionChange = "StormProtectionChange";

        /// <summary>
        /// Event ID raised when the controls tied to single point settings must be enabled or
        /// disabled.
        /// </summary>
        public const string EnableSinglePointRelatedControlChange = "EnableSinglePointRelatedControlChange";

        /// <summary>
        /// Event Update Value.
        /// </summary>
        public const string UpdateValue = "UpdateValue";

        /// <summary>
        /// Event ID when a value is changed.
        /// </summary>
        public const string ValueChange = "ValueChange";

        /// <summary>
        /// Event ID raised when the Ethernet option card selection changes.
        /// </summary>
        public const string EthernetOptionCardChange = "EthernetOptionCardChange";

        /// <summary>
        /// Event ID for control information.
        /// </summary>
        public const string ControlInfo = "ControlInfo";

        /// <summary>
        /// Event ID when single entry point is changed.
        /// </summary>
        public const string SingleEntryPointStatus = "SingleEntryPointStatus";

    }

    /// <summary>
    /// Tells which kind of address an update refers to. Used as the ipAddressType in byte update
    /// objects.
    /// </summary>
    [Serializable]
    public class IPAddressId
    {
        public const string IpAddress = "IPAddress";
        public const string GatewayAddress = "GatewayAddress";
        public const string SubnetMask = "SubnetMask";
    }

    /// <summary>
    /// One byte change of an address sent from the UI. The field index is 0 to 3 from the left, and
    /// the type is an IPAddressId constant.
    /// </summary>
    [Serializable]
    public class UpdateIpAddressByteObject
    {
        public byte ipAddressByte;
        public int ipAddressFieldIndex;
        public string ipAddressType;
    }

    /// <summary>
    /// Carries one protocol profile parameter to the UI: its id, value, modified flags and, for
    /// enumerations, the selectable items.
    /// </summary>
    [Serializable]
    public class ProtocolProfileInfo
    {
        public string Id { get; set; }

        public object Value { get; set; }
        /// <summary>
        /// Marks a value that differs from its default.
        /// </summary>
        public bool Modified { get; set; }
        /// <summary>
        /// Marks a current value that differs from the stored configuration.
        /// </summary>
        public bool ModifiedCv { get; set; }

        /// <summary>
        /// Choices for list controls. It may stay null for parameters that are not enumerations.
        /// </summary>
        public Collection<EnumDataObject> Items { get; set; }
    }
}
