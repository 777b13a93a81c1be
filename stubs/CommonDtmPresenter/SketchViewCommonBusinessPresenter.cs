// Stand-in for the common DTM presenters' sketch view business presenter: a sketch view's controls bound to the drive's parameters.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using CommonDtmShared.Common;
using CommonParameterTemplates;
using CommonParametersManager;
using GUIDeviceLibrary.SketchView;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using UIMessagesLibrary.UISpecificMessages;

namespace CommonDtmPresenter.Common
{
    /// <summary>
    /// The business side of a sketch view whose controls show parameters of the drive's DeviceParameters model (the
    /// RAM configuration unless InitializeLinkedConfiguration links another). The panel hands over its controls (SetInfo
    /// "SketchviewControlsInfo", which runs Initialize): each control gets its parameter's long label, displayed value
    /// (the engine's value with its unit), enumeration labels, limits and writability, and follows the parameter's Value,
    /// whose changes go to the panel as "SetControlValue" events; the topology's drive family goes along as the control
    /// value "DriveFamily". SetInfo "ControlValue" writes a control's value (WriteEditModeValue); when that leaves the
    /// value as it was, the panel is sent the value shown; GetInfo "SketchviewControlsInfo" gives the controls back; a PerformAction request goes to
    /// ExecuteAction.
    /// </summary>
    public partial class SketchViewCommonBusinessPresenter : SketchViewBaseBusinessPresenter
    {
        private const string DriveParameters = "#DEV#Drive#DeviceModule.CD.ParameterModel";
        private const string SystemParameters = "#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel";
        private const string DriveFamilyPath = "MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Family";
        private const string DriveFamily = "DriveFamily";

        private IParametersManagerPort devicePort;

        public SketchViewCommonBusinessPresenter()
        {
            SketchviewControlsInfo = new Dictionary<string, SketchviewControlInfo>();
        }

        /// <summary>The panel's controls by control id.</summary>
        public Dictionary<string, SketchviewControlInfo> SketchviewControlsInfo { get; private set; }

        /// <summary>The drive's DeviceParameters model.</summary>
        protected IModel DeviceModel { get; private set; }

        /// <summary>The configuration whose parameters the controls show.</summary>
        protected IConfiguration LinkedConfiguration { get; set; }

        public override bool InitializePresenter(string id)
        {
            bool initialized = base.InitializePresenter(id);
            var brick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + DriveParameters);
            devicePort = brick?.parameterManagerPort;
            DeviceModel = brick?.GetModel("DeviceParameters");
            return initialized && DeviceModel != null;
        }

        /// <summary>Takes the panel's controls, fills them from their parameters and follows their values.</summary>
        public virtual bool Initialize(Dictionary<string, SketchviewControlInfo> controlsInfo)
        {
            Linker.UnRegisterAllLinks();
            SketchviewControlsInfo = controlsInfo ?? new Dictionary<string, SketchviewControlInfo>();
            InitializeLinkedConfiguration();
            foreach (KeyValuePair<string, SketchviewControlInfo> control in SketchviewControlsInfo)
            {
                IAttribute value = GetAttributeOfParameterFromLinkedConf(control.Value.ParameterCode, "Value");
                if (value != null)
                {
                    FillControlInfo(control.Value, value);
                    Linker.RegisterLink(control.Key, value);
                }
            }
            IAttribute family = kernel.ElementsProvider.GetElement(kernel.DomainId + SystemParameters + "|" + DriveFamilyPath) as IAttribute;
            if (family != null)
            {
                SketchviewControlsInfo[DriveFamily] = new SketchviewControlInfo { Id = DriveFamily, Value = family.AsString() };
                Linker.RegisterLink(DriveFamily, family);
            }
            return true;
        }

        protected virtual void InitializeLinkedConfiguration()
        {
            LinkedConfiguration = DeviceModel?.GetConfiguration("RAM");
        }

        protected IAttribute GetAttributeOfParameterFromLinkedConf(string parameterId, string attributeId)
        {
            return string.IsNullOrEmpty(parameterId) ? null : LinkedConfiguration?.GetParameter(parameterId)?.GetAttribute(attributeId);
        }

        /// <summary>An attribute as the control shows it: an enumeration's label, else the engine's value and the parameter's unit.</summary>
        public virtual string GetDisplayModeValue(string parameterId, string attributeId)
        {
            IAttribute attribute = GetAttributeOfParameterFromLinkedConf(parameterId, attributeId);
            if (attribute == null) return string.Empty;
            if (attribute is IEnumerableAttribute) return attribute.AsDisplayedValue();
            string text = attribute.AsString();
            if (devicePort is IDtmParametersManagerPort dtmPort) text = dtmPort.TransformRealValueToDisplayedValue(attribute, text);
            string unit = (attribute.Parent as DeviceParameter)?.UnitLabel;
            return string.IsNullOrEmpty(unit) ? text : text + " " + unit;
        }

