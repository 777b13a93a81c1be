using ArchitectureLayer.Architecture;

namespace OpalCommandServices.Commands
{
    /// <summary>
    /// Service for update command value for Nera device.
    /// </summary>
    public class OpalCommandValueService : OpalCommandBaseService
    {
        /// <summary>
        /// The service key.
        /// Should be used in ArchitectureLayer.Services.IServicesManager.GetService.
        /// </summary>
        public const string ServiceId = "CommandValueService";

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="serviceOwner">Service owner.</param>
        public OpalCommandValueService(IArchitectureElement serviceOwner)
            : base(ServiceId, serviceOwner)
        {
        }

        /// <summary>
        /// Does nothing and always reports success; the command value is read by the background
        /// service from the Command_Value attribute.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            return new object[] { true };
        }
    }
}
