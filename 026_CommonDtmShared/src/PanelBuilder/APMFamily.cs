/*
 * Enum whose members carry explicit values from 25 to 28.
 */
namespace CommonDtmShared.PanelBuilder
{
    public enum APMFamily
    {
        NeraAPMStandard = 25,
        NeraAPMRegenerative = 26,
        FortisAPMStandard = 27,
        FortisAPMRegenerative = 28
    }
}
