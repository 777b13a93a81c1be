using RENLAVO.SysDev.Architecture;
using System;
using System.Collections.Generic;

namespace CommonDtmShared.SafetyModule
{
    /// <summary>
    /// Each write operation returns true once the first call is accepted, then polls the
    /// asynchronous status until the drive reports a request id of "0".
    /// </summary>
    public class SafetyModuleUtilityClass
    {
        #region ####### SIDT #######
        private const string ReadObjectsActionID = "ReadObjects";

        //The safety config status index in the protocol object.
        private const ushort SafetyConfigStatus = 0x2405;        // 9221

        // Status will be at the 0 index position of the safety config status Object.
        private const ushort StatusIndex = 0;
        private const ushort ResultIndex = 1;

        /// <summary>
        /// Gets the safety module configuration status information.
        /// </summary>
        /// <param name="deviceBrick">The device Brick.</param>
        /// <param name="crc1">The CRC1.</param>
        /// <param name="crc2">The CRC2.</param>
        /// <param name="safetyModuleStatus">The result.</param>
        /// <param name="safetyModuleLocked">if set to <c>true</c> [safety module locked].</param>
        /// <returns></returns>
        public bool GetSafetyConfigurationStatus(IDeviceBrick deviceBrick, ref ushort crc1, ref ushort crc2, ref ushort safetyModuleStatus, ref bool safetyModuleLocked)
        {
            bool status = false;
            object[] resultAction = null;

            // With no protocol manager or a link in timeout, nothing is sent, the method returns
            // false, and all ref values keep the caller's values.
            if ((deviceBrick.ProtocolsManager != null) && !deviceBrick.ProtocolsManager.IsInTimeout())
            {
                resultAction = deviceBrick.ProtocolsManager.ExecuteCommunicationService(ReadObjectsActionID, new object[] { SafetyConfigStatus });
            }
            // Element 0 must be a bool; element 1, when present, holds the read results with the
            // status object first.
            if ((resultAction != null) && ((bool)resultAction[0]))
            {
                if (resultAction.Length > 1)
                {
                    DriveTransportServices.DriveTransportTypes.ReadObjectResult[] value = (DriveTransportServices.DriveTransportTypes.ReadObjectResult[])resultAction[1];
                    if (value != null)
                    {
                        byte[] payLoad = value[StatusIndex].value;
                        // Needs at least 10 bytes even though only bytes 0 to 5 are read; a
                        // shorter payload returns false and changes no ref value.
                        if ((payLoad != null) && (payLoad.Length >= 10))
                        {
                            // BitConverter uses machine byte order, so on little-endian Windows
                            // the bytes 0x34, 0x12 give 0x1234.
                            crc2 = (BitConverter.ToUInt16(new Byte[] { payLoad[2], payLoad[3] }, 0));
                            crc1 = (BitConverter.ToUInt16(new Byte[] { payLoad[4], payLoad[5] }, 0));
                            // Locked means byte 1 is zero; any nonzero value counts as unlocked.
                            safetyModuleLocked = (payLoad[1] == 0);
                            safetyModuleStatus = (payLoad[0]);
                            status = true;
                        }
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Unlocks the safety configurtion as per DTM specifications.
        /// </summary>
        /// <param name="systemBrick">The system Brick.</param>
        /// <returns></returns>
        public bool UnlockSafetyConfigurtion(DeviceBrick systemBrick)
        {
            object[] resultAction;
            bool status = false;
            // The return value means only that the request was accepted; the polling below never
            // changes it to false.
            resultAction = systemBrick.ProtocolManager.ExecuteCommunicationService("SafetyLockUnlock", new object[] { Properties.Settings.Default.SafetyPassword });
            if ((resultAction != null) && (resultAction.Length == 2))
            {
                if ((bool)resultAction[0])
                {
                    status = true;
                    // Resends the status query with each new request id until the id is null, "0",
                    // or not a value from 0 to 255, which also ends the wait.
                    while ((resultAction != null) && (resultAction.Length > 1) && (resultAction[1] != null) && (resultAction[1].ToString() != "0"))
                    {
                        byte requestId;
                        if (!Byte.TryParse(resultAction[1].ToString(), out requestId))
                        {
                            break;
                        }
                        // The third byte, 0x02, selects the unlock service; validate, configure
                        // and confirm each poll with their own code.
                        resultAction = systemBrick.ProtocolManager.ExecuteCommunicationService("GetAsyncServiceStatus", new object[] { (byte)0x24, (byte)0x02, requestId });
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Validates the safety configurtion as per DTM specifications.
        /// </summary>
        /// <param name="systemBrick">The system Brick.</param>
        /// <returns></returns>
        public bool ValidateSafetyConfigurtion(DeviceBrick systemBrick, ushort crc2, ushort crc1)
        {
            object[] resultAction;
            bool status = false;
            // The two CRCs are sent in order crc2 then crc1, the reverse of the parameter names'
            // numbering; keep that order.
            resultAction = systemBrick.ProtocolManager.ExecuteCommunicationService("SafetyValidation", new object[] { (ushort)crc2, (ushort)crc1 });
            if ((resultAction != null) && (resultAction.Length == 2))
            {
                if ((bool)resultAction[0])
                {
                    status = true;
                    // Waits on the asynchronous request the same way as unlock, with 0x03 as the
                    // service code.
                    while ((resultAction != null) && (resultAction.Length > 1) && (resultAction[1] != null) && (resultAction[1].ToString() != "0"))
                    {
                        byte requestId;
                        if (!Byte.TryParse(resultAction[1].ToString(), out requestId))
                        {
                            break;
                        }
                        resultAction = systemBrick.ProtocolManager.ExecuteCommunicationService("GetAsyncServiceStatus", new object[] { (byte)0x24, (byte)0x03, requestId });
                    }
                }

            }
            return status;
        }

        /// <summary>
        /// Configures the safety configurtion as per DTM specifications.
        /// </summary>
        /// <param name="systemBrick">The system Brick.</param>
        /// <returns></returns>
        public bool ConfigureSafetyConfigurtion(DeviceBrick systemBrick, Object[] passWords)
        {
            object[] resultAction;
            bool status = false;
            // The password array goes to the service unchanged, so its layout is up to the caller.
            resultAction = systemBrick.ProtocolManager.ExecuteCommunicationService("ConfigureSafetyPassword", passWords);
            if ((resultAction != null) && (resultAction.Length == 2))
            {
                if ((bool)resultAction[0])
                {
                    status = true;
                    // Waits on the asynchronous request the same way as unlock, with 0x01 as the
                    // service code.
                    while ((resultAction != null) && (resultAction.Length > 1) && (resultAction[1] != null) && (resultAction[1].ToString() != "0"))
                    {
                        byte requestId;
                        if (!Byte.TryParse(resultAction[1].ToString(), out requestId))
                        {
                            break;
                        }
                        resultAction = systemBrick.ProtocolManager.ExecuteCommunicationService("GetAsyncServiceStatus", new object[] { (byte)0x24, (byte)0x01, requestId });
                    }
                }

            }
            return status;
        }

        /// <summary>
        /// Confirms the safety configurtion as per DTM specifications.
        /// </summary>
        /// <param name="systemBrick">The system Brick.</param>
        /// <returns></returns>
        public bool ConfirmSafetyConfigurtion(DeviceBrick systemBrick, ushort crc2)
        {
            object[] resultAction;
            bool status = false;
            // Only crc2 is sent to confirm the configuration.
            resultAction = systemBrick.ProtocolManager.ExecuteCommunicationService("ConfirmSafetyConfiguration", new object[] { crc2 });
            if ((resultAction != null) && (resultAction.Length == 2))
            {
                if ((bool)resultAction[0])
                {
                    status = true;
                    // Waits on the asynchronous request the same way as unlock, with 0x04 as the
                    // service code.
                    while ((resultAction != null) && (resultAction.Length > 1) && (resultAction[1] != null) && (resultAction[1].ToString() != "0"))
                    {
                        byte requestId;
                        if (!Byte.TryParse(resultAction[1].ToString(), out requestId))
                        {
                            break;
                        }
                        resultAction = systemBrick.ProtocolManager.ExecuteCommunicationService("GetAsyncServiceStatus", new object[] { (byte)0x24, (byte)0x04, requestId });
                    }
                }

            }
            return status;
        }
        #endregion
    }

    /// <summary>
    /// Used for Saving the Safety result panel information
    /// </summary>
    [Serializable]
    public class SafetyPanelInfo
    {
        /// <summary>
        /// Context used as metadata information saving the information for
        /// specific  DCM or PNO Node
        /// </summary>
        public string Context;

        /// <summary>
        /// dictionary used for storing panel information with their tile information and color of title
        /// </summary>
        public Dictionary<string, IndividualPanelInfo> SafetyPanelsDictionary = new Dictionary<string, IndividualPanelInfo>();
        /// <summary>
        /// Starts empty rather than null, so readers can use the header before one is set.
        /// </summary>
        public string PanelHeaderString = "";
        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyPanelInfo"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public SafetyPanelInfo(string context)
        {
            Context = context;
        }

    }
    /// <summary>
    /// Used for saving individual panel information data
    /// </summary>
    [Serializable]
    public class IndividualPanelInfo
    {
        /// <summary>
        /// Gets or sets the title of the panel.
        /// </summary>
        /// <value>
        /// The title of the panel.
        /// </value>
        public string PanelTitle { get; set; }

        /// <summary>
        /// Gets or sets the panel title font color.
        /// </summary>
        /// <value>
        /// The panel title font color.
        /// </value>
        public String PanelTitleFontColor { get; set; }

        /// <summary>
        /// Not tied to any other member; it is only saved with the panel details.
        /// </summary>
        public bool PanelSeparateDisplay { get; set; }
    }
}
