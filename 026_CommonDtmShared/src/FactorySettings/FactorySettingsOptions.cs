using System;
using System.Collections.Generic;

namespace CommonDtmShared.FactorySettings
{
    /// <summary>
    /// Contains factory settings options
    /// </summary>
    [Serializable]
    public class FactorySettingsOptions
    {
        /// <summary>
        /// Backing field for the selection of parameters the factory setting applies to.
        /// </summary>
        private eConcernedParameters cpConcernedParameters;
            
        /// <summary>
        /// Defines Concerned Parameters
        /// </summary>
        public eConcernedParameters CpConcernedParameters { get => cpConcernedParameters; set => cpConcernedParameters = value; }

        /// <summary>
        /// Enum to know Mode in Factory Settings
        /// </summary>
        public enum FactorySettingsMode
        {
            ZallanexMode,
            OEMMode,
            ErrorMode
        }

        /// <summary>
        ///  List of safety parameters
        /// </summary>
        [Serializable]
        public class SafetyParameter
        {
            private string safetyParam;

            /// <summary>
            /// Gets or sets safety parameter
            /// </summary>
            public string SafetyParam { get => safetyParam; set => safetyParam = value; }
        }

        /// <summary>
        /// Concerned Parameters Enum
        /// </summary>
        public enum eConcernedParameters
        {
            cpNone = 0,
            cpAllParameters,
            cpDriveConf,
            /// <summary>
            /// Values after cpDriveConf are bit flags: cpDriveConf is 2, so this is 8, then 16, 128
            /// and 32768; cpAllParameters is 1.
            /// </summary>
            cpMotorControl = cpDriveConf * 4,
            cpCommunication_Menu = cpMotorControl * 2,
            /// <summary>
            /// 16 times 8 gives 128.
            /// </summary>
            cpDisplayConf = cpCommunication_Menu * (0x1 << 3),
            /// <summary>
            /// 128 times 256 gives 32768.
            /// </summary>
            cpCommunication_Option = cpDisplayConf * (0x1 << 8),
        }
    }
}
