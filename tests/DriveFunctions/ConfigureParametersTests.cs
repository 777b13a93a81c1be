/*
 * Each test runs a configure function of the drive through RunFunction, with any dialog answer
 * queued beforehand, and then lists the parameter ids of a diagnostics group. An answer naming a
 * parameter toggles it in that group. The second test also reads the service's private menu tree
 * by reflection, to check that repeated runs do not grow it.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using Host;
using ParametersManager.Valorizations.Groups;
using Xunit;

namespace OpalDtm.Tests.DriveFunctions
{
    // J35: the fault and alarm parameters chosen in the dialog replace the group the diagnostics show.
    public class ConfigureParametersTests
    {
        private static string[] Group(DtmHost host, string groupId)
        {
            // The ids come back in group order, so the asserts check the order as well as the
            // members.
            return ((IGroup)host.Element(DriveFunctionsHost.Model + "|GRP#" + groupId)).GetParameters().Select(p => p.Id).ToArray();
        }

        [Fact]
        public void TheChosenFaultParametersReplaceTheGroup()
        {
            DtmHost host = TestHost.Start();
            // The empty group starts from the menu's default parameters (ACC, DEC, HSP); the answer ticks LSP.
            host.Kernel.DialogAnswers.Enqueue("LSP");
            host.RunFunction("ConfigureFaultParameterService");
            Assert.Equal(new[] { "ACC", "DEC", "HSP", "LSP" }, Group(host, "DiagnosticCurrentFaultParameters"));

            // Naming a parameter that is already in the group removes it: ACC leaves, DEC, HSP and
            // LSP stay.
            host.Kernel.DialogAnswers.Enqueue("ACC");
            host.RunFunction("ConfigureFaultParameterService");
            Assert.Equal(new[] { "DEC", "HSP", "LSP" }, Group(host, "DiagnosticCurrentFaultParameters"));
            // Running the fault function leaves the alarm group empty.
            Assert.Empty(Group(host, "DiagnosticCurrentAlarmParameters"));
        }

        [Fact]
        public void RunningTwiceShowsTheMenuTreeOnce()
        {
            DtmHost host = TestHost.Start();
            host.RunFunction("ConfigureAlarmParameterService");
            host.RunFunction("ConfigureAlarmParameterService");

            Assert.Equal(new[] { "ACC", "DEC", "HSP" }, Group(host, "DiagnosticCurrentAlarmParameters"));
            object service = host.Device("Drive").GetService("ConfigureAlarmParameterService");
            // Reads the private _allParameters list by reflection; GetField returns null if the
            // field is renamed, and the call then throws. The test expects two entries after two
            // runs.
            var tree = (IList)service.GetType().GetField("_allParameters", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(service);
            Assert.Equal(2, tree.Count);
        }
    }
}
