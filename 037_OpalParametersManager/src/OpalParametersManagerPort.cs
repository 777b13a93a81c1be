using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using CommonParametersManager;
using OpalInterpreter;
using ParametersManager.Architecture;
using Valorizations = ParametersManager.Valorizations;
using Attributes = ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations;
using CommonDtmComponent.CommonDtmParameterManager;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;

namespace OpalParametersManager
{
    /// <summary>
    /// Provide the Parameters Manager services for the DTM design and for the DTM validation at runtime (using Gui or CT request mechanisms)
    /// </summary>
    public class OpalParametersManagerPort : ParametersManagerPort, IDtmParametersManagerPort
    {
        #region " Internal construction and configuration "

        /// <summary>
        /// Constructor for instantiation dynamically by generic software parts (e.g. FDT Container).
        /// </summary>
        /// <param name="myParametersManagerBrick">The parent component.</param>
        /// <param name="myPortOwner">The element owning this port.</param>
        public OpalParametersManagerPort(ParametersManagerBrick myParametersManagerBrick, IArchitectureElement myPortOwner)
            : base(myParametersManagerBrick, myPortOwner)
        {
            // The as-cast leaves _opalPmBrick null when the brick passed in is not an
            // OpalParametersManagerBrick. The base constructor still receives the brick either
            // way, so construction succeeds and the mismatch only shows up later, when a member
            // dereferences the field.
            _opalPmBrick = myParametersManagerBrick as OpalParametersManagerBrick;
        }

        #endregion " Internal construction and configuration "

        /// <summary>
        /// Set only in the constructor. Every member here forwards through this one reference, so
        /// all of them act on the same brick instance.
        /// </summary>
        private OpalParametersManagerBrick _opalPmBrick;

        #region " IDtmParametersManagerPort Implementation "

        public void UpdateSignValue()
        {
            _opalPmBrick.UpdateSignValue();
        }

        public void UpdateServiceSparepartManagementStatus()
        {
            _opalPmBrick.UpdateServiceSparepartManagementStatus();
        }

        public void DisableConfigurationUpdate(bool value)
        {
            // This is the only member that tolerates a null brick. With a non-Opal brick the call
            // is silently ignored, while every other member dereferences the field directly.
            if (_opalPmBrick != null)
            {
                _opalPmBrick.DisableConfigurationUpdate(value);
            }
        }

        /// <summary>
        /// Returns the brick's result unchanged. Any pairing with EnableConsistency is kept by the
        /// brick, not by this port.
        /// </summary>
        public bool DisableConsistency()
        {
            return _opalPmBrick.DisableConsistency();
        }

        public IOpalInterpreter ActiveInterpreter
        {
            get
            {
                // ActiveGP is read on every access rather than cached, so callers always get the
                // interpreter of whatever ActiveGP holds at that moment.
                return _opalPmBrick.ActiveGP.ps3Interpreter;
            }
        }

        /// <summary>
        /// Same as DisableConsistency: the brick's result is passed back as is.
        /// </summary>
        public bool EnableConsistency()
        {
            return _opalPmBrick.EnableConsistency();
        }

        /// <summary>
        /// Is true if the Device has been released at least once.
        /// </summary>
        public bool Released
        {
            get { return _opalPmBrick.Released; }
        }

        public List<string> GetEthernetAdvanceList
        {
            get { return _opalPmBrick.GetEthernetAdvanceList; }
        }

        public List<string> GetOptionEthernetParametersList
        {
            get { return _opalPmBrick.GetOptionEthernetParametersList; }
        }

        public List<string> GetEthernetBasicList
        {
            get { return _opalPmBrick.GetEthernetBasicList; }
        }

        public List<string> GetProfinetParametersList
        {
            get { return _opalPmBrick.GetProfinetParametersList; }
        }

        public List<string> GetPumpProtectionList
        {
            get { return _opalPmBrick.GetPumpProtectionList; }
        }

        public List<string> GetPumpFunctionsList
        {
            get { return _opalPmBrick.GetPumpFunctionsList; }
        }

        public List<string> GetSecurityParams
        {
            // Forwards to SecurityParams, not a member named GetSecurityParams on the brick.
            get { return _opalPmBrick.SecurityParams; }
        }


        public List<string> GetEthernetDeviceParametersBasicList
        {
            get
            {
                return _opalPmBrick.GetEthernetDeviceParametersBasicList;
            }
        }


        /// <summary>
        /// Updates the given parameters.
        /// </summary>
        /// <param name="listofParameters"></param>
        public void UpdateParameters(List<string> listofParameters)
        {
            _opalPmBrick.UpdateParameters(listofParameters);
        }

        /// <summary>
        /// return the boolean for custom parameter
        /// </summary>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public bool IsMutableParameter(Attributes.IAttribute attribute)
        {
            return _opalPmBrick.IsMutableParameter(attribute);
        }

