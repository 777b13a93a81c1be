/*
 * Five model status values, numbered 0 to 4 in declaration order.
 */
namespace CommonDtmShared.PanelBuilder
{
    public enum DeviceStatusModel
    {
        NotRated,
        Rated,
        BrickDetailsUpdated,
        Registered,
        Finalized
    }
}
