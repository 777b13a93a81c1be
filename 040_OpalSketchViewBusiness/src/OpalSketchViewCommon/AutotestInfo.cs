using System;
using System.Collections.Generic;

namespace OpalSketchViewCommon
{
    /// <summary>The tests of the power stage without motor that the user launches, by their ids.</summary>
    [Serializable]
    public class IgbtWoMotorTestsInfo
    {
        public List<string> Tests { get; set; }
    }

    /// <summary>The result the drive gives for each test launched, by test id.</summary>
    [Serializable]
    public class DiagnosticsInfo
    {
        public Dictionary<string, string> Results { get; set; }
    }
}
