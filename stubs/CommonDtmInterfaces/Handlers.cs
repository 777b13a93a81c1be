// Stand-in for the common DTM interfaces: the parameters manager's handler manager, its handlers and the drive's interpreter.
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using CommonParameterTemplates;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev.Architecture;

namespace CommonDtmInterfaces
{
    /// <summary>A part that is set up once its manager exists.</summary>
    public interface IHandler
    {
        void InitializeHandler();
    }

    /// <summary>A part that knows the device it serves.</summary>
    public interface IBaseHandler
    {
        DeviceBrick GetDtmDeviceBrick();
    }

    /// <summary>A parameters manager brick that works through a handler manager.</summary>
    public interface IDtmParameterManagerBrick
    {
        IKernel Kernel { get; }
        string TransactionalParameterModelId { get; }
        IBaseHandlerManager BaseHandlerManager { get; }
    }

    /// <summary>The handlers of a parameters manager brick and the elements they work on.</summary>
    public interface IBaseHandlerManager
    {
        IKernel KernelInstance { get; }
        ParametersManagerBrick GetParametersManagerBrick();
        IConfiguration GetCurrentConfiguration();
        IParametersManagerPort GetExtraDataParameterManagerPort();
        IParametersManagerPort GetSystemDeviceParameterManagerPort();
        ISystemDevice GetSystemDevice();
        ParametersManagerBrick GetExtraDataPmBrick();
        IDtmInterpreter DtmInterpreter { get; }
        IDtmParameterHandler DtmParameterHandler { get; }
        IDtmParameterValueHandler DtmParameterValueHandler { get; }
        IDtmIdentificationParameterHandler DtmIdentificationParameterHandler { get; }
        IDtmParameterVisibilityHandler DtmParameterVisibilityHandler { get; }
        IDtmParameterDisplayValueHandler DtmParameterDisplayValueHandler { get; }
        IDtmMonitoringParameterHandler DtmMonitoringParameterHandler { get; }
        IDtmTopologyHandler DtmTopologyHandler { get; }
        IDtmFactorySettingHandler DtmFactorySettingHandler { get; }
        IDtmSecurityParameterHandler DtmSecurityParameterHandler { get; }
        IDtmGatingOffStatusHandler DtmGatingOffStatusHandler { get; }
        IHandler DtmSelectedNodeNotificationHandler { get; }
        IGpConsistencyHandler GpConsistencyHandler { get; }
    }

    /// <summary>The device's function handlers.</summary>
    public interface IBaseFunctionHandlerManager : IHandler
    {
    }

    public interface IDtmParameterHandler
    {
        Dictionary<string, IParameter> DicoParamByMnemo { get; }
        bool InstantiateGp(string gpDllPath);
        void InitializeParameters();
        void ResetAnyPersistedAttributes();
        void ResetReadOnlyPropertyOfParameters();
    }

    public interface IDtmParameterValueHandler
    {
        Dictionary<IAttribute, string> DicoParamMnemoByAttribute { get; }
        long GetCurrentValue(string mnemo);
        long GetValueFromModel(string mnemo, IAttribute attribute);
        long GetFactoryValue(string mnemo);
    }

    public interface IDtmIdentificationParameterHandler
    {
        void UpdateIdentificationParameters(bool onlyReferenceChanged = false);
        ushort GetValue(string identificationId);
        ushort GetCurrentIdentificationValue(string identificationId);
        void SetCommunicationFrameSize(IAttribute optionCardAttribute);
    }

    public interface IDtmParameterVisibilityHandler
    {
        List<string> MonitoringParametersGroups { get; }
        Dictionary<string, IParameter> ParameterByParamHmiId { get; }
        void InitializeParameterForVisibilityMgmt(DeviceParameter parameter);
        void UpdateParametersVisibility(object sender, List<string> mnemos);
        void RefreshParameterVisibilityState(bool visibilityModeOn);
        void RefreshParameterVisibilityState();
    }

    public interface IDtmParameterDisplayValueHandler
    {
        List<string> EnumParamtersWithNumericDisplay { get; }
    }

    public interface IDtmMonitoringParameterHandler
    {
        List<string> MonitoringParameterGroups { get; }
        string MonitoringParametersForDisplayTab { get; }
        List<string> ListOfMonitoredSettingsParameters { get; }
        List<string> ListOfIOGroups { get; }
        List<string> GetMonitoredParameters();
    }

    public interface IDtmMonitoringParameterHandlerV2 : IDtmMonitoringParameterHandler
    {
        List<string> ListOfIOGroupParameters { get; }
    }

    public interface IDtmTopologyHandler
    {
        void OnTopologyApplied();
    }

    public interface IDtmFactorySettingHandler
    {
        string CustomProfile { get; }
        string AssemblyProfile { get; }
        int NameArraySize { get; }
        void ResetToFactorySettings();
        void ExecuteOemFactorySettings();
        void ExecuteAdvancedEthernetFCS();
    }

    public interface IDtmSecurityParameterHandler
    {
    }

    public interface IDtmGatingOffStatusHandler
    {
    }

    /// <summary>Switches the interpreter's consistency checks through the parameters manager.</summary>
    public interface IGpConsistencyHandler
    {
        bool IsGpConsistencyEnable { get; set; }
        bool EnableConsistency();
        bool DisableConsistency();
    }

    /// <summary>The drive's parameter engine as the common parts see it.</summary>
    public interface IDtmInterpreter
    {
        ICollection<string> ParameterMnemos { get; }
        DtmParameter GetParameterInfo(string mnemo);
        DtmParameter.EnumType GetParameterType(string mnemo);
        string GetParameterUnitId(string mnemo);
        Dictionary<string, int> GetParameterPossibleValues(string mnemo);
        bool SetParameterCurrentValue(string mnemo, long value);
        long TransformDisplayedValueToRealValue(string mnemo, string displayedValue);
        void SetMonitoredSettingsParameters(List<string> mnemos);
        void ResetToFactorySettings();
    }

    /// <summary>What the interpreter knows of one parameter.</summary>
    public class DtmParameter
    {
        public enum EnumType
        {
            NumericTyped,
            MultiTyped,
            EnumTyped,
            BitsTyped
        }

        public string Mnemo { get; set; }
        public long CurrentValue { get; set; }
        public long MinimumValue { get; set; }
        public long MaximumValue { get; set; }
        public long DefaultValue { get; set; }
    }
}

namespace CommonDtmInterfaces.CommonInterfaces
{
    /// <summary>The handler manager with the second monitoring handler.</summary>
    public interface IBaseHandlerManagerV2 : IBaseHandlerManager
    {
        IDtmMonitoringParameterHandlerV2 DtmMonitoringParameterHandlerV2 { get; }
    }
}
