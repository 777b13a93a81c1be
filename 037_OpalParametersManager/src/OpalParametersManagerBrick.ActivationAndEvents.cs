/*
 * Handles switching between the four customer configurations of the drive and keeps the screens
 * and device functions in step with the device's state. SetActiveConfiguration reacts to the
 * selected configuration, and ActivateConfiguration copies that configuration's values into the
 * RAM configuration. While the copy runs, the bConfigurationChangeInProgress flag is set, so
 * further selection events are ignored until it ends. Other handlers react to attribute changes
 * for locking, synchronization, modification rights, FDR and persistence by enabling or disabling
 * device functions, showing or hiding groups and marking parameters as persisted. The two handler
 * managers are created on first access.
 */
using ArchitectureLayer;
using ArchitectureLayer.Services;
using CommonDtmComponent.CommonDtmParameterManager;
using CommonDtmInterfaces;
using CommonDtmShared;
using CommonParameterTemplates;
using CommonParametersManager;
using RENLAVO.SysDev.Architecture;
using GUIManager;
using GUIManager.Architecture;
using KernelInterfaces;
using OpalInterpreter;
using OpalParameterTemplates;
using OpalParametersManager.Properties;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using System;
using System.IO;
using System.Linq;
using System.Resources;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using File = System.IO.File;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace OpalParametersManager
{
    /// <summary>
    /// Parameters manager brick of the drive DTM.
    /// </summary>
    public partial class OpalParametersManagerBrick : DtmParameterManagerBrickV2, IAsynchronousServiceLauncher
    {
        #region Configuration methods

        /// <summary>
        /// Activates the configuration selected by the given attribute.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="attribute">The attribute holding the selected configuration.</param>
        private void SetActiveConfiguration(object sender, IAttribute attribute)
        {
            // Returns at once while a configuration copy or an upload is running.
            // ActivateConfiguration sets bConfigurationChangeInProgress around its copy, so a
            // selection that arrives during the copy cannot start a second copy.
            if (bConfigurationChangeInProgress || uploadInProgress)
            {
                return;
            }

            // Selecting the configuration that is already active does nothing, so the RAM values
            // are not copied again.
            if (ActiveConfig == attribute.AsString())
            {
                return;
            }

            // The first move from "NO" to "CNF0" only records the selection and sets the icons to
            // "1". It copies no values and does not update the multi-configuration status, because
            // configuration 0 is already the one in use in that case.
            if (ActiveConfig == "NO" && attribute.AsString() == "CNF0")
            {
                ActiveConfig = attribute.AsString();
                UpdateTheConfImageIcons("1");
                return;
            }

            // The new selection is stored before the synchronization checks, so it is recorded
            // even when a restore makes the method return early.
            ActiveConfig = attribute.AsString();

            // When synchronized, the four per-configuration services are disabled.
            if (synchronizationAtt?.AsString() == SynchronizedYes)
            {
                dtmDeviceBrick?.FunctionManager.DisableFunctions(new string[] { "Config0Service", "Config1Service", "Config2Service", "Config3Service" });
            }
            else if (synchronizationAtt?.AsString() == "NO")
            {
                // Each step of this lookup uses null-conditional access. A missing brick, model,
                // configuration or parameter leaves deviceCfgStatePrm null, and then this branch
                // changes nothing.
                ParametersManager.Valorizations.Model.IModel deviceCfgStateModel = dtmDeviceBrick?.ParametersManager.GetModel(DevicePMModelId);
                IConfiguration deviceCfgStateConf = deviceCfgStateModel?.GetConfiguration("DeviceConfigStateManagement");
                IParameter devCfgStateParam = deviceCfgStateConf?.GetParameter("DeviceConfigStatePrm");
                DeviceConfigStateParameters deviceCfgStatePrm = devCfgStateParam as CommonParameterTemplates.DeviceConfigStateParameters;
                if (deviceCfgStatePrm != null)
                {
                    string multiConfStatus = deviceCfgStatePrm.MultiConfState.ToString();
                    // Only a MultiConfState of "0" or "1" sets MultiConf to "1" and disables the
                    // configuration services. Any other state leaves MultiConf as it was.
                    if (multiConfStatus == "1" || multiConfStatus == "0")
                    {
                        MultiConf = "1";
                        dtmDeviceBrick?.FunctionManager.DisableFunctions(new string[] { "Config0Service", "Config1Service", "Config2Service", "Config3Service" });
                    }
                }
            }

            // During a configuration restore, the selection is recorded but no values are copied,
            // and the status, icons and column header are left untouched.
            if (RestoreConfigurationInProgress)
            {
                return;
            }

            // Turns the configuration id into ActiveConf, which is one-based text: CNF0 gives "1"
            // and CNF3 gives "4". For CNF1 to CNF3, ActiveConf changes even when the matching
            // _confNExists flag is false, but then no values are copied. "NO" is handled like
            // CNF0. Any other value matches no case, so ActiveConf keeps its previous value.
            switch (ActiveConfig)
            {
                case "CNF0":
                    ActiveConf = "1";
                    ActivateConfiguration(eMultiConfId.Conf0);
                    break;
                case "CNF1":
                    ActiveConf = "2";
                    if (_conf1Exists)
                    {
                        ActivateConfiguration(eMultiConfId.Conf1);
                    }
                    break;
                case "CNF2":
                    ActiveConf = "3";
                    if (_conf2Exists)
                    {
                        ActivateConfiguration(eMultiConfId.Conf2);
                    }
                    break;
                case "CNF3":
                    ActiveConf = "4";
                    if (_conf3Exists)
                    {
                        ActivateConfiguration(eMultiConfId.Conf3);
                    }
                    break;
                case "NO":
                    ActiveConf = "1";
                    ActivateConfiguration(eMultiConfId.Conf0);
                    break;
            }

            // Publishes MultiConf and ActiveConf to the device functions, then refreshes the icons
            // and the current-value column header so they show the new configuration number.
            new DriveFunctionsUtility().UpdateMultiConfStatus(dtmDeviceBrick, MultiConf, ActiveConf);
            UpdateTheConfImageIcons(ActiveConf);
            UpdateGridColumnHeaderFromTheModel(COLUMN_NAME_CURRENT_VALUE);
        }

        /// <summary>
        /// Changes the header of the given column in every parameters grid.
        /// </summary>
        /// <param name="columnHeaderName">Name of the column.</param>
        /// <param name="confName">Name of the configuration to display.</param>
        public void ChangeGridColumnHeaderName(string columnHeaderName, string confName)
        {
            // Nothing happens, not even the project name update, unless the system device is a
            // SystemDeviceBrick.
            SystemDeviceBrick systemDeviceBrick = systemDevice as SystemDeviceBrick;
            if (systemDeviceBrick != null)
            {
                // Lists every grid panel whose column header must show the configuration name,
                // including the option card panels.
                string[] panelIds =
                {
                    DEVICE_GRID_PANEL_ID,
                    DEVICE_MENU_GRID_PANEL_ID,
                    DEVICE_MODIFIED_PANEL_ID,
                    DEVICE_MCE_GRID_PANEL_ID,
                    DEVICE_MCE_MENU_GRID_PANEL_ID,
                    CANOPEN_OPTION_CARD_GRID_PANEL_ID,
                    DEVICENET_OPTION_CARD_MENU_PANEL_ID,
                    POWERLINK_OPTION_CARD_MENU_PANEL_ID,
                    PROFIBUSDPV_OPTION_CARD_MENU_PANEL_ID,
                    ETHERCAT_OPTION_CARD_MENU_PANEL_ID,
                    DIGITAL_ENCODER_OPTION_CARD_PANEL_ID,
                    HTL_DIGITAL_ENCODER_OPTION_CARD_PANEL_ID
                };

                foreach (string panelId in panelIds)
                {
                    // Each panel gets the same two-element array, the column name followed by the
                    // configuration name, through the _SET_COLUMN_HEADER functional property.
                    systemDeviceBrick.guiManager.SetFunctionalProperty(panelId, _SET_COLUMN_HEADER, new string[] { columnHeaderName, confName });
                }

                // The configuration name is also written into the ProjectName attribute of the
                // extra-data parameters manager, when that brick and attribute exist.
                ParametersManagerBrick extraDataPmBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(EXTRADATAPM_SYSTEM);
                if (extraDataPmBrick != null)
                {
                    IAttribute projectNameAttribute = extraDataPmBrick.GetElement(ProjectName) as IAttribute;
                    if (projectNameAttribute != null)
                    {
                        projectNameAttribute.ChangeFrom(this, confName, true);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the values of the given customer configuration into the RAM configuration.
        /// </summary>
        /// <param name="activeConfiguration">The configuration to activate.</param>
        public void ActivateConfiguration(eMultiConfId activeConfiguration)
        {
            ((Attribute)currentOperationLabelAttribute)?.ChangeFrom(this, Resources.ConfChangeInProgress);
            ((Attribute)rollingAttrib)?.ChangeFrom(this, true);

            // Stores the editing mode before it is forced off, so it can be put back after the
            // copy.
            object previousEditingMode = editingMode.AsObject();
            string currentUseCase = currentUCAttribute.AsString();
            bool editingModeChanged = false;

            // Editing mode is switched off only outside the connect-from-offline-project,
            // connect-from-home-page and load-from-device use cases, outside locked mode and when
            // no saved project is being opened. editingModeChanged records whether this method
            // made the change, so only that change is undone.
            if (!currentUseCase.EndsWith(CONNECT_FROM_OFFLINE_PROJECT)
                && !currentUseCase.EndsWith(CONNECT_FROM_HOME_PAGE)
                && !currentUseCase.EndsWith(LOAD_FROM_DEVICE)
                && !isItContinueInLockedMode
                && !openingTheSavedProject)
            {
                editingMode.ChangeFrom(this, false);
                editingModeChanged = true;
            }

            // Makes SetActiveConfiguration ignore selection events while values are copied into
            // RAM.
            bConfigurationChangeInProgress = true;

            // The default is configuration 0, so any enum value other than the four handled below
            // copies from CusConf0Value.
            string sourceConfigurationId = "CusConf0Value";
            switch (activeConfiguration)
            {
                case eMultiConfId.Conf0:
                    sourceConfigurationId = "CusConf0Value";
                    break;
                case eMultiConfId.Conf1:
                    sourceConfigurationId = "CusConf1Value";
                    break;
                case eMultiConfId.Conf2:
                    sourceConfigurationId = "CusConf2Value";
                    break;
                case eMultiConfId.Conf3:
                    sourceConfigurationId = "CusConf3Value";
                    break;
            }

            // Copies the value attributes of the chosen customer configuration. ramConfiguration
            // is passed for both of the last two arguments.
            CopyConfiguration(sourceConfigurationId, AttributeValue, ramConfiguration, ramConfiguration);

            // Cleared right after the copy, so selection events are handled again.
            bConfigurationChangeInProgress = false;

            // The previous mode is restored only when this method switched it off, it is still off
            // and locked mode is not active. For example, if editing mode was true, this method
            // set it to false, and nothing turned it back on during the copy, it is set back to
            // true.
            if (editingModeChanged && !editingMode.AsBoolean() && !isItContinueInLockedMode)
            {
                editingMode.ChangeFrom(this, previousEditingMode, true);
            }

            ((Attribute)currentOperationLabelAttribute)?.ChangeFrom(this, string.Empty);
            ((Attribute)rollingAttrib)?.ChangeFrom(this, false);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the stored list itself rather than a copy, so changes a caller makes also change
        /// the brick's list. The same holds for the other list properties below.
        /// </summary>
        public List<String> GetEthernetAdvanceList
        {
            get
            {
                return _ethernetAdvanceList;
            }
        }

        public List<String> GetEthernetBasicList
        {
            get
            {
                return null;
            }
        }

        public List<String> GetEthernetDeviceParametersBasicList
        {
            get
            {
                return _ethernetDeviceParametersList;
            }
        }

        /// <summary>
        /// Gets the list of pump protection parameters .
        /// </summary>
        /// <value>The pump protection parameters list.</value>
        public List<String> GetPumpProtectionList
        {
            get
            {
                return _pumpProtectionList;
            }
        }

        public List<String> GetPumpFunctionsList
        {
            get
            {
                return _pumpFunctionsList;
            }
        }

        public List<String> GetProfinetParametersList
        {
            get
            {
                return _profinetParametersList;
            }
        }

        /// <summary>
        /// Gets the list of security parameters.
        /// </summary>
        /// <value>The security parameters list.</value>
        public List<String> SecurityParams
        {
            get
            {
                return _securityParamList;
            }
        }

        public List<String> GetOptionEthernetParametersList
        {
            get
            {
                return _optionEthernetParametersList;
            }
        }

        /// <summary>
        /// Gets the handler manager of the DTM, created on first use.
        /// </summary>
        public override CommonDtmInterfaces.IBaseHandlerManager BaseHandlerManager
        {
            get
            {
                // Created once, and InitializeHandler runs right after creation, so every caller
                // gets an initialized manager.
                if (_baseHandlerManager == null)
                {
                    _baseHandlerManager = new OpalDtmHandlerManager(this);
                    ((CommonDtmInterfaces.IHandler)_baseHandlerManager).InitializeHandler();
                }

                return _baseHandlerManager;
            }
        }

        /// <summary>
        /// Gets the functions handler manager of the DTM, created on first use.
        /// </summary>
        public override CommonDtmInterfaces.IBaseFunctionHandlerManager DeviceFunctionHandlerManager
        {
            get
            {
                // Created on first access. Unlike BaseHandlerManager, no initialization call is
                // made here.
                if (_baseFunctionHandlerManager == null)
                {
                    _baseFunctionHandlerManager = new OpalFunctionsHandlerManager(this);
                }

                return _baseFunctionHandlerManager;
            }
        }

        #endregion

        #region IAsynchronousServiceLauncher methods

        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Shows or hides the embedded Ethernet menu and diagnostics according to the Ethernet type.
        /// </summary>
        private void UpdateEthernetScreen()
        {
            // Element paths into the ExtraDataPM model of the Visibility attributes of the
            // embedded Ethernet menu node and the embedded Ethernet diagnostics node.
            const string ethernetMenuVisibilityPath = "MDL#ExtraDataPM|GRP#ParametersList|GRP#ParametersList.TVMenu|GRP#ParametersList.TVMenu.CommunicationNode|GRP#ParametersList.TVMenu.EthernetEmbeddedNode|ATB#Visibility";
            const string ethernetDiagnosticVisibilityPath = "MDL#ExtraDataPM|GRP#Diagnostic|GRP#Diagnostic.TVDiagnostic|GRP#Diagnostic.TVDiagnostic.EmbeddedEthernetDiagnostics|ATB#Visibility";

            if (systExtraPMPort != null)
            {
                // Reads the Ethernet type again on each call and stores it in the ethernetType
                // field.
                ethernetType = systExtraPMPort.GetAttribute(ETHERNET_TYPE_PATH);

                // Any type other than "Embeded" (the spelling compared here) hides the menu and
                // diagnostics. If the type attribute is missing, the else branch runs and both are
                // shown.
                if (ethernetType != null && !ethernetType.AsString().Equals("Embeded"))
                {
                    if (extraDataPm != null)
                    {
                        IAttribute menuVisibility = extraDataPm.GetElement(ethernetMenuVisibilityPath) as IAttribute;
                        IAttribute diagnosticVisibility = extraDataPm.GetElement(ethernetDiagnosticVisibilityPath) as IAttribute;
                        // Both visibility attributes must resolve. If either one is missing,
                        // neither is changed, so the menu and diagnostics never get different
                        // visibility.
                        if (menuVisibility != null && diagnosticVisibility != null)
                        {
                            menuVisibility.ChangeFrom(this, false, true);
                            diagnosticVisibility.ChangeFrom(this, false, true);
                        }
                    }
                }
                else if (extraDataPm != null)
                {
                    // Embedded Ethernet, or an unknown type, makes the menu and diagnostics
                    // visible.
                    IAttribute menuVisibility = extraDataPm.GetElement(ethernetMenuVisibilityPath) as IAttribute;
                    IAttribute diagnosticVisibility = extraDataPm.GetElement(ethernetDiagnosticVisibilityPath) as IAttribute;
                    if (menuVisibility != null && diagnosticVisibility != null)
                    {
                        menuVisibility.ChangeFrom(this, true, true);
                        diagnosticVisibility.ChangeFrom(this, true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the data source state according to the locking status of the device.
        /// </summary>
        public void UpdateLockingStatus()
        {
            // Reads the lock state from the value attribute of the CODA parameter in RAM. Without
            // that attribute, nothing changes.
            IAttribute codaAttribute = GetAttributeOfParameterFromRAM("CODA", AttributeValue);
            if (codaAttribute != null)
            {
                // Any CODA value other than "0" counts as locked. For example, a value of "5"
                // gives a data source state of 2, and "0" gives 1.
                bool isLocked = codaAttribute.AsString() != "0";
                ushort dataSourceState = isLocked ? (ushort)2 : (ushort)1;

                // When synchronized, both the device and the data set data source get the state.
                // Otherwise only the data set does.
                if (synchronizationAtt != null && string.Equals(synchronizationAtt.AsString(), SynchronizedYes))
                {
                    _dataSourceDevice?.ChangeFrom(this, dataSourceState);
                    _dataSourceDatatSet?.ChangeFrom(this, dataSourceState);
                }
                else
                {
                    _dataSourceDatatSet?.ChangeFrom(this, dataSourceState);
                }
            }
        }

        /// <summary>
        /// Adds or removes a parameters group in the generic functions group.
        /// </summary>
        /// <param name="parametersGroup">Id of the parameters group.</param>
        /// <param name="add">True to add the group, false to remove it.</param>
        private void AddOrRemoveParametersGroupToGenericFunction(string parametersGroup, bool add)
        {
            if (deviceModel != null)
            {
                // Finds the generic function group by walking Full_Group, then
                // CompleteSettings_Group, then GenericFunction_Group. A missing level makes the
                // result null, and then nothing is done.
                IGroup genericFunctionGroup = deviceModel.GetGroup(Full_Group)?.GetSubgroup(CompleteSettings_Group)?.GetSubgroup(GenericFunction_Group);
                IGroup group = deviceModel.GetGroup(parametersGroup);

                if (genericFunctionGroup != null && group != null)
                {
                    if (add)
                    {
                        // Adding attaches the whole group as a subgroup. Removing detaches it by
                        // its id.
                        genericFunctionGroup.AddSubGroup(group);
                    }
                    else
                    {
                        genericFunctionGroup.RemoveSubGroup(group.Id);
                    }

                    // Only DeviceParameter entries of the group itself are shown or hidden: Hidden
                    // is "false" when adding and "true" when removing. Other parameter types and
                    // parameters of nested subgroups are not changed.
                    foreach (KeyValuePair<string, IParameter> entry in group.GetParametersByLocalId())
                    {
                        IParameter parameter = entry.Value;
                        if (parameter is CommonParameterTemplates.DeviceParameter)
                        {
                            parameter.SetAttributeValue("Hidden", add ? "false" : "true", true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes a parameters group from the generic functions group.
        /// </summary>
        /// <param name="parametersGroup">Id of the parameters group.</param>
        private void RemoveParametersGroup(string parametersGroup)
        {
            if (deviceModel != null)
            {
                // Looks up GenericFunction_Group directly with GetGroup on the device model and
                // detaches the group from it.
                IGroup genericFunctionGroup = deviceModel.GetGroup(GenericFunction_Group);
                IGroup group = deviceModel.GetGroup(parametersGroup);

                if (genericFunctionGroup != null && group != null)
                {
                    genericFunctionGroup.RemoveSubGroup(group.Id);

                    foreach (KeyValuePair<string, IParameter> entry in group.GetParametersByLocalId())
                    {
                        IParameter parameter = entry.Value;
                        if (parameter is CommonParameterTemplates.DeviceParameter)
                        {
                            // Each DeviceParameter of the removed group is marked hidden.
                            parameter.SetAttributeValue("Hidden", "true", true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows or hides the time delay parameters group according to the AP25 value.
        /// </summary>
        private void ShowAndHideTimeDelayParametersGroup()
        {
            try
            {
                // Changes the time delay group only when the device offers no TDCParameterService
                // synchronous service.
                if (!dtmDeviceBrick.SynchronousServiceExists(TDCParameterService))
                {
                    // A displayed AP25 value of "1" adds the time delay group. Any other value, or
                    // a missing attribute, removes it.
                    if (GetAttributeOfParameterFromRAM("AP25", AttributeValue)?.AsDisplayedValue() == "1")
                    {
                        AddOrRemoveParametersGroupToGenericFunction(TimeDelay_Parameters_Group, true);
                    }
                    else
                    {
                        AddOrRemoveParametersGroupToGenericFunction(TimeDelay_Parameters_Group, false);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Disables the range check of all parameters of the group and its subgroups.
        /// </summary>
        /// <param name="group">The group.</param>
        private void DisableRangeCheck(IGroup group)
        {
            // Calls MonitoringGroupPretreatments for each group before switching off the range
            // checks of its parameters.
            MonitoringGroupPretreatments(group.Id);

            foreach (IParameter parameter in group.GetParameters())
            {
                IAttribute valueAttribute = parameter.GetAttribute(AttributeValue);
                // Parameters with no value attribute or no range are skipped.
                if (valueAttribute != null && valueAttribute.Range != null)
                {
                    valueAttribute.Range.CheckRangeEnabled = false;
                }
            }

            // Recurses depth first, so every nested subgroup is handled too.
            foreach (IGroup subGroup in group.GetSubgroups())
            {
                DisableRangeCheck(subGroup);
            }
        }

        /// <summary>
        /// Enables or disables the device menu functions and the password services according to the
        /// modification right.
        /// </summary>
        private void UpdateDeviceMenuState(bool allowModfication)
        {
            if (allowModfication)
            {
                if (ramConfiguration != null)
                {
                    // to enable password change and remove
                    codaParamValueAttribute = ramConfiguration.GetParameter("CODA").GetAttribute(AttributeValue);
                    // A CODA of "0" means no password is set, so only creation is enabled. Any
                    // other value, or a missing attribute, enables removal and change.
                    if ((codaParamValueAttribute != null) && codaParamValueAttribute.AsString() == "0")
                    {
                        functionManager.functionsProvider.EnableFunctions(new string[] { "CreatePasswordService" });
                    }
                    else
                    {
                        functionManager.functionsProvider.EnableFunctions(new string[] { "RemovePasswordService", "ChangePasswordService" });
                    }
                }

                // The general device menu functions are enabled after the password services.
                functionManager.functionsProvider.EnableFunctions(DeviceMenuFunctions);
                if (connexionAttribute != null)
                {
                    // Import is disabled when online and enabled when offline. Any other
                    // connection value leaves ImportService as the earlier calls left it.
                    if ("ONLINE".Equals(connexionAttribute.AsString()))
                    {
                        functionManager.functionsProvider.DisableFunctions(new string[] { "ImportService" });
                    }
                    else if ("OFFLINE".Equals(connexionAttribute.AsString()))
                    {
                        functionManager.functionsProvider.EnableFunctions(new string[] { "ImportService" });
                    }
                }
            }
            else
            {
                // Without the modification right, the menu functions and all three password
                // services are disabled.
                functionManager.functionsProvider.DisableFunctions(DeviceMenuFunctions);
                functionManager.functionsProvider.DisableFunctions(
                    new string[] { "CreatePasswordService",
                                    "RemovePasswordService",
                                    "ChangePasswordService" });
            }
        }

        private void EnableDisableCALChangePassword()
        {
            // The CAL password service on the drive brick runs only for the two identification
            // values tested here.
            UInt16 identificationParameter = GetIdentificationParameter("Drive_O1CT");
            if ((identificationParameter == 40) || (identificationParameter == 135))
            {
                if (dtmDeviceBrick == null)
                {
                    // If no device brick is known yet, it is fetched by formatting deviceBrickId
                    // with the kernel domain id and stored for later calls.
                    dtmDeviceBrick = kernel.ElementsProvider.GetElement<DeviceBrick>(String.Format(deviceBrickId, kernel.DomainId));
                }

                if ((dtmDeviceBrick != null) && dtmDeviceBrick.SynchronousServiceExists(EnableDisableChangePasswordForCAL))
                {
                    dtmDeviceBrick.ExecuteSynchronousDeviceService(EnableDisableChangePasswordForCAL, null);
                }
            }

            // The Ethernet device brick is checked whatever the identification value was, but only
            // when the elements provider contains it.
            if (kernel.ElementsProvider.ContainsElement(String.Format(etherNetDeviceBrickId, kernel.DomainId)))
            {
                DeviceBrick ethernetDeviceBrick = kernel.ElementsProvider.GetElement<DeviceBrick>(String.Format(etherNetDeviceBrickId, kernel.DomainId));
                if ((ethernetDeviceBrick != null) && ethernetDeviceBrick.SynchronousServiceExists(EnableDisableChangePasswordForCAL))
                {
                    ethernetDeviceBrick.ExecuteSynchronousDeviceService(EnableDisableChangePasswordForCAL, null);
                }
            }
        }

        /// <summary>
        /// Updates the displayed values of the fault context parameters.
        /// </summary>
        private void UpdateDefaultValuesForFaultContextParameters()
        {
            // Fills the ten displayed time slot values of each fault context parameter in this
            // group.
            IGroup faultContexGroup = deviceModel.GetGroup("FaultDataSources.TVFault.Context.Parameters");
            foreach (IParameter faultContext in faultContexGroup.GetParameters())
            {
                FaultContextParameter parameter = faultContext as FaultContextParameter;
                if (parameter != null)
                {
                    // EP0 gets a fixed display text instead of its value.
                    if (parameter.Id == "EP0")
                    {
                        // we need to set displayed value
                        parameter.DisplayedVaue2ms = "0000.0000.0000.0000";
                    }
                    else
                    {
                        // For other parameters, the text is the value, followed by the unit short
                        // label when one can be found.
                        IExtendedAttribute valueAttribute = parameter.GetAttribute(AttributeValue);
                        string unitShortLabel = null;
                        if (valueAttribute != null)
                        {
                            // A unit can be found only when the parameter's parent is a
                            // configuration that has an entry in dicoGpByConfId. Its interpreter
                            // gives the unit parameter id, which is then looked up in
                            // dicoUnitParameterById.
                            if (parameter.Parent is IConfiguration)
                            {
                                string configName = (parameter.Parent as IConfiguration).Id;
                                if (dicoGpByConfId.ContainsKey(configName))
                                {
                                    String unitParameterId = dicoGpByConfId[configName].ps3Interpreter.GetParameterUnitId(parameter.Id);
                                    if (dicoUnitParameterById != null && dicoUnitParameterById.ContainsKey(unitParameterId))
                                    {
                                        IParameter unitParameter = dicoUnitParameterById[unitParameterId];
                                        if (unitParameter != null)
                                        {
                                            IExtendedAttribute unitShortlabelAtt = unitParameter.GetAttribute(AttributeShortlabel);
                                            if (unitShortlabelAtt != null) unitShortLabel = unitShortlabelAtt.AsString();
                                        }
                                    }
                                }
                            }

                            // Value and unit are joined by one space. For example, a value "50"
                            // with the unit label "Hz" gives "50 Hz". Without a unit, the bare
                            // value is shown.
                            if (unitShortLabel != null)
                                parameter.DisplayedVaue2ms = valueAttribute.AsString() + " " + unitShortLabel;
                            else
                                parameter.DisplayedVaue2ms = valueAttribute.AsString();
                        }
                    }

                    // Every later slot gets the 2 ms text. If the value attribute was missing, the
                    // earlier 2 ms text is copied unchanged.
                    parameter.DisplayedVaue4ms = parameter.DisplayedVaue2ms;
                    parameter.DisplayedVaue6ms = parameter.DisplayedVaue2ms;
                    parameter.DisplayedVaue8ms = parameter.DisplayedVaue2ms;
                    parameter.DisplayedVaue10ms = parameter.DisplayedVaue2ms;
                    parameter.DisplayedVaue12ms = parameter.DisplayedVaue2ms;
                    parameter.DisplayedVaue14ms = parameter.DisplayedVaue2ms;
                    parameter.DisplayedVaue16ms = parameter.DisplayedVaue2ms;
                    parameter.DisplayedVaue18ms = parameter.DisplayedVaue2ms;
                    parameter.DisplayedVaue20ms = parameter.DisplayedVaue2ms;
                }
            }
        }

        private void UpdateDiagnosticParametersPersistance(bool persist)
        {
            // Sets persistence for the FaultDataSources group tree, the two advanced diagnostic
            // configurations and the listed RAM parameter ids.
            UpdateParameterPersistance(deviceModel.GetGroup("FaultDataSources"), persist);
            UpdateParameterPersistance(deviceModel.GetConfiguration("DiagAdvancedNetworkData"), persist);
            UpdateParameterPersistance(deviceModel.GetConfiguration("DiagAdvancedFDR"), persist);
            List<string> ids = new List<string>() { "DF1", "DF2", "DF3", "DF4", "DF5", "DF6", "DF7", "DF8", "DF9", "DF10", "DF11", "LFT",
                                                    "ALR1", "ALR2", "ALR3", "ALR4", "ALR5", "ALR6", "ALR7", "ALR8", "ALR9", "ALRA",
                                                    "LALR", "AGS", "AG1A", "AG2A", "AG3A", "AG4A", "AG5A"};
            // Ids not found in the RAM configuration are skipped.
            SetPersistanceOfParameters(ids, persist);
        }

        private void UpdateParameterPersistance(IGroup group, bool persist)
        {
            if (group == null)
                return;

            // The Board subgroup and its subgroups are skipped because they hold no configuration
            // parameters.
            if (group.Id.Equals("FaultDataSources.TVFault.Board"))
            {
                //skip update for non conf parameters
                return;
            }
            foreach (IParameter parameter in group.GetParameters())
            {
                parameter.Persisted = persist;
                // When persisting, the pending value changes are applied so they are stored.
                // Turning persistence off only clears the flag.
                if (persist)
                {
                    IExtendedAttribute valueAttribute = parameter.GetAttribute(AttributeValue);
                    if (valueAttribute != null)
                    {
                        valueAttribute.ApplyChanges();
                    }
                }
            }

            // Recurses into every subgroup, so the whole tree gets the same setting.
            foreach (IGroup subGroup in group.GetSubgroups())
            {
                UpdateParameterPersistance(subGroup, persist);
            }
        }

        /// <summary>
        /// For configurations, this overload only sets the flag and applies no pending value
        /// changes.
        /// </summary>
        private void UpdateParameterPersistance(IConfiguration configuration, bool persist)
        {
            if (configuration != null)
            {
                foreach (IParameter parameter in configuration.GetParameters())
                {
                    parameter.Persisted = persist;
                }
            }
        }

        private void SetPersistanceOfParameters(IEnumerable<string> parameterIds, bool persist)
        {
            foreach (var parameterId in parameterIds)
            {
                // Does nothing for an id when the RAM configuration is null or has no parameter
                // with that id.
                var parameter = ramConfiguration?.GetParameter(parameterId);
                if (parameter != null)
                {
                    parameter.Persisted = persist;
                    if (persist)
                    {
                        var value = parameter.GetAttribute(AttributeValue);
                        if (value != null)
                        {
                            value.ApplyChanges();
                        }

                    }
                }
            }
        }
        #endregion

        #region Private Event methods

        private void brhRegisterBitAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            // Mirrors the register bit value into brhAttribute with a null sender.
            brhAttribute?.ChangeFrom(null, attribute.AsObject(), true);
        }

        private void ap25Attribute_ValueChanged(object sender, IAttribute attribute)
        {
            // Each change of AP25 shows or hides the time delay parameters group again.
            ShowAndHideTimeDelayParametersGroup();
        }

        private void Fds1ValueAttributeOnValueChanged(object sender, IAttribute attribute)
        {
            UpdateFdrStatusMessage();
        }

        /// <summary>
        /// Enables the action area only when FDR is enabled with the standard synchronization direction.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="attribute">The attribute.</param>
        private void FdrEnableServedAttributesValueChanged(object sender, IAttribute attribute)
        {
            if (_fdrEnableParamAttribute != null && _synchroDirectionParamAttribute != null && dtmActionAreaAttribute != null)
            {
                string fdrEnable = _fdrEnableParamAttribute.AsString();
                string synchroDirection = _synchroDirectionParamAttribute.AsString();
                // The action area is enabled only for "ENABLE" together with "STD". For example,
                // "ENABLE" with any other direction disables it.
                bool actionAreaEnabled = fdrEnable.Equals("ENABLE") && synchroDirection.Equals("STD");
                dtmActionAreaAttribute.ChangeFrom(this, actionAreaEnabled);
            }
        }

        private void refreshConfigStatusAtb_ValueChanged(object sender, IAttribute attribute)
        {
            // Acts only when the refresh attribute becomes true. A sync state of "SYNC" or "NOCON"
            // disables RefreshConfiguration. Nothing is enabled here.
            if (dtmSyncAttribute != null && attribute.AsBoolean())
            {
                if (dtmSyncAttribute.AsString() == "SYNC" || dtmSyncAttribute.AsString() == "NOCON")
                {
                    if (dtmDeviceBrick != null)
                    {
                        dtmDeviceBrick.FunctionManager.DisableFunctions(new string[] { "RefreshConfiguration" });
                    }
                }
            }
        }

        /// <summary>
        /// Enables or disables the refresh configuration according to the synchronization state.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="attribute">The attribute.</param>
        private void dtmSyncAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            if (synchronizationAtt != null)
            {
                // When synchronized, "SYNC" disables RefreshConfiguration and "NOSYNC" enables it.
                // Other states leave it unchanged.
                if (synchronizationAtt.AsString() == SynchronizedYes)
                {
                    if (attribute.AsString() == "SYNC")
                    {
                        if (dtmDeviceBrick != null)
                        {
                            dtmDeviceBrick.FunctionManager.DisableFunctions(new string[] { "RefreshConfiguration" });
                        }
                    }
                    else if (attribute.AsString() == "NOSYNC" && dtmDeviceBrick != null)
                    {
                        dtmDeviceBrick.FunctionManager.EnableFunctions(new string[] { "RefreshConfiguration" });
                    }
                }
                else if (synchronizationAtt.AsString() == "NO" && dtmDeviceBrick != null)
                {
                    // When not synchronized, refreshing the configuration is always disabled.
                    dtmDeviceBrick.FunctionManager.DisableFunctions(new string[] { "RefreshConfiguration" });
                }
            }
        }

        private void DeviceModelGroupCleared(IGroup group)
        {
            // Any clearing, added or removed subgroup or change in a device model group marks that
            // group as persisted.
            group.Persisted = true;
        }

        private void DeviceModelSubGroupAddedOrRemoved(IGroup group, IGroup subGroup)
        {
            group.Persisted = true;
        }

        private void DeviceModelGroupModified(IGroup group, IParameter parameter)
        {
            group.Persisted = true;
        }

        /// <summary>
        /// Allows modification of device menu. Update menu settings like
        /// param and commands, import, console export and datasets parameters.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="attribute">The attribute.</param>
        private void allowModification_ValueChanged(object sender, IAttribute attribute)
        {

            // Order of steps: first the menu and password functions, then the CAL password
            // service, then the multi-configuration services.
            UpdateDeviceMenuState(attribute.AsBoolean());
            EnableDisableCALChangePassword();
            // Tests the allowModification field, not the attribute passed to the handler.
            if (allowModification != null && allowModification.AsBoolean())
            {
                dtmDeviceBrick.FunctionManager.EnableFunctions(new string[] { "MultiConfigurationService" });
                EnableOrDisableConfigurationService();
            }
            else
            {
                // Without the modification right, the multi-configuration service and all four
                // per-configuration services are disabled.
                dtmDeviceBrick.FunctionManager.DisableFunctions(new string[] { "MultiConfigurationService", "Config0Service",
                                                                                 "Config1Service",
                                                                                 "Config2Service",
                                                                                 "Config3Service"
                                                                                });
            }

            // Runs in both branches, so the multi-configuration functions are finally set from the
            // synchronization state.
            EnableDisableMultiConfigFunctions(synchronizationAtt);
        }

        /// <summary>
        /// Updates FGP persist property of all FGP parameters based on IsPS3FdtAttribute
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="attribute"></param>
        private void OnIsPS3FdtAttributeValueChanged(object sender, IAttribute attribute)
        {
            // The persist checkbox is shown only when IsPS3Fdt is false, so the value is inverted.
            bool ps3 = attribute.AsBoolean();
            if (showPersistCheckboxAttr != null)
            {
                //If OL connects to PS3 via FDT, IsPS3FDT attribute is true e.g oPMMode = false(use ps3 rules), then
                //showPersistCheckbox shoule be false. If IsPS3FDT attribute is false, that means there is no connection
                //via FDT, oPMMode = true (use OL logic)
                showPersistCheckboxAttr.ChangeFrom(this, !ps3);
            }
        }

        /// <summary>
        /// Updates the persistance property of Fgp parameters.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="attribute"></param>
        private void OnPersistAttributeValueChanged(object sender, IAttribute attribute)
        {
            // Applies the new persistence choice to the diagnostic parameters. In standalone DTM
            // mode, FDT is then notified of the parameter change.
            UpdateDiagnosticParametersPersistance(attribute.AsBoolean());

            // Notify to FDT if we are in a standalone mode.
            if (kernel.DtmMode == KernelInterfaces.Architecture.DtmMode.Alone)
            {
                NotifyToFDTOnParameterChanged();
            }
        }
        #endregion
    }
}
