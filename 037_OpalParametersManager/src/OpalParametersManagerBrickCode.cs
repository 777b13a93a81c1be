/*
 * Handles value-change events from the parameter model of a drive device brick. Edited values go
 * into the Opal interpreter, and the dependent values it recomputes go back into the model, the
 * RAM configuration and the data-set state. ParameterValueHasChanged is the main path: under
 * AccessLock it finds the GP for the changed attribute's configuration and pushes the value to
 * that GP's interpreter. It then calls UpdateParameters/UpdateParameter, which pick a per-type
 * method to refresh unit, limits, factory value, range and value. The
 * gpAccessInProgressNotifNotAllowed flag stops cascading changes from re-entering that path; while
 * it is set, changes made during a topology edit are copied into the CusConf value attributes.
 * Other handlers react to the synchronization attribute by enabling or disabling tabs and
 * functions, recompute the gating-off state, and refresh displayed values of monitored parameters.
 */
using System;
using System.Collections.Generic;



using System.Linq;

using ArchitectureLayer.Services;
using CommonDtmComponent.CommonDtmParameterManager;
using CommonDtmInterfaces;

using CommonParameterTemplates;

using RENLAVO.SysDev.Architecture;

using CommonDtmShared;

using OpalInterpreter;

using ParametersManager.Valorizations;
using ParametersManager.Descriptors;
using ParametersManager.Valorizations.Attributes;

using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Tools;

using ParametersManager.Valorizations.Parameters;



