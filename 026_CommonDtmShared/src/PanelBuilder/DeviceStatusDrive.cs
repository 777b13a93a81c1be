/*
 * Four drive status values, numbered 0 to 3 in declaration order.
 */
namespace CommonDtmShared.PanelBuilder
{
    public enum DeviceStatusDrive
    {
        NotRated, Rated, RegisteredWithWarranty, RegisteredWithoutWarranty
    }
}
