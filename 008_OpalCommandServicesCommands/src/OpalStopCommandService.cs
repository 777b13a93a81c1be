using System;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace OpalCommandServices.Commands
{
    /// <summary>
    /// Service for Stop key action on Nera device command.
    /// The run order is cleared here and sent to the device by <code>OpalCommandBackGroundService</code>.
    /// </summary>
    public class OpalStopCommandService : OpalCommandBaseService
    {
        /// <summary>
        /// The service key.
        /// Should be used in ArchitectureLayer.Services.IServicesManager.GetService.
        /// </summary>
        public const string ServiceId = "StopCommandService";
        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="serviceOwner">Service owner.</param>
        public OpalStopCommandService(IArchitectureElement serviceOwner) : base(ServiceId, serviceOwner)
        {
        }

        private const string SYNCHRONIZED_PARAM_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

        /// <summary>
        /// Unused by DoExecute, as is SYNCHRONIZED_PARAM_PATH above.
        /// </summary>
        private const string NOT_SYNCHRONIZED_VALUE = "NO";

        protected override object[] DoExecute(params object[] arguments)
        {
            bool result = true;
            if (ServiceTool != null)
            {
                // The stop takes effect when the background poll next writes the orders.
                ServiceTool.RunOrder = false;
                IAttribute attribute = SystemDevice.ExtraDataParametersManager.GetElement("MDL#Environment|CFG#ATVCommandState|PRM#State_RunCommandEnabled|ATB#command.state") as IAttribute;
            }
            else
            {
                result = false;
            }
            return new object[] { result };
        }
    }
}
