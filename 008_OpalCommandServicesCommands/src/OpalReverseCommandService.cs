using ArchitectureLayer.Architecture;

namespace OpalCommandServices.Commands
{
    /// <summary>
    /// Service for Reverse key action on Nera device command.
    /// </summary>
    public class OpalReverseCommandService : OpalCommandBaseService
    {
        public const string ServiceId = "ReverseCommandService";

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="serviceOwner">Service owner.</param>
        public OpalReverseCommandService(IArchitectureElement serviceOwner)
            : base(ServiceId, serviceOwner)
        {
        }

        /// <summary>
        /// Only sets the shared flag; the drive sees it on the next background write.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            bool result = true;
            if (ServiceTool != null)
            {
                ServiceTool.ReverseOrder = true;
            }
            else
            {
                result = false;
            }
            return new object[] { result };
        }
    }
}
