/*
 * Answers a safety settings panel, mainly with the code of the I/O machine mapping parameter from
 * the OB3 safety module's DeviceParameters model. InitializePresenter caches that model before the
 * inherited initialization. TreatCurrentRequest sends "IsPS3FDT" and "IsOnline" to the inherited
 * GetInfoIdValue and every other GetInfoRqst to GetInfoIdValues.
 */
using GUIDeviceLibrary.SketchView;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Model;
using UIMessagesLibrary.UISpecificMessages;

namespace CommonSafetyPresenter.Settings
{
    public class SettingSafetyPanelBusinessPresenter : SketchViewBaseBusinessPresenter
    {
        private IModel _safetydeviceParametersModel;
        protected const string SafetyDeviceParametersModelPath = @"#DEV#Drive$DEV#OB3#DeviceModule.CD.ParameterModel";

        public override bool InitializePresenter(string Id)
        {
            ParametersManagerBrick safetyDevicepm = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + SafetyDeviceParametersModelPath);
            // The model is cached here and read on each IOMACHINE_MAPPING request rather than
            // looked up again.
            _safetydeviceParametersModel = safetyDevicepm.GetModel("DeviceParameters");
            return base.InitializePresenter(Id);
        }

        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            UiResponseMessage response = null;
            // SetInfoRqst, PerformActionRqst and unknown request types all get a null response.
            if (request is SetInfoRqst)
            {
            }
            else if (request is GetInfoRqst)
            {
                var getInfoRequest = (GetInfoRqst)request;
                if (getInfoRequest.InfoId == "IsPS3FDT" || getInfoRequest.InfoId == "IsOnline")
                {
                    response = GetInfoIdValue(getInfoRequest.InfoId);
                }
                else
                {
                       response = GetInfoIdValues(getInfoRequest.InfoId);
                }
             }
            else if (request is PerformActionRqst)
            {
            }
            return response;
        }

        #region Private methods
        private UiResponseMessage GetInfoIdValues(string infoId)
        {
            var response = new GetInfoRsp(panelId);
            // Any other id returns a GetInfoRsp with no InfoId or Value.
            if (infoId == "IOMACHINE_MAPPING")
            {
                // Stays "NOT_CONFIGURED" when the Value attribute is not an enumerable attribute.
                string str = "NOT_CONFIGURED";
                IExtendedAttribute param = _safetydeviceParametersModel.GetGroup("SafetyConfigParameters").GetParameter("SFTYA_PARAM_IOMACHINE_MAPPING").GetAttribute("Value");
                IEnumerableAttribute enumerableAttribute = param as IEnumerableAttribute;
                if (enumerableAttribute != null)
                {
                    // Turns the attribute's displayed value back into its enumeration code, so the
                    // panel gets the code rather than the display text.
                    str = enumerableAttribute.GetCodeValueFromDisplayedValue(param.AsDisplayedValue());
                }
                response.InfoId = infoId;
                response.Value = str;
            }

            return response;
        }
        #endregion
    }
}