        /// <summary>
        /// This is implement for Marshalling across AppDomains and Process. 
        /// Using this interface we send one stirng value and attribute to convert into display value. 
        /// </summary>
        /// <param name="relatedAttribute">Attribute which need to be converted to Display value</param>
        /// <param name="realValue">Real Value for Attribute</param>
        /// <returns>String value of Display value for the attribute provided. </returns>
        public string TransformRealValueToDisplayedValue(Attributes.IAttribute relatedAttribute, string realValue)
        {
            return _opalPmBrick.TransformRealValueToDisplayedValue(relatedAttribute, realValue);
        }

        /// <summary>
        /// This is implement for Marshalling across AppDomains and Process. 
        /// Using this interface we send one stirng value and attribute to convert into real value. 
        /// </summary>
        /// <param name="relatedAttribute">Attribute which need to be converted to Real value</param>
        /// <param name="displayedValue">Displayed Value for Attribute</param>
        /// <returns>String value of Real value for the attribute provided. </returns>
        public string TransformDisplayedValueToRealValue(Attributes.IAttribute relatedAttribute, string displayedValue)
        {
            return _opalPmBrick.TransformDisplayedValueToRealValue(relatedAttribute, displayedValue);
        }

        /// <summary>
        /// For given input param and attribute return the real value. 
        /// </summary>
        /// <param name="deviceParameter"></param>
        /// <param name="attributeId"></param>
        /// <param name="displayedValue"></param>
        /// <returns></returns>
        public string TransformDisplayedValueToRealValue(ICustomParameter deviceParameter, string attributeId, string displayedValue)
        {
            // Only the displayed-to-real direction is forwarded for ICustomParameter. The reverse
            // direction for ICustomParameter is the empty stub further down.
            return _opalPmBrick.TransformDisplayedValueToRealValue(deviceParameter, attributeId, displayedValue);
        }

        /// <summary>
        /// Not supported here, always returns an empty string. 
        /// </summary>
        /// <param name="deviceParameter"></param>
        /// <param name="attributeId"></param>
        /// <returns></returns>
        public string TransformRealValueToDisplayValue(ICustomParameter deviceParameter, string attributeId)
        {
            // The attribute-based overload above forwards to the brick for a real conversion. This
            // parameter-based overload ignores both of its arguments.
            string retVal = string.Empty;
            return retVal;
        }

        /// <summary>
        /// For given input param and attribute build the percentage value. 
        /// </summary>
        /// <param name="deviceParameter"></param>
        /// <param name="attributeId"></param>
        /// <returns></returns>
        public string GetPercentageModeValueOfAttribute(ICustomParameter deviceParameter, string attributeId)
        {
            return _opalPmBrick.GetPercentageModeValueOfAttribute(deviceParameter, attributeId);
        }

        /// <summary>
        /// For given input param and attribute get the raw value. 
        /// </summary>
        /// <param name="deviceParameter"></param>
        /// <param name="attributeId"></param>
        /// <returns></returns>
        public string GetRawValueOfAttribute(ICustomParameter deviceParameter, string attributeId)
        {
            return _opalPmBrick.GetRawValueOfAttribute(deviceParameter, attributeId);
        }

        /// <summary>
        /// For the give Parameter and Attribute we get the EditMode value 
        /// </summary>
        /// <param name="deviceParameter"></param>
        /// <param name="attributeId"></param>
        /// <returns></returns>
        public string GetEditModeValueOfAttribute(ICustomParameter deviceParameter, string attributeId)
        {
            return _opalPmBrick.GetEditModeValueOfAttribute(deviceParameter, attributeId);
        }

        /// <summary>
        /// Updates the Device Name in the Env Model so that SPCI and other systems can use the DeviceName in the link parameters
        /// </summary>
        public void UpdateDeviceNameToEnvModel()
        {
            _opalPmBrick.UpdateDeviceNameToEnvModel();
        }

        /// <summary>
        /// Update the ReadOnly property based on current device state.
        /// </summary>
        public void UpdateReadOnlyPropertyOfParameters()
        {
            _opalPmBrick.UpdateReadOnlyPropertyOfParameters();
        }

        public void UpdateGattingOffStatus()
        {
            _opalPmBrick.UpdateGattingOffStatus();
        }
        /// <summary>
        /// The explicit cast to DtmParameterManagerBrick throws InvalidCastException if the brick
        /// is not of that type. Unlike the as-cast in the constructor, it does not yield null.
        /// </summary>
        public void ResetToFactorySettings()
        {
            ((DtmParameterManagerBrick)_opalPmBrick).ResetToFactorySettings();
        }

        /// <summary>
        /// This does the same work as ExecuteAdvancedEthernetFCS below. Both cast the brick and
        /// call ExecuteAdvancedEthernetFCS, so the brick has no separate basic Ethernet routine
        /// behind this name.
        /// </summary>
        public void ExecuteEthernetFCS()
        {
            ((DtmParameterManagerBrick)_opalPmBrick).ExecuteAdvancedEthernetFCS();
        }

