// Stand-in for the common DTM component's handler manager and the handlers a drive's parameters manager derives from.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ArchitectureLayer.Architecture;
using CommonDtmInterfaces;
using CommonDtmInterfaces.CommonInterfaces;
using CommonDtmShared.ParameterList;
using CommonParameterTemplates;
using CommonParametersManager;
using ParametersManager.Architecture;
using ParametersManager.Tools;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev.Architecture;

namespace CommonDtmComponent
{
    /// <summary>A handler of a parameters manager: it works through the handler manager.</summary>
    public abstract class DtmHandler : IHandler
    {
        protected DtmHandler(IBaseHandlerManager baseHandlerManager)
        {
            BaseHandlerManager = baseHandlerManager;
        }

        protected IBaseHandlerManager BaseHandlerManager { get; private set; }

        public virtual void InitializeHandler()
        {
        }
    }

    /// <summary>
    /// The handler manager of a drive's parameters manager: the elements the handlers work on (the brick, its
    /// current configuration, the system device and its parameters managers) and the handlers, which the drive's
    /// manager creates; the value and consistency handlers are the common ones.
    /// </summary>
    public abstract class BaseHandlerManagerV2 : IBaseHandlerManagerV2, IHandler, IBaseHandler
    {
        private const string CurrentConfigurationId = "RAM";
        private readonly IDtmParameterManagerBrick pmBrick;
        private IDtmParameterValueHandler parameterValueHandler;
        private IGpConsistencyHandler gpConsistencyHandler;

        protected BaseHandlerManagerV2(IDtmParameterManagerBrick pmBrick)
        {
            this.pmBrick = pmBrick;
        }

        public IKernel KernelInstance
        {
            get { return pmBrick.Kernel; }
        }

        public abstract IDtmInterpreter DtmInterpreter { get; }
        public abstract IDtmParameterHandler DtmParameterHandler { get; }
        public abstract IDtmIdentificationParameterHandler DtmIdentificationParameterHandler { get; }
        public abstract IDtmParameterVisibilityHandler DtmParameterVisibilityHandler { get; }
        public abstract IDtmParameterDisplayValueHandler DtmParameterDisplayValueHandler { get; }
        public abstract IDtmMonitoringParameterHandler DtmMonitoringParameterHandler { get; }
        public abstract IDtmMonitoringParameterHandlerV2 DtmMonitoringParameterHandlerV2 { get; }
        public abstract IDtmTopologyHandler DtmTopologyHandler { get; }
        public abstract IDtmFactorySettingHandler DtmFactorySettingHandler { get; }
        public abstract IDtmSecurityParameterHandler DtmSecurityParameterHandler { get; }
        public abstract IDtmGatingOffStatusHandler DtmGatingOffStatusHandler { get; }
        public abstract IHandler DtmSelectedNodeNotificationHandler { get; }

        public virtual IDtmParameterValueHandler DtmParameterValueHandler
        {
            get { return parameterValueHandler ?? (parameterValueHandler = new DtmParameterValueHandler(this)); }
        }

        public virtual IGpConsistencyHandler GpConsistencyHandler
        {
            get { return gpConsistencyHandler ?? (gpConsistencyHandler = new GpConsistencyHandler(this)); }
        }

        /// <summary>Creates the handlers and initializes each of them.</summary>
        public virtual void InitializeHandler()
        {
            object[] handlers =
            {
                DtmParameterHandler, DtmParameterValueHandler, DtmIdentificationParameterHandler, DtmParameterVisibilityHandler,
                DtmParameterDisplayValueHandler, DtmMonitoringParameterHandler, DtmMonitoringParameterHandlerV2, DtmTopologyHandler,
                DtmFactorySettingHandler, DtmSecurityParameterHandler, DtmGatingOffStatusHandler, DtmSelectedNodeNotificationHandler
            };
            foreach (IHandler handler in handlers.OfType<IHandler>())
            {
                handler.InitializeHandler();
            }
        }

        public ParametersManagerBrick GetParametersManagerBrick()
        {
            return pmBrick as ParametersManagerBrick;
        }

        /// <summary>The configuration the user edits: the RAM configuration of the transactional model.</summary>
        public IConfiguration GetCurrentConfiguration()
        {
            return GetParametersManagerBrick()?.GetModel(pmBrick.TransactionalParameterModelId)?.GetConfiguration(CurrentConfigurationId);
        }

