// Stand-in for the kernel interfaces' protection values: the drive's download right (DLR) and the actions the drive is unlocked for.
namespace KernelInterfaces.Techno
{
    /// <summary>The values of the drive's download right (DLR, 0 to 3) that the parts compare with.</summary>
    public static class Dlr
    {
        public enum Write
        {
            IsNotAllowedXml = 1,
            IsAllowed = 2
        }
    }

    /// <summary>The action a protected drive is unlocked for (the unlock service's action code: 2 writes to the drive).</summary>
    public enum DtmActions
    {
        WriteConfiguration = 2
    }
}
