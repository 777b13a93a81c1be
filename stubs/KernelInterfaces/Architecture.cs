// Stand-in for the kernel interfaces: the DTM's mode and the user's level.
namespace KernelInterfaces.Architecture
{
    public enum DtmMode
    {
        Default,
        Alone,
        Online,
        Conf,
        TopologyUpdate
    }

    public enum UserLevel
    {
        Engineer,
        Maintenance,
        Operator,
        Observer
    }
}