        public ISystemDevice GetSystemDevice()
        {
            return KernelInstance.ElementsProvider.GetElements<SystemDeviceBrick>().FirstOrDefault();
        }

        /// <summary>The system device's extra data (the Environment model).</summary>
        public IParametersManagerPort GetExtraDataParameterManagerPort()
        {
            return (GetSystemDevice() as IDeviceBrick)?.ExtraDataParametersManager;
        }

        /// <summary>The system device's parameters (the Topology model).</summary>
        public IParametersManagerPort GetSystemDeviceParameterManagerPort()
        {
            return (GetSystemDevice() as IDeviceBrick)?.ParametersManager;
        }

        /// <summary>The device whose parameters manager this is.</summary>
        public DeviceBrick GetDtmDeviceBrick()
        {
            IParametersManagerPort port = GetParametersManagerBrick()?.parameterManagerPort;
            return KernelInstance.ElementsProvider.GetElements<DeviceBrick>().FirstOrDefault(d => port != null && d.ParametersManager == port);
        }

        /// <summary>The extra data brick of the device.</summary>
        public ParametersManagerBrick GetExtraDataPmBrick()
        {
            return (GetDtmDeviceBrick()?.ExtraDataParametersManager as ParametersManagerPort)?.Brick;
        }
    }

    /// <summary>Values of the parameters, read from the interpreter or from the model.</summary>
    public class DtmParameterValueHandler : DtmHandler, IDtmParameterValueHandler
    {
        public DtmParameterValueHandler(IBaseHandlerManager baseHandlerManager)
            : base(baseHandlerManager)
        {
            DicoParamMnemoByAttribute = new Dictionary<IAttribute, string>();
        }

        /// <summary>The parameter name of each indexed value attribute.</summary>
        public Dictionary<IAttribute, string> DicoParamMnemoByAttribute { get; private set; }

        /// <summary>The interpreter's current value, else the value in the current configuration.</summary>
        public long GetCurrentValue(string mnemo)
        {
            DtmParameter info = BaseHandlerManager.DtmInterpreter.GetParameterInfo(mnemo);
            if (info != null) return info.CurrentValue;
            IParameter parameter = BaseHandlerManager.GetCurrentConfiguration()?.GetParameter(mnemo);
            return GetValueFromModel(mnemo, parameter?.GetAttribute("Value"));
        }

        /// <summary>The number the attribute holds (an enumeration's number, not its code); 0 when there is none.</summary>
        public long GetValueFromModel(string mnemo, IAttribute attribute)
        {
            long value;
            object stored = attribute?.AsObject();
            return stored != null && long.TryParse(Attribute.Format(stored), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        /// <summary>The interpreter's factory value; 0 for a parameter it does not know.</summary>
        public long GetFactoryValue(string mnemo)
        {
            DtmParameter info = BaseHandlerManager.DtmInterpreter.GetParameterInfo(mnemo);
            return info != null ? info.DefaultValue : 0;
        }
    }

    /// <summary>Switches the interpreter's consistency through the drive's parameters manager port.</summary>
    public class GpConsistencyHandler : DtmHandler, IGpConsistencyHandler
    {
        public GpConsistencyHandler(IBaseHandlerManager baseHandlerManager)
            : base(baseHandlerManager)
        {
        }

        public bool IsGpConsistencyEnable { get; set; }

        public bool EnableConsistency()
        {
            return Port()?.EnableConsistency() ?? false;
        }

        public bool DisableConsistency()
        {
            return Port()?.DisableConsistency() ?? false;
        }

        private IDtmParametersManagerPort Port()
        {
            return BaseHandlerManager.GetParametersManagerBrick()?.parameterManagerPort as IDtmParametersManagerPort;
        }
    }

    /// <summary>The monitored parameters: those of the monitoring groups of the drive's model.</summary>
    public abstract class DtmMonitoringParameterHandlerV2 : DtmHandler, IDtmMonitoringParameterHandlerV2
    {
        protected DtmMonitoringParameterHandlerV2(IBaseHandlerManager baseHandlerManager)
            : base(baseHandlerManager)
        {
            ListOfIOGroupParameters = new List<string>();
        }

        public abstract List<string> MonitoringParameterGroups { get; }
        public abstract string MonitoringParametersForDisplayTab { get; }
        public abstract List<string> ListOfMonitoredSettingsParameters { get; }
        public abstract List<string> ListOfIOGroups { get; }

        /// <summary>The parameters of the input/output groups, filled by the parameters manager.</summary>
        public List<string> ListOfIOGroupParameters { get; private set; }

        /// <summary>The ids of the parameters of the monitoring groups of the drive's model.</summary>
        public List<string> GetMonitoredParameters()
        {
            IModel model = BaseHandlerManager.GetCurrentConfiguration()?.Parent as IModel;
            return MonitoringParameterGroups.Select(id => model?.GetGroup(id)).Where(g => g != null)
                                            .SelectMany(g => g.GetParameters()).Select(p => p.Id).Distinct().ToList();
        }
    }
}

namespace CommonDtmComponent.CommonDtmParameterManager
{
    /// <summary>The parameters' interpreter and the indexes of the parameters by name.</summary>
    public abstract class DtmParameterHandler : DtmHandler, IDtmParameterHandler
    {
        protected DtmParameterHandler(IBaseHandlerManager baseHandlerManager)
            : base(baseHandlerManager)
        {
            DicoParamByMnemo = new Dictionary<string, IParameter>();
        }

