/*
 * Address kind for white list entries, either IPv4 or IPv6.
 */
namespace CommonDtmShared.Ethernet
{
    public enum ValueControlTypes
    {
        IPV4,
        IPV6,
    }
}