        /// <summary>
        /// Writes a control's value (an enumeration's label, or a displayed number whose unit is dropped and which the
        /// engine turns into the drive's value) when the control is writable or the write is forced; gives the value
        /// shown afterwards, null when the control has no parameter.
        /// </summary>
        public virtual object WriteEditModeValue(SketchviewControlInfo controlInfo, bool forceWrite, bool isWritable)
        {
            IAttribute value = GetAttributeOfParameterFromLinkedConf(controlInfo.ParameterCode, "Value");
            if (value == null) return null;
            if (isWritable || forceWrite)
            {
                string text = Convert.ToString(controlInfo.Value, CultureInfo.InvariantCulture);
                if (value is IEnumerableAttribute)
                {
                    value.ChangeFromDisplayedString(this, text, true);
                }
                else
                {
                    text = Utilities.GetValueWithoutUnit(text);
                    if (devicePort is IDtmParametersManagerPort dtmPort) text = dtmPort.TransformDisplayedValueToRealValue(value, text);
                    value.ChangeFromString(this, text, true);
                }
            }
            return GetDisplayModeValue(controlInfo.ParameterCode, "Value");
        }

        /// <summary>The limits the control shows: the device parameter's displayed minimum and maximum.</summary>
        protected virtual void GetParameterMinMaxValues(SketchviewControlInfo sketchviewControlInfo, DeviceParameter deviceParameter)
        {
            sketchviewControlInfo.MinValue = deviceParameter.DisplayedMinValue;
            sketchviewControlInfo.MaxValue = deviceParameter.DisplayedMaxValue;
        }

        /// <summary>A control's new value: kept in its control info and sent to the panel.</summary>
        protected void OnNotificationLinkedDataHasChanged(string controlId, object value)
        {
            SketchviewControlInfo controlInfo;
            if (controlId == null || !SketchviewControlsInfo.TryGetValue(controlId, out controlInfo)) return;
            controlInfo.Value = value;
            NotifyHMIEventOccured(new EventInfo(panelId) { InfoId = "SetControlValue", Value = controlInfo });
        }

        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            SketchviewControlInfo controlInfo;
            string controlId = objectId as string;
            if (controlId == null || !SketchviewControlsInfo.TryGetValue(controlId, out controlInfo)) return;
            OnNotificationLinkedDataHasChanged(controlId, controlInfo.ParameterCode != null
                ? GetDisplayModeValue(controlInfo.ParameterCode, "Value") : Convert.ToString(newValue, CultureInfo.InvariantCulture));
        }

        /// <summary>An action of the panel; none is known here.</summary>
        public virtual PerformActionRspExt ExecuteAction(string actionId, object arguments)
        {
            return new PerformActionRspExt(panelId) { ActionId = actionId, Success = false };
        }

        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            PerformActionRqst action = request as PerformActionRqst;
            return action != null ? ExecuteAction(action.ActionId, action.Arguments) : base.TreatCurrentRequest(request);
        }

        protected override UiResponseMessage GetInfoIdValue(string infoId)
        {
            if (infoId == "SketchviewControlsInfo")
            {
                return new GetInfoRsp(panelId) { InfoId = infoId, Value = SketchviewControlsInfo };
            }
            return base.GetInfoIdValue(infoId);
        }

        protected override UiResponseMessage SetInfoIdValue(string infoId, object newValue)
        {
            switch (infoId)
            {
                case "SketchviewControlsInfo":
                    return new SetInfoRsp(panelId) { InfoId = infoId, Success = Initialize(newValue as Dictionary<string, SketchviewControlInfo>) };
                case "ControlValue":
                    var controlInfo = newValue as SketchviewControlInfo;
                    IAttribute written = GetAttributeOfParameterFromLinkedConf(controlInfo?.ParameterCode, "Value");
                    object before = written?.AsObject();
                    object shown = controlInfo != null ? WriteEditModeValue(controlInfo, false, true) : null;
                    // A changed value reaches the panel through its link; a refused or unchanged one is sent back as shown.
                    if (shown != null && Equals(before, written?.AsObject())) OnNotificationLinkedDataHasChanged(controlInfo.Id, shown);
                    return new SetInfoRsp(panelId) { InfoId = infoId, Success = shown != null };
                default:
                    return base.SetInfoIdValue(infoId, newValue);
            }
        }

        private void FillControlInfo(SketchviewControlInfo controlInfo, IAttribute value)
        {
            var deviceParameter = value.Parent as DeviceParameter;
            controlInfo.LongLabel = (value.Parent as ParametersManager.Valorizations.Parameters.IParameter)?.GetAttribute("LongLabel")?.AsDisplayedValue();
            controlInfo.Value = GetDisplayModeValue(controlInfo.ParameterCode, "Value");
            controlInfo.ValueControlEnabled = deviceParameter == null || !deviceParameter.ReadOnly;
            controlInfo.ModifiedFs = (value as IExtendedAttribute)?.GetProperty("ModifiedFS")?.AsBoolean() ?? false;
            if (value is IEnumerableAttribute enumeration)
            {
                controlInfo.EnumItems = new Collection<string>(new List<string>(enumeration.PossibleValues.Values));
            }
            if (deviceParameter != null)
            {
                GetParameterMinMaxValues(controlInfo, deviceParameter);
            }
        }
    }
}
