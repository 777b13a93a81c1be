/*
 * Shows the please-wait dialog on its own thread while the caller carries on. LaunchWaitDialogBox
 * starts that thread with a new ModalParam and blocks until the param's BeforeClosing event is
 * signalled. CloseWaitDialogBox sets CloseDialogBox and joins the thread. Close must follow
 * Launch, because both use the param and thread fields that Launch creates.
 */
using System.Linq;
using System.Threading;
using RENLAVO.SysDev.Architecture;

namespace CommonDtmShared.PleaseWaitDialogBox
{
	public class PleaseDialogBoxManager
	{
		global::PleaseWaitDialogBox.ModalParam waitParam;
		private Thread waitThread;
		DeviceBrick rootDevice;
		public PleaseDialogBoxManager(DeviceBrick systemDevice)
		{
			rootDevice = systemDevice;
		}
		private void PleaseWaitDialogBoxLauncher(object param)
		{
			object[] paramList = new object[] { param };
			global::PleaseWaitDialogBox.ShowModal(rootDevice.Kernel, paramList);
		}
		public bool LaunchWaitDialogBox()
		{
			waitParam = new global::PleaseWaitDialogBox.ModalParam(null);
			waitThread = new Thread(PleaseWaitDialogBoxLauncher);
			waitThread.Start(waitParam);
			waitParam.BeforeClosing.WaitOne();
			return true;
		}
		public bool CloseWaitDialogBox()
		{
			waitParam.CloseDialogBox.Set();
			waitThread.Join();
			return true;
		}
	}
}
