/*
 * Links the autotest panel to the drive. Initialization finds the device brick and the
 * synchronization attribute by path under the kernel's domain and subscribes to changes of that
 * attribute; release unsubscribes. A LaunchTestAction request goes to LaunchTests, which calls the
 * drive's communication service between two status events and unpacks the returned array into a
 * success flag and results. Every other request goes to the base presenter. InitializePresenter
 * must succeed before any launch, because LaunchTests relies on the brick it found.
 */
using System.Collections.Generic;
using System.Linq;
using GUIDeviceLibrary.SketchView;
using KernelInterfaces.Techno;
using OpalSketchViewCommon;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Architecture;
using UIMessagesLibrary.UISpecificMessages;

namespace OpalSketchViewBusiness.Services
{
    /// <summary>
    /// Business presenter of the drive's autotests. "LaunchTestAction" runs the tests of the power stage without motor
    /// that IgbtWoMotorTestsInfo names on the drive (request "IgbtWoMotorTest") and answers with each test's result
    /// (DiagnosticsInfo); meanwhile the panel's launch button is disabled ("SetTestStatus" false, then true).
    /// "IsSynchronizeAttbChanged" tells the panel each change of the DTM's synchronization with the drive.
    /// </summary>
    public class AutotestBusinessPresenter : SketchViewBaseBusinessPresenter
    {
        private const string DeviceBrickPath = "#DEV#Drive#DeviceModule.DD.Device";
        /// <summary>
        /// Appended to the domain id, this path locates the value attribute of the Synchronized
        /// state, which the change handler reads as text.
        /// </summary>
        private const string SynchronizedPath = "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
        private IDeviceBrick _deviceBrick;
        private IAttribute _synchronizedAttribute;

        public override bool InitializePresenter(string id)
        {
            bool initialized = base.InitializePresenter(id);
            _deviceBrick = kernel.ElementsProvider.GetElement<DeviceBrick>(kernel.DomainId + DeviceBrickPath);
            _synchronizedAttribute = kernel.ElementsProvider.GetElement(kernel.DomainId + SynchronizedPath) as IAttribute;
            if (_synchronizedAttribute != null)
            {
                _synchronizedAttribute.ValueChanged += OnSynchronizedAttribute_ValueChanged;
            }
            // Initialization fails when the brick is missing, even if the base succeeded. A
            // missing synchronization attribute does not fail it; the panel then just gets no sync
            // events.
            return initialized && _deviceBrick != null;
        }

        public override bool ReleasePresenter()
        {
            if (_synchronizedAttribute != null)
            {
                // Detaches the handler added in InitializePresenter, so the attribute stops
                // calling into this presenter after release.
                _synchronizedAttribute.ValueChanged -= OnSynchronizedAttribute_ValueChanged;
            }
            return base.ReleasePresenter();
        }

        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            var action = request as PerformActionRqst;
            if (action != null && action.ActionId == "LaunchTestAction")
            {
                return LaunchTests(action.Arguments as IgbtWoMotorTestsInfo);
            }
            return base.TreatCurrentRequest(request);
        }

        /// <summary>Success when the drive ran the tests; their results by test id.</summary>
        private PerformActionRspExt LaunchTests(IgbtWoMotorTestsInfo testsInfo)
        {
            var response = new PerformActionRspExt(panelId) { ActionId = "LaunchTestAction" };
            // A null info, a null list or an empty list returns the response with Success and
            // Result unset, without contacting the drive or touching the button.
            if (testsInfo?.Tests == null || testsInfo.Tests.Count == 0)
            {
                return response;
            }

            SetTestStatus(false);
            // Test ids go to the service as an object array, one element per id in list order; two
            // ids give a two-element array.
            object[] result = _deviceBrick.ProtocolsManager.ExecuteCommunicationService("IgbtWoMotorTest", testsInfo.Tests.Cast<object>().ToArray());
            SetTestStatus(true);
            // The reply is read as element 0 = success flag and element 1 = results by test id. A
            // one-element reply, or a second element of another type, leaves Result null.
            var results = result != null && result.Length > 1 ? result[1] as Dictionary<string, string> : null;
            // Success is true only when element 0 is a boxed true; a null reply or a non-bool
            // first element gives false.
            response.Success = result != null && result[0] is bool && (bool)result[0];
            response.Result = results != null ? new DiagnosticsInfo { Results = results } : null;
            return response;
        }

        private void SetTestStatus(bool launchEnabled)
        {
            NotifyHMIEventOccured(new UiEventMessage[] { new EventInfo(panelId) { InfoId = "SetTestStatus", Value = launchEnabled } });
        }

        private void OnSynchronizedAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            // Only the exact, case-sensitive string "YES" counts as synchronized; any other value,
            // or a null attribute, sends false.
            bool synchronized = attribute != null && attribute.AsString() == "YES";
            NotifyHMIEventOccured(new UiEventMessage[] { new EventInfo(panelId) { InfoId = "IsSynchronizeAttbChanged", Value = synchronized } });
        }
    }
}
