// Stand-in for the DTM kernel's services layer: the services manager as the parts name it.
using System.Globalization;

namespace ArchitectureLayer.Services
{
    /// <summary>What the parts ask of the kernel's services manager.</summary>
    public interface IServicesManager
    {
        bool SynchronousServiceRegistered(string serviceId);
        object[] ExecuteInternalService(string serviceId, params object[] arguments);
        void NotifyEvent(string eventName, string content);
        void NotifyEvent(string eventName);
        void NotifyError(ErrorLevel level, string message);
        CultureInfo GetUICulture();
    }

    public partial class ServicesManager : IServicesManager
    {
    }
}
