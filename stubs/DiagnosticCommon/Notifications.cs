// Stand-in for the diagnostic library's common data: a fault and an alarm as the notification panels show them.
using System;
using System.Collections.Generic;

namespace DiagnosticCommon
{
    /// <summary>A fault: code, labels, when it happened, and the context parameters sampled before it.</summary>
    [Serializable]
    public partial class FaultInfo
    {
        public string Id { get; set; }
        public string Code { get; set; }
        public string LongLabel { get; set; }
        public string TimeStamp { get; set; }
        public string ProbableCauseForFault { get; set; }
        public string TroubleshootSection { get; set; }
        public List<CurrentFaultParameters> currentFaultParametersList { get; set; }

        /// <summary>A context parameter of the fault: its value and its samples 2 ms to 20 ms before.</summary>
        [Serializable]
        public partial class CurrentFaultParameters
        {
            public string Code { get; set; }
            public string Label { get; set; }
            public string Value { get; set; }
            public string Value2ms { get; set; }
            public string Value4ms { get; set; }
            public string Value6ms { get; set; }
            public string Value8ms { get; set; }
            public string Value10ms { get; set; }
            public string Value12ms { get; set; }
            public string Value14ms { get; set; }
            public string Value16ms { get; set; }
            public string Value18ms { get; set; }
            public string Value20ms { get; set; }
        }
    }

    /// <summary>An active alarm.</summary>
    [Serializable]
    public partial class AlarmInfo
    {
        public string Id { get; set; }
        public string Code { get; set; }
        public string LongLabel { get; set; }
        public string ProbableCauseForAlarm { get; set; }
        public string TroubleshootSection { get; set; }
    }
}
