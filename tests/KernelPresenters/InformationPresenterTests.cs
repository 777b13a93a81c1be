/*
 * Checks the information panel and the help document panel end to end, with a freshly started test
 * host per test. Each test drives the kernel by writing model attributes with host.Set or by
 * sending requests, then checks the events captured for a panel, the returned info or result, and
 * attributes read back from the model. The copy test also uses a random temporary folder and
 * deletes it at the end.
 */
using System.IO;
using System.Linq;
using Host;
using OpalDtm.Tests.Panels;
using UIMessagesLibrary.UISpecificMessages;
using Xunit;

namespace OpalDtm.Tests.KernelPresenters
{
    /// <summary>J62: the information presenter (035) and the help document presenter (035).</summary>
    public class InformationPresenterTests
    {
        private const string Panel = "InformationPanel";
        private const string Help = "HelpDocument";
        private const string Project = TestHost.SystemExtraData + "MDL#Environment|CFG#ProjectInformation|ATB#";
        private const string CurrentDrive = "{domain}#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#";

        /// <summary>
        /// Sends a PerformActionRqst to the panel and casts the answer, so callers can read Result;
        /// an answer of another type would throw InvalidCastException instead of failing an
        /// assertion.
        /// </summary>
        private static PerformActionRspExt Action(DtmHost host, string panelId, string actionId, object arguments)
        {
            return (PerformActionRspExt)host.Request(panelId, new PerformActionRqst(panelId) { ActionId = actionId, Arguments = arguments });
        }

        [Fact]
        public void LinksAreSentOnAndTheDeviceNameIsPackedIntoThePanWords()
        {
            DtmHost host = TestHost.Start();
            var events = host.Events(Panel);
            // The panel data is fetched before any value is set, so the presenter is already
            // listening when the attributes below change.
            host.Gui().GetPanelData(Panel);
            Assert.True(host.Attribute(TestHost.SystemExtraData + "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#TopologyCreated").AsBoolean());

            host.Set(CurrentDrive + "Drive_Nominal Power", "7.5");
            host.Set(Project + "DeviceName", "AB");

            Assert.Contains(events.OfType<EventInfo>(), e => e.InfoId == "NOMINAL_POWER_PATH" && (string)e.Value == "7.5");
            Assert.Contains(events.OfType<EventInfo>(), e => e.InfoId == "DEVICE_NAME_PATH" && (string)e.Value == "AB");
            // The expected words match two characters per word with the first in the high byte:
            // 'A' (65) * 256 + 'B' (66) = 16706, and the unused words stay "0".
            Assert.Equal(new[] { "16706", "0", "0", "0", "0", "0", "0", "0" },
                Enumerable.Range(0, 8).Select(i => host.Attribute(PanelHost.Ram + "PAN" + i + "|ATB#Value").AsString()));

            // Eight words of two characters hold 16 characters, so the 20-character name is cut to
            // its first 16 and PAN0 becomes 'S' (83) * 256 + 't' (116) = 21364.
            host.Set(Project + "DeviceName", "Station-Pump-North-7");
            Assert.Equal("Station-Pump-Nor", host.Attribute(Project + "DeviceName").AsString());
            Assert.Equal("21364", host.Attribute(PanelHost.Ram + "PAN0|ATB#Value").AsString());

            Assert.Equal("Embeded", host.GetInfo(Panel, "GetEthernetType"));
            host.Set(TestHost.SystemExtraData + "MDL#Environment|CFG#ApplicativeStates|ATB#EthernetType", "Option");
            Assert.Contains(events.OfType<EventInfo>(), e => e.InfoId == "UpdateGridView" && (string)e.Value == "Option");
        }

        [Fact]
        public void ActionsAnswerWithTheirResult()
        {
            DtmHost host = TestHost.Start();

            PerformActionRspExt help = Action(host, Panel, "ShowOptionBoardHelp", "Module=Fieldbus::VW3A3720");
            Action(host, Panel, "SetDTMVersion", "2.1.0");

            Assert.NotNull(help);
            // The help action still answers with a response object, but that response carries no
            // result.
            Assert.Null(help.Result);
            Assert.Equal("2.1.0", host.Attribute(Project + "DTMVersion").AsString());
        }

        [Fact]
        public void AHelpDocumentIsChosenAndOnlyAPdfIsCopiedIntoAnExistingFolder()
        {
            DtmHost host = TestHost.Start();
            // A random folder name keeps runs apart, and the recursive delete at the end removes
            // the copied help file along with it.
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            string pdf = Path.Combine(folder, "Manual.PDF");
            string text = Path.Combine(folder, "Manual.txt");
            File.WriteAllText(pdf, "%PDF-1.4");
            File.WriteAllText(text, "notes");
            string target = Path.Combine(folder, "Help", "Dtm.pdf");
            // The queued answer is taken by the file dialog that LOCATE_HELP_DOCUMENT opens, so
            // the chosen path comes back as a one-element array.
            host.Kernel.DialogAnswers.Enqueue(pdf);

            Assert.Equal(new object[] { pdf }, Action(host, Help, "LOCATE_HELP_DOCUMENT", null).Result);
            // The target's Help folder doesn't exist yet, so even the PDF copy reports false.
            Assert.Equal(false, Action(host, Help, "COPY_TO_DTM_HELP_LOCATION", new object[] { pdf, target }).Result);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            // Once the folder exists, the .txt source is refused and no target file is written,
            // while the upper-case .PDF name below is accepted.
            Assert.Equal(false, Action(host, Help, "COPY_TO_DTM_HELP_LOCATION", new object[] { text, target }).Result);
            Assert.False(File.Exists(target));
            Assert.Equal(true, Action(host, Help, "COPY_TO_DTM_HELP_LOCATION", new object[] { pdf, target }).Result);
            Assert.Equal("%PDF-1.4", File.ReadAllText(target));

            Directory.Delete(folder, true);
        }
    }
}
