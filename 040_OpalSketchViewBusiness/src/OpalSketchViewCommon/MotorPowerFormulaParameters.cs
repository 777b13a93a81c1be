using System;

namespace OpalSketchViewCommon
{
    /// <summary>
    /// The motor's rated values from which its rated power is calculated, as the screen shows them (a number, then
    /// its unit): voltage (UNS), current (NCR), cosine phi (COS) and the last rated power (NPR).
    /// </summary>
    [Serializable]
    public class MotorPowerFormulaParameters
    {
        public string UNS { get; set; }

        public string NCR { get; set; }

        public string NPR { get; set; }

        public string CosinePhi { get; set; }
    }
}