namespace OpalParametersManager
{
	public partial class OpalParametersManagerBrick : DtmParameterManagerBrickV2,IAsynchronousServiceLauncher
	{
		#region Handlers of parameterValueChanged and settingValueChanged event
		/// <summary>
		/// Skipped entirely while the model is loading, while translations are loading, or while
		/// systemDevice is null. Everything runs inside AccessLock, so two changes cannot walk the
		/// GP dictionaries or the interpreter at the same time.
		/// </summary>
		internal virtual void ParameterValueHasChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			lock (AccessLock) {
				if (!ModelLoadingInProgress && (systemDevice != null && !systemDevice.IsLoadingTranslations))
				{
	
					// The flag is raised before any model write. Writes made below fire
					// ValueChanged again, and those nested calls fall into the else branch instead
					// of recursing through the interpreter. It is lowered again on both normal
					// exits (the early return and the end of the block).
					if (!gpAccessInProgressNotifNotAllowed) {
						gpAccessInProgressNotifNotAllowed = true;
	
						var modifiedParameter = ParametersHelper.GetRelatedParameterByAttribute(attribute);
	
						if (modifiedParameter != null) {
							IConfiguration config = modifiedParameter.Parent as IConfiguration;
							if (config != null) {
								string id = config.Id;
								// Finds the GP that owns this configuration by its id. The
								// attribute is handled further only if that GP has a mnemo mapped
								// for it.
								struct_GP gp = dicoGpByConfId [id];
								if (gp != null && gp.dicoParamMnemoByAttValue.ContainsKey (attribute)) {
									IOpalInterpreter opalInterpreter = gp.ps3Interpreter;
									string paramMnemo = gp.dicoParamMnemoByAttValue [attribute];
	
									// handle parameter 
									if (!opalInterpreter.ParameterMnemos.Contains (paramMnemo)) {
										// notify to NvM that parameter data bytes has changed
										if (config != null && attribute != null && !String.IsNullOrEmpty (paramMnemo)) {
											var deviceParameter = config.GetParameter (paramMnemo) as DeviceParameter;
											UpdateParameterValueProperty (deviceParameter);
											// Update the RamConfiguration with the parameter that got changed.
											if (!bConfigurationChangeInProgress && !uploadInProgress && !bParameterInitialisationInProgress) {
												UpdateRamConfigurationParameter (modifiedParameter, false);
											}
										}
										gpAccessInProgressNotifNotAllowed = false;
										return;
									}
	
	
									// Update the RamConfiguration with the parameter that got changed.
									if (!bConfigurationChangeInProgress && !uploadInProgress && !bParameterInitialisationInProgress) {
										UpdateRamConfigurationParameter (modifiedParameter, false);
									}
	
									// Converts the attribute to the long form the interpreter
									// expects; see GetParameterValue for the cases that end up as
									// 0.
									long paramValue = GetParameterValue (paramMnemo, attribute, opalInterpreter);
	
									// update DtmInterpreter (if value is changed)
									if (opalInterpreter.SetParameterCurrentValue (paramMnemo, paramValue)) {
										// update model's parameter display values (if it is changed)
										UpdateParameterValueProperty (gp.dicoParamByMnemo [paramMnemo]);
	
										// The consistency flag is pushed to the GP consistency
										// handler before dependents are updated, so the handler
										// works with the current setting.
										if (bConsistencyEnabled) {
											_baseHandlerManager.GpConsistencyHandler.IsGpConsistencyEnable = bConsistencyEnabled;
											List<string> listParamsMnemoToUpdate;
											// if parameter is monitored then only changed parameter will be updated
											if (monitoredParameters.Contains (paramMnemo) && !MonitoredSettingsParamList.Contains (paramMnemo)) {
												listParamsMnemoToUpdate = new List<string> ();
												listParamsMnemoToUpdate.Add (paramMnemo);
											} else {
												listParamsMnemoToUpdate = opalInterpreter.GetParametersThatHaveBeenModified ();
											}
	
											UpdateParameters (sender, listParamsMnemoToUpdate, gp);
	
											// Update the RamConfiguration with the parameter that got changed.
											if (!bConfigurationChangeInProgress && !uploadInProgress && !bParameterInitialisationInProgress) {
												// The list overload writes every recomputed
												// parameter to the RAM configuration, not just the
												// one the user edited.
												UpdateRamConfigurationParameter (listParamsMnemoToUpdate);
											}
	
											//update visibility of parameters.
											List<string> parametersVisibilityList = opalInterpreter.GetParametersVisibilityThatHaveBeenModified ();
											_baseHandlerManager.DtmParameterVisibilityHandler.UpdateParametersVisibility (sender, parametersVisibilityList);
	
										}
	
	
	
									} else {
										UpdateParameter(sender, paramMnemo, gp);
									}
								}
								// Only persisted parameters mark the data set as ValidModified;
								// the state is changed only when it is not already ValidModified.
								// OnParameterChanged is raised only in DtmMode.Default.
								if (modifiedParameter.Persisted)
								{
									if (dataSetState.AsString() != ValidModified)
									{
										dataSetState.ChangeFromString(this, ValidModified, true);
									}
									// emit OnParameterChanged event only if DTM is in offline mode.
									if (kernel.DtmMode == KernelInterfaces.Architecture.DtmMode.Default)
									{
										NotifyToFDTOnParameterChanged();
									}
								}
							}
						}
						gpAccessInProgressNotifNotAllowed = false;
					}
					else 
					{
						// Reached when a change arrives while the flag is set. During a topology
						// edit with MultiConf not "1", the edited value is copied into each of the
						// four CusConf value attributes except the one GetActiveConfiguration
						// returns. For example, if it returns "CusConf2Value", then CusConf0Value,
						// CusConf1Value and CusConf3Value receive the value.
						if(modifyTopologyInProgress && MultiConf != "1")
						{
							var deviceConfState = "CusConf0Value";
							var deviceConfState1 = "CusConf1Value";
							var deviceConfState2 = "CusConf2Value";
							var deviceConfState3 = "CusConf3Value";
							string activeConf = GetActiveConfiguration(this.ActiveConf);
							var modifiedParameter = ParametersHelper.GetRelatedParameterByAttribute(attribute);
							if (modifiedParameter != null)
							{
								// The RAM parameter is found by the edited parameter's Id. Its
								// value attribute's parent must be a BaseDeviceParameter to
								// receive the copies. The copied text comes from the edited
								// parameter's own value attribute.
								IExtendedAttribute radParamValueAttribute = ramConfiguration.GetParameter(modifiedParameter.Id)?.GetAttribute(AttributeValue);
								var ramValue = modifiedParameter.GetAttribute(AttributeValue).AsString();
								if (radParamValueAttribute != null)
								{
									var cusConParameter = radParamValueAttribute.Parent as BaseDeviceParameter;
									if (cusConParameter != null)
									{
										if(activeConf != deviceConfState)
											cusConParameter.SetAttributeValue(deviceConfState, ramValue, true);
										if(activeConf != deviceConfState1 )
											cusConParameter.SetAttributeValue(deviceConfState1, ramValue, true);
										if(activeConf != deviceConfState2 )
											cusConParameter.SetAttributeValue(deviceConfState2, ramValue, true);
										if(activeConf != deviceConfState3 )
											cusConParameter.SetAttributeValue(deviceConfState3, ramValue,true);
									}
								}
							}
						}
						else if(modifyTopologyInProgress)
						{
							var deviceConfState1 = "CusConf1Value";
							var deviceConfState2 = "CusConf2Value";
							var deviceConfState3 = "CusConf3Value";
							var driveFunctionUtility = new DriveFunctionsUtility();
							bool cusConf1State = driveFunctionUtility.ReadDeviceStateParamOffline((IDeviceBrick)dtmDeviceBrick,"CusConf1Value");
							bool cusConf2State = driveFunctionUtility.ReadDeviceStateParamOffline((IDeviceBrick)dtmDeviceBrick,"CusConf2Value");
							bool cusConf3State = driveFunctionUtility.ReadDeviceStateParamOffline((IDeviceBrick)dtmDeviceBrick,"CusConf3Value");
							var modifiedParameter = ParametersHelper.GetRelatedParameterByAttribute(attribute);
							if(modifiedParameter != null)
							{
								IExtendedAttribute radParamValueAttribute = ramConfiguration.GetParameter(modifiedParameter.Id)?.GetAttribute(AttributeValue);
								var ramValue = modifiedParameter.GetAttribute(AttributeValue).AsString();
								if (radParamValueAttribute != null)
								{
									var cusConParameter = radParamValueAttribute.Parent as BaseDeviceParameter;
									if (cusConParameter != null)
									{
										if(cusConf1State)
											cusConParameter.SetAttributeValue(deviceConfState1, ramValue, true);
										if(cusConf2State)
											cusConParameter.SetAttributeValue(deviceConfState2, ramValue, true);
										if(cusConf3State)
											cusConParameter.SetAttributeValue(deviceConfState3, ramValue,true);
									}
								}
							}

						}
					}
					// While synchronization is "NO", every handled change also resets the device
					// configuration counter. This happens whichever branch ran above.
					if (synchronizationAtt != null && synchronizationAtt.AsString().Equals("NO"))
					{
						this.ResetDeviceConfigurationCounter();
					}
					
				}
			}
		}

