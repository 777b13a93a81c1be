// Stand-in for the diagnostic presenters' base: the business side of a notification panel (faults, alarms).
using System;
using System.Data;
using GUIDeviceLibrary.SketchView;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;

namespace DiagnosticPresenter
{
    /// <summary>
    /// The business side of a notification panel. It answers the panel's GetInfo requests: "Initialize" (the bool of
    /// Initialize), "Notification" (GetNotification), and with the notification id as first argument "ProbableCause",
    /// "TroubleshootLink" and "NotificationParameterList" (the control id second). New and removed notifications go to
    /// the panel as EventInfo (SendInfoToHMI).
    /// </summary>
    public abstract partial class BaseNotificationBusinessPresenter : SketchViewBaseBusinessPresenter
    {
        protected abstract bool Initialize();

        protected abstract object GetNotification();

        protected abstract string GetProbableCause(string id);

        protected abstract string GetTroubleshootLink(string id);

        protected abstract DataTable GetNotificationParameterList(string id, int controlId);

        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            var getInfo = request as GetInfoRqst;
            object[] arguments = getInfo?.arguments ?? new object[0];
            string id = arguments.Length > 0 ? arguments[0] as string : null;
            object value;
            switch (getInfo?.InfoId)
            {
                case "Initialize": value = Initialize(); break;
                case "Notification": value = GetNotification(); break;
                case "ProbableCause": value = GetProbableCause(id); break;
                case "TroubleshootLink": value = GetTroubleshootLink(id); break;
                case "NotificationParameterList":
                    value = GetNotificationParameterList(id, arguments.Length > 1 ? Convert.ToInt32(arguments[1]) : 0);
                    break;
                default: return base.TreatCurrentRequest(request);
            }
            return new GetInfoRsp(panelId) { InfoId = getInfo.InfoId, Value = value };
        }

        /// <summary>Pushes an information to the panel.</summary>
        protected void SendInfoToHMI(string infoId, object value)
        {
            NotifyHMIEventOccured(new EventInfo(panelId) { InfoId = infoId, Value = value });
        }
    }
}
