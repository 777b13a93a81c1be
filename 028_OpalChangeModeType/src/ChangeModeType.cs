/*
 * Lets the user switch the drive between standard and expert mode through a dialog box. BeforeRun
 * fetches the function manager and AfterRun clears it, so ExecuteFunction only works between them.
 * ExecuteFunction reads the mode from the System_Current topology configuration and shows the
 * ChangeModeType dialog with a mode preselected. If the chosen mode differs from the stored one,
 * it writes the choice to the System_Temp configuration and applies the topology behind a wait
 * dialog. It then announces that the functions list changed. A static flag shared by every
 * instance makes the very first run propose standard mode.
 */
using ArchitectureLayer.Services;
using CommonDtmShared.PleaseWaitDialogBox;
using DD.FM.Architecture;
using RENLAVO.SysDev.Architecture;
using GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.DialogBox;
using System;
using System.Windows.Forms;
using System.Resources;

namespace OpalChangeModeType
{
    /// <summary>
    /// Implementation of the ChangeModeType function service.
    /// </summary>
    public class ChangeModeType : FunctionService
    {
        private const string _FunctionModelId = "ChangeModeTypeService";
        private const string _ServiceId = "ChangeModeTypeService";

        /// <summary>
        /// Static, so it is shared by all instances in the process; whichever instance runs first
        /// clears it for the rest.
        /// </summary>
        private static bool isFirstTime = true;

        /// <summary>
        /// Set only when the owner is a SystemDeviceBrick; otherwise it stays null and
        /// ExecuteFunction returns false without doing anything.
        /// </summary>
        private readonly SystemDeviceBrick systemDevice;
        private FunctionsManagerBrick functionManager;

        public ChangeModeType(ArchitectureLayer.Architecture.IArchitectureElement serviceOwner)
            : base(_FunctionModelId, _ServiceId, serviceOwner)
        {
            SystemDeviceBrick systemDeviceBrick = serviceOwner as SystemDeviceBrick;
            if (systemDeviceBrick != null)
            {
                this.systemDevice = systemDeviceBrick;
            }
        }

        public override bool BeforeRun(params object[] arguments)
        {
            // Looked up on every run and released in AfterRun, so ExecuteFunction depends on
            // BeforeRun having run first. Without a system device it stays null.
            this.functionManager = this.systemDevice?.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>("OPAL#FunctionModule#FunctionModule.DD.UserFunctions");
            return base.BeforeRun(arguments);
        }

        protected override bool ExecuteFunction()
        {
            // Stays false only when there is no system device; every other path returns true,
            // including a cancelled dialog or an unchanged mode.
            bool retVal = false;
            if (this.systemDevice != null)
            {
                // Get Drive_IsStandardMode attribute from Topology Model
                ParametersManager.Valorizations.Attributes.IAttribute driveIsStandardModeAttributeTopologyModel = this.systemDevice.ParametersManager.GetModel("Topology").GetConfiguration("System_Current").GetSubConfiguration("Drive_Current").GetParameter("Drive_Identification").GetAttribute("Drive_IsStandardMode");

                if (driveIsStandardModeAttributeTopologyModel != null)
                {
                    bool isStandardModeEnabled = false;
                    // Any value other than YES, in any case, counts as expert mode; for example
                    // "yes" gives standard, while "NO" or an empty string gives expert.
                    if (driveIsStandardModeAttributeTopologyModel.AsString().Equals("YES", StringComparison.OrdinalIgnoreCase))
                    {
                        isStandardModeEnabled = true;
                    }

                    // Saved before the first-run override below, so the later comparison uses the
                    // real stored mode rather than the proposed one.
                    bool storedStandardMode = isStandardModeEnabled;

                    // Standard Mode is selected by default the first time the function runs
                    if (isFirstTime == true)
                    {
                        isStandardModeEnabled = true;
                        isFirstTime = false;
                    }

                    // Launch standard dialog box.
                    object[] userData = null;
                    object[] result = null;

                    // The dialog reads element 0 as the mode to preselect.
                    userData = new object[] { isStandardModeEnabled };

                    result = this.functionManager.DisplayComplexDialogBox("ChangeModeType", userData);

                    // Goes on only when the dialog hands back an object array whose first element
                    // is a bool.
                    if ((result is object[]) && (result[0] is bool))
                    {
                        // The choice is written to the System_Temp copy, while the mode was read
                        // from System_Current above.
                        ParametersManager.Valorizations.Attributes.IAttribute temporaryIsStandardModeAttribute = this.systemDevice.ParametersManager.GetModel("Topology").GetConfiguration("System_Temp").GetSubConfiguration("Drive_Temp").GetParameter("Drive_Identification").GetAttribute("Drive_IsStandardMode");

                        // Compared with the stored mode, not the one the dialog proposed.
                        if (storedStandardMode != (bool)result[0])
                        {
                            try
                            {
                                if ((bool)result[0] == true)
                                {
                                    temporaryIsStandardModeAttribute.ChangeFrom(this, "YES", true);
                                }
                                else
                                {
                                    temporaryIsStandardModeAttribute.ChangeFrom(this, "NO", true);
                                }

                                PleaseDialogBoxManager pleaseDialogBoxManager = new PleaseDialogBoxManager(this.systemDevice);
                                pleaseDialogBoxManager.LaunchWaitDialogBox();

                                // The flag is set before ApplyTopology, and the wait dialog stays
                                // open until the device reports IsTopologyInitialized.
                                this.systemDevice.ModeChangingBetweenStandardAndExpert = true;
                                this.systemDevice.ApplyTopology(false);
                                do
                                {
                                }
                                while (!this.systemDevice.IsTopologyInitialized);
                                pleaseDialogBoxManager.CloseWaitDialogBox();
                            }
                            finally
                            {
                                // Placed in finally so listeners are told even when writing the
                                // attribute or applying the topology throws.
                                this.kernel?.ServicesManager.NotifyEvent("FunctionsListChanged", string.Empty);
                            }
                        }
                    }
                }

                retVal = true;
            }

            return retVal;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // Cleared so that each run fetches the manager again in BeforeRun.
            this.functionManager = null;
            return base.AfterRun(interupted, arguments);
        }
    }
}
