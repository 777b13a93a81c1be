/*
 * Brings a device into connected mode, using the shared state attributes in the system device
 * module's extra-data parameter model. Drive protection is handled first, according to the
 * transfer rights that the ProtectionManager reads; after that the service connects, opens a
 * session and starts the diagnostic launchers. Protection handling can stop the sequence early
 * with a disconnect, or clear hasSecurity so that nothing further is done. The connection status
 * attribute goes to Synchronizing before connecting and to Synchronized or OFF afterwards. After a
 * successful session, the drive's option-card identifiers are mapped to counter labels and sent to
 * the system device's DtmSutService; the one-element result reports whether OpenSession succeeded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security;
using OpalProtocolServices.Upload;
using CommonDtmShared;
using CommonDtmShared.DeviceConfigurationCountersImpl;
using ParametersManager.Valorizations.Attributes;
using KernelInterfaces.Architecture;
using CommonDtmShared.Protection;
using ParametersManager.Services;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using CommonParameterTemplates;
using RENLAVO.ProtMgr.Architecture;
using CommonParametersManager;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Architecture;

namespace OpalProtocolServices.Connect
{
	/// <summary>
	/// Description of BeforeSynchroDriveV1.
	/// </summary>
	public class BeforeSynchroDriveV1 : SynchronousService, IAsynchronousServiceLauncher
	{
		#region - STATIC AND CONSTANT FIELDS -
		private const string ServiceId = "BeforeConnectedMode";
		
		private const string CONNECT_ACTION = "ConnectToDevice";
		private const string CREATE_ONLINE_ACTION = "CreateProjectOnlineAction";
		private const string AllowModification = @"MDL#Environment|CFG#ApplicativeStates|ATB#AllowModification";
		#endregion
		
		#region - PRIVATE FIELDS -
		private readonly IDeviceBrick _currentDevice;
		private readonly IDeviceBrick _systemDevice;
		private readonly IProtocolsManagerPort _protocolsManager;
		/// <summary>
		/// Looked up again on each DoExecute and read without a null check, so the CurrentUC
		/// attribute must be present in the extra-data model.
		/// </summary>
		private IAttribute currentUCAttribute;
		private IAttribute _allowModification;
		private bool _isDtrModeEnabled;
		private ProtectionManager _protectionManager;
		/// <summary>
		/// Created on first use and kept across executions; ReadConfigurationInfo refills it each
		/// time, and its Psst value picks the protection path.
		/// </summary>
		private ProtectionOptions transferRights;
		#endregion
		
		#region - CONSTRUCTOR -
		/// <summary>
		/// Initializes a new instance of the BeforeSynchroDriveV1 class
		/// </summary>
		/// <param name="serviceOwner">The service owner</param>
		public BeforeSynchroDriveV1(IServiceOwner serviceOwner) : base(ServiceId, serviceOwner) 
		{
			IDeviceBrick owner = serviceOwner as IDeviceBrick;
			if (owner != null)
			{
				_currentDevice = owner;
			}
			
			// The owner must be a device brick: its parent becomes the system device, and the
			// explicit DeviceBrick cast below throws for any other owner type.
			_systemDevice = _currentDevice.ParentDevice;
			_protocolsManager = _currentDevice.ProtocolsManager;
			_protectionManager = new ProtectionManager((DeviceBrick)_currentDevice);
		} 
		#endregion
		
		#region - PUBLIC AND PROTECTED METHODS -
		/// <summary>
		/// Execute a set of stages / treatment that conducts to a synchronous Connected mode
		/// </summary>
		/// <param name="arguments">Service arguments</param>
		/// <returns>Result of service execution</returns>
		protected override object[] DoExecute(params object[] arguments) 
		{
			// emptyConnect becomes true only when OpenSession succeeds, and it is the sole element
			// of every returned array; hasSecurity stays true unless an unlock reply sets it
			// otherwise.
			bool emptyConnect = false;
			bool hasSecurity = true;
			object[] result = new object[]{true};
			IAttribute attribConnectedUC = null;
			IAttribute _ethernetType = null;
			
			string refFor_MDL_BeforeConnected = @"" + this.kernel.DomainId + @"#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
			string MDLsharedContentForSynchBit = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
			const string driveFirmwareLocation = "MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware";
			string MDLsharedContentForEthernetType = "MDL#Environment|CFG#ApplicativeStates|ATB#EthernetType";
			
			// DTR - DeviceRecoveryMode
			if(_currentDevice != null && _currentDevice.ParentDevice != null && _currentDevice.ParentDevice.ExtraDataParametersManager != null)
			{
				_isDtrModeEnabled = _currentDevice.ParentDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ApplicativeStates|ATB#DeviceRecoveryMode").AsBoolean();
			}
			
			// Init Common ParamManager(sharedDrive, Com, UCState, Connected variables
			ParametersManagerBrick pMgr_MDL_BeforeConnected = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(refFor_MDL_BeforeConnected);
			
			// Each element is fetched once as a type test and again for the value, so an element
			// that is not an IAttribute leaves the variable null.
			if(pMgr_MDL_BeforeConnected.GetElement("MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value") is IAttribute)
			{
				attribConnectedUC = pMgr_MDL_BeforeConnected.GetElement("MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value") as IAttribute;
			}
			
			if(pMgr_MDL_BeforeConnected.GetElement(MDLsharedContentForEthernetType) is IAttribute)
			{
				_ethernetType = pMgr_MDL_BeforeConnected.GetElement(MDLsharedContentForEthernetType) as IAttribute;
			}
			
			if(pMgr_MDL_BeforeConnected.GetElement("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CurrentUC") is IAttribute)
			{
				currentUCAttribute = pMgr_MDL_BeforeConnected.GetElement("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CurrentUC") as IAttribute;
			}
			
			if(this._systemDevice != null)
			{
				IAttribute _firmwareAttribute = this._systemDevice.ParametersManager.GetAttribute(driveFirmwareLocation);
			}
			
			if(pMgr_MDL_BeforeConnected.GetElement(AllowModification) is IAttribute)
			{
				_allowModification = pMgr_MDL_BeforeConnected.GetElement(AllowModification) as IAttribute;
			}

			string _oldUC = currentUCAttribute.AsString();
			
			// TransferRights initialization
			if(transferRights == null)
			{
				transferRights = new ProtectionOptions();
			}
			
			_protectionManager.ReadConfigurationInfo(transferRights);
			
			UploadDriveV1.DriveState _transferRights;
			
			// DTR - Check if the device mode is in DTR
			if(transferRights != null && !_isDtrModeEnabled)
			{
				_transferRights = (UploadDriveV1.DriveState)transferRights.Psst;

				////////////////PROTECTION TREATMENT////////////////
				if(this._currentDevice != null && this.kernel != null && this.kernel.DtmMode == DtmMode.Online && _transferRights == UploadDriveV1.DriveState.ProtectedLocked)
				{
					result = ProtectionUnlock(_currentDevice, 3);
					if(result != null && result.Length > 3)
					{
						if((bool) result[2])
						{
							IAttribute _localSynchroBitAttribute = null;
							if(pMgr_MDL_BeforeConnected.GetElement(MDLsharedContentForSynchBit) is IAttribute)
							{
								_localSynchroBitAttribute = pMgr_MDL_BeforeConnected.GetElement(MDLsharedContentForSynchBit) as IAttribute;
							}
							
							if (_localSynchroBitAttribute != null)
							{
								// When abandoning, the synchronized bit is reset to 0 and the link
								// is dropped unless already in timeout. Then {false} is returned
								// without touching the connection status.
								_localSynchroBitAttribute.ChangeFrom(this, 0);
							}
							
							if (_protocolsManager != null && !_protocolsManager.IsInTimeout())
							{
								_protocolsManager.Disconnect(new object[]{});
							}							
							return new object[] {emptyConnect};
						}
						else
						{
							hasSecurity = (bool) result[0];
							SecureString userPassword = ProtectionUtilities.ToSecureString(_protectionManager.ReadPasswordOnline());
							if((bool) result[1])
							{
								this.ProtectionRelock(_currentDevice, userPassword);
							}
						}
					}
				}
				else if(this.kernel != null && this.kernel.DtmMode == DtmMode.Online && _transferRights == UploadDriveV1.DriveState.ProtectedUnlocked)
				{
					bool emptyTransmitRightsWasFilled = false;
					try
					{
						SystemDeviceBrick systemDevice = this._systemDevice as SystemDeviceBrick;
						if(systemDevice != null)
						{
							// For this system device kind, a session is opened around the
							// GetSessionInfo query, and the finally block closes it again even if
							// the query throws.
							if(systemDevice != null && systemDevice.IsPS3FDT())
							{
								this._protocolsManager.ExecuteCommunicationService("OpenSession",null);
							}
							object[] getSessionInfo = this._protocolsManager.ExecuteCommunicationService("GetSessionInfo",null);
							if(getSessionInfo != null)
							{
								if(getSessionInfo.Length.Equals(2) && getSessionInfo[1] is bool)
								{
									// The reply's second element is negated, since it reports
									// emptiness; a reply of any other shape leaves the flag false,
									// and no unlock is attempted.
									emptyTransmitRightsWasFilled = !((bool)getSessionInfo[1]);
								}
							}
						}
					}
					finally
					{
						SystemDeviceBrick systemDevice = this._systemDevice as SystemDeviceBrick;
						if(systemDevice != null)
						{
							if(systemDevice != null && systemDevice.IsPS3FDT())
							{
								this._protocolsManager.ExecuteCommunicationService("CloseSession",null);
							}
						}
					}
					
					if(this._currentDevice != null)
					{
						if(emptyTransmitRightsWasFilled)
						{
							result = ProtectionUnlock(this._currentDevice, 6);
							if(result != null && result.Length > 3)
							{
								if((bool) result[2])
								{
									IAttribute _localSynchroBitAttribute = null;
									if(pMgr_MDL_BeforeConnected.GetElement(MDLsharedContentForSynchBit) is IAttribute)
									{
										_localSynchroBitAttribute = pMgr_MDL_BeforeConnected.GetElement(MDLsharedContentForSynchBit) as IAttribute;
									}
									
									if (_localSynchroBitAttribute != null)
									{
										_localSynchroBitAttribute.ChangeFrom(this, 0);
									}
									
									if (_protocolsManager != null && !_protocolsManager.IsInTimeout())
									{
									  _protocolsManager.Disconnect(new object[]{});
									}
									
									return new object[] {emptyConnect};
								}
								else
								{
									// Unlike the locked path, a non-empty online password here is
									// written to the offline store instead of being used to
									// relock.
									hasSecurity = (bool) result[0];
									SecureString userPassword = ProtectionUtilities.ToSecureString(_protectionManager.ReadPasswordOnline());
									if(userPassword.Length > 0 )
									{
										_protectionManager.WritePasswordOffline(userPassword);
									}
								}
							}
						}
					}
				}
			}
			
			if(hasSecurity)
			{
				
				// Synchro Bit and Icon Synchronization status at (0) --> Not Synchronized
				if(attribConnectedUC != null)
				{
					// Set before connecting, so the status shows Synchronizing while the session
					// is being opened.
					attribConnectedUC.ChangeFrom(this,(uint)ApplicativeComService.Synchronizing);
				}
				
				//Open Session + configured DM and LMs
				if(this._protocolsManager != null && this._protocolsManager.GetActiveProtocol() != null && !_protocolsManager.IsInTimeout())
				{
					// Start Communiaction
					this._protocolsManager.Connect(new object[]{});
					// In recovery mode AllowModification is set to false once connected;
					// AfterSynchroDriveV1 sets it back to true on teardown for non-Observer users.
					if(_isDtrModeEnabled)
					{
						if(_allowModification != null)
						{
							_allowModification.ChangeFrom(this, false, true);
						}
					}
					
					/////////////////////// SERVICE CONNEXION MODE ////////////////////////
					// Start ConfigState Counter
					DeviceConfigStateCounterUtility.CheckForDeviceConfigurationState(this._currentDevice, 0, 0, 0);
					object[] result2 = this._protocolsManager.ExecuteCommunicationService("OpenSession",null);
					
					// Any non-null reply whose first element is true counts as success. A reply
					// that has a non-bool first element throws here.
					if(result2 != null && result2.Length > 0 && (bool)result2[0])
					{
						emptyConnect = true;
						// In recovery mode no launcher is started, matching the teardown, which
						// then skips ending them.
						if(this._currentDevice != null && !_isDtrModeEnabled)
						{
						    // open the session Info Manager
						    if(_currentDevice.SynchronousServiceExists("GetSessionInfoServiceManager"))
						    {
								this._currentDevice.ExecuteSynchronousDeviceService("GetSessionInfoServiceManager");
						    }
						    
						    if(_currentDevice.SynchronousServiceExists("EthernetDiagnosticsServiceLauncher"))
						    {
								this._currentDevice.ExecuteSynchronousDeviceService("EthernetDiagnosticsServiceLauncher");
						    }
						    
						    if(_currentDevice.SynchronousServiceExists("DiagnosticServiceLauncher"))
						    {
								this._currentDevice.ExecuteSynchronousDeviceService("DiagnosticServiceLauncher");
						    }
						    
						    if(_currentDevice.SynchronousServiceExists("DeviceConfigStateServiceLauncher"))
						    {
								this._currentDevice.ExecuteSynchronousDeviceService("DeviceConfigStateServiceLauncher");
						    }

						    // The Ethernet signature launcher starts only when an Ethernet type
						    // other than None is configured.
						    if (_ethernetType != null && !_ethernetType.AsString().Equals("None") )
						    {
						    	if(this._currentDevice.SynchronousServiceExists("EthernetConfigSignatureServiceLauncher"))
						    	{
						    	    this._currentDevice.ExecuteSynchronousDeviceService("EthernetConfigSignatureServiceLauncher");
						    	}
						    }
						}

						// Sud services starting after Connection
						SutOptionCardCounter();
					}
					else
					{
					    Trace.WriteLine("QXV::: OpenSession is UnSuccessful in Before Syncronized Mode");
					}
				}
				
				// Synchro Bit and Icon Synchronization status at (1) --> Synchronized
				uint statusCode = emptyConnect?(uint)ApplicativeComService.Synchronized:(uint)ApplicativeComService.OFF;

				// Synchro bit and icon modification status
				if(attribConnectedUC != null)
				{
					attribConnectedUC.ChangeFrom(this,statusCode);
				}
			}
			
			// When hasSecurity is false, the status attribute is left unchanged and {false} is
			// returned.
			return new object[] {emptyConnect};
		}
		
		/// <summary>
		/// Get Identification Parameter
		/// </summary>
		/// <param name="code">Code Diag Service</param>
		/// <returns>Option Identification Value</returns>
		private ushort GetIdentificationParameter(string code)
		{
			// build references
			IParameter driveIdentificationParameter = null;
			
			// get references
			if(this._systemDevice != null)
			{
				// Walks the live Topology model down through System_New, Drive_New and
				// Drive_Identification; the extra-data manager is only checked for presence, not
				// read. Any missing level leaves the parameter null and the result 0.
				IParametersManagerPort systemExtraDataParamMgr = this._systemDevice.ExtraDataParametersManager;
				IParametersManagerPort systemParamMgr = this._systemDevice.ParametersManager;
			
				// check compatibility
				if(systemExtraDataParamMgr != null && systemParamMgr != null)
				{
					// work on the live model, only if compatible
					IModel topologyModel = systemParamMgr.GetModel("Topology");
				
					if(topologyModel != null)
					{
						IConfiguration systemNewConfiguration = topologyModel.GetConfiguration("System_New");
				
						if(systemNewConfiguration != null)
						{
							IConfiguration driveNewConfiguration = systemNewConfiguration.GetSubConfiguration("Drive_New");
					
							if(driveNewConfiguration != null)
							{
								driveIdentificationParameter = driveNewConfiguration.GetParameter("Drive_Identification");
							}
						}
					}
				}
			}
			
			ushort diagValue = 0;
			if(driveIdentificationParameter != null)
			{
				IAttribute driveIdentificationAttribute = driveIdentificationParameter.GetAttribute(code);
				if (driveIdentificationAttribute != null)
				{
					// ushort.TryParse sets diagValue to 0 on failure, so a text of 12 yields 12,
					// while 70000 (above 65535) or an empty text yields 0, the same as an empty
					// slot.
					ushort.TryParse(driveIdentificationAttribute.AsString(), out diagValue);
				}
			}
			
			return diagValue;
		}
		
		/// <summary>
		/// Send Info Cards of Drive
		/// </summary>
		private void SutOptionCardCounter()
		{
			// get Slot Option data
			ushort pCard1InOption = GetIdentificationParameter("Drive_O1CG");
			ushort pCard2InOption = GetIdentificationParameter("Drive_O2CG");
			ushort pCard3InOption = GetIdentificationParameter("Drive_O3CG");

			// Each slot starts with an empty label, and a value of 0 leaves it empty. Three known
			// identifiers map to their counter labels, and any other non-zero value maps to
			// OtherOptionCardCounter. Example: slot values 0x43, 0 and 7 give
			// CommunicationCardCounter, an empty string and OtherOptionCardCounter.
			if (_systemDevice != null && this._systemDevice.AsynchronousServiceExists("DtmSutService"))
			{
				List<string> optionLabels = new List<string>{String.Empty, String.Empty, String.Empty};
				if(pCard1InOption > 0)
				{
					switch(pCard1InOption)
					{
						case 0x45:
							optionLabels[0] = "I/OCardCounter";
							break;
						case 0x43:
							optionLabels[0] = "CommunicationCardCounter";
							break;
						case 0x53:
							optionLabels[0] = "SafetyCardCounter";
							break;
						default:
							optionLabels[0] = "OtherOptionCardCounter";
							break;
					}
				}
				if(pCard2InOption > 0)
				{
					switch(pCard2InOption)
					{
						case 0x45:
							optionLabels[1] = "I/OCardCounter";
							break;
						case 0x43:
							optionLabels[1] = "CommunicationCardCounter";
							break;
						case 0x53:
							optionLabels[1] = "SafetyCardCounter";
							break;
						default:
							optionLabels[1] = "OtherOptionCardCounter";
							break;
					}
				}
				if(pCard3InOption > 0)
				{
					switch(pCard3InOption)
					{
						case 0x45:
							optionLabels[2] = "I/OCardCounter";
							break;
						case 0x43:
							optionLabels[2] = "CommunicationCardCounter";
							break;
						case 0x53:
							optionLabels[2] = "SafetyCardCounter";
							break;
						default:
							optionLabels[2] = "OtherOptionCardCounter";
							break;
					}
				}
				
				// The list always holds three entries, one per slot in order, and is sent
				// asynchronously with this instance as launcher.
				this._systemDevice.ExecuteAsynchronousDeviceService("DtmSutService", this, new object[]{"OptionCardList", optionLabels});
			}
		}

		/// <summary>
		/// Runs the device's ProtectionUnlock service with the action code and returns its reply,
		/// or null when the device lacks the service; DoExecute then skips all unlock outcome
		/// handling.
		/// </summary>
		protected object[] ProtectionUnlock(IDeviceBrick device, int currentAction)
		{
			object[] result = null;
			if(device.SynchronousServiceExists("ProtectionUnlock"))
			{
				result = device.ExecuteSynchronousDeviceService("ProtectionUnlock", currentAction);
			}
			return result;
		}

		/// <summary>
		/// Same guarded call as ProtectionUnlock, with the password as the only argument and the
		/// reply ignored.
		/// </summary>
		protected void ProtectionRelock(IDeviceBrick device, SecureString userPassword)
		{
			if(device.SynchronousServiceExists("ProtectionRelock"))
			{
				device.ExecuteSynchronousDeviceService("ProtectionRelock", userPassword);
			}
		}

		/// <summary>
		/// Notify asynchronous service status
		/// </summary>
		/// <param name="serviceId">Service Id</param>
		/// <param name="m_owner">Owner</param>
		/// <param name="result">result</param>
		public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner m_owner, object[] result)
		{

		}
		#endregion
	}
}
