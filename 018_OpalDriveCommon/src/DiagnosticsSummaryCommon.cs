/*
 * Shared names for the diagnostics summary: two top-level name strings, control ids for each
 * summary field, and a serializable id and value pair.
 */
using System;

namespace OpalDriveCommon
{
    public class DiagnosticsSummaryCommon
    {
        public const string GetDiagnosticsSummary = "GetDiagnosticsSummary";
        public const string DiagnosticsSummaryChange = "DiagnosticsSummaryChange";
        public class UIControlId
        {
            public const string LAST_DETECTED_FAULT = "LastFault";
            public const string LAST_DETECTED_ALARM = "LastAlarm";
            /// <summary>
            /// The five alarm group ids differ only in their trailing digit, from 1 to 5.
            /// </summary>
            public const string ALARM_GROUP_1       = "AlarmGroup1";
            public const string ALARM_GROUP_2       = "AlarmGroup2";
            public const string ALARM_GROUP_3       = "AlarmGroup3";
            public const string ALARM_GROUP_4       = "AlarmGroup4";
            public const string ALARM_GROUP_5       = "AlarmGroup5";
            public const string DRIVE_STATE = "DriveState";
            public const string DRIVE_RUNNING_TIME = "DriveRunningTime";
            public const string NUMBER_OF_MOTOR_STARTS = "NumberOfMotorStarts";
            public const string MOTOR_RUN_TIME = "MotorRunTime";
            /// <summary>
            /// The value text is "ActiveElectricalOpPowerEstmation", not the constant name, so
            /// anything matching it must use this exact spelling.
            /// </summary>
            public const string ACTIVE_ELECTRICAL_OUTPUT_POWER_ESTIMATION = "ActiveElectricalOpPowerEstmation";
        }

        /// <summary>
        /// Both properties are strings, so every reading, such as a running time or a start count,
        /// is carried as text.
        /// </summary>
        [Serializable]
        public class DiagonsticInfo
        {
            public string ID { get; set; }
            public string Value { get; set; }
        }
    }
}
