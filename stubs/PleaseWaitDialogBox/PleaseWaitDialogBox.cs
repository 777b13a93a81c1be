// Stand-in for the kernel's "please wait" modal dialog: it stays open until its caller closes it.
using System.Threading;
using ArchitectureLayer.Architecture;

/// <summary>
/// ShowModal blocks the calling thread while the dialog is open: it tells the caller through BeforeClosing
/// that the dialog is up, then waits for CloseDialogBox.
/// </summary>
public partial class PleaseWaitDialogBox
{
    /// <summary>The handshake between the thread that shows the dialog and the one that closes it.</summary>
    public partial class ModalParam
    {
        public ModalParam(object userData)
        {
            UserData = userData;
        }

        public object UserData { get; private set; }

        /// <summary>Set once the dialog is shown, so that the caller may go on and later close it.</summary>
        public ManualResetEvent BeforeClosing { get; } = new ManualResetEvent(false);

        /// <summary>Set by the caller to close the dialog.</summary>
        public ManualResetEvent CloseDialogBox { get; } = new ManualResetEvent(false);
    }

    public static void ShowModal(IKernel kernel, object[] parameters)
    {
        var modalParam = parameters != null && parameters.Length > 0 ? parameters[0] as ModalParam : null;
        if (modalParam == null)
        {
            return;
        }
        modalParam.BeforeClosing.Set();
        modalParam.CloseDialogBox.WaitOne();
    }
}
