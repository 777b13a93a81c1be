// Stand-in for the common parameter templates' communication states that the connection status attribute takes.
namespace CommonParameterTemplates
{
    /// <summary>The states of the link with the device, as ConnexionStatus holds them (its codes name them).</summary>
    public enum ApplicativeComService : uint
    {
        OFF = 0,
        Synchronizing = 1,
        Synchronized = 2,
        Desynchronizing = 3,
        Timeout = 4
    }
}
