/*
 * String constants grouped by nested class into perform-action, action-area, event, get-info and
 * set-info identifiers, plus an enum of the global dialog actions. Code using these constants gets
 * their string values, and some values differ from the constant names, such as SafetyDialog
 * holding "Safety_Dialog". The group classes share no state and hold no logic.
 */
namespace CommonDtmShared
{
    public class MessageIds
    {
        /// <summary>
        /// Identifiers of actions to perform. PerformAction can be instantiated, unlike the static
        /// groups below, though it holds only constants.
        /// </summary>
        public class PerformAction
        {
            public const string Initialize = "Initialize";
            public const string UnregisterLinker = "UnregisterLinker";
            public const string GetIncrementedEditModeValue = "GetIncrementedEditModeValue";
            public const string GetDecrementedEditModeValue = "GetDecrementedEditModeValue";
            public const string GetSafetyMessage = "GetSafetyMessage";
            public const string GetEditModeValue = "GetEditModeValue";
            public const string ExecuteAutotune = "ExecuteAutotune";
            public const string GetCurrentValue = "GetCurrentValue";
            public const string GetDefaultValue = "GetDefaultValue";
            public const string GetShortLabel = "GetShortLabel";
            public const string GetMaximumEditModeValue = "GetMaximumEditModeValue";
            public const string GetMinimumEditModeValue = "GetMinimumEditModeValue";
            public const string WriteEditModeValue = "WriteEditModeValue";
            public const string GetAssignedParameterText = "GetAssignedParameterText";
            public const string GetAssignedParameterAddress = "GetAssignedParameterAddress";
            public const string WriteParametersToDevice = "WriteParametersToDevice";
            public const string GetCodeOfEnumeration = "GetCodeOfEnumeration";
            public const string GetDisplayedValueOfCode = "GetDisplayedValueOfCode";
            public const string GetDisplayedValue = "GetDisplayedValue";
            public const string SafetyDialog = "Safety_Dialog";
            public const string MessageDialog = "MessageDialogg";
            public const string GetBackupValList = "GetBackupValList";
            public const string SelectTreeNode = "SelectTreeNode";
            public const string AddSwitchingParameter = "AddSwitchingParameter";
            public const string RemoveSwitchingParameter = "RemoveSwitchingParameter";
            public const string AddUserSwitchingParameter = "AddUserSwitchingParameter";
            public const string RemoveUserSwitchingParameter = "RemoveUserSwitchingParameter";
            public const string DisplaySafetyDialogBox = "DisplaySafetyDialogBox";
            public const string ShowDialog = "ShowDialog";

            /// <summary>
            /// Requests for monitoring, firmware update, the safety state diagram and calculations.
            /// </summary>
            public const string StartMonitoringService = "StartMonitoringService";
            public const string LaunchFirmwareUpdate = "LaunchFirmwareUpdate";
            public const string GetSafetyStateDiagramImage = "GetSafetyStateDiagramImage";
            public const string PerformCalculation = "PerformCalculation";

            /// <summary>
            /// The value drops the Execute prefix of the constant name.
            /// </summary>
            public const string ExecutePartialFactorySettings = "PartialFactorySettings"; 
        }

        /// <summary>
        /// Static group for the action area: the GlobalActions enum plus identifiers to get or set
        /// the area state and to run each global action.
        /// </summary>
        public static class Actions
        {
            /// <summary>
            /// Members take default values: None 0, OK 1, Cancel 2, Apply 3 and Help 4.
            /// </summary>
            public enum GlobalActions
            {
                None,
                OK,
                Cancel,
                Apply,
                Help
            }

            /// <summary>
            /// Getters and setters for the action area, for button visibility and for the enabled
            /// states of the Apply, OK and Cancel buttons.
            /// </summary>
            public const string GetActionAreaStatus = "GetActionAreaStatus";
            public const string SetActionAreaStatus = "SetActionAreaStatus";
            public const string SetActionButtonsVisibility = "SetActionButtonsVisibility";
            public const string SetApplyActionState = "SetApplyActionState";
            public const string SetOkActionState = "SetOkActionState";
            public const string SetCancelActionState = "SetCancelActionState";
            public const string GetInitialStateOfActions = "GetInitialStateOfActions";
            /// <summary>
            /// ExecuteGlobalAction is separate from the per-action service identifiers that follow
            /// it.
            /// </summary>
            public const string ExecuteGlobalAction = "ExecuteGlobalAction";
            /// <summary>
            /// There is one service identifier for each GlobalActions member except None.
            /// </summary>
            public const string OKActionService = "OKActionService";
            public const string CancelActionService = "CancelActionService";
            public const string ApplyActionService = "ApplyActionService";
            public const string HelpActionService = "HelpActionService";
            public const string DisplayInformationMessage = "DisplayInformationMessage";
            public const string DisplayInformationMessageWithButtons = "DisplayInformationMessageWithButtons";
            public const string IsMortorRunning = "IsMortorRunning";
        }

        /// <summary>
        /// Static group of event identifiers, covering control values, autotune, highlighting,
        /// tracing, online state and drive family.
        /// </summary>
        public static class Event
        {
            public const string SetControlValue = "SetControlValue";
            public const string SetAutotuneEnabled = "SetAutotuneEnabled";
            public const string HighlightActiveParameterSet = "HighlightActiveParameterSet";
            public const string HighlightCmdAndRefParams = "HighlightCmdAndRefParams";
            /// <summary>
            /// The same "PipeFillAccessible" string also appears in GetInfo, so a receiver keyed
            /// only on the string cannot tell the two apart.
            /// </summary>
            public const string PipeFillAccessible = "PipeFillAccessible";
            public const string StartTrace = "StartTrace";
            public const string IsOnline = "IsOnline";
            public const string DriveFamily = "DriveFamily";
        }

        /// <summary>
        /// Static group of query identifiers; its PipeFillAccessible value repeats the one in
        /// Event.
        /// </summary>
        public static class GetInfo
        {
            public const string UserIsObserver = "UserIsObserver";
            public const string GetSupportedSettingParameters = "GetSupportedSettingParameters";
            public const string InitData = "InitData";
            public const string PipeFillAccessible = "PipeFillAccessible";
            public const string GetFirmwareUpdateStatus = "GetFirmwareUpdateStatus";
            public const string IsCommandPanelActive = "IsCommandPanelActive";
            public const string GetTuneDepValues = "GetTuneDepValues";
        }

        /// <summary>
        /// Static group of identifiers for marking, restoring and discarding parameter state.
        /// </summary>
        public static class SetInfo
        {
            public const string MarkParameterValidatedStatusChanged = "MarkParameterValidatedStatusChanged";
            public const string RestorePreviouslyValidatedNumericValue = "RestorePreviouslyValidatedNumericValue";
            public const string IsApplyDiscard = "IsApplyDiscard";
        }
    }

}
