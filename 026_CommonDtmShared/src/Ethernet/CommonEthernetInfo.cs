using System;
using CommonDtmShared.PanelBuilder;

namespace CommonDtmShared.Ethernet
{
    /// <summary>
    /// Common anything for ethernet
    /// </summary>
    public class CommonEthernetInfo
    {
        /// <summary>
        /// GetActiveNode methods
        /// </summary>
        public const string GetActiveNode = "GetActiveNode";

        /// <summary>
        /// GetApplyCancelButtonStatus Method
        /// </summary>
        public const string GetActionAreaStatus = "GetActionAreaStatus";

        /// <summary>
        /// SetApplyCancelButtonStatus Method
        /// </summary>
        public const string SetActionAreaStatus = "SetActionAreaStatus";

        /// <summary>
        /// SetApplyActionState Method
        /// </summary>
        public const string SetApplyActionState = "SetApplyActionState";

        /// <summary>
        /// SetOkActionState Method
        /// </summary>
        public const string SetOkActionState = "SetOkActionState";

        /// <summary>
        /// SetCancelActionState Method
        /// </summary>
        public const string SetCancelActionState = "SetCancelActionState";

        /// <summary>
        /// GetInitialStateOfActions Method
        /// </summary>
        public const string GetInitialStateOfActions = "GetInitialStateOfActions";

        /// <summary>
        /// ExecuteGlobalAction method
        /// </summary>
        public const string ExecuteGlobalAction = "ExecuteGlobalAction";

        /// <summary>
        /// OK Action
        /// </summary>
        public const string OKActionService = "OKActionService";

        /// <summary>
        /// Cancel Action
        /// </summary>
        public const string CancelActionService = "CancelActionService";

        /// <summary>
        /// Apply Action
        /// </summary>
        public const string ApplyActionService = "ApplyActionService";

        /// <summary>
        /// Help Action
        /// </summary>
        public const string HelpActionService = "HelpActionService";

        /// <summary>
        /// Set the controls state
        /// </summary>
        public const string SetControlsState = "SetControlsState";

        /// <summary>
        /// enum for managing the Advanced Settings Board Type
        /// </summary>
        public enum AdvancedBoardType
        {
            /// <summary>
            /// none
            /// </summary>
            None = 0,

            /// <summary>
            /// Embedded board type
            /// </summary>
            Embedded = 1,

            /// <summary>
            /// Option board type
            /// </summary>
            Option = 2,
        }

        /// <summary>
        /// Supported global actions
        /// </summary>
        public enum GlobalActions
        {
            /// <summary>
            /// None
            /// </summary>
            None = 0,

            /// <summary>
            /// OK global action
            /// </summary>
            OK,

            /// <summary>
            /// Cancel global action
            /// </summary>
            Cancel,

            /// <summary>
            /// Apply global action
            /// </summary>
            Apply,

            /// <summary>
            /// Help global action
            /// </summary>
            Help,
        }
    }
}
