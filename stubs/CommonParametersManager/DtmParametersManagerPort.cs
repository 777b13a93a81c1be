// Stand-in for the common parameters manager's port interface that a drive's parameters manager port implements.
using System.Collections.Generic;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;

namespace CommonParametersManager
{
    /// <summary>What the parts ask of a drive's parameters manager beyond the plain port.</summary>
    public interface IDtmParametersManagerPort : IParametersManagerPort
    {
        bool Released { get; }
        List<string> GetEthernetAdvanceList { get; }
        List<string> GetOptionEthernetParametersList { get; }
        List<string> GetEthernetBasicList { get; }
        List<string> GetProfinetParametersList { get; }
        List<string> GetPumpProtectionList { get; }
        List<string> GetPumpFunctionsList { get; }
        List<string> GetSecurityParams { get; }
        List<string> GetEthernetDeviceParametersBasicList { get; }
        bool EnableConsistency();
        bool DisableConsistency();
        void DisableConfigurationUpdate(bool value);
        void UpdateParameters(List<string> listofParameters);
        bool IsMutableParameter(IAttribute attribute);
        string TransformRealValueToDisplayedValue(IAttribute relatedAttribute, string realValue);
        string TransformDisplayedValueToRealValue(IAttribute relatedAttribute, string displayedValue);
        string TransformDisplayedValueToRealValue(ICustomParameter deviceParameter, string attributeId, string displayedValue);
        string TransformRealValueToDisplayValue(ICustomParameter deviceParameter, string attributeId);
        string GetPercentageModeValueOfAttribute(ICustomParameter deviceParameter, string attributeId);
        string GetRawValueOfAttribute(ICustomParameter deviceParameter, string attributeId);
        string GetEditModeValueOfAttribute(ICustomParameter deviceParameter, string attributeId);
        void UpdateDeviceNameToEnvModel();
        void UpdateReadOnlyPropertyOfParameters();
        void UpdateGattingOffStatus();
        void UpdateSignValue();
        void UpdateServiceSparepartManagementStatus();
        void ResetToFactorySettings();
        void ExecuteEthernetFCS();
        void ExecuteAdvancedEthernetFCS();
        void CustomizeOemFactorySettings();
        void CustomizeZallanexFactorySettings();
        void ExecuteOemFactorySettings();
        void CopyConfiguration(string targetConfName);
        void CopyConfiguration(string sourceAttribute, string targetAttribute, IConfiguration sourceConf, IConfiguration targetConf);
        void RestoreConfiguration(string sourceConfName);
        void UpdateMultiConfigStatus(string multiConf);
        void ClearMyMenuGroup();
        void ClearVisibilityList();
        void UpdateContinueLockModeStatus();
        uint GetParameterNumberOfDecimal(string mnemo);
        void UpdatePresetParameter();
        bool IsSavedProject();
        void ChangeGridColumnHeaderName(string columnName, string confName);
        void UpdateGridColumnHeaderFromTheModel(string columnName);
        List<string> GetListOfMonitoredParameters();
        string GetDiagnosticsFilePath();
        string GetParameterUnitId(IParameter parameter);
    }
}
