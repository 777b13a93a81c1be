// Stand-in for the drive transport layer's identification types: the words of the compatibility object (0x0090), the factory reset request, the card types.
namespace DriveTransportServices.DriveTransportTypes
{
    /// <summary>The position of each word in the drive's compatibility object (0x0090), as the drive and the project's data give them.</summary>
    public enum EdpOffset
    {
        Variant_Id = 7,
        Lower_Variant_Id = 8,
        Card_1_Card_Type = 9,
        HMI_Control_Board_Variability = 10,
        HMI_HMI_SubBoard_0_Variability = 11,
        HMI_HMI_SubBoard_1_Variability = 12,
        Power_Control_Board_Variability = 13,
        Power_Type_Of_Product = 14,
        Card_2_Card_Type = 15,
        Card_3_Card_Type = 16,
        Card_4_Card_Type = 17,
        Card_5_Card_Type = 18,
        Option_Cabinet_IO_Card_Type = 22,
        Card_Option_3_Card_Type = 25,
        Card_Option_4_Card_Type = 26,
        Number_Of_Rows = 31
    }

    /// <summary>Logical addresses of the drive's output parameters that requests write.</summary>
    public enum OutSafParOffset
    {
        FactoryCommunicationSettings = 8001
    }

    /// <summary>Values of the drive's mode parameters.</summary>
    public enum DriveModeParams
    {
        GenericResetToFactorySettings = 1
    }

    /// <summary>Card 1 types (C1CT) of the drive's control board.</summary>
    public enum ConnectionType
    {
        SAFETY_NONE = 0x0046
    }
}
