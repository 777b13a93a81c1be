using System;

namespace CommonDtmShared.Ethernet
{
    /// <summary>
    /// Message contains the commond name for communication between IGV and client Panel creator 
    /// </summary>
    public class Messages     
    { 
        /// <summary>
        /// GetGridPanelsData Message
        /// </summary>
        public const string GetGridPanelsData = "GetGridPanelsData";

        /// <summary>
        /// GetParameterList Message
        /// </summary>
        public const string GetParameterList = "GetParameterList";

        /// <summary>
        /// UpdateGridData Message
        /// </summary>
        public const string UpdateGridData = "UpdateGridData";
   
        /// <summary>
        /// ContextrMenuItemSelected Message
        /// </summary>
        public const string ContextMenuItemSelected = "ContextMenuItemSelected";

        /// <summary>
        /// EnterKeyPressed Message
        /// </summary>
        public const string EnterKeyPressed = "EnterKeyPressed";

        /// <summary>
        /// InitializeChannelSlots Message
        /// </summary>
        public const string InitializeChannelSlots = "InitializeChannelSlots";

        /// <summary>
        /// DragDroped Message
        /// </summary>
        public const string DragDroped = "DragDroped";

        /// <summary>
        /// ParameterSelectionDialogBox Message
        /// </summary>
        public const string ParameterSelectionDialogBox = "ParameterSelectionDialogBox";

        /// <summary>
        /// FastOutPutGridPanel Msg
        /// </summary>
        public const string FastOutPutGridPanel = "ScannerFastOutPutGridPanel";

        /// <summary>
        /// FastInPutGridPanel Msg
        /// </summary>
        public const string FastInPutGridPanel = "ScannerFastInPutGridPanel";

        /// <summary>
        /// STDOutPutGridPanel Msg
        /// </summary>
        public const string STDOutPutGridPanel = "ScannerSTDOutPutGridPanel";

        /// <summary>
        /// STDInPutGridPanel Msg
        /// </summary>
        public const string STDInPutGridPanel = "ScannerSTDInPutGridPanel";

        /// <summary>
        /// Default
        /// </summary>
        public const string Default = "Default";
                
        /// <summary>
        /// UnityLibrary
        /// </summary>
        public const string UnityLibrary ="ATV9XXDFB";

        /// <summary>
        /// Custom
        /// </summary>
        public const string Custom = "Custom";

        /// <summary>
        ///  The UnitySolutionAssemblyProfile104_105
        /// </summary>
        public const string UnitySolutionAssemblyProfile104_105 = "UNCG";

        /// <summary>
        ///  The AssemblyProfile100
        /// </summary>
        public const string AssemblyProfile100_101 = "100";

        /// <summary>
        ///  The AssemblyProfile21/71
        /// </summary>
        public const string CIPAssemblyProfile21_71 = "21";

        /// <summary>
        ///  The AssemblyProfile20/70
        /// </summary>
        public const string CIPAssemblyProfile20_70 = "20";
        
        /// <summary>
        /// Modify
        /// </summary>
        public const string Modify = "Modify";

        /// <summary>
        /// Suppress
        /// </summary>
        public const string Suppress = "Suppress";

        /// <summary>
        /// Insert
        /// </summary>
        public const string Insert = "Insert";

        /// <summary>
        /// Add
        /// </summary>
        public const string Add = "Add";

        /// <summary>
        /// Enum for Multicast and Point to Point
        /// </summary>
        public enum Mode
        { 
          /// <summary>
          /// Multicast
          /// </summary>
          Multicast,

          /// <summary>
          /// Point_to_Point
          /// </summary>
          Point_to_Point
        }

        /// <summary>
        /// Enum for Low and High Priority
        /// </summary>
        public enum Priority
        {
            /// <summary>
            /// Low
            /// </summary>
            Low,

            /// <summary>
            /// High
            /// </summary>
            High,

            /// <summary>
            /// Scheduled
            /// </summary>
            Schedule
        }

        /// <summary>
        /// EthernetProfiles
        /// </summary>
        public enum EthernetProfiles
        {
            /// <summary>
            /// CIP20_70AssemblyProfile
            /// </summary>
            CIP2070AssemblyProfile,

            /// <summary>
            /// CIP21_71AssemblyProfile
            /// </summary>
            CIP2171AssemblyProfile,
            
            /// <summary>
            /// P100_101AssemblyProfile
            /// </summary>
            P100101AssemblyProfile,

            /// <summary>
            /// UnitySolutionAssemblyProfile104_105
            /// </summary>
            UNCG
        }

    }
}
