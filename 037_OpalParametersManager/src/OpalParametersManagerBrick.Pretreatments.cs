/*
 * Sets up an Opal parameters manager brick once its device model is loaded. Pretreatments fetches
 * configurations and attributes from the device model, the extra-data parameter manager port and
 * the RAM configuration, stores them in fields and subscribes handlers to their value changes. It
 * also builds the id lists and lookup dictionaries that other partial-class members read, and runs
 * ConfigurationPretreatment on the RAM configuration to register each parameter value attribute.
 * Device-parameter attribute changes then pass through deviceParameter_AttributeChanged, which
 * keeps each parameter's modified flag and displayed value in step. isInPretreatmentsMode is true
 * only while Pretreatments runs; bParameterInitialisationInProgress is set here and not cleared.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ArchitectureLayer;
using ArchitectureLayer.SecureCommunication;
using ArchitectureLayer.Services;
using CommonDtmComponent.CommonDtmParameterManager;
using CommonDtmInterfaces;
using CommonParameterTemplates;
using CommonParametersManager;
using GUIManager;
using OpalParametersManager.Properties;
using ParametersManager.Architecture;
using ParametersManager.Descriptors;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;
using DateTime = System.DateTime;
using IConfiguration = ParametersManager.Valorizations.Configurations.IConfiguration;
using IElement = ParametersManager.Valorizations.IElement;
using IGroup = ParametersManager.Valorizations.Groups.IGroup;
using IModel = ParametersManager.Valorizations.Model.IModel;
using SysDevArc = RENLAVO.SysDev.Architecture;
namespace OpalParametersManager
{
    /// <summary>
    /// class <see cref="OpalParametersManagerBrick"/>
    /// </summary>
    public partial class OpalParametersManagerBrick : DtmParameterManagerBrickV2, IAsynchronousServiceLauncher
    {
        #region methods
        /// <summary>
        /// Runs the whole setup sequence; bConfLoading is passed on to ConfigurationPretreatment,
        /// where true also recomputes every RAM parameter value. Most steps depend on fields
        /// assigned earlier in this method, so the order of the blocks matters.
        /// </summary>
        protected virtual void Pretreatments(bool bConfLoading)
        {
            // Both flags are raised before any handler is subscribed. isInPretreatmentsMode is
            // lowered again near the end of this method, once all subscriptions and the initial
            // updates are done.
            bParameterInitialisationInProgress = true;
            isInPretreatmentsMode = true;
            // These three configurations are looked up by fixed id on the device model; a missing
            // id leaves the field null, and nothing here checks it.
            personalizeConfiguration = deviceModel.GetConfiguration("CfgParamPersonalizationVar");
            hmiPresenceTokenMenuConfiguration = deviceModel.GetConfiguration("CfgHmiPresenceTokenMenuVar");
            driveSignatureConfiguration = deviceModel.GetConfiguration("DriveSignature");

            provider = deviceModel;

            // The device brick is looked up only when it is not already set, with its id built by
            // formatting deviceBrickId with the kernel's domain id. It is dereferenced without a
            // check further down, when the device config state is read.
            if (dtmDeviceBrick == null)
            {
                dtmDeviceBrick =
                    kernel.ElementsProvider.GetElement<SysDevArc.DeviceBrick>(string.Format(deviceBrickId,
                                                                                            kernel.DomainId));
            }

            // The extra-data manager brick is found by the EXTRADATAPM id; the two ports come from
            // the base handler manager, and most later blocks are skipped when systExtraPMPort is
            // null.
            extraDataPm = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(EXTRADATAPM);
            systExtraPMPort = _baseHandlerManager.GetExtraDataParameterManagerPort();
            systDevicePMPort = _baseHandlerManager.GetSystemDeviceParameterManagerPort();


            // The attribute is read from systExtraPMPort before the null test below, so
            // currentComProtocol stays null when the port is not available.
            currentComProtocol = systExtraPMPort?.GetAttribute(CURRENT_COMM_PROTOCOL);

            if (systExtraPMPort != null)
            {
                // The environment model holds the device state and protection state configurations
                // whose attributes are cached and watched below.
                var envModel = systExtraPMPort.GetModel(ENVIRONEMENT_MODEL_ID);
                if (envModel != null)
                {
                    var deviceStateConfig = envModel.GetConfiguration(DEVICE_STATES_CONFIG);
                    if (deviceStateConfig != null)
                    {
                        // The "value" attribute of the current-injection parameter is watched only
                        // when present, so CurrentInjectionAttribute_ValueChanged can react to
                        // later injection changes.
                        var currentInjectionPrm =
                            deviceStateConfig.GetParameter(CURRENT_INJECTION);
                        currentDCInjection = currentInjectionPrm.GetAttribute("value");
                        if (currentDCInjection != null)
                        {
                            currentDCInjection.ValueChanged += CurrentInjectionAttribute_ValueChanged;
                        }

                        // The same local is reused for the motor-running parameter; its "value"
                        // attribute is subscribed to motorRunningAtt_ValueChanged.
                        currentInjectionPrm = deviceStateConfig.GetParameter(MOTOR_RUNNING);
                        motorRunningStatus = currentInjectionPrm.GetAttribute("value");
                        motorRunningStatus.ValueChanged += motorRunningAtt_ValueChanged;
                    }

                    continueInLockMode = envModel.GetConfiguration("ProtectionStates")
                                                 .GetParameter("ContinueInLockMode")
                                                 .GetAttribute("value");

                    // The device states configuration is fetched again here, so the spare-part
                    // flag is read whenever that configuration exists.
                    var confState = envModel.GetConfiguration(DEVICE_STATES_CONFIG);
                    
                    if (confState != null)
                    {
                        var confPrm = confState.GetParameter("IsServiceSparepartManagement");
                        if (confPrm != null)
                        {
                            // The spare-part management attribute is kept in a field and watched,
                            // so later changes reach ServiceSparepartManagement_ValueChanged.
                            ServiceSparepartManagement = confPrm.GetAttribute("value");
                            ServiceSparepartManagement.ValueChanged += ServiceSparepartManagement_ValueChanged;
                        }
                    }
                    // Atributes for DataSource and DataSet feature.
                    _dataSourceDatatSet = systExtraPMPort.GetAttribute(
                        "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSourceDataSet.Value");
                    // The data source and data set attributes are read by full path from the port
                    // and only cached here; no handler is attached to them.
                    _dataSourceDevice = systExtraPMPort.GetAttribute(
                        "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSourceDevice.Value");
                }
            }
            
            // Everything up to the FDR status update needs the port, the device model and the RAM
            // configuration together; if any of them is null, all of this setup is skipped.
            if (systExtraPMPort != null && deviceModel != null && ramConfiguration != null)
            {
                ethernetType = systExtraPMPort.GetAttribute(ETHERNET_TYPE_PATH);
                persistedGroupNames = new List<string>();
                // Each persistent group of the device model is recorded once by id, has its
                // Persisted flag reset to false and is watched for added or removed parameters and
                // subgroups and for clearing.
                foreach (IGroup group in deviceModel.GetGroups())
                {
                    if (group.IsPersistent)
                    {
                        if (!persistedGroupNames.Contains(group.Id))
                        {
                            persistedGroupNames.Add(group.Id);
                        }
                        group.Persisted = false;
                        group.OnParameterAdded += DeviceModelGroupModified;
                        group.OnParameterRemoved += DeviceModelGroupModified;
                        group.OnSubGroupAdded += DeviceModelSubGroupAddedOrRemoved;
                        group.OnSubGroupRemoved += DeviceModelSubGroupAddedOrRemoved;
                        group.OnGroupCleared += DeviceModelGroupCleared;
                    }
                }
                // RAM parameters whose MutableValue attribute reads exactly GatingOff are
                // collected: the read-only property of their value attribute goes into one list
                // and their id into a parallel list, so both lists grow at the same positions.
                foreach (IParameter ioScanParameter in ramConfiguration.GetParameters())
                {
                    DeviceParameter deviceParameter = ioScanParameter as DeviceParameter;
                    if (deviceParameter != null)
                    {
                        var attribute = ioScanParameter.GetAttribute("MutableValue");
                        if (attribute != null)
                        {
                            string mutable = attribute.AsString();
                            if (mutable != null && mutable == GatingOff)
                            {
                                m_MutableParameterList.Add(
                                    deviceParameter.GetAttribute(AttributeValue).GetProperty(PropertyReadonly));
                                m_MutableParameterIdList.Add(deviceParameter.Id);
                            }
                        }
                    }
                }
                // Editing mode changes are forwarded to editingMode_ValueChanged when the
                // attribute exists.
                editingMode = systExtraPMPort.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#EditingMode");
                if (editingMode != null)
                {
                    editingMode.ValueChanged += editingMode_ValueChanged;
                }
                allowModification = systExtraPMPort.GetAttribute("MDL#Environment|CFG#ApplicativeStates|ATB#AllowModification");
                // The handler covers later changes; the direct UpdateDeviceMenuState call applies
                // the current value right away, so the menu state is correct before any change
                // event fires.
                if (allowModification != null)
                {
                    allowModification.ValueChanged += allowModification_ValueChanged;
                    UpdateDeviceMenuState(allowModification.AsBoolean());
                }
                currentOperationLabelAttribute =
                    systExtraPMPort.GetAttribute(CurrentoperationLabel) as StringAttribute;
                if (currentOperationLabelAttribute != null)
                {
                    // The current-operation label shows the initializing-parameters text while
                    // pretreatment runs; it is set back to an empty string near the end of this
                    // method.
                    currentOperationLabelAttribute.ChangeFrom(this, Resources.INITIALIZING_PARAMETERS, true);
                }
                // The cast leaves rollingAttrib null if the attribute is missing or is not a
                // BooleanAttribute.
                rollingAttrib = systExtraPMPort
                                .GetAttribute(RollingModeattr) as BooleanAttribute;
                // The connection, current use-case and synchronization attributes are cached;
                // synchronization and connection changes are also forwarded to their handlers.
                connexionAttribute = systExtraPMPort.GetAttribute(AttributeConnexionPath);
                currentUCAttribute = systExtraPMPort.GetAttribute(CurrentUcPath);
                synchronizationAtt = systExtraPMPort.GetAttribute(SynchronizationStatusAttributPath);
                if (synchronizationAtt != null)
                {
                    synchronizationAtt.ValueChanged += synchronizationAtt_ValueChanged;
                }
                if (connexionAttribute != null)
                {
                    connexionAttribute.ValueChanged += connexionAttribute_ValueChanged;
                }
                // CNF1, CNF2 and CHM changes all call UpdateConfigurationMode, while a CNFS change
                // calls SetActiveConfiguration; these four parameters are read without a null
                // check, while CGTY below is optional.
                cnfsAttribute = ramConfiguration.GetParameter("CNFS").GetAttribute(AttributeValue);
                cnf1Attribute = ramConfiguration.GetParameter("CNF1").GetAttribute(AttributeValue);
                cnf2Attribute = ramConfiguration.GetParameter("CNF2").GetAttribute(AttributeValue);
                chmAttribute = ramConfiguration.GetParameter("CHM").GetAttribute(AttributeValue);
                cnf1Attribute.ValueChanged += UpdateConfigurationMode;
                cnf2Attribute.ValueChanged += UpdateConfigurationMode;
                chmAttribute.ValueChanged += UpdateConfigurationMode;
                cnfsAttribute.ValueChanged += SetActiveConfiguration;
                IParameter cgtyPrm = ramConfiguration.GetParameter("CGTY");
                if (cgtyPrm != null)
                {
                    cgtyAttribute = cgtyPrm.GetAttribute(AttributeValue);
                }


                dtmSyncAttribute = systExtraPMPort.GetAttribute(DtmSyncAttbValuePath);
                if (dtmSyncAttribute != null)
                {
                    dtmSyncAttribute.ValueChanged += dtmSyncAttribute_ValueChanged;
                }

                // The refresh-config-status attribute comes from the function manager's own
                // parameters manager, so it is watched only when both of those objects exist.
                if (functionManager != null && functionManager.parametersManager != null)
                {
                    refreshConfigStatusAtb = functionManager.parametersManager.GetAttribute(
                        RefreshConfiStatusAtbPath);
                    if (refreshConfigStatusAtb != null)
                    {
                        refreshConfigStatusAtb.ValueChanged += refreshConfigStatusAtb_ValueChanged;
                    }
                }

                // GpObject is called on the parameter handler before the RAM configuration is
                // pretreated below.
                opalParameterHandler.GpObject();

                if (deviceModel != null)
                {
                    // The unit parameters are indexed by id; when two parameters share an id, the
                    // first one stays in the dictionary.
                    var categoryCfg = deviceModel.GetConfiguration(ConfUnitId);
                    if (categoryCfg != null)
                    {
                        foreach (IParameter parameter in categoryCfg.GetParameters())
                        {
                            if (!dicoUnitParameterById.ContainsKey(parameter.Id))
                            {
                                dicoUnitParameterById.Add(parameter.Id, parameter);
                            }
                        }
                    }


                    if (ramConfiguration != null)
                    {
                        // The parameter handler is first filled from the current and
                        // linked-parameter configurations, then the GP entry for the RAM
                        // configuration id is fetched and passed to ConfigurationPretreatment with
                        // visited false, so value handlers get subscribed.
                        opalParameterHandler.InitializeFromCurrentConfiguration();
                        opalParameterHandler.InitializeFromLinkedParamConfiguration();
                        GpOfRAM = GetGpForConfig(ramConfiguration.Id);
                        ConfigurationPretreatment(bConfLoading, ramConfiguration, false, GpOfRAM);
                        ramConfiguration.GetParameter("VGP").GetAttribute(AttributeValue);
                    }

                    // The ids of the advanced Ethernet, Ethernet option, Profinet and Ethernet
                    // device groups are copied into separate lists that other members of this
                    // class read; a missing group just leaves its list unchanged.
                    var adavancedEthernetGroup = deviceModel.GetGroup("EthernetParameterAdvancedGroup");
                    if (adavancedEthernetGroup != null)
                    {
                        foreach (IParameter prm in adavancedEthernetGroup.GetParameters())
                        {
                            _ethernetAdvanceList.Add(prm.Id);
                        }
                    }

                    var ethernetOptionGroup = deviceModel.GetGroup("EthernetParameterOptionGroup");
                    if (ethernetOptionGroup != null)
                    {
                        foreach (IParameter prm in ethernetOptionGroup.GetParameters())
                        {
                            _optionEthernetParametersList.Add(prm.Id);
                        }
                    }
                    var profinetOptionGroup = deviceModel.GetGroup("ProfinetSettingParameterList");
                    if (profinetOptionGroup != null)
                    {
                        foreach (IParameter prm in profinetOptionGroup.GetParameters())
                        {
                            // Only Profinet parameters with a non-null id are listed.
                            if (prm.Id != null)
                            {
                                _profinetParametersList.Add(prm.Id);
                            }
                        }
                    }
                    var deviceParamGroup = deviceModel.GetGroup("EthernetDeviceParameterGroup");
                    if (deviceParamGroup != null)
                    {
                        foreach (IParameter prm in deviceParamGroup.GetParameters())
                        {
                            _ethernetDeviceParametersList.Add(prm.Id);
                        }
                    }
                    var securityCfg =
                        deviceModel.GetConfiguration("SecurityPolicyConfiguration");
                    if (securityCfg != null)
                    {
                        // Every security policy parameter id is listed; the option and DPAC
                        // parameters also get their SlotId set to the Secure and Standard flags
                        // combined.
                        foreach (IParameter prm in securityCfg.GetParameters())
                        {
                            if (prm != null)
                            {
                                _securityParamList.Add(prm.Id);
                                CALSecurityPolicyParameters calSecurityPrm =
                                prm as CALSecurityPolicyParameters;
                                if (calSecurityPrm != null)
                                {
                                    if (calSecurityPrm.Id == "SecurityPolicyPrmOption"
                                        || calSecurityPrm.Id == "SecurityPolicyPrmDpac")
                                    {
                                        calSecurityPrm.SlotId = SlotId.Secure | SlotId.Standard;
                                    }
                                }
                            }
                        }
                    }

                    var monitoringParamGroup =
                        deviceModel.GetGroup("MonitoringParameterList");
                    // When the monitoring handler already provides a list of monitored parameters,
                    // that list is reused; otherwise the four monitoring groups are each
                    // pretreated by name.
                    if (_baseHandlerManager.DtmMonitoringParameterHandlerV2.GetMonitoredParameters() != null)
                    {
                        monitoredParameters = _baseHandlerManager.DtmMonitoringParameterHandlerV2
                                                                   .GetMonitoredParameters();
                    }
                    else
                    {
                        this.MonitoringGroupPretreatments("MonitoringParameterList");

                        this.MonitoringGroupPretreatments("OperateMonitoringSupportedParameters");

                        this.MonitoringGroupPretreatments("OperateFortisBoardIOSupportedParameters");

                        this.MonitoringGroupPretreatments("OperateOPALBoardIOSupportedParameters");


                    }
                    // Each I/O group name held by the monitoring handler is pretreated in the
                    // order of that list.
                    foreach (string monitoredParameter in _baseHandlerManager.DtmMonitoringParameterHandlerV2.ListOfIOGroups)
                    {
                        this.IoGroupPretreatments(monitoredParameter);
                    }

                    if (monitoringParamGroup != null)
                    {
                        // In MonitoringParameterList, range checking is switched off on the value
                        // attribute of each parameter that appears in monitoredParameters.
                        foreach (IParameter parameter in monitoringParamGroup.GetParameters())
                        {
                            string id = parameter.Id;
                            if (monitoredParameters.Contains(id))
                            {
                                parameter.GetAttribute(AttributeValue);
                                IAttribute tempAttribute = parameter.GetAttribute(AttributeValue);
                                if (tempAttribute?.Range != null)
                                {
                                    tempAttribute.Range.CheckRangeEnabled = false;
                                }
                            }
                        }
                    }
                    // The whole Monitoring group has range checking disabled through
                    // DisableRangeCheck.
                    var monitoringGroup = deviceModel.GetGroup("Monitoring");
                    if (monitoringGroup != null)
                    {
                        DisableRangeCheck(monitoringGroup);
                    }

                    // The current protocol is updated for the standard and the option I/O scanning
                    // configurations in turn.
                    UpdateCurrentProtocol("IOScanningConfiguration");
                    UpdateCurrentProtocol("IOScanningConfigurationOption");
                    // CopyConfiguration gets ramConfiguration for both configuration arguments,
                    // with AttributeValue and "CusConf0Value" as the attribute names.
                    CopyConfiguration(AttributeValue, "CusConf0Value", ramConfiguration, ramConfiguration);
                }
            }

            // The FDR status is updated whether or not the block above ran.
            UpdateFdrStatus();

            if (systExtraPMPort != null)
            {
                showPersistCheckboxAttr = systExtraPMPort.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ShowPersistCheckbox");
                isPS3FdtAttr = systExtraPMPort.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsPS3Fdt");
                
                persistAttribute = systExtraPMPort.GetAttribute("MDL#ExtraDataPM|CFG#ErrorStaus|ATB#Persist");

                // Stays false when the PS3 FDT attribute is missing, so the non-PS3 rules below
                // apply.
                bool isPS3Fdt = false;

                if (isPS3FdtAttr != null)
                {
                    isPS3FdtAttr.ValueChanged += OnIsPS3FdtAttributeValueChanged;
                    isPS3Fdt = isPS3FdtAttr.AsBoolean();
                }

                if (showPersistCheckboxAttr != null)
                {
                    // The persist checkbox is shown only when the tool is not PS3 FDT: isPS3Fdt
                    // false writes true, isPS3Fdt true writes false.
                    showPersistCheckboxAttr.ChangeFrom(this, !isPS3Fdt);
                }

                if (persistAttribute != null)
                {
                    bool isPersisted = persistAttribute.AsBoolean();

                    // Three cases: not PS3 and not persisted rewrites false and marks diagnostic
                    // parameters as not persistent; PS3 forces true; not PS3 and already persisted
                    // leaves the value as it is.
                    if (!isPS3Fdt && !isPersisted)
                    {
                        persistAttribute.ChangeFrom(this, false, true);

                        UpdateDiagnosticParametersPersistance(false);
                    }

                    // Is PS3 FDT, persist atb = true by default
                    else if (isPS3Fdt)
                    {
                        persistAttribute.ChangeFrom(this, true, true);
                    }

                    // The handler is attached only after the initial values are written, so those
                    // writes do not reach OnPersistAttributeValueChanged.
                    persistAttribute.ValueChanged += OnPersistAttributeValueChanged;
                }
            }

            IGroup setParameterGroup = deviceModel.GetGroup("SetParametre");
            if (setParameterGroup != null)
            {
                // The map is built only when GetParameters returns a List of IParameter; any other
                // collection type leaves modbusAddressParameterId unassigned here.
                var list = setParameterGroup.GetParameters() as List<IParameter>;
                if (list != null)
                {
                    modbusAddressParameterId = new Dictionary<int, string>(list.Count);
                    foreach (IParameter parameter in list)
                    {
                        // Each mbAddress read from RAM is parsed as an invariant-culture integer,
                        // so "12" maps 12 to the parameter id; values that fail to parse are
                        // skipped, and on a repeated address the first parameter id is kept.
                        int modbusAddress;
                        var mbAttribute = GetAttributeOfParameterFromRAM(parameter.Id, "mbAddress");
                        if (mbAttribute != null)
                        {
                            if (Int32.TryParse(mbAttribute.AsString(), NumberStyles.Integer,
                                                CultureInfo.InvariantCulture, out modbusAddress))
                            {
                                if (!modbusAddressParameterId.ContainsKey(modbusAddress))
                                {
                                    modbusAddressParameterId.Add(modbusAddress, parameter.Id);
                                }
                            }
                        }
                    }
                }
            }
            if (systExtraPMPort != null)
            {
                // The active parameter set attribute and the four command-and-reference "active"
                // flags are cached here; ActivateParameterSet and CmdAndRefRelatedParamsUpdate are
                // called further down.
                activeParameterSetAttribute =
                    systExtraPMPort.GetAttribute("MDL#Environment|CFG#SketchviewStates|PRM#ParameterSwitchingSet|ATB#ActiveSet");
                CmdAndRefRelatedRcbAttrib =
                    systExtraPMPort.GetAttribute("MDL#Environment|CFG#SketchviewStates|PRM#CmdAndRefRelatedParams|ATB#RcbActive");
                CmdAndRefRelatedRfcAttrib =
                    systExtraPMPort.GetAttribute("MDL#Environment|CFG#SketchviewStates|PRM#CmdAndRefRelatedParams|ATB#RfcActive");
                CmdAndRefRelatedFloAttrib =
                    systExtraPMPort.GetAttribute("MDL#Environment|CFG#SketchviewStates|PRM#CmdAndRefRelatedParams|ATB#FloActive");
                CmdAndRefRelatedCcsAttrib =
                    systExtraPMPort.GetAttribute("MDL#Environment|CFG#SketchviewStates|PRM#CmdAndRefRelatedParams|ATB#CcsActive");
                commandActiveAttribute =
                    systExtraPMPort.GetAttribute("MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state");
            }
            switchingConfiguration = deviceModel.GetConfiguration("SwitchingEnumParameters");

            // The value attributes of the command, channel, reference and register parameters are
            // read from RAM; a missing parameter gives a null field, and each subscription below
            // checks for that.
            cha1Attribute = GetAttributeOfParameterFromRAM("CHA1", AttributeValue);
            cha2Attribute = GetAttributeOfParameterFromRAM("CHA2", AttributeValue);
            rcbAttribute = GetAttributeOfParameterFromRAM("RCB", AttributeValue);
            rfcAttribute = GetAttributeOfParameterFromRAM("RFC", AttributeValue);
            floAttribute = GetAttributeOfParameterFromRAM("FLO", AttributeValue);
            ccsAttribute = GetAttributeOfParameterFromRAM("CCS", AttributeValue);
            ftdAttribute = GetAttributeOfParameterFromRAM("FTD", AttributeValue);
            f2dAttribute = GetAttributeOfParameterFromRAM("F2D", AttributeValue);
            frhAttribute = GetAttributeOfParameterFromRAM("FRH", AttributeValue);
            il1rAttribute = GetAttributeOfParameterFromRAM("IL1R", AttributeValue);
            cmdAttribute = GetAttributeOfParameterFromRAM("CMD", AttributeValue);
            cmd1Attribute = GetAttributeOfParameterFromRAM("CMD1", AttributeValue);
            cmd2Attribute = GetAttributeOfParameterFromRAM("CMD2", AttributeValue);
            cmd3Attribute = GetAttributeOfParameterFromRAM("CMD3", AttributeValue);
            cmd4Attribute = GetAttributeOfParameterFromRAM("CMD5", AttributeValue);
            // The BRH entries read the "editing" attribute rather than the value attribute.
            brhAttribute = GetAttributeOfParameterFromRAM(BrhParam, "editing");
            brh0Attribute = GetAttributeOfParameterFromRAM("BRH0", "editing");
            brh1Attribute = GetAttributeOfParameterFromRAM("BRH1", "editing");
            brh2Attribute = GetAttributeOfParameterFromRAM("BRH2", "editing");
            brh3Attribute = GetAttributeOfParameterFromRAM("BRH3", "editing");
            brh4Attribute = GetAttributeOfParameterFromRAM("BRH4", "editing");
            brh5Attribute = GetAttributeOfParameterFromRAM("BRH5", "editing");
            brh6Attribute = GetAttributeOfParameterFromRAM("BRH6", "editing");
            ap25Attribute = GetAttributeOfParameterFromRAM("AP25", AttributeValue);
            // Subscriptions share handlers by family: IL1R and the CMD attributes go to
            // registerBitAttribute_ValueChanged, CHA1 and CHA2 to chaxAttribute_ValueChanged, RCB,
            // RFC, FLO and CCS to rcbAttribute_ValueChanged, and BRH0 to BRH6 to
            // brhRegisterBitAttribute_ValueChanged; brhAttribute itself gets no handler here.
            if (frhAttribute != null)
            {
                frhAttribute.ValueChanged += frhAttribute_ValueChanged;
            }
            if (il1rAttribute != null)
            {
                il1rAttribute.ValueChanged += registerBitAttribute_ValueChanged;
            }

            if (cmdAttribute != null)
            {
                cmdAttribute.ValueChanged += registerBitAttribute_ValueChanged;
            }

            if (cmd1Attribute != null)
            {
                cmd1Attribute.ValueChanged += registerBitAttribute_ValueChanged;
            }

            if (cmd2Attribute != null)
            {
                cmd2Attribute.ValueChanged += registerBitAttribute_ValueChanged;
            }

            if (cmd3Attribute != null)
            {
                cmd3Attribute.ValueChanged += registerBitAttribute_ValueChanged;
            }

            if (cmd4Attribute != null)
            {
                cmd4Attribute.ValueChanged += registerBitAttribute_ValueChanged;
            }

            if (cha1Attribute != null)
            {
                cha1Attribute.ValueChanged += chaxAttribute_ValueChanged;
            }
            if (cha2Attribute != null)
            {
                cha2Attribute.ValueChanged += chaxAttribute_ValueChanged;
            }
            if (rcbAttribute != null)
            {
                rcbAttribute.ValueChanged += rcbAttribute_ValueChanged;
            }
            if (rfcAttribute != null)
            {
                rfcAttribute.ValueChanged += rcbAttribute_ValueChanged;
            }
            if (floAttribute != null)
            {
                floAttribute.ValueChanged += rcbAttribute_ValueChanged;
            }
            if (ccsAttribute != null)
            {
                ccsAttribute.ValueChanged += rcbAttribute_ValueChanged;
            }
            if (brh0Attribute != null)
            {
                brh0Attribute.ValueChanged += brhRegisterBitAttribute_ValueChanged;
            }
            if (brh1Attribute != null)
            {
                brh1Attribute.ValueChanged += brhRegisterBitAttribute_ValueChanged;
            }
            if (brh2Attribute != null)
            {
                brh2Attribute.ValueChanged += brhRegisterBitAttribute_ValueChanged;
            }
            if (brh3Attribute != null)
            {
                brh3Attribute.ValueChanged += brhRegisterBitAttribute_ValueChanged;
            }
            if (brh4Attribute != null)
            {
                brh4Attribute.ValueChanged += brhRegisterBitAttribute_ValueChanged;
            }
            if (brh5Attribute != null)
            {
                brh5Attribute.ValueChanged += brhRegisterBitAttribute_ValueChanged;
            }
            if (brh6Attribute != null)
            {
                brh6Attribute.ValueChanged += brhRegisterBitAttribute_ValueChanged;
            }
            if (ap25Attribute != null)
            {
                ap25Attribute.ValueChanged += ap25Attribute_ValueChanged;
            }
            // These updates run once all attributes are cached and subscribed, while
            // isInPretreatmentsMode is still true.
            ActivateParameterSet();
            CmdAndRefRelatedParamsUpdate();
            this.UpdateDefaultValuesForFaultContextParameters();
            // Pretreatment mode ends here, after the initial updates, and the initializing label
            // is cleared just after.
            isInPretreatmentsMode = false;
            if (currentOperationLabelAttribute != null)
            {
                currentOperationLabelAttribute.ChangeFrom(this, string.Empty, true);
            }

            // PN0, PN1 and PN2 are the ids stored in the GP ignore list.
            listOfParametersToIgnoreFromGp = new List<string> { "PN0", "PN1", "PN2" };

            // For each RAM parameter named in BrhBitParameters that is a DeviceParameter, the
            // displayed factory value is set to bool.FalseString and the parameter is made
            // writable.
            if (ramConfiguration != null)
            foreach (IParameter parameter in ramConfiguration.GetParameters())
            {
                if (BrhBitParameters.Contains(parameter.Id))
                {
                    DeviceParameter deviceParameter = parameter as DeviceParameter;
                    if (deviceParameter != null)
                    {
                        deviceParameter.DisplayedFactoryValue = bool.FalseString;
                        deviceParameter.ReadOnly = false;
                    }
                }
            }

            // The device configuration state parameter is reached through the device brick's own
            // parameters manager; the cast gives null if the parameter is of another type, and
            // then MultiConf and ActiveConf are left unchanged.
            DeviceConfigStateParameters devConfState =
                                (dtmDeviceBrick.ParametersManager
                                                .GetModel(DevicePMModelId)
                                                .GetConfiguration("DeviceConfigStateManagement")
                                                .GetParameter("DeviceConfigStatePrm") as
                                    DeviceConfigStateParameters);

            if (devConfState != null)
            {
                // The multi-configuration state and the active configuration number are stored as
                // strings.
                MultiConf = devConfState.MultiConfState.ToString();
                ActiveConf = devConfState.ActiveConfNb.ToString();
            }

            // The handshake attribute is fetched through the null-conditional operator, so it
            // stays null without the port and no handler is attached then.
            _isHandshakeDoneAttribute =
                        systExtraPMPort?.GetAttribute("MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#ProtectionStates|ATB#IsHandshakeDone");
        
            if (_isHandshakeDoneAttribute != null)
            {
                _isHandshakeDoneAttribute.ValueChanged += OnAccessManageValueChanged;
            }
        }
        /// <summary>
        /// Registers each parameter of a configuration in the GP's mnemonic-to-parameter and
        /// attribute-to-mnemonic dictionaries, which come from the base handler manager. visited
        /// false also subscribes value and attribute-change handlers for newly registered
        /// parameters; bConfLoading true recomputes and pushes every parameter value.
        /// </summary>
        private void ConfigurationPretreatment(bool bConfLoading, IConfiguration configuration, bool visited, OpalParametersManagerBrick.struct_GP currentGP)
        {
            if (configuration != null)
            {
                // The GP's two dictionaries are set from the handler manager before the loop, so
                // both are ready for the lookups and adds below.
                currentGP.dicoParamByMnemo = _baseHandlerManager.DtmParameterHandler.DicoParamByMnemo;
                currentGP.dicoParamMnemoByAttValue =
                    _baseHandlerManager.DtmParameterValueHandler.DicoParamMnemoByAttribute;
                foreach (IParameter prm in configuration.GetParameters())
                {
                    IExtendedAttribute attribute = prm.GetAttribute(AttributeValue);
                    string id = prm.Id;
                    DeviceParameter deviceParam = prm as DeviceParameter;
                    // Parameters without a value attribute are skipped entirely, including in the
                    // loading step.
                    if (attribute != null)
                    {
                        //get parameters infos
                        if (!currentGP.dicoParamByMnemo.ContainsKey(id) &&
                             !currentGP.dicoParamMnemoByAttValue.ContainsKey(attribute))
                        {
                            currentGP.dicoParamByMnemo.Add(id, prm);
                            currentGP.dicoParamMnemoByAttValue.Add(attribute, id);

                            // With visited true, the entries are added without subscribing; with
                            // visited false, each new value attribute calls
                            // ParameterValueHasChanged and each DeviceParameter reports other
                            // attribute changes to deviceParameter_AttributeChanged.
                            if (!visited)
                            {
                                attribute.ValueChanged += ParameterValueHasChanged;

                                if (deviceParam != null)
                                {
                                    deviceParam.AttributeChanged += deviceParameter_AttributeChanged;
                                }
                            }
                        }

                        // if loading configuration, update values in dictionaries
                        if (bConfLoading)
                        {
                            // On loading, the value is computed through the GP's interpreter,
                            // stored as the parameter's current value in that interpreter, then
                            // the value property and dependent parameter state are refreshed.
                            long val = GetParameterValue(id, attribute, currentGP.ps3Interpreter);

                            currentGP.ps3Interpreter.SetParameterCurrentValue(id, val);

                            UpdateParameterValueProperty(currentGP.dicoParamByMnemo[id]);

                            UpdateParameter(this, id, currentGP);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sorts attribute-change events from device parameters: a displayed-factory-value change
        /// refreshes the value property, and a value-attribute change refreshes the modified flag
        /// and displayed text; senders that are not DeviceParameter are ignored.
        /// </summary>
        private void deviceParameter_AttributeChanged(object sender, AttributeChangedEventArgs e)
        {
            DeviceParameter deviceParameter = sender as DeviceParameter;

            if (deviceParameter != null)
            {
                if (e.AttributeName == "DisplayedFactoryValue")
                {
                    UpdateParameterValueProperty(deviceParameter);
                }

                // The two tests are independent, so an event name matching both would run both
                // updates.
                if (e.AttributeName.Equals(AttributeValue))
                {
                    UpdateDeviceParamterAttributes(deviceParameter);
                }
            }
        }

        /// <summary>
        /// Copies the value attribute's Modified state into the modified attribute when it exists,
        /// then rebuilds DisplayedValue from the value text.
        /// </summary>
        private void UpdateDeviceParamterAttributes(DeviceParameter parameter)
        {
            IAttribute valueAttr = parameter.GetAttribute(AttributeValue);
            if (valueAttr != null)
            {
                IAttribute modified = parameter.GetAttribute(PropertyModifiedcv);
                if (modified != null)
                {
                    modified.ChangeFrom(this, valueAttr.Modified);
                }
                var valueAttrAsString = valueAttr.AsString();
                // Without a unit label the value text is shown alone; with one, a space and the
                // unit follow, so "50" with unit "Hz" becomes "50 Hz".
                if (string.IsNullOrEmpty(parameter.UnitLabel))
                {
                    parameter.DisplayedValue = valueAttrAsString;
                }
                else
                {
                    parameter.DisplayedValue = valueAttrAsString + " " + parameter.UnitLabel;
                }
            }
        }
        #endregion
    }
}
