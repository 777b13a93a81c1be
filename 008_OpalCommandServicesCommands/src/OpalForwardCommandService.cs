using ArchitectureLayer.Architecture;

namespace OpalCommandServices.Commands
{
    /// <summary>
    /// Service for Forward key action on Nera device command.
    /// </summary>
    public class OpalForwardCommandService : OpalCommandBaseService
    {
        public const string ServiceId = "ForwardCommandService";

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="serviceOwner">Service owner.</param>
        public OpalForwardCommandService(IArchitectureElement serviceOwner)
            : base(ServiceId, serviceOwner)
        {
        }

        /// <summary>
        /// Forward is the absence of the reverse order; the background poll sends it on its next
        /// write.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            bool result = true;
            if (ServiceTool != null)
            {
                ServiceTool.ReverseOrder = false;
            }
            else
            {
                result = false;
            }
            return new object[] { result };
        }
    }
}
