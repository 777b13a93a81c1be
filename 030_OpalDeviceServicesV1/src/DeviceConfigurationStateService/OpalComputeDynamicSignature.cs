/*
 * Supplies the drive-specific tables that ComputeDynamicSignature uses to build a configuration
 * signature. It provides an ordered list of fifteen drive file names, a byte file identifier for
 * each name, and a file type for each name. The list and both tables use the same fifteen names,
 * so adding or removing a file means changing all three. DeviceConfigurationStateService creates
 * this class with a board type chosen from the communication card and Ethernet type, and calls
 * BuildFileSignature on it.
 */
using System.Collections.Generic;
using CommonDtmShared;
using CommonDtmShared.Ethernet;
using RENLAVO.SysDev.Architecture;
using JalberexDtmSharedStructs;

namespace OpalDeviceServicesV1.DeviceConfigurationStateService
{
    /// <summary>
    /// Overrides only the table hooks and the signature length; the signature building itself comes
    /// from ComputeDynamicSignature.
    /// </summary>
    public class OpalComputeDynamicSignature : ComputeDynamicSignature
    {
        /// <summary>
        /// The board type is chosen by the caller: Option for an "ADV" card, and Embedded or None
        /// depending on the Ethernet type and Sercos support.
        /// </summary>
        public OpalComputeDynamicSignature(DeviceBrick serviceOwner, CommonEthernetInfo.AdvancedBoardType advancedBoardType) : base(serviceOwner, advancedBoardType)
        {
        }

        /// <summary>
        /// Replaces fileList with the fifteen names in a fixed order; each name must also appear in
        /// both tables below.
        /// </summary>
        protected override void InitilizeFileList()
        {
            this.fileList = new List<string>
            {
                "CfgBaseNotFactVar",
                "CfgCommonNotFactVar",
                "CfgCommonPrm",
                "CfgConfigurationPrm",
                "CfgMotorPrm",
                "CfgMotorWithRglConfPrm",
                "CfgConfWithRglMotorPrm",
                "CfgProductCommPrm",
                "CfgNetPrm",
                "CfgParametersProtectionVar",
                "CfgHmiParamUserMenuCustomVar",
                "CfgHmiConfigurationsNameVar",
                "CfgHmiPresenceTokenMenuVar",
				"EthernetEmbV2",
                "ComOption"
            };
        }

        /// <summary>
        /// Each name maps to a byte cast of its CSIDDriveFile value. "ComOption" is the one key
        /// whose enum member, RPF_CSID_D_eComCommonOption, does not repeat the key's name.
        /// </summary>
        protected override void UpdateFileIdDetails()
        {
            this._driveFileIdList.Add("CfgBaseNotFactVar", (byte)CSIDDriveFile.RPF_CSID_D_CfgBaseNotFactVar);
            this._driveFileIdList.Add("CfgCommonNotFactVar", (byte)CSIDDriveFile.RPF_CSID_D_CfgCommonNotFactVar);
            this._driveFileIdList.Add("CfgCommonPrm", (byte)CSIDDriveFile.RPF_CSID_D_CfgCommonPrm);
            this._driveFileIdList.Add("CfgConfigurationPrm", (byte)CSIDDriveFile.RPF_CSID_D_CfgConfigurationPrm);
            this._driveFileIdList.Add("CfgMotorPrm", (byte)CSIDDriveFile.RPF_CSID_D_CfgMotorPrm);
            this._driveFileIdList.Add("CfgMotorWithRglConfPrm", (byte)CSIDDriveFile.RPF_CSID_D_CfgMotorWithRglConfPrm);
            this._driveFileIdList.Add("CfgConfWithRglMotorPrm", (byte)CSIDDriveFile.RPF_CSID_D_CfgConfWithRglMotorPrm);
            this._driveFileIdList.Add("CfgProductCommPrm", (byte)CSIDDriveFile.RPF_CSID_D_CfgProductCommPrm);
            this._driveFileIdList.Add("CfgNetPrm", (byte)CSIDDriveFile.RPF_CSID_D_CfgNetPrm);
            this._driveFileIdList.Add("CfgParametersProtectionVar", (byte)CSIDDriveFile.RPF_CSID_D_CfgParametersProtectionVar);
            this._driveFileIdList.Add("CfgHmiParamUserMenuCustomVar", (byte)CSIDDriveFile.RPF_CSID_D_CfgHmiParamUserMenuCustomVar);
            this._driveFileIdList.Add("CfgHmiConfigurationsNameVar", (byte)CSIDDriveFile.RPF_CSID_D_CfgHmiConfigurationsNameVar);
            this._driveFileIdList.Add("CfgHmiPresenceTokenMenuVar", (byte)CSIDDriveFile.RPF_CSID_D_CfgHmiPresenceTokenMenuVar);
            this._driveFileIdList.Add("EthernetEmbV2", (byte)CSIDDriveFile.RPF_CSID_D_EthernetEmbV2);
            this._driveFileIdList.Add("ComOption", (byte)CSIDDriveFile.RPF_CSID_D_eComCommonOption);
        }

        /// <summary>
        /// Of the fifteen files, one is Common, four are ConfComm, eight are Standard, and the two
        /// Ethernet and communication-option files are External.
        /// </summary>
        protected override void UpdateFileTypeDetails()
        {
            this._driveFileTypeList.Add("CfgBaseNotFactVar", ComputeDynamicSignature.FileType.Common);
            this._driveFileTypeList.Add("CfgCommonNotFactVar", ComputeDynamicSignature.FileType.ConfComm);
            this._driveFileTypeList.Add("CfgCommonPrm", ComputeDynamicSignature.FileType.ConfComm);
            this._driveFileTypeList.Add("CfgConfigurationPrm", ComputeDynamicSignature.FileType.Standard);
            this._driveFileTypeList.Add("CfgMotorPrm", ComputeDynamicSignature.FileType.Standard);
            this._driveFileTypeList.Add("CfgMotorWithRglConfPrm", ComputeDynamicSignature.FileType.Standard);
            this._driveFileTypeList.Add("CfgConfWithRglMotorPrm", ComputeDynamicSignature.FileType.Standard);
            this._driveFileTypeList.Add("CfgProductCommPrm", ComputeDynamicSignature.FileType.Standard);
            this._driveFileTypeList.Add("CfgNetPrm", ComputeDynamicSignature.FileType.Standard);
            this._driveFileTypeList.Add("CfgParametersProtectionVar", ComputeDynamicSignature.FileType.ConfComm);
            this._driveFileTypeList.Add("CfgHmiParamUserMenuCustomVar", ComputeDynamicSignature.FileType.Standard);
            this._driveFileTypeList.Add("CfgHmiConfigurationsNameVar", ComputeDynamicSignature.FileType.ConfComm);
            this._driveFileTypeList.Add("CfgHmiPresenceTokenMenuVar", ComputeDynamicSignature.FileType.Standard);
            this._driveFileTypeList.Add("EthernetEmbV2", ComputeDynamicSignature.FileType.External);
            this._driveFileTypeList.Add("ComOption", ComputeDynamicSignature.FileType.External);
        }

        /// <summary>
        /// 0x182 is 386 bytes. Rendered by BitConverter.ToString, that is 386 hex pairs plus 385
        /// hyphens, 1157 characters.
        /// </summary>
        protected override ushort DynamicSignatureByteLength => 0x182;
    }
}
