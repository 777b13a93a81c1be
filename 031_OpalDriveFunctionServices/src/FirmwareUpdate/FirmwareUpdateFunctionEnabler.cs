using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using DD.FM.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;

namespace OpalDriveFunctionServices.FirmwareUpdate
{
    /// <summary>
    /// Enables Firmware Update Launcher
    /// </summary>
    public class FirmwareUpdateFunctionEnabler : DisplayCustomTabService
    {
        #region const attributes

        /// <summary>
        /// Function manager path for getting the FM service
        /// </summary>
        private const string cFunctionManagerBrickPath = "#FunctionModule#FunctionModule.DD.UserFunctions";
        private const string FIRMWARE_UPDATE_FUNCTION_ID = "FirmwareUpdateService";

        #endregion const attributes

        #region attributes

        /// <summary>
        /// Device brick
        /// </summary>
        readonly DeviceBrick deviceBrick;

        private readonly FunctionsManagerBrick functionManager;

        #endregion attributes

        #region constructor

        /// <summary>
        /// FirmwareUpdateFunctionEnabler Constructor
        /// </summary>
        /// <param name="serviceOwner">Service owner</param>
        public FirmwareUpdateFunctionEnabler(IArchitectureElement serviceOwner)
            : base(serviceOwner)
        {
            // deviceBrick stays null when the owner is not a DeviceBrick. Then no function manager
            // is looked up, and DoExecute shows nothing but still returns true.
            DeviceBrick tempDeviceBrick = serviceOwner as DeviceBrick;

            if (tempDeviceBrick != null)
            {
                deviceBrick = tempDeviceBrick;
            }
            if (deviceBrick != null)
            {
                // The brick is found by its full path: the kernel domain id followed by the fixed
                // function-module path.
                functionManager = deviceBrick.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(
                    deviceBrick.Kernel.DomainId + cFunctionManagerBrickPath);
            }
        }
        #endregion constructor

        /// <summary>
        /// DoExecute Function
        /// </summary>
        /// <param name="arguments">Arguments to the function</param>
        /// <returns>Function result value with Firmware Update Launcher function</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            // Without a function manager or a functions provider nothing is shown, but the result
            // is still true.
            if (functionManager?.functionsProvider != null)
            {
                // Only the firmware update function id is passed, so only that launcher is shown.
                functionManager.functionsProvider.ShowFunctions(new[] { FIRMWARE_UPDATE_FUNCTION_ID });
            }
            return new object[] {true};
        }
    }
}
