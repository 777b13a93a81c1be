/*
 * Takes a device out of connected mode, using the shared state attributes in the system device
 * module's extra-data parameter model. The teardown may relock protection, then stops the
 * diagnostic launchers, closes the session and disconnects. The connection status attribute goes
 * to Desynchronizing near the start and to Timeout or OFF at the end, so observers see the whole
 * teardown bracketed. Stopping the launchers and the parameter updates after disconnecting are
 * skipped when the parent device's DeviceRecoveryMode flag is set. Any exception ends the sequence
 * at the step that threw, and the service still returns an empty array.
 */
using System;
using System.Security;
using ParametersManager.Valorizations.Attributes;
using KernelInterfaces.Architecture;
using CommonDtmShared.Protection;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using CommonParameterTemplates;
using RENLAVO.ProtMgr.Architecture;
using CommonParametersManager;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Architecture;
using ParametersManager.Services;

namespace OpalProtocolServices.Connect
{
	/// <summary>
	/// Synchronous service registered under AfterConnectedMode; the owner must be a device brick,
	/// since the constructor reads its ProtocolsManager.
	/// </summary>
	internal class AfterSynchroDriveV1 : SynchronousService
	{
		#region - STATIC AND CONSTANT FIELDS -
		private const string ServiceId = "AfterConnectedMode";
		#endregion
		
		#region - PRIVATE FIELDS -
		private ProtectionManager protectionManager;
		#endregion
		
		#region - PRIVATE FIELDS -
		private readonly IDeviceBrick _currentDevice;
		private readonly IProtocolsManagerPort _protocolsManager;
		private IAttribute _allowModification;
		/// <summary>
		/// Refreshed on each DoExecute from the parent's DeviceRecoveryMode attribute; it keeps its
		/// last value when the parent or its extra-data manager is missing.
		/// </summary>
		private bool _isDtrModeEnabled;
		#endregion
		
		#region - CONSTRUCTOR -
		/// <summary>
		/// Initializes a new instance of the AfterSynchroDriveV1 class
		/// </summary>
		/// <param name="serviceOwner">Service Owner</param>
		public AfterSynchroDriveV1(IServiceOwner serviceOwner) : base(ServiceId, serviceOwner) 
		{
			IDeviceBrick owner = serviceOwner as IDeviceBrick;
			if (owner != null)
			{
				_currentDevice = owner;
			}
			
			_protocolsManager = _currentDevice.ProtocolsManager;
			protectionManager = new ProtectionManager(serviceOwner as DeviceBrick);
		} 
		#endregion
		
