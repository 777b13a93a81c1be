/*
 * Shows three system-service dialogs through the functions manager and checks the result each
 * gives for a scripted answer. Show queues the answer on the host kernel before the call, so the
 * dialog finds it when displayed, then passes on the dialog id and its arguments.
 */
using System.Collections.Generic;
using System.Linq;
using DD.FM;
using DD.FM.Architecture;
using GUILibraryInterfaces.DialogBox;
using Host;
using Xunit;

namespace OpalDtm.Tests.SystemServices
{
    // J23: the system services' dialogs, shown by the functions manager under their registered ids, answered as the run
    // asks.
    public class DialogTests
    {
        private static object[] Show(DtmHost host, string answer, string dialogId, params object[] userData)
        {
            host.Kernel.DialogAnswers.Enqueue(answer);
            // Uses the first FunctionsManagerBrick the kernel provides; the result is the object
            // array the dialog returns.
            return host.Kernel.ElementsProvider.GetElements<FunctionsManagerBrick>().First().DisplayComplexDialogBox(dialogId, userData);
        }

        [Fact]
        public void TheUnauthorizedCommandBoxGivesTheButtonPressed()
        {
            DtmHost host = TestHost.Start();
            var texts = new List<string> { "Question", "Connect anyway?" };
            // Arguments are a text list, a button style and a device name; the answer "OK" gives
            // DialogBoxResult.OK.
            Assert.Equal(new object[] { DialogBoxResult.OK }, Show(host, "OK", "CommandActiveUnauthorizedMessageBox", texts, DialogBoxStyle.OK, "Drive"));
        }

        [Fact]
        public void TheSafetyDisconnectionBoxGivesTheButtonPressed()
        {
            DtmHost host = TestHost.Start();
            // The Send answer gives the number 1.
            Assert.Equal(new object[] { 1 }, Show(host, "Send", "CommandDisconnectSafetyDialogBox", "data", MsgStyle.MsgStyle_YES));
        }

        [Fact]
        public void TheTopologyChangeBoxGivesCancel()
        {
            DtmHost host = TestHost.Start();
            // The buttonCancel answer gives 2.
            Assert.Equal(new object[] { 2 }, Show(host, "buttonCancel", "ModifyTopologySafetyDialogBox", false, MsgStyle.OkCancel, "Downgrade"));
        }
    }
}
