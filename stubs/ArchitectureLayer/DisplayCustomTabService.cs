// Stand-in for the architecture layer's custom tab service: a device service that shows a tab or a function of its own.
using ArchitectureLayer.Architecture;

namespace ArchitectureLayer.Services
{
    /// <summary>A synchronous service of a device whose DoExecute shows what the derived service offers.</summary>
    public abstract partial class DisplayCustomTabService : SynchronousService
    {
        protected DisplayCustomTabService(IArchitectureElement serviceOwner)
            : base(null, serviceOwner as IServiceOwner)
        {
        }
    }
}
