using ArchitectureLayer.Architecture;

namespace OpalCommandServices.Commands
{
    /// <summary>
    /// Service to simulate device led stae  in order to visually localize the drive.
    /// </summary>
    public class OpalDeviceVisualLocalizationService : OpalCommandBaseService
    {
        /// <summary>
        /// The service key.
        /// Should be used in ArchitectureLayer.Services.IServicesManager.GetService.
        /// </summary>
        public const string ServiceId = "DeviceVisualLocalizationCommandService";

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="serviceOwner">Service owner.</param>
        public OpalDeviceVisualLocalizationService(IArchitectureElement serviceOwner)
            : base(ServiceId, serviceOwner)
        {
        }

        /// <summary>
        /// Execute service.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            object[] result = new object[] { false };
            // Checks ProtocolManager but calls ProtocolsManager; the result stays false when the
            // device is missing or the call fails.
            if (systemDevice != null && systemDevice.ProtocolManager != null)
            {
                // The service is called with an empty argument array; success is the first element
                // of the results.
                var results = systemDevice.ProtocolsManager.ExecuteCommunicationService("DeviceVisualLocalization", new object[] { });
                if (results != null && results.Length > 0 && (bool)results[0])
                {
                    result[0] = true;
                }
            }
            return result;
        }
    }
}
