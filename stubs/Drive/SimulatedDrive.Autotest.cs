// Stand-in for the drive: its tests of the power stage without motor (request IgbtWoMotorTest).
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Drive
{
    public partial class SimulatedDrive
    {
        /// <summary>The result the drive gives for each test of the power stage, by test id (&lt;IgbtTest id result/&gt;).</summary>
        public Dictionary<string, string> IgbtTestResults { get; } = new Dictionary<string, string>();

        private void RegisterAutotestHandlers()
        {
            handlers["IgbtWoMotorTest"] = RunIgbtTests;
        }

        /// <summary>Args: the test ids. {true, results by test id}; a test the drive does not know is "NotDone"; refused while the motor runs.</summary>
        private object[] RunIgbtTests(object[] arguments)
        {
            if (Running)
            {
                Trace("IGBT tests refused: motor running");
                return new object[] { false, null };
            }
            Dictionary<string, string> results = arguments.OfType<string>().Distinct()
                .ToDictionary(test => test, test => IgbtTestResults.TryGetValue(test, out string result) ? result : "NotDone");
            Trace("IGBT tests " + string.Join(", ", results.Select(r => r.Key + "=" + r.Value)));
            return new object[] { true, results };
        }

        private void LoadAutotestState(XmlElement root)
        {
            foreach (XmlElement test in root.SelectNodes("IgbtTest"))
            {
                IgbtTestResults[test.GetAttribute("id")] = test.GetAttribute("result");
            }
        }
    }
}
