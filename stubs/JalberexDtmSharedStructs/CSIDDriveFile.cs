// Stand-in for the drive's shared structures: the ids of the configuration files in the drive's signature table.
namespace JalberexDtmSharedStructs
{
    /// <summary>The id of each configuration file of the drive, as the dynamic signature's file table numbers it.</summary>
    public enum CSIDDriveFile : byte
    {
        RPF_CSID_D_CfgBaseNotFactVar = 1,
        RPF_CSID_D_CfgCommonNotFactVar = 2,
        RPF_CSID_D_CfgCommonPrm = 3,
        RPF_CSID_D_CfgConfigurationPrm = 4,
        RPF_CSID_D_CfgMotorPrm = 5,
        RPF_CSID_D_CfgMotorWithRglConfPrm = 6,
        RPF_CSID_D_CfgConfWithRglMotorPrm = 7,
        RPF_CSID_D_CfgProductCommPrm = 8,
        RPF_CSID_D_CfgNetPrm = 9,
        RPF_CSID_D_CfgParametersProtectionVar = 10,
        RPF_CSID_D_CfgHmiParamUserMenuCustomVar = 11,
        RPF_CSID_D_CfgHmiConfigurationsNameVar = 12,
        RPF_CSID_D_CfgHmiPresenceTokenMenuVar = 13,
        RPF_CSID_D_eComCommonOption = 14,
        RPF_CSID_D_EthernetEmbV2 = 15
    }
}