        /// <summary>
        /// Customize the Factory settings so that OEM can take the alternaltive Factory setting csv files
        /// </summary>
        public void CustomizeOemFactorySettings()
        {
            _opalPmBrick.CustomizeOemFactorySettings();
        }

        /// <summary>
        /// Customize the Factory settings so that the manufacturer can take the alternaltive Factory setting csv files
        /// </summary>
        public void CustomizeZallanexFactorySettings()
        {
            // The factory-settings members forward separately (OEM and manufacturer customization,
            // OEM execution, and ResetToFactorySettings). None of them calls another from this
            // port, so callers decide the sequence.
            _opalPmBrick.CustomizeZallanexFactorySettings();
        }

        public void ExecuteOemFactorySettings()
        {
            _opalPmBrick.ExecuteOemFactorySettings();
        }

        /// <summary>
        /// Copy the Device configuration to the targetconfigname.
        /// </summary>
        /// <param name="targetConfName"></param>
        public void CopyConfiguration(string targetConfName)
        {
            _opalPmBrick.CopyConfiguration(targetConfName);
        }

        /// <summary>
        /// Restore the multi configuration based on the active configuration
        /// </summary>
        /// <param name="SourceConfName"></param>
        public void RestoreConfiguration(string SourceConfName)
        {
            // The parameter name is the source configuration, matching CopyConfiguration, where
            // the name is the target.
            _opalPmBrick.RestoreConfiguration(SourceConfName);
        }

        public void ClearMyMenuGroup()
        {
            _opalPmBrick.ClearMyMenuGroup();
        }

        /// <summary>
        /// Clears the visibility List at Device
        /// </summary>
        public void ClearVisibilityList()
        {
            _opalPmBrick.ClearVisibilityList();
        }

        public void UpdateContinueLockModeStatus()
        {
            // The brick member is named UpdateContinueInLockModeStatus, with an extra "In". Search
            // for that name when tracing this call.
            _opalPmBrick.UpdateContinueInLockModeStatus();
        }
        public uint GetParameterNumberOfDecimal(string sMnemo)
        {
            // Goes through ActiveInterpreter instead of the brick, so the answer depends on the
            // ActiveGP current at call time, not when this port was created.
            return ActiveInterpreter.GetParameterNumberOfDecimal(sMnemo);
        }
        public void UpdatePresetParameter()
        {
            //For Opal module Gui bricks gets full control on updating the Gui.
            //This avoids double updation of the MultiConfig and PrsetComb on loading the Dtm
        }

        /// <summary>
        /// Uses the same explicit cast as ResetToFactorySettings, so it carries the same
        /// InvalidCastException precondition.
        /// </summary>
        public void ExecuteAdvancedEthernetFCS()
        {
            ((DtmParameterManagerBrick)_opalPmBrick).ExecuteAdvancedEthernetFCS();
        }

        public bool IsSavedProject()
        {
            return _opalPmBrick.IsSavedProject();
        }

        /// <summary>
        /// This four-argument overload works per attribute between two given configurations. The
        /// single-argument CopyConfiguration above takes only a target name and leaves the source
        /// to the brick.
        /// </summary>
        public void CopyConfiguration(string sourceAttribute, string targetAttribute, IConfiguration sourceConf, IConfiguration targetConf)
        {
            _opalPmBrick.CopyConfiguration(sourceAttribute, targetAttribute, sourceConf, targetConf);
        }


        /// <summary>
        /// To update multi-config
        /// </summary>
        /// <param name="multiConf"></param>
        public void UpdateMultiConfigStatus(string multiConf)
        {
            _opalPmBrick.UpdateMultiConfigStatus(multiConf);
        }

        #region "Csv Export Implementation"
        public void ChangeGridColumnHeaderName(string columnName, string confName)
        {
            _opalPmBrick.ChangeGridColumnHeaderName(columnName, confName);
        }

        public void UpdateGridColumnHeaderFromTheModel(string columnName)
        {
            _opalPmBrick.UpdateGridColumnHeaderFromTheModel(columnName);
        }
        /// <summary>
        /// To get the List of Monitors Parameter
        /// </summary>
        /// <returns></returns>
        public List<string> GetListOfMonitoredParameters()
        {
            return _opalPmBrick.GetListOfMonitoredParameters();
        }


        /// <summary>
        /// To get the Diagnostic File Path - not provided for Opal, always empty
        /// </summary>
        /// <returns></returns>
        public string GetDiagnosticsFilePath()
        {
            return string.Empty;
        }
        #endregion

        /// <summary>
        /// Gets the unit identifier corresponding to the parameter
        /// </summary>
        /// <param name="parameter">The parameter whose unit needs to be worked out</param>
        /// <returns>Unit identification as a string</returns>
        public string GetParameterUnitId(IParameter parameter)
        {
            return _opalPmBrick.GetParameterUnitId(parameter);
        }
        #endregion
    }

}
