using ArchitectureLayer.Architecture;

namespace OpalCommandServices.Commands
{
    /// <summary>
    /// Service for Run key action on Nera device command.
    /// </summary>
    public class OpalRunCommandService : OpalCommandBaseService
    {
        public const string ServiceId = "RunCommandService";

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="serviceOwner">Service owner.</param>
        public OpalRunCommandService(IArchitectureElement serviceOwner)
            : base(ServiceId, serviceOwner)
        {
        }

        /// <summary>
        /// The run order stays set until the stop service clears it and is resent on every poll.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            bool result = true;
            if (ServiceTool != null)
            {
                ServiceTool.RunOrder = true;
            }
            else
            {
                result = false;
            }
            return new object[] { result };
        }
    }
}
