/*
 * Keeps a drive's four configuration slots (CusConf0Value to CusConf3Value) in line with its RAM
 * parameters, the multi-configuration mode and the function menu. A changed parameter value is
 * copied into one or more slots, chosen from MultiConf, ActiveConf and the parameter's ParamType.
 * GetExistedConfs reads the stored-configuration flags (_conf0Exists to _conf3Exists) from the
 * device config state parameter, and the service enabling, tooltip, grid header and icon updates
 * read those flags without refreshing them, so they see whatever its last call left. Separately, a
 * spare part management flag disables device tabs and functions and flips Selected/Selectable on
 * service tree nodes, and OEM bits set factory values for a numbered parameter series.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ArchitectureLayer.Architecture;
using CommonDtmComponent.CommonDtmParameterManager;
using CommonDtmShared;
using RENLAVO.SysDev.Architecture;
using OpalInterpreter;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Model;
using CommonParameterTemplates;
using CommonDtmInterfaces.CommonInterfaces;
using System.Reflection;

namespace OpalParametersManager
{
    /// <summary>
    /// The One language parameters manager brick class.
    /// </summary>
    public partial class OpalParametersManagerBrick : DtmParameterManagerBrickV2
    {
        /// <summary>
        /// The name is mapped through GetGpNameForConfig first, so every device configuration name
        /// shares one dictionary entry; a missing entry gives null instead of the indexer's
        /// exception.
        /// </summary>
        private struct_GP GetGpForConfig(string confName)
        {
            confName = GetGpNameForConfig(confName);
            return dicoGpByConfId.ContainsKey(confName) ? dicoGpByConfId[confName] : null;
        }

        /// <summary>
        /// get Gp Name For a given Config
        /// </summary>
        /// <returns>The Gp Name.</returns>
        /// <param name="config">Selected Config.</param>
        public string GetGpNameForConfig(string config)
        {

            var gpname = config;
            // Any name listed in _DEVICE_CONFIG collapses to that list's first entry: with
            // {"A","B"}, "B" returns "A", while a name not in the list comes back unchanged.
            if (_DEVICE_CONFIG.Contains(config) == true)
                gpname = _DEVICE_CONFIG[0];
            return gpname;
        }

        /// <summary>
        /// Ignores sender and attribute and just reruns the tab and function update from the
        /// current ServiceSparepartManagement value.
        /// </summary>
        private void ServiceSparepartManagement_ValueChanged(object sender, IAttribute attribute)
        {
            UpdateTabsAndFunctionsForSparepartManagement();


        }

        /// <summary>
        /// Caches the flag in isServiceSparepartManagement; the UI is enabled exactly when spare
        /// part management is off.
        /// </summary>
        private void UpdateTabsAndFunctionsForSparepartManagement()
        {
            isServiceSparepartManagement = ServiceSparepartManagement.AsBoolean();
            var isUiENabled = !isServiceSparepartManagement;

            // Six tabs (one System tab, five DEV#Drive tabs) get the same enable flag; the
            // null-conditional calls do nothing when the kernel or its services manager is absent.
            kernel?.ServicesManager?.ExecuteInternalService("DeviceView.TabsPanel.EnableTab", "System", "TopologyTabPage", isUiENabled);
            kernel?.ServicesManager?.ExecuteInternalService("DeviceView.TabsPanel.EnableTab", "DEV#Drive", "ParametersListTabPage", isUiENabled);
            kernel?.ServicesManager?.ExecuteInternalService("DeviceView.TabsPanel.EnableTab", "DEV#Drive", "OperateTab", isUiENabled);
            kernel?.ServicesManager?.ExecuteInternalService("DeviceView.TabsPanel.EnableTab", "DEV#Drive", "DiagnosticTabPage", isUiENabled);
            kernel?.ServicesManager?.ExecuteInternalService("DeviceView.TabsPanel.EnableTab", "DEV#Drive", "ScopeTabPage", isUiENabled);
            kernel?.ServicesManager?.ExecuteInternalService("DeviceView.TabsPanel.EnableTab", "DEV#Drive", "FunctionsTabPage", isUiENabled);

            // Only the switch-on direction touches DeviceMenuFunctions here; when management turns
            // off, this method leaves them as they are.
            if (isServiceSparepartManagement)
            {
                dtmDeviceBrick?.FunctionManager?.DisableFunctions(DeviceMenuFunctions);
            }

            // The service tree nodes are updated last, with the same enable flag as the tabs.
            GetAndLoadTreeNodeofServiceTab(isUiENabled);

        }

        /// <summary>
        /// Runs two passes, first on the services parameter manager, then on the extra-data one;
        /// both resolve servicesGroupPath into the shared servicesGroup field, so the second lookup
        /// replaces the first.
        /// </summary>
        private void GetAndLoadTreeNodeofServiceTab(bool isUiENabled)
        {
            ParametersManagerBrick _servicesPm = kernel?.ElementsProvider?.GetElement("OPAL#DEV#Drive$DEV#Services#DeviceModule.CD.ExtraData.ParameterModel") as ParametersManagerBrick;
            // When the manager is not found, servicesGroup keeps the value it already held, and
            // the loop below walks that group.
            if (_servicesPm != null)
            {
                servicesGroup = _servicesPm.GetElement(servicesGroupPath) as IGroup;
            }

            if (servicesGroup != null)
            {
                foreach (var group in servicesGroup.GetSubgroups())
                {
                    // In the first pass only the identification change node test group is touched,
                    // and its Selected is set to the inverse of isUiENabled, so it turns selected
                    // while spare part management is on.
                    if (group != null && group.Id.Equals("Services.TVServices.IdentificationChangeNodeTest"))
                    {

                        if (group.GetAttribute("Selected") != null)
                        {
                            (group.GetAttribute("Selected") as IAttribute).ChangeFrom(this, !isUiENabled, true);
                        }

                    }
                }
            }

            // Second pass: in the extra-data manager, every subgroup under the same path has both
            // Selected and Selectable set to isUiENabled, so all are cleared while spare part
            // management is on.
            ParametersManagerBrick _extradataPm = kernel?.ElementsProvider?.GetElement(EXTRADATAPM) as ParametersManagerBrick;
            if (_extradataPm != null)
            {
                servicesGroup = _extradataPm.GetElement(servicesGroupPath) as IGroup;
            }
            if (servicesGroup != null)
            {
                foreach (var group in servicesGroup.GetSubgroups())
                {
                    // Subgroups without the attribute are skipped; Selected and Selectable are
                    // checked independently.
                    if (group != null && group.GetAttribute("Selected") != null)
                    {
                        (group.GetAttribute("Selected") as IAttribute).ChangeFrom(this, isUiENabled, true);
                    }

                    if (group != null && group.GetAttribute("Selectable") != null)
                    {
                        (group.GetAttribute("Selectable") as IAttribute).ChangeFrom(this, isUiENabled, true);
                    }

                }
            }


        }

        /// <summary>
        /// Reads the given parameter's CusConf0Value as an integer and uses its seven lowest bits
        /// to choose BrhParamHigh or BrhParamLow as the displayed factory value of BrhParam0 to
        /// BrhParam6.
        /// </summary>
        private void BrhParametersOemSettings(IParameter parameter)
        {
            // oem1 stays 0 when the parameter is not a DeviceParameter or its text does not parse,
            // so all seven targets then get BrhParamLow.
            int oem1 = 0;
            if (parameter is DeviceParameter)
            {
                int.TryParse((parameter as DeviceParameter as BaseDeviceParameter).CusConf0Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out oem1);

            }

            // The binary text is padded to 16 digits and reversed so index i is bit i: oem1 = 5
            // gives "101", padded "0000000000000101", reversed "1010000…", so BrhParam0 and
            // BrhParam2 go high and the other five go low.
            string split = Convert.ToString(oem1, 2).PadLeft(16, '0');
            char[] oem1Bits = null;
            oem1Bits = split.ToCharArray();
            Array.Reverse(oem1Bits);

            // Inclusive bound: i runs 0 to 6, seven parameters; the 16-digit padding guarantees
            // those indexes exist.
            for (int i = 0; i <= 6; i++)
            {
                string paramName = BrhParam + i.ToString();

                IParameter targetParam = ramConfiguration?.GetParameter(paramName);

                // Names missing from the RAM configuration, or parameters that are not
                // DeviceParameter, are skipped.
                if (targetParam as DeviceParameter != null)
                {
                    if (oem1Bits[i].ToString().Equals("1"))
                    {
                        (targetParam as DeviceParameter).DisplayedFactoryValue = BrhParamHigh;
                    }
                    else
                    {
                        (targetParam as DeviceParameter).DisplayedFactoryValue = BrhParamLow;
                    }
                    // After the factory value is set, the PropertyModifiedfs property of the value
                    // attribute is changed to false.
                    targetParam?.GetAttribute(AttributeValue)?.GetProperty(PropertyModifiedfs)?.ChangeFrom(this, false, true);
                }
            }
        }

        /// <summary>
        /// Any change of the access management attribute re-evaluates
        /// EnableDisableCALChangePassword.
        /// </summary>
        private void OnAccessManageValueChanged(object sender, IAttribute attribute)
        {
            EnableDisableCALChangePassword();
        }

        /// <summary>
        /// Empty mnemonics and mnemonics unknown to the RAM configuration are skipped; each found
        /// parameter is forwarded with isMultiMotorParameterUpdateRequired left false.
        /// </summary>
        private void UpdateRamConfigurationParameter(List<string> listParamsMnemoToUpdate)
        {
            foreach (string paramMnemo in listParamsMnemoToUpdate)
            {
                if (!paramMnemo.Equals(string.Empty))
                {
                    IParameter ramParam = ramConfiguration.GetParameter(paramMnemo);
                    if (ramParam != null)
                        UpdateRamConfigurationParameter(ramParam);
                }
            }
        }

        /// <summary>
        /// Copies param's current value text into CusConf slots of the RAM configuration parameter
        /// with the same Id; which slots is decided by topology state, ParamType and MultiConf.
        /// </summary>
        private void UpdateRamConfigurationParameter(IParameter param, bool isMultiMotorParameterUpdateRequired = false)
        {
            IExtendedAttribute paramAttribute = null;
            string conf0AttValue = "CusConf0Value";
            string conf1AttValue = "CusConf1Value";
            string conf2AttValue = "CusConf2Value";
            string conf3AttValue = "CusConf3Value";
            // The target slot comes from ActiveConf: "1" to "4" map to CusConf0Value to
            // CusConf3Value, and any other value gives an empty name.
            string TargetConf = GetActiveConfiguration(ActiveConf);
            string paramType = "NotClassified";

            // The RAM parameter is looked up by Id, while the value itself is read from param,
            // whose value attribute is dereferenced directly.
            paramAttribute = ramConfiguration.GetParameter(param.Id)?.GetAttribute(AttributeValue);
            string paramValue = param.GetAttribute(AttributeValue).AsString();

            if (paramAttribute != null)
            {
                BaseDeviceParameter configParameter = paramAttribute.Parent as BaseDeviceParameter;

                if (configParameter != null)
                {

                    // During a topology update every slot gets the same value, whatever the
                    // parameter type, and the method returns before the type switch.
                    if (ToplogyUpdateInProgress)
                    {
                        configParameter.SetAttributeValue(conf0AttValue, paramValue, true);
                        configParameter.SetAttributeValue(conf1AttValue, paramValue, true);
                        configParameter.SetAttributeValue(conf2AttValue, paramValue, true);
                        configParameter.SetAttributeValue(conf3AttValue, paramValue, true);
                        return;
                    }

                    paramType = configParameter.ParamType;

                    // Slot choice by ParamType; the writes pass true as the third argument, as
                    // every other write in this method does.
                    switch (paramType)
                    {
                        // Motor: MultiConf "3" writes the active slot, plus slots 1 to 3 when the
                        // multi-motor flag is set (slot 0 only if active); "2" writes all four;
                        // any other mode writes the active slot only. Example: MultiConf "3",
                        // ActiveConf "2", flag true writes CusConf1Value to CusConf3Value and
                        // leaves CusConf0Value alone.
                        case "Motor":
                            if (MultiConf == "3")
                            {
                                configParameter.SetAttributeValue(TargetConf, paramValue, true);
                                if (isMultiMotorParameterUpdateRequired)
                                {
                                    configParameter.SetAttributeValue(conf1AttValue, paramValue, true);
                                    configParameter.SetAttributeValue(conf2AttValue, paramValue, true);
                                    configParameter.SetAttributeValue(conf3AttValue, paramValue, true);
                                }
                            }
                            else if (MultiConf == "2")
                            {
                                configParameter.SetAttributeValue(conf0AttValue, paramValue, true);
                                configParameter.SetAttributeValue(conf1AttValue, paramValue, true);
                                configParameter.SetAttributeValue(conf2AttValue, paramValue, true);
                                configParameter.SetAttributeValue(conf3AttValue, paramValue, true);
                            }
                            else
                            {

                                configParameter.SetAttributeValue(TargetConf, paramValue, true);
                            }

                            break;
                        // User parameters always go to the active slot only, whatever MultiConf
                        // is.
                        case "User":
                            configParameter.SetAttributeValue(TargetConf, paramValue, true);

                            break;

                        // Common: in mode "1" only slot 0 is written; in every other mode,
                        // including unset, all four slots get the same value.
                        case "Common":
                            if (MultiConf == "1")
                            {
                                configParameter.SetAttributeValue(conf0AttValue, paramValue, true);
                            }
                            else
                            {
                                configParameter.SetAttributeValue(conf0AttValue, paramValue, true);
                                configParameter.SetAttributeValue(conf1AttValue, paramValue, true);
                                configParameter.SetAttributeValue(conf2AttValue, paramValue, true);
                                configParameter.SetAttributeValue(conf3AttValue, paramValue, true);
                            }

                            break;
                        // Neither this label nor a ParamType value matched by no label writes
                        // anything.
                        case "NotClassfied":

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Turns the 1-based active configuration number into the 0-based slot attribute name; "3"
        /// gives CusConf2Value, and null or any other text gives an empty string.
        /// </summary>
        private string GetActiveConfiguration(string activeConf)
        {
            string targetConf = string.Empty;
            string conf0AttValue = "CusConf0Value";
            string conf1AttValue = "CusConf1Value";
            string conf2AttValue = "CusConf2Value";
            string conf3AttValue = "CusConf3Value";

            switch (activeConf)
            {
                case "1":
                    targetConf = conf0AttValue;
                    break;
                case "2":
                    targetConf = conf1AttValue;
                    break;
                case "3":
                    targetConf = conf2AttValue;
                    break;
                case "4":
                    targetConf = conf3AttValue;
                    break;
            }

            return targetConf;
        }

        /// <summary>
        /// Recomputes MultiConf from the CNF1, CNF2 and CHM value attributes; nothing happens
        /// during a factory setting.
        /// </summary>
        public void UpdateConfigurationMode(object sender, IAttribute attribute)
        {
            if (factorySettingisInProgress == false)
            {
                // These three attribute fields are refreshed before the model-loading check, so
                // they are updated even when MultiConf is not.
                cnf1Attribute = ramConfiguration.GetParameter("CNF1").GetAttribute(AttributeValue);
                cnf2Attribute = ramConfiguration.GetParameter("CNF2").GetAttribute(AttributeValue);
                chmAttribute = ramConfiguration.GetParameter("CHM").GetAttribute(AttributeValue);
                var functions = new DriveFunctionsUtility();
                if (ModelLoadingInProgress == false)
                {
                    // If CNF1 or CNF2 is not "NO", the mode is "2" when CHM is "NO" and "3"
                    // otherwise; all three "NO" gives "1". With CNF1 and CNF2 "NO" but CHM set,
                    // MultiConf keeps its previous value.
                    if (!cnf1Attribute.AsString().Equals("NO") || !cnf2Attribute.AsString().Equals("NO"))
                    {
                        if (chmAttribute.AsString().Equals("NO"))
                        {
                            MultiConf = "2";
                        }
                        else
                        {
                            MultiConf = "3";
                        }
                    }
                    else if (cnf1Attribute.AsString().Equals("NO") && cnf2Attribute.AsString().Equals("NO") && chmAttribute.AsString().Equals("NO"))
                    {
                        MultiConf = "1";
                    }

                    // The status is pushed with the current ActiveConf whether or not MultiConf
                    // changed.
                    functions.UpdateMultiConfStatus(dtmDeviceBrick, MultiConf, ActiveConf);
                }
            }


        }

        /// <summary>
        /// Gated on synchronizationAtt: when synchronized, all four config services are disabled;
        /// when "NO", mode "1" forces a single configuration and any other mode sets services from
        /// the stored flags; any other synchronization value does nothing.
        /// </summary>
        public void UpdateMultiConfigStatus(string multiConfig)
        {
            if (synchronizationAtt.AsString() == SynchronizedYes)
            {
                dtmDeviceBrick.FunctionManager.DisableFunctions("Config0Service", "Config1Service", "Config2Service", "Config3Service");
            }
            else if (synchronizationAtt.AsString() == "NO")
            {

                if (multiConfig == "1")
                {
                    // Forcing both to "1" makes the single configuration the active one before the
                    // status is pushed.
                    ActiveConf = "1";
                    MultiConf = "1";

                    var functions = new DriveFunctionsUtility();
                    functions.UpdateMultiConfStatus(dtmDeviceBrick, MultiConf, ActiveConf);

                    // cnfsAttribute is changed to 1 only when its text is not already "CNF0", so
                    // an attribute already on CNF0 is not changed again.
                    if (cnfsAttribute.AsString() != "CNF0")
                        cnfsAttribute.ChangeFrom(this, 1, true);

                    // All four services, Config0Service included, are disabled after the status
                    // push.
                    dtmDeviceBrick.FunctionManager.DisableFunctions("Config0Service", "Config1Service", "Config2Service", "Config3Service");
                }
                else
                {
                    EnableOrDisableConfigurationService();
                }
            }
        }

        /// <summary>
        /// Get The existed configurations
        /// </summary>
        /// <returns>The device Configurations.</returns>
        public List<string> GetExistedConfs()
        {
            // Resolves the device parameter manager from the domain id plus DeviceModuleElementId
            // and caches it in _devicePm.
            _devicePm = kernel?.ElementsProvider?.GetElement<ParametersManagerBrick>(kernel?.DomainId + DeviceModuleElementId);

            if (_devicePm != null)
            {
                // Null-conditional chain: a missing model, configuration or parameter skips the
                // parsing, and the flags keep the values from the previous call.
                var configState = _devicePm.GetModel(DevicePMModelId)?.GetConfiguration("DeviceConfigStateManagement")?.GetParameter("DeviceConfigStatePrm");

                if (configState != null)
                {
                    // bool.TryParse sets the flag to false on text it cannot parse; for
                    // configuration 0 the flag is then forced true, so a found config state always
                    // marks it as existing.
                    var value = configState.GetAttributeValue("Conf0Stored");
                    if (value != null)
                    {
                        bool.TryParse(value, out _conf0Exists);
                    }
                    _conf0Exists = true;

                    // The reads chain: Conf2Stored is read only if Conf1Stored was non-null, and
                    // Conf3Stored only if Conf2Stored was. With Conf1Stored "True" and Conf2Stored
                    // null, _conf1Exists becomes true while _conf2Exists and _conf3Exists keep
                    // their old values.
                    value = configState.GetAttributeValue("Conf1Stored");
                    if (value != null)
                    {
                        bool.TryParse(value, out _conf1Exists);
                        value = configState.GetAttributeValue("Conf2Stored");
                    }
                    if (value != null)
                    {
                        bool.TryParse(value, out _conf2Exists);
                        value = configState.GetAttributeValue("Conf3Stored");
                    }
                    if (value != null)
                    {
                        bool.TryParse(value, out _conf3Exists);
                    }

                }
            }
            // Config0Service is always listed, whatever _conf0Exists holds; the others are added
            // in order 1 to 3 by their flags.
            List<string> activeConfs = new List<string>();
            activeConfs.Add("Config0Service");
            if (_conf1Exists)
                activeConfs.Add("Config1Service");
            if (_conf2Exists)
                activeConfs.Add("Config2Service");
            if (_conf3Exists)
                activeConfs.Add("Config3Service");
            return activeConfs;

        }




        /// <summary>
        /// Complement of the stored flags; it reads them as they stand and does not refresh them.
        /// </summary>
        private List<string> GetUnsavedConfs()
        {
            List<string> deactiveConfs = new List<string>();
            if (!_conf0Exists)
                deactiveConfs.Add("Config0Service");
            if (!_conf1Exists)
                deactiveConfs.Add("Config1Service");
            if (!_conf2Exists)
                deactiveConfs.Add("Config2Service");
            if (!_conf3Exists)
                deactiveConfs.Add("Config3Service");
            return deactiveConfs;

        }

        /// <summary>
        /// GetExistedConfs runs first because it refreshes the flags GetUnsavedConfs reads; if a
        /// name lands in both lists, the disable call comes last. A null dtmDeviceBrick makes both
        /// calls no-ops, but the flags are still refreshed.
        /// </summary>
        public void EnableOrDisableConfigurationService()
        {
            List<String> activeConfs = GetExistedConfs();
            dtmDeviceBrick?.FunctionManager.EnableFunctions(activeConfs.ToArray());

            List<String> deactiveConfs = GetUnsavedConfs();
            dtmDeviceBrick?.FunctionManager.DisableFunctions(deactiveConfs.ToArray());
        }

        /// <summary>
        /// Reads the four configuration names, pushes them to the menu tooltips, then renames the
        /// given grid column after the active configuration.
        /// </summary>
        internal void UpdateGridColumnHeaderFromTheModel(string columnName)
        {
            var model = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(MODEL_PATH)?.GetModel(DevicePMModelId);

            if (model != null)
            {
                // If the state parameter is not a DeviceConfigStateParameters, the cast gives null
                // and nothing is updated.
                var configState = model.GetConfiguration("DeviceConfigStateManagement").GetParameter("DeviceConfigStatePrm") as DeviceConfigStateParameters;

                if (configState != null)
                {
                    conf0Name = configState.GetAttributeValue("Conf0Name");
                    // A missing or empty name falls back to Conf0 to Conf3; the same rule holds
                    // for all four names.
                    if (string.IsNullOrEmpty(conf0Name))
                    {
                        conf0Name = "Conf0";
                    }

                    conf1Name = configState.GetAttributeValue("Conf1Name");
                    if (string.IsNullOrEmpty(conf1Name))
                    {
                        conf1Name = "Conf1";
                    }

                    conf2Name = configState.GetAttributeValue("Conf2Name");
                    if (string.IsNullOrEmpty(conf2Name))
                    {
                        conf2Name = "Conf2";
                    }

                    conf3Name = configState.GetAttributeValue("Conf3Name");
                    if (string.IsNullOrEmpty(conf3Name))
                    {
                        conf3Name = "Conf3";
                    }

                    // The tooltips are updated before the header, with the names just read; this
                    // method is what fills conf0Name to conf3Name for that call.
                    UpdateToolTipForTheMultiConfiguration();

                    // For "2" to "4" the header is renamed only if that slot's stored flag is set,
                    // otherwise it keeps its text; "1" and any other value use conf0Name. Example:
                    // ActiveConf "3" with _conf2Exists false leaves the header unchanged.
                    switch (ActiveConf)
                    {
                        case "1":
                            ChangeGridColumnHeaderName(columnName, conf0Name);
                            break;
                        case "2":
                            if (_conf1Exists)
                            {
                                ChangeGridColumnHeaderName(columnName, conf1Name);
                            }

                            break;
                        case "3":
                            if (_conf2Exists)
                            {
                                ChangeGridColumnHeaderName(columnName, conf2Name);
                            }

                            break;
                        case "4":
                            if (_conf3Exists)
                            {
                                ChangeGridColumnHeaderName(columnName, conf3Name);
                            }

                            break;
                        default:
                            ChangeGridColumnHeaderName(columnName, conf0Name);
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Adds the Id of each parameter in the named group to the monitoring handler's
        /// ListOfIOGroupParameters; a null or empty name, or an unknown group, adds nothing.
        /// </summary>
        private void IoGroupPretreatments(string groupName)
        {
            if (!string.IsNullOrEmpty(groupName))
            {
                IGroup ioGroup = deviceModel.GetGroup(groupName);
                if (ioGroup != null)
                {
                    IEnumerable<IParameter> ioParams = ioGroup.GetParameters();
                    foreach (IParameter param in ioParams)
                    {
                        var paramId = param.Id;
                        // The Contains check keeps the list free of duplicates across repeated
                        // calls for the same or overlapping groups.
                        if (!_baseHandlerManager.DtmMonitoringParameterHandlerV2.ListOfIOGroupParameters.Contains(paramId))
                        {
                            _baseHandlerManager.DtmMonitoringParameterHandlerV2.ListOfIOGroupParameters.Add(paramId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes each configuration name to the labelId attribute of its Config service in the
        /// function module parameter manager.
        /// </summary>
        private void UpdateToolTipForTheMultiConfiguration()
        {
            const string functionModelPath = "#FunctionModule#FunctionModule.CD.ParameterModel";
            const string conf0Path = "MDL#DEV#DriveFunctions|CFG#DEV#DriveFunctions|CFG#DriveV1Functions|CFG#MultiConfigService|CFG#ActiveSwitching|CFG#Config0Service|ATB#labelId";
            const string conf1Path = "MDL#DEV#DriveFunctions|CFG#DEV#DriveFunctions|CFG#DriveV1Functions|CFG#MultiConfigService|CFG#ActiveSwitching|CFG#Config1Service|ATB#labelId";
            const string conf2Path = "MDL#DEV#DriveFunctions|CFG#DEV#DriveFunctions|CFG#DriveV1Functions|CFG#MultiConfigService|CFG#ActiveSwitching|CFG#Config2Service|ATB#labelId";
            const string conf3Path = "MDL#DEV#DriveFunctions|CFG#DEV#DriveFunctions|CFG#DriveV1Functions|CFG#MultiConfigService|CFG#ActiveSwitching|CFG#Config3Service|ATB#labelId";

            // The manager path is the device kernel's domain id followed by the function module
            // model path.
            ParametersManagerBrick deviceElement = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(dtmDeviceBrick.Kernel.DomainId + functionModelPath);
            if (deviceElement != null)
            {
                var conf0Attribute = deviceElement.GetElement(conf0Path) as IAttribute;
                // A slot whose stored flag is false, or whose attribute is missing, keeps its
                // previous label; the other three slots follow the same rule.
                if (conf0Attribute != null && _conf0Exists)
                {
                    conf0Attribute.ChangeFrom(this, conf0Name, true);
                }
                var conf1Attribute = deviceElement.GetElement(conf1Path) as IAttribute;
                if (conf1Attribute != null && _conf1Exists)
                {
                    conf1Attribute.ChangeFrom(this, conf1Name, true);
                }
                var conf2Attribute = deviceElement.GetElement(conf2Path) as IAttribute;
                if (conf2Attribute != null && _conf2Exists)
                {
                    conf2Attribute.ChangeFrom(this, conf2Name, true);
                }
                var conf3Attribute = deviceElement.GetElement(conf3Path) as IAttribute;
                if (conf3Attribute != null && _conf3Exists)
                {
                    conf3Attribute.ChangeFrom(this, conf3Name, true);
                }
            }
        }

        /// <summary>
        /// Shows which configuration is active: for "1" to "4", when that slot is stored, its icon
        /// turns green and the other three grey; when it is not stored, no icon changes.
        /// </summary>
        public void UpdateTheConfImageIcons(string activeConf)
        {
            const string functionModelPath = "#FunctionModule#FunctionModule.CD.ParameterModel";
            const string conf0PathIcon = "MDL#DEV#DriveFunctions|CFG#DEV#DriveFunctions|CFG#DriveV1Functions|CFG#MultiConfigService|CFG#ActiveSwitching|CFG#Config0Service|PRM#Icon|ATB#path";
            string conf0ActiveIcon = @"Bitmaps\ATV340\Conf0_Green.png";
            string conf0DeactiveIcon = @"Bitmaps\ATV340\Conf0_Grey.png";

            const string conf1PathIcon = "MDL#DEV#DriveFunctions|CFG#DEV#DriveFunctions|CFG#DriveV1Functions|CFG#MultiConfigService|CFG#ActiveSwitching|CFG#Config1Service|PRM#Icon|ATB#path";
            string conf1ActiveIcon = @"Bitmaps\ATV340\Conf1_Green.png";
            string conf1DeactiveIcon = @"Bitmaps\ATV340\Conf1_Grey.png";

            const string conf2PathIcon = "MDL#DEV#DriveFunctions|CFG#DEV#DriveFunctions|CFG#DriveV1Functions|CFG#MultiConfigService|CFG#ActiveSwitching|CFG#Config2Service|PRM#Icon|ATB#path";
            string conf2ActiveIcon = @"Bitmaps\ATV340\Conf2_Green.png";
            string conf2DeactiveIcon = @"Bitmaps\ATV340\Conf2_Grey.png";

            const string conf3PathIcon = "MDL#DEV#DriveFunctions|CFG#DEV#DriveFunctions|CFG#DriveV1Functions|CFG#MultiConfigService|CFG#ActiveSwitching|CFG#Config3Service|PRM#Icon|ATB#path";
            string conf3ActiveIcon = @"Bitmaps\ATV340\Conf3_Green.png";
            string conf3DeactiveIcon = @"Bitmaps\ATV340\Conf3_Grey.png";

            // Same function module manager as the tooltip update; when it is missing, no icon
            // changes.
            ParametersManagerBrick deviceElement = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(dtmDeviceBrick.Kernel.DomainId + functionModelPath);
            if (deviceElement != null)
            {
                switch (activeConf)
                {
                    // "1" selects slot 0, so the icon update depends on _conf0Exists; later cases
                    // shift by one in the same way.
                    case "1":
                        if (_conf0Exists)
                        {
                            var conf0Icon = deviceElement.GetElement(conf0PathIcon) as IAttribute;
                            if (conf0Icon != null)
                            {
                                conf0Icon.ChangeFrom(this, conf0ActiveIcon, true);
                            }

                            var conf1Icon = deviceElement.GetElement(conf1PathIcon) as IAttribute;
                            if (conf1Icon != null)
                            {
                                conf1Icon.ChangeFrom(this, conf1DeactiveIcon, true);
                            }

                            var conf2Icon = deviceElement.GetElement(conf2PathIcon) as IAttribute;
                            if (conf2Icon != null)
                            {
                                conf2Icon.ChangeFrom(this, conf2DeactiveIcon, true);
                            }

                            var conf3Icon = deviceElement.GetElement(conf3PathIcon) as IAttribute;
                            if (conf3Icon != null)
                            {
                                conf3Icon.ChangeFrom(this, conf3DeactiveIcon, true);
                            }

                        }
                        break;
                    case "2":
                        if (_conf1Exists)
                        {
                            var conf0Icon = deviceElement.GetElement(conf0PathIcon) as IAttribute;
                            if (conf0Icon != null)
                            {
                                conf0Icon.ChangeFrom(this, conf0DeactiveIcon, true);
                            }

                            var conf1Icon = deviceElement.GetElement(conf1PathIcon) as IAttribute;
                            if (conf1Icon != null)
                            {
                                conf1Icon.ChangeFrom(this, conf1ActiveIcon, true);
                            }

                            var conf2Icon = deviceElement.GetElement(conf2PathIcon) as IAttribute;
                            if (conf2Icon != null)
                            {
                                conf2Icon.ChangeFrom(this, conf2DeactiveIcon, true);
                            }

                            var conf3Icon = deviceElement.GetElement(conf3PathIcon) as IAttribute;
                            if (conf3Icon != null)
                            {
                                conf3Icon.ChangeFrom(this, conf3DeactiveIcon, true);
                            }

                        }
                        break;
                    case "3":
                        if (_conf2Exists)
                        {
                            var conf0Icon = deviceElement.GetElement(conf0PathIcon) as IAttribute;
                            if (conf0Icon != null)
                            {
                                conf0Icon.ChangeFrom(this, conf0DeactiveIcon, true);
                            }

                            var conf1Icon = deviceElement.GetElement(conf1PathIcon) as IAttribute;
                            if (conf1Icon != null)
                            {
                                conf1Icon.ChangeFrom(this, conf1DeactiveIcon, true);
                            }

                            var conf2Icon = deviceElement.GetElement(conf2PathIcon) as IAttribute;
                            if (conf2Icon != null)
                            {
                                conf2Icon.ChangeFrom(this, conf2ActiveIcon, true);
                            }

                            var conf3Icon = deviceElement.GetElement(conf3PathIcon) as IAttribute;
                            if (conf3Icon != null)
                            {
                                conf3Icon.ChangeFrom(this, conf3DeactiveIcon, true);
                            }

                        }
                        break;
                    case "4":
                        if (_conf3Exists)
                        {
                            var conf0Icon = deviceElement.GetElement(conf0PathIcon) as IAttribute;
                            if (conf0Icon != null)
                            {
                                conf0Icon.ChangeFrom(this, conf0DeactiveIcon, true);
                            }

                            var conf1Icon = deviceElement.GetElement(conf1PathIcon) as IAttribute;
                            if (conf1Icon != null)
                            {
                                conf1Icon.ChangeFrom(this, conf1DeactiveIcon, true);
                            }

                            var conf2Icon = deviceElement.GetElement(conf2PathIcon) as IAttribute;
                            if (conf2Icon != null)
                            {
                                conf2Icon.ChangeFrom(this, conf2DeactiveIcon, true);
                            }

                            var conf3Icon = deviceElement.GetElement(conf3PathIcon) as IAttribute;
                            if (conf3Icon != null)
                            {
                                conf3Icon.ChangeFrom(this, conf3ActiveIcon, true);
                            }

                        }
                        break;
                    // Any other value, including null, shows slot 0 green and the rest grey
                    // without checking any stored flag.
                    default:
                        var deconf0Icon = deviceElement.GetElement(conf0PathIcon) as IAttribute;
                        if (deconf0Icon != null)
                        {
                            deconf0Icon.ChangeFrom(this, conf0ActiveIcon, true);
                        }

                        var deconf1Icon = deviceElement.GetElement(conf1PathIcon) as IAttribute;
                        if (deconf1Icon != null)
                        {
                            deconf1Icon.ChangeFrom(this, conf1DeactiveIcon, true);
                        }

                        var deconf2Icon = deviceElement.GetElement(conf2PathIcon) as IAttribute;
                        if (deconf2Icon != null)
                        {
                            deconf2Icon.ChangeFrom(this, conf2DeactiveIcon, true);
                        }

                        var deconf3Icon = deviceElement.GetElement(conf3PathIcon) as IAttribute;
                        if (deconf3Icon != null)
                        {
                            deconf3Icon.ChangeFrom(this, conf3DeactiveIcon, true);
                        }

                        break;
                }
            }
        }


    }

}