		/// <summary>
		/// Acts only when the device brick exists, no protocol is active and a saved project is not
		/// being opened. It then resets DeviceConfigStatePrm of the DeviceConfigStateManagement
		/// configuration to its default; it does nothing when that configuration or parameter is
		/// missing.
		/// </summary>
		private void ResetDeviceConfigurationCounter()
		{
			if (this.dtmDeviceBrick != null)
			{
				if (this.dtmDeviceBrick.ProtocolManager.GetActiveProtocol() == null)
				{
					if (!this.openingTheSavedProject)
					{
						var deviceConfigManagementFunctionName = "DeviceConfigStateManagement";
						var deviceConfigConfiguration = this.deviceModel.GetConfiguration(deviceConfigManagementFunctionName);
						if (deviceConfigConfiguration != null)
						{
							var deviceConfigStateManagementParam = deviceConfigConfiguration.GetParameter("DeviceConfigStatePrm") as DeviceConfigStateParameters;
							if (deviceConfigStateManagementParam == null)
							{
								return;
							}
							deviceConfigStateManagementParam.ResetToDefaultValue();
						}
					}
				}
			}
		}

		/// <summary>
		/// The event is not raised while the model is loading or during pretreatments.
		/// </summary>
		private void NotifyToFDTOnParameterChanged()
		{
			if (!ModelLoadingInProgress && !this.isInPretreatmentsMode) {
				kernel.ServicesManager.NotifyEvent ("OnParameterChanged", OnParameterChangedRoot);
			}
		}

		/// <summary>
		/// convert the value of attribute into long variable ready to be sent to the interpreter
		/// </summary>
		/// <param name="sMnemo"></param>
		/// <param name="attribute"></param>
		/// <param name="ps3Interpreter"></param>
		/// <returns></returns>
		private long GetParameterValue(string sMnemo, ParametersManager.Valorizations.Attributes.IAttribute attribute, IOpalInterpreter ps3Interpreter)
		{
			// The interpreter's type for the mnemo decides how the attribute is read. Simple and
			// Register values are taken as their object; for example, an object 50 gives "50" and
			// then 50. Mixed, Enumerate and MultiList values are read only when the attribute's
			// data type is an enum or mixed type. In every other case, valueAsLong stays a plain
			// object whose text does not parse, so the result is 0. Command also gives 0, as does
			// any text that is not an integer.
			EnumType paramType = ps3Interpreter.GetParameterType(sMnemo);
			object valueAsLong = new object();
 
			switch (paramType)
			{
				case EnumType.Simple:
				case EnumType.Register:
					valueAsLong = attribute.AsObject();
					break;
				case EnumType.Mixed:
				case EnumType.Enumerate:
				case EnumType.MultiList:
					if((attribute.DataType is ParametersManager.Descriptors.DataTypes.Enums.AbstractEnumType)
						||(attribute.DataType is ParametersManager.Descriptors.DataTypes.Mixed.AbstractMixedType))
					{
						valueAsLong = attribute.AsObject();
					}
					break;
				case EnumType.Command:
					break;
				default:
				break;
			}

			long result;
			long.TryParse(valueAsLong.ToString(), out result);
			
			return result;
		}
		
