// Stand-in for the operate panels' framework: the business presenter of an operate panel and the model of its controls.
using System.Collections.Generic;
using System.Linq;
using ArchitectureLayer.Architecture;
using GUIManager.Presenters;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using UIMessagesLibrary.UISpecificMessages;

namespace Operate.Model
{
    /// <summary>
    /// The business presenter of an operate panel: it creates its model (InitializeBusinessModel) and initializes it,
    /// passes linked changes to it, and answers the panel's GetInfo "SettingParameters", "MotorSettingParameters",
    /// "MonitoringParameters" and "IOParameters" with the model's controls.
    /// </summary>
    public abstract partial class BusinessPresenter : BaseBusinessPresenter
    {
        public BusinessModel Model { get; private set; }

        public abstract BusinessModel InitializeBusinessModel();

        public override bool InitializePresenter(string id)
        {
            base.InitializePresenter(id);
            Model = InitializeBusinessModel();
            Model?.Initialize();
            return Model != null;
        }

        public override bool ReleasePresenter()
        {
            Model?.UnlinkAllParameterNotifications();
            return base.ReleasePresenter();
        }

        public void UnRegisterLink(string linkId)
        {
            Linker.UnRegisterLink(linkId);
        }

        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            Model?.NotificationLinkedDataHasChanged(objectId, newValue);
        }

        /// <summary>Pushes an information to the panel.</summary>
        public void SendInfoToHMI(string infoId, object value)
        {
            NotifyHMIEventOccured(new EventInfo(panelId) { InfoId = infoId, Value = value });
        }