        public Dictionary<string, IParameter> DicoParamByMnemo { get; private set; }

        public abstract bool InstantiateGp(string gpDllPath);
        public abstract void InitializeParameters();
        public abstract void ResetAnyPersistedAttributes();
        public abstract void ResetReadOnlyPropertyOfParameters();
    }

    /// <summary>The enumerations whose value is shown as a number.</summary>
    public class DtmParameterDisplayValueHandler : DtmHandler, IDtmParameterDisplayValueHandler
    {
        public DtmParameterDisplayValueHandler(IBaseHandlerManager baseHandlerManager)
            : base(baseHandlerManager)
        {
        }

        public virtual List<string> EnumParamtersWithNumericDisplay
        {
            get { return new List<string>(); }
        }
    }
}

namespace CommonDtmComponent.DtmOperations
{
    /// <summary>Reacts to the topology the frame applied.</summary>
    public abstract class DtmTopologyHandler : DtmHandler, IDtmTopologyHandler
    {
        protected DtmTopologyHandler(IBaseHandlerManager baseHandlerManager)
            : base(baseHandlerManager)
        {
        }

        public abstract void OnTopologyApplied();
    }

    /// <summary>
    /// The drive's identification in the system device's Topology model: the identified drive
    /// (System_New|Drive_New) and the one the project holds (System_Current|Drive_Current).
    /// </summary>
    public abstract class DtmIdentificationParameterHandler : DtmHandler, IDtmIdentificationParameterHandler
    {
        protected DtmIdentificationParameterHandler(IBaseHandlerManager baseHandlerManager)
            : base(baseHandlerManager)
        {
        }

        public abstract void UpdateIdentificationParameters(bool onlyReferenceChanged = false);

        /// <summary>An identification value of the identified drive, e.g. "Drive_O1CT"; 0 when it is missing.</summary>
        public ushort GetValue(string identificationId)
        {
            return Read("System_New", "Drive_New", identificationId);
        }

        /// <summary>An identification value that the project holds; 0 when it is missing.</summary>
        public ushort GetCurrentIdentificationValue(string identificationId)
        {
            return Read("System_Current", "Drive_Current", identificationId);
        }

        /// <summary>The communication frame is not described by the model here: nothing depends on the option card.</summary>
        public virtual void SetCommunicationFrameSize(IAttribute optionCardAttribute)
        {
        }

        private ushort Read(string system, string drive, string identificationId)
        {
            IAttribute attribute = BaseHandlerManager.GetSystemDeviceParameterManagerPort()?.GetAttribute(
                "MDL#Topology|CFG#" + system + "|CFG#" + drive + "|PRM#Drive_Identification|ATB#" + identificationId);
            ushort value;
            return attribute != null && ushort.TryParse(attribute.AsString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : (ushort)0;
        }
    }

    /// <summary>Factory settings of the current configuration.</summary>
    public abstract class DtmFactorySettingHandler : DtmHandler, IDtmFactorySettingHandler
    {
        protected DtmFactorySettingHandler(IBaseHandlerManager baseHandlerManager)
            : base(baseHandlerManager)
        {
        }