		/// <summary>
		/// On each synchronization change, these run in order: tab and function locking,
		/// parameter-set activation, command/reference parameter refresh, multi-config functions,
		/// FDR status message and protection data-source status. Only a "NO" value also resets the
		/// option card CAL support flag.
		/// </summary>
		private void synchronizationAtt_ValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			var noValue = "NO";
			if (attribute != null)
			{
				this.EnableDisableFunctionsOnSynchronizationChange(attribute);
				this.ActivateParameterSet();
				this.CmdAndRefRelatedParamsUpdate();
				//To enable/disable the function personalization service.
				this.EnableDisableMultiConfigFunctions(attribute);
				this.UpdateFdrStatusMessage();
				if (this.protectionManager != null)
				{
					this.protectionManager.UpdateDataSourceStatus();
				}
				if (string.Equals(attribute.AsString(), noValue) )
				{
					this.ResetOptionCardCalSupportsValue();
				}
			}	
		}
       
		/// <summary>
		/// Sets IsCalOptionCardSupportsCal back to true. Nothing happens when the port or the
		/// attribute is absent.
		/// </summary>
		private void ResetOptionCardCalSupportsValue()
		{
			IAttribute optinCardSupportsCal = this.systExtraPMPort?.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#CalAttributes|ATB#IsCalOptionCardSupportsCal");
			if (optinCardSupportsCal == null)
			{
				return;
			}
			optinCardSupportsCal.ChangeFrom(this, true, true);
		}

		/// <summary>
		/// Config0Service to Config3Service are disabled when the device is synchronized
		/// (SynchronizedYes) or when MultiConf is "1". In all other cases
		/// EnableOrDisableConfigurationService decides their state.
		/// </summary>
		public void EnableDisableMultiConfigFunctions(IAttribute synchronizationAttribute)
		{
			if (synchronizationAttribute.AsString() == SynchronizedYes)
			{
				this.dtmDeviceBrick.FunctionManager.DisableFunctions(new string[] { "Config0Service", "Config1Service", "Config2Service", "Config3Service" });
				return;
			}

			if (this.MultiConf != "1")
			{
				this.EnableOrDisableConfigurationService();
				return;
			}
			this.dtmDeviceBrick.FunctionManager.DisableFunctions(new string[] { "Config0Service", "Config1Service", "Config2Service", "Config3Service" });
		}

		public void UpdateContinueInLockModeStatus()
		{
			if(synchronizationAtt != null)
			{
				this.EnableDisableFunctionsOnSynchronizationChange(synchronizationAtt);
			}

		}

		/// <summary>
		/// Acts only when continueInLockMode is true, and it caches that flag in
		/// isItContinueInLockedMode first. Synchronized puts the view in read-only mode: tabs are
		/// disabled, the monitoring tab is activated, and editing functions are disabled. "NO"
		/// reverses this and then clears continueInLockMode, so a later "NO" does nothing here.
		/// EnableDisableCALChangePassword runs in every case.
		/// </summary>
		private void EnableDisableFunctionsOnSynchronizationChange(ParametersManager.Valorizations.Attributes.IAttribute m_synchronizationAtt)
		{
			this.isItContinueInLockedMode = continueInLockMode.AsBoolean();
			if(this.isItContinueInLockedMode)
			{
				if (m_synchronizationAtt.AsString() == SynchronizedYes)
				{
					#region Set readonly mode
				    var deviceViewTabsPanelEnableTabServiceName = "DeviceView.TabsPanel.EnableTab";
					kernel.ServicesManager.ExecuteInternalService(deviceViewTabsPanelEnableTabServiceName,new object[] { "System", "TopologyTabPage", false });
					kernel.ServicesManager.ExecuteInternalService(deviceViewTabsPanelEnableTabServiceName,new object[] { "DEV#Drive", "ParametersListTabPage", false });
					kernel.ServicesManager.ExecuteInternalService(deviceViewTabsPanelEnableTabServiceName,new object[] { "DEV#Drive", "OperateTab", false });
					kernel.ServicesManager.ExecuteInternalService(deviceViewTabsPanelEnableTabServiceName,new object[] { "DEV#Drive", "DiagnosticTabPage", false });
					kernel.ServicesManager.ExecuteInternalService(deviceViewTabsPanelEnableTabServiceName,new object[] { "DEV#Drive", "ScopeTabPage", false });
					kernel.ServicesManager.ExecuteInternalService(deviceViewTabsPanelEnableTabServiceName,new object[] { "DEV#Drive", "FunctionsTabPage", false });
					kernel.ServicesManager.ExecuteInternalService(deviceViewTabsPanelEnableTabServiceName,new object[] { "DEV#Drive", "ServicesTabPage", false });
					this.SetEnableStateForSafetyTab(false);
					kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.ActivateTab",new object[] { "DEV#Drive", "MonitoringTabPage" });
				
					this.dtmDeviceBrick.FunctionManager.DisableFunctions(new string[] {
						"RefreshConfiguration",
						"OpalProtection",
						"Factory Settings",
						"FunctionPersonalisationId",
						"Oscilloscope",
						"OpalImportExport",
						"DriveRebootService",

						"SaveConfiguration",
						"UnitCustomizationService",
						"ImportService",
						"ExportService",
						"CustomFactorySettingService",
						"ExecuteFactorySettingService",
						"CreatePasswordService",
						"ChangePasswordService",
						"RemovePasswordService",
						"TransferRightService",
						"SaveConfigurationService",
						"RestoreConfigurationService",
						"MultiConfigurationService",
						"Config0Service",
						"Config1Service",
						"Config2Service",
						"Config3Service"
					});
					#endregion
				}
				else if (m_synchronizationAtt.AsString() == "NO")
				{
					// Unlike the synchronized branch, this enable list leaves out
					// CreatePasswordService and Config0Service to Config3Service. The CODA check
					// below and EnableOrDisableConfigurationService decide those.
					var deviceViewTabsPanelEnableTabServiceName = "DeviceView.TabsPanel.EnableTab";
					#region Set offline mode
					kernel.ServicesManager.ExecuteInternalService(deviceViewTabsPanelEnableTabServiceName,new object[] { "System", "TopologyTabPage", true });
					kernel.ServicesManager.ExecuteInternalService(deviceViewTabsPanelEnableTabServiceName,new object[] { "DEV#Drive", "ParametersListTabPage", true });
					kernel.ServicesManager.ExecuteInternalService(deviceViewTabsPanelEnableTabServiceName,new object[] { "DEV#Drive", "OperateTab", true });
					kernel.ServicesManager.ExecuteInternalService(deviceViewTabsPanelEnableTabServiceName,new object[] { "DEV#Drive", "DiagnosticTabPage", true });
					kernel.ServicesManager.ExecuteInternalService(deviceViewTabsPanelEnableTabServiceName,new object[] { "DEV#Drive", "ScopeTabPage", true });
					kernel.ServicesManager.ExecuteInternalService(deviceViewTabsPanelEnableTabServiceName,new object[] { "DEV#Drive", "FunctionsTabPage", true });
					kernel.ServicesManager.ExecuteInternalService(deviceViewTabsPanelEnableTabServiceName,new object[] { "DEV#Drive", "ServicesTabPage", true });
					this.SetEnableStateForSafetyTab(true);
					#endregion

					if (this.ramConfiguration != null)
					{
						// A CODA value of "0" enables only CreatePasswordService; any other value
						// enables RemovePasswordService and ChangePasswordService. This is skipped
						// when there is no RAM configuration.
						codaParamValueAttribute = ramConfiguration.GetParameter("CODA").GetAttribute(AttributeValue);
						if (codaParamValueAttribute != null && codaParamValueAttribute.AsString() == "0")
						{
							this.functionManager.functionsProvider.EnableFunctions(new string[] { "CreatePasswordService" });
						}
						else
						{
							this.functionManager.functionsProvider.EnableFunctions(new string[] { "RemovePasswordService", "ChangePasswordService" });
						}
					}
					this.dtmDeviceBrick.FunctionManager.EnableFunctions(new string[] {
						"RefreshConfiguration",
						"OpalProtection",
						"Factory Settings",
						"FunctionPersonalisationId",
						"Oscilloscope",
						"OpalImportExport",
						"DriveRebootService",
						"SaveConfiguration",
						"UnitCustomizationService",
						"ImportService",
						"ExportService",
						"CustomFactorySettingService",
						"ExecuteFactorySettingService",
						"ChangePasswordService",
						"RemovePasswordService",
						"TransferRightService",
						"SaveConfigurationService",
						"RestoreConfigurationService",
						"MultiConfigurationService"
					});
					this.EnableOrDisableConfigurationService();
					// Clearing the lock-mode flag after restoring the offline view ends this
					// continue-in-locked-mode session.
					continueInLockMode.ChangeFrom(this, false);
				  
				}
			}
            this.EnableDisableCALChangePassword();
		}


		// Enable or disable safety tab(s) based on the card type
		private void SetEnableStateForSafetyTab(bool isEnable)
		{
			// The card type is read as text from the OB3 identification attribute and compared
			// with these two ids. "136" switches SafetyTab and SafetyDisplayTab, while "143"
			// switches SafetyTab and ProfisafeDisplayTab. An empty or other value changes no tab.
			string dtmID_for_azyx_basic = "136";
			string dtmID_for_azyx = "143";

			var deviceViewTabsPanelEnableTabServiceName = "DeviceView.TabsPanel.EnableTab";
			var network_card_id = "DEV#Drive$DEV#OB3";
			var sfe_tabname = "SafetyTab";
			var profi_tabname = "ProfisafeDisplayTab";
			var sfb_tabname = "SafetyDisplayTab";
			var dic_id_param = "MDL#Topology|CFG#System_New|CFG#Drive_New|CFG#OB3_New|PRM#OB3_Identification|ATB#OB3_CardType";

			var dti_id = systDevicePMPort?.GetAttribute(dic_id_param)?.AsString();

			if (!string.IsNullOrEmpty(dti_id))
			{
				if (dti_id.Equals(dtmID_for_azyx_basic))
				{
					kernel.ServicesManager.ExecuteInternalService(deviceViewTabsPanelEnableTabServiceName, new object[] {network_card_id, sfe_tabname, isEnable});
					kernel.ServicesManager.ExecuteInternalService(deviceViewTabsPanelEnableTabServiceName, new object[] { network_card_id, sfb_tabname, isEnable});
				}
				else if (dti_id.Equals(dtmID_for_azyx))
				{
					kernel.ServicesManager.ExecuteInternalService(deviceViewTabsPanelEnableTabServiceName, new object[] {network_card_id, sfe_tabname, isEnable});
					kernel.ServicesManager.ExecuteInternalService(deviceViewTabsPanelEnableTabServiceName, new object[] { network_card_id, profi_tabname, isEnable});
				}
			}
		}

		private void connexionAttribute_ValueChanged(object sender, IAttribute attribute)
		{
            
		}
		#endregion
		/// <summary>
		/// The gating-off state is recomputed only when editing mode turns true.
		/// </summary>
		private void editingMode_ValueChanged(object sender, IAttribute attribute)
		{
			if (attribute != null && attribute.AsBoolean())
			{
				UpdateGattingOffStatus();
			}
		}
		/// <summary>
		/// Any exception raised in this handler is caught and dropped. When injection turns off and
		/// the motor is not running, the system device's command.state running attribute is also
		/// set to "false".
		/// </summary>
		private void CurrentInjectionAttribute_ValueChanged(object sender, IAttribute attribute)
		{
			try
			{
                UpdateGattingOffStatus();
				if (!attribute.AsBoolean() && !motorRunningStatus.AsBoolean())
				{
					var drvState= kernel.ElementsProvider.GetElement($"{this.kernel.DomainId}#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel") as ParametersManager.Architecture.ParametersManagerBrick;
					var commandState= drvState?.GetElement("MDL#Environment|CFG#ATVCommandState|PRM#State_Running|ATB#command.state") as IAttribute;
					commandState?.ChangeFromString(this, "false", true);
				}
			}
			catch(Exception)
            {
                
            }
		}

		/// <summary>
		/// The editingMode handler is detached for the duration, so attribute writes made here
		/// cannot trigger another gating update through editingMode_ValueChanged. It is attached
		/// again at the end.
		/// </summary>
		public void UpdateGattingOffStatus()
		{
			editingMode.ValueChanged -= editingMode_ValueChanged;
			bool motorStatus = motorRunningStatus.AsBoolean();
			bool dcInjection = currentDCInjection.AsBoolean();
			// Gating off is motor running OR DC injection, and work happens only on a transition.
			// For example, motor false with injection true gives true; if it was false before,
			// each mutable attribute receives "True" from bool.ToString.
			if (gatingOffActivated != (motorStatus || dcInjection))
			{
				gatingOffActivated = motorStatus || dcInjection;
				if (provider != null)
				{
                    if(currentOperationLabelAttribute != null)
                    {
					    currentOperationLabelAttribute.ChangeFrom(this, Properties.Resources.UPDATE_GATTINGOFF);
                    }
                    
                    if(rollingAttrib != null)
                    {
                        rollingAttrib.ChangeFrom(this,true);
                    }
					// The UI is locked around the loop, with the label and rolling indicator
					// shown, and then unlocked and cleared after every mutable attribute is
					// written. This part is skipped when provider is null, although
					// gatingOffActivated has already been updated.
					IAttribute lockAttribute = deviceModel.GetConfiguration("UIManagement").GetParameter("LockUI")
						.GetAttribute(AttributeValue);
					lockAttribute.ChangeFrom(this, true);

					foreach (IAttribute attrib in m_MutableParameterList)
					{
						attrib.ChangeFromString(this, gatingOffActivated.ToString());
					}
					lockAttribute.ChangeFrom(this, false);
                    if(currentOperationLabelAttribute != null)
                    {
					    currentOperationLabelAttribute.ChangeFrom(this, string.Empty);
                    }
                    if(rollingAttrib != null)
                    {
                        rollingAttrib.ChangeFrom(this,false);
                    }
				}
			}
			editingMode.ValueChanged += editingMode_ValueChanged;
		}

		/// <summary>
		/// Adds each parameter of the named group to monitoredParameters once and subscribes to its
		/// value attribute. The Contains check prevents a second subscription when a group is
		/// processed again or when parameters are shared. An empty name or unknown group does
		/// nothing.
		/// </summary>
		private void MonitoringGroupPretreatments(string groupName)
		{
			if (!string.IsNullOrEmpty(groupName))
			{
				IGroup g ;
				if ((g= deviceModel.GetGroup(groupName)) != null)
				{
					foreach (var parameter in g.GetParameters())
					{
						var mnemo = parameter.Id;
						if (!monitoredParameters.Contains(mnemo))
						{
							monitoredParameters.Add(mnemo);
							parameter.GetAttribute(AttributeValue).ValueChanged += monitoredValue_ValueChanged;
						}
					}
				}
			}
		}

		/// <summary>
		/// Unlike the main handler, this one also requires the topology to be initialized. It only
		/// rewrites DisplayedValue and does not touch the interpreter's current value.
		/// </summary>
		private void monitoredValue_ValueChanged(object sender, IAttribute attribute)
		{
			if (!ModelLoadingInProgress && systemDevice !=null &&  systemDevice.IsTopologyInitialized && !systemDevice.IsLoadingTranslations)
			{
				IParameter param = attribute.Parent as IParameter;
				if (param != null)
				{
					IConfiguration conf = param.Parent as IConfiguration;

					if (conf != null)
					{
						string id = conf.Id;
						struct_GP gp = dicoGpByConfId [id];
						if (gp.dicoParamMnemoByAttValue.ContainsKey(attribute))
						{
							var deviceParam = param as DeviceParameter;
							if (deviceParam != null)
							{
								// Enumerable attributes use their own displayed text. Other values
								// are converted to long and formatted by the interpreter. The unit
								// label is appended after a space, so "50" with unit "Hz" becomes
								// "50 Hz".
								if (attribute is ParametersManager.Valorizations.Attributes.Enum.IEnumerableAttribute)
								{
									deviceParam.DisplayedValue = attribute.AsDisplayedValue() + " " + deviceParam.UnitLabel;
								}
								else
								{
									IOpalInterpreter opalInterpreter = gp.ps3Interpreter;
									string paramMnemo = gp.dicoParamMnemoByAttValue[attribute];
									long paramValue = GetParameterValue(paramMnemo, attribute, opalInterpreter);
									string displayValue = opalInterpreter.GetParameterDisplayedValue(paramMnemo, paramValue);

									deviceParam.DisplayedValue = displayValue + " " + deviceParam.UnitLabel;
								}
							}

						}
					}
				}
			}
		}

		/// <summary>
		/// A current protocol matching MODBUS_TCP_ID or ETHERNET_IP_ID, ignoring case, writes
		/// "Modbus" or "EthernetIP" to both the value and the factory value of DriveProtocol. Any
		/// other id, an empty id, or a missing configuration leaves both unchanged.
		/// </summary>
		private void UpdateCurrentProtocol(string configurationName)
		{
			IExtendedAttribute comProtocolAttribute = deviceModel.GetConfiguration(configurationName)?.GetParameter("DriveProtocol").GetAttribute(AttributeValue);
			IExtendedAttribute comFactoryProtocolAtt = deviceModel.GetConfiguration(configurationName)?.GetParameter("DriveProtocol").GetAttribute(AttributeFactoryvalue);
			if (currentComProtocol != null && comProtocolAttribute != null && comFactoryProtocolAtt != null)
			{
				string protocol = currentComProtocol.AsString();
				if (!string.IsNullOrEmpty(protocol))
				{
					if (protocol.Equals(MODBUS_TCP_ID, StringComparison.InvariantCultureIgnoreCase))
					{
						comProtocolAttribute.ChangeFromString(this, "Modbus", true);
						comFactoryProtocolAtt.ChangeFrom(this, "Modbus", true);
					}
					else if (protocol.Equals(ETHERNET_IP_ID, StringComparison.InvariantCultureIgnoreCase))
					{
						comProtocolAttribute.ChangeFromString(this, "EthernetIP", true);
						comFactoryProtocolAtt.ChangeFrom(this, "EthernetIP", true);
					}
				}
			}
		}
							
		/// <summary>
		///  This method updates parameters value on the model with new values from given GP into App.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="listParamsMnemoToUpdate"></param>
		/// <param name="gp"></param>
		protected virtual void UpdateParameters(object sender ,List<string> listParamsMnemoToUpdate, struct_GP gp)
		{
			// Does nothing when consistency is disabled; empty mnemos in the list are skipped.
			if (bConsistencyEnabled)
			{
				foreach (var sMnemo in listParamsMnemoToUpdate)
				{
					if (!sMnemo.Equals(String.Empty))
					{
						UpdateParameter(sender,sMnemo, gp);
					}
				}
	
			}
		}

		/// <summary>
		/// This method updates given parameter on the model with new value
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="sMnemo"></param>
		/// <param name="gp"></param>
		internal virtual void UpdateParameter(object sender, string sMnemo, struct_GP gp)
		{
			// MultiList parameters go through the enumerate updater here, and commands are not
			// updated.
			switch (gp.ps3Interpreter.GetParameterType(sMnemo))
			{
				case EnumType.Simple:
					UpdateSimpleParameterAttributes(sender, sMnemo, gp);
					break;
				case EnumType.Enumerate:
				case EnumType.MultiList:
					UpdateEnumerateParameterAttributes(sender, sMnemo, gp);
					break;
				case EnumType.Register:
					UpdateRegisterParameterAttribute(sender ,sMnemo, gp);
					break;
				case EnumType.Mixed:
					UpdateMixedParameterAttributes(sender, sMnemo, gp);
					break;
				case EnumType.Command:
					// No update for commands
					break;
			}

			// During pretreatments, the factory value is recomputed and then copied into the user
			// factory-settings attribute of the same parameter. The copy happens only when the
			// first _DEVICE_CONFIG configuration exists.
			if (isInPretreatmentsMode && gp.dicoParamByMnemo.ContainsKey(sMnemo) && !ModelLoadingInProgress) {
				// update parameter factory value in model after modification in pretreatements : 
				// CAS AJOUT DE PARAM
				UpdateParameterFactoryValueAttribute (sender,sMnemo, gp.dicoParamByMnemo [sMnemo], gp.ps3Interpreter);

				// Reset clears any copy list left by an earlier call, so only the
				// factory-to-userfs pair is copied.
				modelCopier.Reset();
				modelCopier.AddAttributeToCopy(AttributeFactoryvalue,AttributeUserfsvalue);
				if (deviceModel.GetConfiguration (_DEVICE_CONFIG [0]) != null) {
					modelCopier.CopyParameter (gp.dicoParamByMnemo [sMnemo], gp.dicoParamByMnemo [sMnemo]);
				}

			}

		}

		/// <summary>
		/// This method updates following attributes of a simple parameter : unit, min value, max value, factory value, value and range."
		/// </summary>
		protected virtual void UpdateSimpleParameterAttributes(object sender, string sMnemo, struct_GP gp)
		{
			// Unit, min, max and factory value are refreshed for every simple parameter. Range and
			// value are refreshed for unmonitored parameters and monitored settings. Other
			// monitored parameters get them only if they belong to the IO group, or if the mnemo
			// is "RPF", which also refreshes its factory value a second time.
			if (gp.dicoParamByMnemo.ContainsKey(sMnemo))
			{
				IParameter parameter = gp.dicoParamByMnemo[sMnemo];

				UpdateParameterUnit(sender, sMnemo, parameter, gp.ps3Interpreter);
				UpdateSimpleParameterMinValueAttribute(sender, sMnemo, parameter, gp.ps3Interpreter);
				UpdateSimpleParameterMaxValueAttribute(sender ,sMnemo, parameter, gp.ps3Interpreter);
				UpdateParameterFactoryValueAttributes(sender, sMnemo, parameter, gp.ps3Interpreter);
				if (!monitoredParameters.Contains(sMnemo)||  MonitoredSettingsParamList.Contains(sMnemo))
				{
					UpdateSimpleParameterAttributeRange(sender, sMnemo, parameter, gp.ps3Interpreter);
					UpdateParameterValueAttribute(sender, sMnemo, parameter, gp.ps3Interpreter);
				}
				else
				{
					if(this._baseHandlerManager.DtmMonitoringParameterHandlerV2.ListOfIOGroupParameters.Contains(sMnemo))
					{
						UpdateSimpleParameterAttributeRange(sender, sMnemo, parameter, gp.ps3Interpreter);
						UpdateParameterValueAttribute(sender, sMnemo, parameter, gp.ps3Interpreter);
					}
					else if(sMnemo == "RPF")
					{
						UpdateSimpleParameterAttributeRange(sender, sMnemo, parameter, gp.ps3Interpreter);
						UpdateParameterFactoryValueAttributes(sender, sMnemo, parameter, gp.ps3Interpreter);
						UpdateParameterValueAttribute(sender, sMnemo, parameter, gp.ps3Interpreter);
					}
				}				
			}
		}

		/// <summary>
		/// This method updates following attributes of an enumerate parameter : unit, range, factory value and value."
		/// </summary>
		protected virtual void UpdateEnumerateParameterAttributes(object sender, string sMnemo, struct_GP gp)
		{
			// Unit is always refreshed. Range, factory value and value are refreshed for
			// unmonitored parameters, or for monitored ones in the IO group list. Mnemos not in
			// the GP are ignored.
			if (gp.dicoParamByMnemo.ContainsKey(sMnemo))
			{
				IParameter parameter = gp.dicoParamByMnemo[sMnemo];

				UpdateParameterUnit(sender, sMnemo, parameter, gp.ps3Interpreter);

				if (!monitoredParameters.Contains(sMnemo))
				{
					UpdateEnumParameterAttributeRange(sender, sMnemo, parameter, gp.ps3Interpreter);
					UpdateParameterFactoryValueAttributes(sender, sMnemo, parameter, gp.ps3Interpreter);
					UpdateParameterValueAttribute(sender, sMnemo, parameter, gp.ps3Interpreter);
				}
				else
				{
					if(this._baseHandlerManager.DtmMonitoringParameterHandlerV2.ListOfIOGroupParameters.Contains(sMnemo))
					{
						UpdateEnumParameterAttributeRange(sender, sMnemo, parameter, gp.ps3Interpreter);
						UpdateParameterFactoryValueAttributes(sender, sMnemo, parameter, gp.ps3Interpreter);
						UpdateParameterValueAttribute(sender, sMnemo, parameter, gp.ps3Interpreter);
					}	
				}
			}
		}

		/// <summary>
		/// This method updates following attributes of a multi list parameter : value."
		/// </summary>
		protected virtual void UpdateMultiListParameterAttribute(object sender, string sMnemo, struct_GP gp)
		{
			// Refreshes only unit and value, with the same monitored and IO-group rule as the
			// enumerate updater.
			if (gp.dicoParamByMnemo.ContainsKey(sMnemo))
			{
				IParameter parameter = gp.dicoParamByMnemo[sMnemo];

				UpdateParameterUnit(sender, sMnemo, parameter, gp.ps3Interpreter);

				if (!monitoredParameters.Contains(sMnemo))
				{
					UpdateParameterValueAttribute(sender, sMnemo, parameter, gp.ps3Interpreter);
				}
				else
				{
					if(this._baseHandlerManager.DtmMonitoringParameterHandlerV2.ListOfIOGroupParameters.Contains(sMnemo))
					{
						UpdateParameterValueAttribute(sender, sMnemo, parameter, gp.ps3Interpreter);
					}
				}
			}
		}
	}
}
