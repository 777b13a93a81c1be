// Stand-ins for device services that 030 starts by id and no part holds: the frame's usage tracking, the fault context upload.
using System.Collections.Generic;
using System.Linq;
using ArchitectureLayer.Services;
using DriveTransportServices.DriveTransportTypes;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev.Architecture;

namespace DeviceServices
{
    /// <summary>
    /// The frame's usage tracking: each request {name, value} records the latest value reported under that name and
    /// tells it to the kernel's notices.
    /// </summary>
    public class DtmSutService : AsynchronousService
    {
        public DtmSutService(IDeviceBrick owner) : base("DtmSutService", owner) { }

        public Dictionary<string, object> Reported { get; } = new Dictionary<string, object>();

        protected override void OnRun(params object[] arguments)
        {
            if (arguments.Length > 1 && arguments[0] is string name)
            {
                lock (Reported) Reported[name] = arguments[1];
                string text = arguments[1] is System.Collections.IEnumerable items && !(arguments[1] is string)
                    ? string.Join(" ", items.Cast<object>()) : System.Convert.ToString(arguments[1]);
                kernel?.ServicesManager.NotifyEvent("DtmSutService", name + " " + text);
            }
        }
    }

    /// <summary>
    /// Uploads the fault context from the drive into the model: every parameter of the device's fault context group is
    /// read at its address (mbAddress) in one request and its Value takes what the drive holds; a stop asked meanwhile
    /// waits for the upload to end.
    /// </summary>
    public class UploadFaultContextParameters : AsynchronousService
    {
        public const string FaultContextGroup = "FaultDataSources.TVFault.Context.Parameters";

        public UploadFaultContextParameters(IDeviceBrick owner) : base("UploadFaultContextParameters", owner) { }

        protected override void OnRun(params object[] arguments)
        {
            var device = (IDeviceBrick)ServiceOwner;
            IGroup group = device.ParametersManager?.GetModel("DeviceParameters")?.GetGroup(FaultContextGroup);
            List<IParameter> parameters = group?.GetParameters().Where(p => p.GetAttribute("mbAddress") != null).ToList() ?? new List<IParameter>();
            if (parameters.Count == 0 || device.ProtocolsManager == null || device.ProtocolsManager.IsInTimeout())
            {
                return;
            }
            object[] addresses = parameters.Select(p => (object)System.Convert.ToUInt16(p.GetAttribute("mbAddress").AsObject())).ToArray();
            object[] answer = device.ProtocolsManager.ExecuteCommunicationService("ReadParamsNonCons", addresses);
            var results = answer != null && answer.Length > 1 ? answer[1] as ReadParamResult[] : null;
            for (int i = 0; results != null && i < results.Length && i < parameters.Count; i++)
            {
                if (results[i].result == eReadWriteParam.Read_OK)
                {
                    parameters[i].GetAttribute("Value")?.ChangeFrom(this, results[i].value);
                }
            }
        }
    }
}
