using ArchitectureLayer.Architecture;

namespace OpalCommandServices.Commands
{
    /// <summary>
    /// Service for Reset key action on Nera device command.
    /// </summary>
    public class OpalResetCommandService : OpalCommandBaseService
    {
        public const string ServiceId = "ResetCommandService";

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="serviceOwner">Service owner.</param>
        public OpalResetCommandService(IArchitectureElement serviceOwner)
            : base(ServiceId, serviceOwner)
        {
        }

        /// <summary>
        /// Sets a one-shot reset that the background poll clears after writing it once.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            bool result = true;
            if (ServiceTool != null)
            {
                ServiceTool.ResetOrder = true;
            }
            else
            {
                result = false;
            }
            return new object[] { result };
        }
    }
}
