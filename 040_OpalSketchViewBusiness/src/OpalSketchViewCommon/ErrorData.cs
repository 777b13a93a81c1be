using System;
using System.Collections.Generic;
using DiagnosticCommon;

namespace OpalSketchViewCommon
{
    /// <summary>A fault of the drive's service fault list: when it occured, its code and label, its place in the list.</summary>
    [Serializable]
    public class ErrorData
    {
        public string OccuredDate { get; set; }

        public string OccuredTime { get; set; }

        public string Code { get; set; }

        public string LongLabel { get; set; }

        public int ErrorIndex { get; set; }
    }

    /// <summary>
    /// A fault of the extended error history: as ErrorData, with the drive's HMI status at the fault and the context
    /// parameters (with their samples before the fault) by parameter code.
    /// </summary>
    [Serializable]
    public class ExtendedErrorHistory : ErrorData
    {
        public string HmiStatusCode { get; set; }

        public Dictionary<string, FaultInfo.CurrentFaultParameters> contextParameterAndValuesDict;
    }
}