        protected override UiResponseMessage GetInfoIdValue(string infoId)
        {
            object value;
            switch (infoId)
            {
                case "SettingParameters": value = Model?.CurrentSettingsParameters?.Values.ToList(); break;
                case "MotorSettingParameters": value = Model?.CurrentMotorSettingsParameters?.Values.ToList(); break;
                case "MonitoringParameters": value = Model?.CurrentMonitoringParameters?.Values.ToList(); break;
                case "IOParameters": value = Model?.CurrentIOParameters?.Values.ToList(); break;
                default: return base.GetInfoIdValue(infoId);
            }
            return new GetInfoRsp(panelId) { InfoId = infoId, Value = value };
        }
    }

    /// <summary>
    /// The model of an operate panel: the settings, motor settings, monitored values and I/O terminals it shows, each a
    /// control info keyed by its control id ("Setting_ACC", "Monitoring_RFR", "InputOutputTerminal_LI1"), taken from the
    /// drive's DeviceParameters model (its RAM configuration and its Operate* groups). Initialize reads the model, then
    /// each kind of control; a change of a control's parameter refreshes its info and sends it to the panel
    /// ("SetControlValue").
    /// </summary>
    public abstract partial class BusinessModel
    {
        private const string DriveParameters = "#DEV#Drive#DeviceModule.CD.ParameterModel";
        private const string SystemExtraData = "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|";
        private const string SynchronizedPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
        private const string MotorRunningPath = "MDL#Environment|CFG#DeviceStates|PRM#MotorRunning|ATB#value";

        protected BusinessModel(BusinessPresenter businessPresenter)
        {
            BusinessPresenter = businessPresenter;
        }

        public BusinessPresenter BusinessPresenter { get; private set; }

        protected IModel DeviceModel { get; set; }

        protected IConfiguration RamConfiguration { get; set; }

        protected List<IParameter> supportedIOParamList;

        protected IList<string> SupportedIOAnalogParamIds { get; set; }

        protected List<IParameter> SupportedSettingParamList { get; set; }

        protected List<IParameter> SupportedMotorSettingParamList { get; set; }

        protected List<IParameter> SupportedMonitoringParamList { get; set; }

        public Dictionary<string, SettingParamControlInfo> CurrentSettingsParameters { get; protected set; }

        public Dictionary<string, SettingParamControlInfo> CurrentMotorSettingsParameters { get; protected set; }

        public Dictionary<string, MonitoringParamControlInfo> CurrentMonitoringParameters { get; protected set; }

        public Dictionary<string, IOParamControlInfo> CurrentIOParameters { get; protected set; }

        protected virtual string SupportedSettingsGroupName
        {
            get { return "OperateSettingsSupportedParameters"; }
        }

        protected virtual string SupportedMonitoringGroupName
        {
            get { return "OperateMonitoringSupportedParameters"; }
        }

        protected abstract string SupportedMotorSettingsGroupName { get; }

        protected abstract string SupportedMonitoringPercentageModeParameters { get; }

        /// <summary>The DTM is online: the system's Synchronized state is "YES".</summary>
        protected bool Online
        {
            get { return SystemState(SynchronizedPath)?.AsString() == "YES"; }
        }

        public virtual void Initialize()
        {
            InitializeModel();
            InitializeSettingParameters();
            InitializeMotorSettingParameters();
            InitializeMonitoringParameters();
            InitializeIOParameters();
        }

        /// <summary>Finds the drive's DeviceParameters model and its RAM configuration.</summary>
        protected virtual void InitializeModel()
        {
            IKernel kernel = BusinessPresenter.Kernel;
            DeviceModel = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + DriveParameters)?.GetModel("DeviceParameters");
            RamConfiguration = DeviceModel?.GetConfiguration("RAM");
        }

        protected abstract void InitializeSettingParameters();

        protected abstract void InitializeMotorSettingParameters();

        protected abstract void InitializeMonitoringParameters();

        protected abstract void InitializeIOParameters();

        protected abstract string AddSettingParameter(string parameterId);

        protected abstract string AddMotorSettingParameter(string parameterId);

        protected abstract string AddMonitoringParameter(string parameterId);

        protected abstract string AddIOParameter(string parameterId);

        protected abstract bool UpdateSettingParameterInfo(string controlId);

        protected abstract bool UpdateMotorSettingParameterInfo(string controlId);

        protected abstract bool UpdateIOParameterInfo(string controlId);

        protected abstract IParameter GetParameterFromRAM(string parameterId);

        public abstract void SynchronizePercentageModeParametersGroup(IList<MonitoringParamControlInfo> iList);

        public abstract void PersistParameterForPercentageUnit(MonitoringParamControlInfo controlInfo);

        public abstract void UnlinkMonitoringParameterNotifications(string controlId);

        public abstract void UnlinkSettingParameterNotifications(string controlId);

        public abstract void UnlinkMotorSettingParameterNotifications(string controlId);

        public abstract void UnlinkAllMotorSettingsParameterNotifications();

        public abstract void UnlinkAllSettingsParameterNotifications();

        public abstract void UnlinkAllMonitoringParameterNotifications();

        public virtual void UnlinkAllParameterNotifications()
        {
            UnlinkAllSettingsParameterNotifications();
            UnlinkAllMotorSettingsParameterNotifications();
            UnlinkAllMonitoringParameterNotifications();
        }

        /// <summary>A linked change: the control id names the control ("…_Range", "…_ReadOnly" for those links).</summary>
        public virtual void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
        }

        /// <summary>A value whose parameter has a unit may be shown in another unit.</summary>
        public virtual bool IsUnitChangeSupported(IAttribute valueAttribute)
        {
            return !string.IsNullOrEmpty((valueAttribute?.Parent as IParameter)?.GetAttributeValue("UnitLabel"));
        }

        protected IAttribute GetAttributeOfParameterFromRAM(string parameterId, string attributeId)
        {
            return GetParameterFromRAM(parameterId)?.GetAttribute(attributeId);
        }

        /// <summary>The attribute's value as text; empty when the parameter or attribute is missing.</summary>
        protected string GetAttributeValueOfParameterFromRAM(string parameterId, string attributeId)
        {
            return GetAttributeOfParameterFromRAM(parameterId, attributeId)?.AsString() ?? string.Empty;
        }

        /// <summary>The ids of the parameters of a group of the device model (none when it has no such group).</summary>
        protected IList<string> GetGroupParametersMnemo(string groupId)
        {
            IGroup group = DeviceModel?.GetGroup(groupId);
            return group != null ? group.GetParameters().Select(p => p.Id).ToList() : new List<string>();
        }

        protected void RegisterLinker(string linkId, IAttribute attribute)
        {
            BusinessPresenter.Linker.RegisterLink(linkId, attribute);
        }

        protected void RegisterLinker(string linkId, string elementPath)
        {
            BusinessPresenter.Linker.RegisterLink(linkId, elementPath);
        }

        /// <summary>Tells the frame that the panel's parameters changed.</summary>
        protected void NotifyToFDTOnParameterChanged()
        {
            BusinessPresenter.Kernel.ServicesManager.NotifyEvent("OnParameterChanged", BusinessPresenter.GetType().Name);
        }

        /// <summary>The labels the value may take.</summary>
        protected IList<string> GetPossibleValues(IAttribute attribute)
        {
            return (attribute as Attribute)?.GetPossibleDisplayedValues() ?? new List<string>();
        }

        /// <summary>The value as shown (decimals and unit), from the parameters manager services; empty when it gives none.</summary>
        protected string GetDisplayModeValue(IAttribute attribute)
        {
            object[] values = attribute == null ? null : BusinessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                "ParametersManagerServices", new object[] { ParametersManager.Services.PMServicesType.DISPLAY_MODE, attribute });
            return values != null && values.Length > 0 && values[0] != null ? values[0].ToString() : string.Empty;
        }

        /// <summary>Gating off has happened: the motor is running, the power stage is on.</summary>
        protected bool GatingOffHappened()
        {
            return SystemState(MotorRunningPath)?.AsBoolean() ?? false;
        }

        protected void SendInfoToHMI(string infoId, object value)
        {
            BusinessPresenter.SendInfoToHMI(infoId, value);
        }

        /// <summary>Sends the I/O terminals, in their order, to the panel.</summary>
        protected void UpdateIOControls()
        {
            SendInfoToHMI("UpdateIOControls", CurrentIOParameters?.Values.ToList());
        }

        protected void NotifyHmiToPopulateSettingsControls()
        {
            SendInfoToHMI("PopulateSettingsControls", CurrentSettingsParameters?.Values.ToList());
        }

        protected void NotifyHmiToPopulateMonitoringControls()
        {
            SendInfoToHMI("PopulateMonitoringControls", CurrentMonitoringParameters?.Values.ToList());
        }

        protected void UpdateOnSettingRangeChange(string controlId)
        {
            Refresh(CurrentSettingsParameters, Strip(controlId, "_Range"), UpdateSettingParameterInfo);
        }

        protected void UpdateOnSettingReadOnlyChanged(string controlId)
        {
            Refresh(CurrentSettingsParameters, Strip(controlId, "_ReadOnly"), UpdateSettingParameterInfo);
        }

        protected void UpdateOnSettingParameterValueChange(string controlId)
        {
            Refresh(CurrentSettingsParameters, controlId, UpdateSettingParameterInfo);
        }

        protected void UpdateOnMotorSettingRangeChange(string controlId)
        {
            Refresh(CurrentMotorSettingsParameters, Strip(controlId, "_Range"), UpdateMotorSettingParameterInfo);
        }

        protected void UpdateOnMotorSettingReadOnlyChanged(string controlId)
        {
            Refresh(CurrentMotorSettingsParameters, Strip(controlId, "_ReadOnly"), UpdateMotorSettingParameterInfo);
        }

        protected void UpdateOnMotorSettingParameterValueChange(string controlId)
        {
            Refresh(CurrentMotorSettingsParameters, controlId, UpdateMotorSettingParameterInfo);
        }

        protected void UpdateOnMonitoringParameterValueChange(string controlId)
        {
            Refresh(CurrentMonitoringParameters, controlId, UpdateMonitoringParameterInfo);
        }

        protected virtual void UpdateOnIOParameterValueChange(string controlId)
        {
        }

        /// <summary>The monitored value as shown, from the RAM configuration.</summary>
        protected bool UpdateMonitoringParameterInfo(string controlId)
        {
            MonitoringParamControlInfo info;
            IAttribute value;
            if (controlId == null || CurrentMonitoringParameters == null || !CurrentMonitoringParameters.TryGetValue(controlId, out info)
                || (value = GetAttributeOfParameterFromRAM(info.Code, "Value")) == null)
            {
                return false;
            }
            info.Value = GetDisplayModeValue(value);
            return true;
        }

        protected void UpdateOnGroupModifiedStateChange(string groupId, bool modified)
        {
            SendInfoToHMI("GroupModifiedStateChange", new object[] { groupId, modified });
        }

        protected void InsertSubGroup(string groupId, string subGroupId)
        {
            IGroup subGroup = DeviceModel?.GetGroup(subGroupId);
            if (subGroup != null) DeviceModel.GetGroup(groupId)?.AddSubGroup(subGroup);
        }

        protected void RemoveSubGroup(string groupId, string subGroupId)
        {
            DeviceModel?.GetGroup(groupId)?.RemoveSubGroup(subGroupId);
        }

        protected void RemoveParameterFromGroup(IParameter parameter, string groupId)
        {
            DeviceModel?.GetGroup(groupId)?.RemoveParameter(parameter.Id);
        }

        protected void RemoveParameterFromCurrentSettingsDictionary(string parameterId)
        {
            string controlId = "Setting_" + parameterId;
            if (CurrentSettingsParameters != null && CurrentSettingsParameters.Remove(controlId))
            {
                BusinessPresenter.UnRegisterLink(controlId);
                BusinessPresenter.UnRegisterLink(controlId + "_Range");
                BusinessPresenter.UnRegisterLink(controlId + "_ReadOnly");
                BusinessPresenter.UnRegisterLink(controlId + "_ModifiedCv");
            }
        }

        protected void RemoveParameterFromCurrentMonitoringDictionary(string parameterId)
        {
            string controlId = "Monitoring_" + parameterId;
            if (CurrentMonitoringParameters != null && CurrentMonitoringParameters.Remove(controlId))
            {
                BusinessPresenter.UnRegisterLink(controlId);
            }
        }

        private void Refresh<T>(Dictionary<string, T> controls, string controlId, System.Func<string, bool> update) where T : ParamControlInfo
        {
            T info;
            if (controlId != null && controls != null && controls.TryGetValue(controlId, out info) && update(controlId))
            {
                SendInfoToHMI("SetControlValue", info);
            }
        }

        private static string Strip(string controlId, string suffix)
        {
            return controlId.EndsWith(suffix) ? controlId.Substring(0, controlId.Length - suffix.Length) : controlId;
        }

        private IAttribute SystemState(string path)
        {
            IKernel kernel = BusinessPresenter.Kernel;
            return kernel.ElementsProvider.GetElement(kernel.DomainId + SystemExtraData + path) as IAttribute;
        }
    }
}
