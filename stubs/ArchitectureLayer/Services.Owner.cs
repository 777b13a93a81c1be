// Stand-in for the DTM kernel's services layer: the owner as services name it.
namespace ArchitectureLayer.Services
{
    public abstract partial class Service
    {
        /// <summary>The element that owns the service.</summary>
        protected IServiceOwner owner
        {
            get { return ServiceOwner; }
        }
    }
}
