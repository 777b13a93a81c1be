using System;

namespace CommonDtmShared.PanelBuilder
{
    /// <summary>
    /// Holds the device registration status info
    /// </summary>
    [Serializable]
    public class RegistrationStatusInfo
    {
        /// <summary>
        /// Property name is spelled as it stands; renaming it changes the serialized member name.
        /// </summary>
        public bool ShowRegistraionStatus { get; set; }

        /// <summary>
        /// Gets or sets the device status.
        /// </summary>
        /// <value>
        /// The device status.
        /// </value>
        public DeviceStatusDrive DeviceStatus { get; set; }
    }
}