		#region - PUBLIC AND PROTECTED METHODS -
		/// <summary>
		/// Execute a set of treatment that conducts to a stable Connected mode
		/// </summary>
		/// <param name="arguments"></param>
		/// <returns></returns>
		protected override object[] DoExecute(params object[] arguments) 
		{
			try
			{
				// Reference to the parameters manager brick that holds the shared applicative and
				// device state attributes, built from the kernel's domain id; BeforeSynchroDriveV1
				// uses the same reference.
				string refFor_MDL_AfterConnected = @"" + this.kernel.DomainId + @"#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
				string MDLsharedContentForSynchBit = "MDL#Environment|CFG#ApplicativeStates|ATB#EthernetType";
				
				// DTR - DeviceRecoveryMode
				if(_currentDevice != null && _currentDevice.ParentDevice != null && _currentDevice.ParentDevice.ExtraDataParametersManager != null)
				{
					_isDtrModeEnabled = _currentDevice.ParentDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ApplicativeStates|ATB#DeviceRecoveryMode").AsBoolean();
				}
				
				ParametersManagerBrick pMgr_MDL_AfterConnected = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(refFor_MDL_AfterConnected);
				
				IAttribute attribConnectedUC = pMgr_MDL_AfterConnected.GetElement("MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value") as IAttribute;
				IAttribute _ethernetType = pMgr_MDL_AfterConnected.GetElement(MDLsharedContentForSynchBit) as IAttribute;

				// Get Running Status and Injection State
				IAttribute _motorRunning = pMgr_MDL_AfterConnected.GetElement("MDL#Environment|CFG#DeviceStates|PRM#MotorRunning|ATB#value") as IAttribute;
				IAttribute _currentInjection = pMgr_MDL_AfterConnected.GetElement("MDL#Environment|CFG#DeviceStates|PRM#CurrentInjection|ATB#value") as IAttribute;
				IAttribute _localForcingMode = pMgr_MDL_AfterConnected.GetElement("MDL#Environment|CFG#ATVCommandState|PRM#State_LocalForcingActive|ATB#command.state") as IAttribute;
				
				//Unlock reset buttons wih forcing command
				if(_localForcingMode != null && _localForcingMode.AsBoolean())
				{
					// Written only when currently true, so no change is raised when forcing is
					// already off.
					_localForcingMode.ChangeFrom(this, false);
				}
				
				_allowModification = pMgr_MDL_AfterConnected.GetElement("MDL#Environment|CFG#ApplicativeStates|ATB#AllowModification") as IAttribute;
				
				// A stored password is the condition for relocking; with an empty one, both the
				// session query and the relock are skipped.
				SecureString dasPassword = ProtectionUtilities.ToSecureString(protectionManager.ReadPassword());
				if (dasPassword.Length > 0)
				{
					bool emptyTransmitRights = true;
					object[] getSessionInfo = _protocolsManager.ExecuteCommunicationService("GetSessionInfo", null);
					if(getSessionInfo != null)
					{
						// The reply is used only when it has exactly two elements and the second
						// is a bool; a null reply or any other shape keeps the default of true, so
						// relocking still goes ahead.
						if(getSessionInfo.Length.Equals(2) && getSessionInfo[1] is bool)
						{
							emptyTransmitRights = (bool)getSessionInfo[1];
						}
					}
					
					// Enable Unprotect only on Online or Standalone mode and only if TransmitRights isn't empty
					// SAT#27885
					if(_currentDevice != null && emptyTransmitRights)
					{
						this.ProtectionRelock(_currentDevice, dasPassword);
					}
				}
				
				// Desynchronizing is announced only while the link is not in timeout; otherwise
				// the status goes straight to Timeout at the end.
				if(!_protocolsManager.IsInTimeout())
				{
					attribConnectedUC.ChangeFrom(this, (uint)ApplicativeComService.Desynchronizing);
				}
				
				if(_currentDevice != null && !_isDtrModeEnabled)
				{
					/////////////////////// SERVICE CONNEXION MODE ////////////////////////
					// Close the current active Services configured with DiagnosticLauncher
					if(_currentDevice.SynchronousServiceExists("GetSessionInfoServiceManager"))
					{
						// These end the launchers that BeforeSynchroDriveV1 starts after a
						// successful OpenSession, plus MonitorParameterServiceLauncher; each is
						// ended only if registered, so a device lacking one is skipped quietly.
						_currentDevice.EndSynchronousDeviceService("GetSessionInfoServiceManager");
					}
					
					if(_currentDevice.SynchronousServiceExists("DeviceConfigStateServiceLauncher"))
					{
						_currentDevice.EndSynchronousDeviceService("DeviceConfigStateServiceLauncher");
					}
					
					if(_currentDevice.SynchronousServiceExists("MonitorParameterServiceLauncher"))
					{
						_currentDevice.EndSynchronousDeviceService("MonitorParameterServiceLauncher");
					}
					
					if(_currentDevice.SynchronousServiceExists("DiagnosticServiceLauncher"))
					{
						_currentDevice.EndSynchronousDeviceService("DiagnosticServiceLauncher");
					}
					
					if(_currentDevice.SynchronousServiceExists("EthernetDiagnosticsServiceLauncher"))
					{
						_currentDevice.EndSynchronousDeviceService("EthernetDiagnosticsServiceLauncher");
					}
					
					// Matches the start condition: the signature launcher runs only when an
					// Ethernet type other than None is set, so it is ended only in that case.
					if (_ethernetType != null && !_ethernetType.AsString().Equals("None"))
					{
						if (_currentDevice.SynchronousServiceExists("EthernetConfigSignatureServiceLauncher"))
						{
							_currentDevice.EndSynchronousDeviceService("EthernetConfigSignatureServiceLauncher");
						}
					}
				}
				
				//SAT#35606: added in order to close the correct session for all protocols at the end of the connection
				if(_protocolsManager.GetActiveProtocol() != null)
				{
					// The session is closed after the launchers are ended and before Disconnect,
					// and only while a protocol is active.
					_protocolsManager.ExecuteCommunicationService("CloseSession",null);
				}
				
				// Enters the permission of modification in DTM after Connected mode is established
				if(this.kernel.UserLevel != UserLevel.Observer)
				{
					// Modification is granted back for every user level except Observer, and is
					// written only when currently false.
					if (_allowModification != null && _allowModification.AsBoolean() == false)
					{
						_allowModification.ChangeFrom(this, true);
					}
				}
				
				object[] completeDisconnectPhase = _protocolsManager.Disconnect(new object[]{});
				if(completeDisconnectPhase != null)
				{
					bool isSuccessful = completeDisconnectPhase.Length != 0;
				}
				
				if(_currentDevice != null && !_isDtrModeEnabled)
				{
					if(_currentDevice.ParentDevice != null && _currentDevice.ParentDevice.SynchronousServiceExists("ParametersManagerServices"))
					{
						object[] args = new object[] {PMServicesType.EXTRA_DATA_PARAMETERSMANAGER, "UpdateSignatureFlag", true};
						
						// Asks the parent's ParametersManagerServices to set UpdateSignatureFlag
						// on the extra-data parameters manager; the arguments are service type,
						// action name, then value.
						_currentDevice.ParentDevice.ExecuteSynchronousDeviceService("ParametersManagerServices", args);
					}
					
					IDtmParametersManagerPort dtmparamMgr = _currentDevice.ParametersManager as IDtmParametersManagerPort;
					if (dtmparamMgr != null)
					{
						// Read-only flags of the device parameters are recomputed after the
						// disconnect. If the motor-running or current-injection state is still
						// true, both are forced to false and the gating-off status is refreshed.
						dtmparamMgr.UpdateReadOnlyPropertyOfParameters();
						if (_motorRunning.AsBoolean() || _currentInjection.AsBoolean())
						{
							_motorRunning.ChangeFrom(this,false);
							_currentInjection.ChangeFrom(this,false);
							dtmparamMgr.UpdateGattingOffStatus();
						}
					}
				}
				
				// The timeout is checked again here, so a timeout raised during the teardown steps
				// still ends the status at Timeout.
				if(_protocolsManager.IsInTimeout())
				{
					attribConnectedUC.ChangeFrom(this, (uint)ApplicativeComService.Timeout);
				}
				else
				{
					attribConnectedUC.ChangeFrom(this, (uint)ApplicativeComService.OFF);
				}
			}
			catch (Exception e)
			{
				//Do not handled exception as there are multiple actions after communication to continue
			}
			return new object[]{};
		}
		
		/// <summary>
		/// Relocks protection with the given password through the device's ProtectionRelock
		/// service; it does nothing when the device has no such service.
		/// </summary>
		protected void ProtectionRelock(IDeviceBrick device, SecureString userPassword)
		{
			if(device.SynchronousServiceExists("ProtectionRelock"))
			{
				device.ExecuteSynchronousDeviceService("ProtectionRelock", userPassword);
			}
		}
		#endregion
	}
}
