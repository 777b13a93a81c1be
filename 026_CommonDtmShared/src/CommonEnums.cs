/*
 * Holds small shared types: a serializable RestoreData record pairing a configuration string with
 * an unsigned fryValue, and enums for dialog box results, dialog message severity and modal
 * results, with most members given explicit numeric values.
 */
using System;

namespace CommonDtmShared
{
    /// <summary>
    /// Common enums and types
    /// </summary>
    public class CommonEnums
    {
        /// <summary>
        /// restore data
        /// </summary>
        [Serializable]
        public class RestoreData
        {
            public string configToRestore;
            public uint fryValue;
        }

        public enum DialogBoxResult
        {
            CancelOrNo = 0,
            YesOrOK = 1,
            Continue = 2,
            Help = 3,
        }

        public enum DialogBoxResultCustom
        {
            CancelOrNo = 0,
            YesOrOK = 1,
            Apply = 2,
        }

        public enum DialogMessageType
        {
            Information = 0,
            /// <summary>
            /// Warning and Error take 1 and 2 through implicit numbering after Information.
            /// </summary>
            Warning,
            Error,
        }

        [Serializable]
        public enum ModalResult
        {
            MrCancel = 0,
            MrOk = 1,
            MrNone = 2,
            MrError = 3,
            MrOkOem = 4,
        }
    }
}