        public abstract string CustomProfile { get; }
        public abstract string AssemblyProfile { get; }
        public abstract int NameArraySize { get; }
        public abstract void ResetToFactorySettings();
        public abstract void ExecuteAdvancedEthernetFCS();

        /// <summary>The OEM factory values (OemConf0Value) become the values of the current configuration.</summary>
        public virtual void ExecuteOemFactorySettings()
        {
            var copier = new ParametersManagerElementCopier();
            copier.AddAttributeToCopy("OemConf0Value", "Value");
            copier.CopyConfiguration(BaseHandlerManager.GetCurrentConfiguration(), BaseHandlerManager.GetCurrentConfiguration());
        }
    }

    /// <summary>Access rights of parameters: the drive adds nothing of its own.</summary>
    public class DtmSecurityParameterHandler : DtmHandler, IDtmSecurityParameterHandler
    {
        public DtmSecurityParameterHandler(IBaseHandlerManager baseHandlerManager)
            : base(baseHandlerManager)
        {
        }
    }

    /// <summary>The read-only state while the motor runs: the parameters manager applies it itself.</summary>
    public class DtmGatingOffStatusHandler : DtmHandler, IDtmGatingOffStatusHandler
    {
        public DtmGatingOffStatusHandler(IBaseHandlerManager baseHandlerManager)
            : base(baseHandlerManager)
        {
        }
    }

    /// <summary>
    /// The parameters whose visibility is managed, by their drive name, and the visibility mode; the interpreter
    /// tells which parameters' visibility changed.
    /// </summary>
    public class DtmParameterVisibilityHandler : DtmHandler, IDtmParameterVisibilityHandler
    {
        public DtmParameterVisibilityHandler(IBaseHandlerManager baseHandlerManager)
            : base(baseHandlerManager)
        {
            ParameterByParamHmiId = new Dictionary<string, IParameter>();
        }

        public virtual List<string> MonitoringParametersGroups
        {
            get { return new List<string>(); }
        }

        public Dictionary<string, IParameter> ParameterByParamHmiId { get; private set; }

        /// <summary>Whether hidden parameters are left out of the views.</summary>
        public bool VisibilityModeOn { get; private set; }

        public void InitializeParameterForVisibilityMgmt(DeviceParameter parameter)
        {
            if (parameter != null) ParameterByParamHmiId[parameter.Mnemo] = parameter;
        }

        /// <summary>The views read each parameter's Hidden attribute: nothing is kept here to recompute.</summary>
        public void UpdateParametersVisibility(object sender, List<string> mnemos)
        {
        }

        public void RefreshParameterVisibilityState(bool visibilityModeOn)
        {
            VisibilityModeOn = visibilityModeOn;
        }

        public void RefreshParameterVisibilityState()
        {
            RefreshParameterVisibilityState(VisibilityModeOn);
        }
    }
}

namespace CommonDtmComponent.DeviceFunctionHandlers
{
    /// <summary>The handlers of the device's functions; the drive keeps the common set.</summary>
    public class BaseFunctionHandlerManager : IBaseFunctionHandlerManager
    {
        public BaseFunctionHandlerManager(IDtmParameterManagerBrick pmBrick)
        {
            ParametersManagerBrick = pmBrick;
        }

        protected IDtmParameterManagerBrick ParametersManagerBrick { get; private set; }

        public virtual void InitializeHandler()
        {
        }
    }
}

namespace CommonDtmComponent.Handlers
{
    /// <summary>Shows a notice when a node of the parameter list is selected, at most once when asked so.</summary>
    public abstract class SelectedNodeNotificationHandler : DtmHandler
    {
        protected SelectedNodeNotificationHandler(IBaseHandlerManager baseHandlerManager)
            : base(baseHandlerManager)
        {
        }

        protected abstract Dictionary<string, NodeNotificationMessageModel> MessageDictionary { get; }

        /// <summary>A notice is shown when it exists and was not shown yet, or may be shown again.</summary>
        protected virtual bool ShouldShowMessage(string nodeValue, NodeNotificationMessageModel messageModel)
        {
            return messageModel != null && !(messageModel.ShowMessageOnlyOnce && messageModel.IsMessageShown);
        }
    }
}
