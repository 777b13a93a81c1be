/*
 * Reads a drive's configuration package into the parameter model and then reconciles the model
 * with the drive. BeforeExecute caches model attributes, connects, turns consistency checking off
 * and records the project's Ethernet data. DoExecute checks firmware compatibility and the drive's
 * protection state, unlocks or relocks the drive as needed, and calls LoadFromDevice, which
 * fetches a zip archive, unpacks it, splits its Conf.pck into named files and hands each
 * recognised file to the model. EndExecute turns consistency back on, updates configuration
 * counters, customisation and IP data, and disconnects. Instance fields carry state between these
 * phases, so they must run in that order on one instance.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Collections;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using OpalProtocolServices.Common.CompatibilityDialogBoxes;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Model;
using RENLAVO.SysDev.Architecture;
using CommonDtmShared.Protection;
using ParametersManager.Valorizations.Configurations;
using RENLAVO.ProtMgr.Architecture;
using DriveTransportServices.DriveTransportTypes;
using FMP.FileTransfert;
using Ionic.Zip;
using CommonDtmShared.DeviceConfigurationCountersImpl;
using CommonParameterTemplates;

using static OpalSystemServices.Identification.ProfinetCompatibilityHandler;
using System.Security;
using System.Security.Cryptography;
using System.IO;
using CommonDtmShared.Ethernet;
using OpalProtocolServices.Common;
using System.Diagnostics;
using static CommonDtmShared.CommonEnums;
using System.Net;
using KernelInterfaces.Techno;
using KernelInterfaces.Architecture;
using ParametersManager.Architecture;
using System.Text;
using ParametersManager.Services;
using OpalSystemServices.Identification;
using System.Reflection;
using System.Threading;
using system = System;
using System.Globalization;
using DD.FM;
using DD.FM.Architecture;
using System.Linq;
using OpalSystemServices.ServiceHelper;


namespace OpalProtocolServices.Upload
{
    /// <summary>
    /// Synchronous service registered under the id "UploadDevice". It works on two devices: the
    /// brick that owns it, used for file transfer, protection and sub-device services, and that
    /// brick's root device, whose extra-data manager holds the application state attributes this
    /// service reads and writes.
    /// </summary>
    [DefaultServiceAttribute(true)]
	/// <summary>
	/// UploadDeviceService class
	/// </summary>
	public class UploadDriveV1: SynchronousService
	{
		/// <summary>
		/// <para>Constructor of UploadDeviceService class.</para>
		/// <para>This class execute the action of the service "UploadDriverService".</para>
        /// <para>see constructor in base class <see cref="ArchitectureLayer.Services.Service"/></para>
		/// </summary>
		public UploadDriveV1(IDeviceBrick serviceOwner) : base(UploadDeviceServiceId, serviceOwner)
		{
			// With a null owner every field stays null. BeforeExecute guards against that, but
			// DoExecute dereferences systemDeviceBrick directly.
			if (serviceOwner != null)
			{
				deviceBrick = serviceOwner;
                // The current use case, Ethernet type, FDT tool name and safety navigation
                // attributes live on the topmost device, so it is resolved once here and reused by
                // every phase.
                systemDeviceBrick = GetRootDevice(deviceBrick);
                // The 'as' cast leaves this null when the parameters manager is of another type.
                // The consistency steps in BeforeExecute, EndExecute and
                // CheckForFirmwareCompatibility test for that.
                _OpalParametersManagerPort = deviceBrick.ParametersManager as OpalParametersManager.OpalParametersManagerPort;
				protocolsManager = serviceOwner.ProtocolsManager;
				// The explicit cast requires the owner to be a concrete DeviceBrick. Any other
				// IDeviceBrick implementation throws InvalidCastException here.
				protectionManager = new ProtectionManager((DeviceBrick)deviceBrick);
                // Filled later by protectionManager.ReadConfigurationInfo in DoExecute. DoExecute
                // creates a new one if this is ever null.
                transferRights = new ProtectionOptions();
            }
		}


        /// <summary>
        /// Follows ParentDevice links upward and returns the first device that has no parent or is
        /// its own parent. The self-parent test stops an endless loop on a device that points at
        /// itself. A device without a parent is returned unchanged, and a null argument throws on
        /// the first ParentDevice access.
        /// </summary>
        protected IDeviceBrick GetRootDevice(IDeviceBrick m_deviceBrick)
        {
            IDeviceBrick parentModule = m_deviceBrick;

            while (parentModule.ParentDevice != null && parentModule.ParentDevice != parentModule)
                parentModule = parentModule.ParentDevice;

            return parentModule;
        }

        /// <summary>
        /// This method is called just before service execution
        /// </summary>
        public override bool BeforeExecute()
		{
            // The recovery-mode flag is read first because it short-circuits the whole service.
            // When it is set, BeforeExecute returns true without connecting, DoExecute returns {
            // true } without touching the drive, and EndExecute returns at once, leaving only
            // base.EndExecute to run from its finally block.
            if (systemDeviceBrick != null)
                _isDtrModeEnabled = systemDeviceBrick.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ApplicativeStates|ATB#DeviceRecoveryMode").AsBoolean();

            if (_isDtrModeEnabled)
            {
                return true;
            }

			//Init progress event parameters
			if (progressDocument == null)
			{
                // The progress XML is built once per instance as an OnProgress element with empty
                // title and percent attributes. NotifyProgress only rewrites those two values and
                // sends InnerXml as the payload of the OnProgress event.
                progressDocument = new XmlDocument();
                onProgressElement = progressDocument.CreateElement("OnProgress");
                progressDocument.AppendChild(onProgressElement);

                //Adding Title and Percent Attribute.
                XmlAttribute titleAttribute = progressDocument.CreateAttribute(TitleAttributeName);
                onProgressElement.Attributes.Append(titleAttribute);
                XmlAttribute percentAttribute = progressDocument.CreateAttribute(PercentAttributeName);
                onProgressElement.Attributes.Append(percentAttribute);
			}


			if (_OpalParametersManagerPort != null)
			  {
					// The model, its supported-file details and the CNFS attribute are looked up
					// only while the dictionary is still null. On later runs of the same instance,
					// deviceParameterModel, the dictionary and cnfsValueBeforeExecute keep their
					// first values. The dictionary maps encoder names to the version string that
					// SetFileContent receives, and its Count is the total the progress bar uses.
					if (dictionaryOfFileNamesAndTheirVersion == null)
					{
						deviceParameterModel = _OpalParametersManagerPort.GetModel("DeviceParameters");
                        if (deviceParameterModel != null)
                        {
                            dictionaryOfFileNamesAndTheirVersion = deviceParameterModel.GetSupportedFileDetails();

                            IConfiguration ramConfig = deviceParameterModel.GetConfiguration("RAM");
                            if (ramConfig != null)
                            {
                                IParameter cnfsParameter = ramConfig.GetParameter("CNFS");
                                // cnfsValueBeforeExecute holds the attribute object itself, not a
                                // string. EndExecute calls AsString on it and compares that result
                                // with the CNFS value it reads at that point.
                                if (cnfsParameter != null)
                                    cnfsValueBeforeExecute = cnfsParameter.GetAttribute("Value");
                            }
                        }
                    }
				  // Consistency checking stays off from here until EndExecute calls
				  // EnableConsistency, which covers every SetFileContent call LoadFromDevice makes
				  // in between.
				  _OpalParametersManagerPort.DisableConsistency();
			  }

            if (systemDeviceBrick!=null && systemDeviceBrick.ExtraDataParametersManager != null)
            {
                // functionManager is the dialog host that LoadFromDevice uses for its messages and
                // the safety warning. It, like the cached attributes below, is set only when the
                // root device has an extra-data manager.
                functionManager = kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(FUNCTION_BRICK_PATH);

                fdtIdentification = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(FdtToolIdentificationPath);
                ethernetTypeAtt = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(ETHERNET_TYPE);
                // The current use-case name. DoExecute tests its suffix to tell a connect use case
                // from a plain upload, and LoadFromDevice passes its value to every SetFileContent
                // call.
                currentUCAttribute = systemDeviceBrick.ExtraDataParametersManager.GetElement(CurrentUCPath) as IAttribute;
                currentOperationLabelAttribute = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(CurrentoperationLabel) as StringAttribute;
                operateTimeStampAttribute = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(OperateTimeStamp) as StringAttribute;
                _uploadDoneOnceAttribute = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(UploadDoneOnce) as BooleanAttribute;
                if (currentOperationLabelAttribute != null)
                {
                    // The status-bar label shows the upload text for the whole operation.
                    // EndExecute clears it on its main path.
                    currentOperationLabelAttribute.ChangeFromString(this, Properties.Resources.UploadingParameters);
               }
            }

			// The connection is opened only when a protocol is active. EndExecute disconnects
			// under the same condition.
			if (protocolsManager != null && protocolsManager.GetActiveProtocol() != null)
			{
			  protocolsManager.Connect();
			}

            if (deviceParameterModel != null)
			{
                IConfiguration ramConfig = deviceParameterModel.GetConfiguration("RAM");
                if (ramConfig != null)
				{
                    IParameter o1ctParameter = ramConfig.GetParameter("O1CT");
                    if (o1ctParameter != null)
                    {
                        IExtendedAttribute o1ctParameterValue = o1ctParameter.GetAttribute("Value");
                        if (o1ctParameterValue != null)
                        {

							// communicationCardExists is true only for the exact, case-sensitive
							// value "ADV". It keeps its previous value when the model, the RAM
							// configuration or the O1CT parameter is missing. It selects
							// option-card rather than embedded Ethernet handling in the IP checks,
							// enables the DpacSupportedParameters post-upload and adds the
							// option-card hash to the configuration signature.
							if ((string)o1ctParameterValue.AsString() == "ADV")
							{
							  communicationCardExists = true;
							}
							else
							{
							  communicationCardExists = false;
							}
						}
                    }
                }
            }

            // Must run after communicationCardExists is set, because that flag decides whether
            // embedded or option-card parameters are read. The project Ethernet data captured here
            // is compared with the drive's data after the upload.
            CheckIPRelatedInfoBeforeUpload();

            //Code for CommonParameterValidation Filed.
            confCommonFiles = new List<string>();
            // These names carry the ".cfg" suffix. GetFileIdAndCRC appends ".cfg" to the name it
            // is given before checking this list, and files found in it are looked up under
            // "Custom/ConfCmn/".
            confCommonFiles.Add("CfgCommonNotFactVar.cfg");
            confCommonFiles.Add("CfgCommonPrm.cfg");
            confCommonFiles.Add("CfgParametersProtectionVar.cfg");
            confCommonFiles.Add("CfgHmiConfigurationsNameVar.cfg");
            confCommonFiles.Add("CfgBaseNotFactVar.cfg");

            // Fixed sequence of configuration files read by GetConfCustomSignature. Their bytes
            // are concatenated in this order to form the signature input, so reordering or adding
            // entries changes the computed signature.
            confFilesInOrderOfValRank = new List<string>();
            confFilesInOrderOfValRank.Add("CfgCheckCompatNotFactVar");
            confFilesInOrderOfValRank.Add("CfgBaseNotFactVar");
            confFilesInOrderOfValRank.Add("CfgCommonNotFactVar");
            confFilesInOrderOfValRank.Add("CfgCommonPrm");
            confFilesInOrderOfValRank.Add("CfgConfigurationPrm");

            confFilesInOrderOfValRank.Add("CfgMotorPrm");
            confFilesInOrderOfValRank.Add("CfgMotorWithRglConfPrm");
            confFilesInOrderOfValRank.Add("CfgConfWithRglMotorPrm");

            confFilesInOrderOfValRank.Add("CfgProductCommPrm");
            confFilesInOrderOfValRank.Add("CfgNetPrm");

            confFilesInOrderOfValRank.Add("CfgParametersProtectionVar");
            confFilesInOrderOfValRank.Add("CfgHmiParamUserMenuCustomVar");
            confFilesInOrderOfValRank.Add("CfgHmiConfigurationsNameVar");
            confFilesInOrderOfValRank.Add("CfgHmiPresenceTokenMenuVar");
            confFilesInOrderOfValRank.Add("CfgHmiLastModifiedParamVar");
            confFilesInOrderOfValRank.Add("CfgFBUserPrgPrm");


            // The common-file list used by GetConfCommonSignature. GetConfCustomSignature also
            // uses it to choose how much data each file contributes.
            commonFiles = new List<string>();
            commonFiles.Add("CfgBaseNotFactVar");

            // Both signatures are cleared on every run. LoadFromDevice fills them from Config.sig
            // files in the package, and EndExecute passes them to the counter updates. They stay
            // empty when the package has no such file.
            ethernetSignature = string.Empty;
            optEthernetSignature = string.Empty;

            // Looked up only once per instance. EndExecute passes it to the embedded and
            // option-card Ethernet signature updates.
            if (configStateParam == null && deviceParameterModel != null)
            {
                configStateParam = deviceParameterModel.GetConfiguration("DeviceConfigStateManagement").GetParameter(
                    "DeviceConfigStatePrm") as DeviceConfigStateParameters;
            }
            // Direct sub-devices receive "DisableDependency" through their
            // DisableEnableDependencyRules service. EndExecute sends "EnableDependency" at the end
            // of its main path.
            ExecuteEnableDisableConsistencyForSubModules("DisableDependency");
            // Returns false when the supported-file dictionary is still null, for example when
            // there is no DeviceParameters model. The short-circuit && then skips
            // base.BeforeExecute.
            return dictionaryOfFileNamesAndTheirVersion != null && base.BeforeExecute();
        }

        /// <summary>
        /// Passes the use-case string to every direct sub-device that exposes
        /// DisableEnableDependencyRules. Sub-devices without that service are skipped, and
        /// sub-devices of sub-devices are not visited.
        /// </summary>
        private void ExecuteEnableDisableConsistencyForSubModules(string useCaseToExecute)
        {
            if (deviceBrick != null)
            {
                if (deviceBrick.SubDevices != null && deviceBrick.SubDevices.Count > 0)
                {
                    foreach (IDeviceBrick subDevice in deviceBrick.SubDevices.Values)
                    {
                        if (subDevice.SynchronousServiceExists("DisableEnableDependencyRules"))
                            subDevice.ExecuteSynchronousDeviceService("DisableEnableDependencyRules", useCaseToExecute);
                    }
                }
            }
        }

        /// <summary>
        /// This method is called just before service EndExecute
        /// </summary>
        public override void EndExecute()
		{
		   // Runs whether or not the upload succeeded. Any exception in the body is swallowed by
		   // the catch below, and base.EndExecute runs from finally on every path, including the
		   // early return in recovery mode.
		   try
		   {
             if (_isDtrModeEnabled)
             {
                return;
             }

              // Defaults to "1". That value blocks the customisation copy below unless
              // DeviceConfigStatePrm supplies another multi-configuration state.
              string multiConfValueAfter = "1";

			  //Set UploadInProgress Attribute
			  IAttribute uploadInProgress = systemDeviceBrick.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#UploadInProgress");
			  if (uploadInProgress != null)
			  {
				uploadInProgress.ChangeFrom(this, true, true);
			  }

			  //Enable consistency
			  if(_OpalParametersManagerPort != null)
			  {
				  // Re-enables the consistency checking that BeforeExecute turned off. It is
				  // switched back on before the customisation copy and the post-upload writes
				  // below.
				  _OpalParametersManagerPort.EnableConsistency();
			  }

              bool signatureMatch = false;

              // The drive signature is read again only after a successful upload and compared with
              // the one DoExecute took before starting. The configuration counters below are
              // updated only when the two are equal.
              if (uploadSuccessed)
              {
                driveSignatureAfter = DeviceConfigStateCounterUtility.GetSignatureFromDrive(deviceBrick);
                if(driveSignatureAfter.Equals(driveSignatureBefore))                  
                    signatureMatch = true;
              }
              //Update the multiConfValueAfter
              if (deviceParameterModel?.GetConfiguration("DeviceConfigStateManagement")?.GetParameter("DeviceConfigStatePrm") is DeviceConfigStateParameters param)
                  multiConfValueAfter = param.MultiConfState.ToString();

               //Copy Current customisation to present drive mode
               IConfiguration ramConfig = deviceParameterModel?.GetConfiguration("RAM");
               if (ramConfig != null)
               {
                   IParameter parameter = ramConfig.GetParameter("CNFS");
                   if (parameter != null)
                   {
                       IAttribute cnfsValueAfter = parameter.GetAttribute("Value");
                       if (cnfsValueAfter != null)
                       {
                           string cnfsValueBefore = cnfsValueBeforeExecute.AsString();
                           string cnfsValueAfterRead = cnfsValueAfter.AsString();
                          // Example: CNFS reads "CNF2" through both attributes and the
                          // multi-configuration state is "3". GetCusConfigurationValue then
                          // returns "CusConf2Value", and CopyConfiguration runs on the RAM
                          // configuration with that name and "Value". Nothing is copied when
                          // either value is empty, the values differ, the value is "CNF0" or "NO"
                          // in any case, or the state is "1".
                          if (!string.IsNullOrEmpty(cnfsValueBefore) && !string.IsNullOrEmpty(cnfsValueAfterRead) && cnfsValueBefore == cnfsValueAfterRead && !cnfsValueAfterRead.Equals("CNF0", StringComparison.InvariantCultureIgnoreCase)
                              && !cnfsValueAfterRead.Equals("NO", StringComparison.InvariantCultureIgnoreCase) && multiConfValueAfter != "1")
                          {
                               // Gives an empty string for anything other than an exact upper-case
                               // CNF1, CNF2 or CNF3 here (CNF0 was excluded above), and an empty
                               // string skips the copy.
                               string cusConfigurationValue = GetCusConfigurationValue(cnfsValueAfterRead);
                               if (!string.IsNullOrEmpty(cusConfigurationValue))
                               {
                                  _OpalParametersManagerPort?.CopyConfiguration(cusConfigurationValue, "Value",
                                     ramConfig,
                                     ramConfig);
                               }                          
                           }
                       }
                   }
               }

               // Post-upload work needs both flags. LoadFromDevice clears IsRefreshExecuted when
               // validation stops the upload, and uploadSuccessed is true only after the package
               // was decoded and routed without an exception.
               if (IsRefreshExecuted && uploadSuccessed)
               {
                  if (deviceBrick != null)
                  {
                      IParameter ramO1ctParameter = ramConfig?.GetParameter("O1CT");
                      IExtendedAttribute ramO1ctAttribute = ramO1ctParameter?.GetAttribute("Value");

                       if (signatureMatch)
                       {
                         // Each counter update returns whether it changed something. The results
                         // are combined with the non-short-circuit | so every applicable update
                         // still runs, and one OnParameterChanged event is raised if any of them
                         // reported a change.
                         bool updateSignature = DeviceConfigStateCounterUtility.UpdateDeviceConfigCounters(deviceBrick, DeviceConfigStateCounterUtility.StateOperation.LoadFromDevice);
                         // The Ethernet type is compared with the exact string "Embeded". The
                         // embedded signature taken from the package's slot-"1" Config.sig is
                         // passed here, and the option-card signature below is used only when O1CT
                         // reads "ADV" in any case.
                         if (ethernetTypeAtt != null && ethernetTypeAtt.AsString().Equals("Embeded"))
                         {
                               updateSignature = updateSignature | DeviceConfigStateCounterUtility.UpdateEthernetSignature(configStateParam, ethernetSignature, DeviceConfigStateCounterUtility.StateOperation.LoadFromDevice);
                         }

                         if (ramO1ctAttribute != null && string.Equals(ramO1ctAttribute.AsString(), "ADV", System.StringComparison.OrdinalIgnoreCase))
                         {
                               updateSignature = updateSignature | DeviceConfigStateCounterUtility.UpdateOptionEthernetSignature(configStateParam, optEthernetSignature, DeviceConfigStateCounterUtility.StateOperation.LoadFromDevice);
                         }
                         if (updateSignature)
                             kernel.ServicesManager.NotifyEvent("OnParameterChanged", "<OnParameterChanged/>");
                       }

                       // The UploadDoneOnce flag is set only after a refreshed, successful upload,
                       // whether or not the signatures matched.
                       if (_uploadDoneOnceAttribute != null)
                           _uploadDoneOnceAttribute.ChangeFrom(this, true, true);

                       // PostUpload handles the ParameterValuesToUpdateFromDrive group first. The
                       // DpacSupportedParameters group follows only when a communication card
                       // exists and the model defines that group.
                       ReadParamsUtility _readParamsUtility = new ReadParamsUtility();
                       _readParamsUtility.PostUpload(deviceBrick, ParameterValuesToUpdateFromDriveGroup, string.Empty);

                       if (communicationCardExists)
                       {
                           if (deviceParameterModel?.GetGroup(DpacSupportedParameters) != null)
                           {
                               _readParamsUtility.PostUpload(deviceBrick, DpacSupportedParameters, string.Empty);
                           }
                       }
                   }

                  // The IP comparison is skipped when the Ethernet type attribute is missing or
                  // reads "None".
                  if (ethernetTypeAtt != null && !ethernetTypeAtt.AsString().Equals("None"))
                  {
                    CheckIPRelatedInfoAfterUpload();
                  }

		        // Asks ParametersManagerServices to update the last-modified counter with
		        // UpdateSignatureFlag set to true. This happens after every refreshed, successful
		        // upload, even when the signatures differed.
		        if (systemDeviceBrick != null && systemDeviceBrick.SynchronousServiceExists("ParametersManagerServices"))
                {
                    object[] dataSet = { PMServicesType.UpdateLastModifiedCounter, "UpdateSignatureFlag", true };
                    systemDeviceBrick.ExecuteSynchronousDeviceService("ParametersManagerServices", dataSet);
                }
              }

			  // Resetting the Current Operation Status
			  if (currentOperationLabelAttribute != null)
			  {
				// Clears the status-bar label set in BeforeExecute.
				currentOperationLabelAttribute.ChangeFromString(this, string.Empty);
			  }

			  // Disconnect the communication
			  if (protocolsManager != null && protocolsManager.GetActiveProtocol() != null)
			  {
				  // Closes the connection BeforeExecute opened, under the same active-protocol
				  // condition.
				  protocolsManager.Disconnect();
			  }
                // Restores the dependency rules disabled in BeforeExecute. An exception earlier in
                // the body goes to the catch, which skips this step.
                ExecuteEnableDisableConsistencyForSubModules("EnableDependency");
                return;
			}
			catch(Exception )
			{
			  return;
			}
		   
		   finally
		   {
			// Endexecute logs event (Service executed)
			base.EndExecute();
		   }
		}

        /// <summary>
        /// Gets cus configuration equivalent to current cnfs
        /// </summary>
        /// <param name="cnfsValue"></param>
        /// <returns></returns>
        private string GetCusConfigurationValue(string cnfsValue)
        {
            // Maps CNF0 to CNF3 to the attribute names CusConf0Value to CusConf3Value by exact,
            // case-sensitive match. Any other input, such as "cnf1" or "CNF4", returns an empty
            // string.
            string cusValue = string.Empty;

            string toCopyCus0Value = "CusConf0Value";
            string toCopyCus1Value = "CusConf1Value";
            string toCopyCus2Value = "CusConf2Value";
            string toCopyCus3Value = "CusConf3Value";

            switch (cnfsValue)
            {
                case "CNF0":
                    cusValue = toCopyCus0Value;
                    break;
                case "CNF1":
                    cusValue = toCopyCus1Value;
                    break;
                case "CNF2":
                    cusValue = toCopyCus2Value;
                    break;
                case "CNF3":
                    cusValue = toCopyCus3Value;
                    break;
                default:
                    break;
            }
            return cusValue;
        }

	    /// <summary>
        /// Disables drive protection if possible
        /// </summary>
        /// <returns></returns>
	    protected object[] ProtectionUnlock(IDeviceBrick device, int currentAction)
        {
            // Returns null when the device has no ProtectionUnlock service. DoExecute treats null,
            // or a reply with fewer than four elements, as a failure to unlock and reports
            // ERROR_CANNOT_UNLOCK.
            object[] returnValue = null;

            if (device.SynchronousServiceExists("ProtectionUnlock"))
            {
                returnValue = device.ExecuteSynchronousDeviceService("ProtectionUnlock", currentAction);
            }
            
            return returnValue;
        }

        /// <summary>
        /// Re Protects drive if previously locked
        /// </summary>
        /// <param name="userPassword"></param>
        /// <param name="device"></param> 
        protected void ProtectionRelock(IDeviceBrick device, SecureString userPassword)
        {
            // Does nothing when the device has no ProtectionRelock service, so the drive is then
            // left as it is.
            if (device.SynchronousServiceExists("ProtectionRelock"))
            {
                device.ExecuteSynchronousDeviceService("ProtectionRelock", userPassword);
            }
        }

        /// <summary>
        /// Returns DowngradedCom value from Model
        /// </summary>
        /// <returns></returns>
        private bool DowngradedCom()
        {
            // False when there is no root device or the DowngradedCom attribute is missing.
            bool downgradedCom = false;
            if (systemDeviceBrick != null)
            {
                IAttribute downgradeComAttibute = systemDeviceBrick.ExtraDataParametersManager.GetElement(DOWNGRADEDCOMPATH) as IAttribute;
                if (downgradeComAttibute != null)
                {
                    downgradedCom = (bool)downgradeComAttibute.AsBoolean();
                }
            }
            return downgradedCom;
        }

        /// <summary>
        /// Returns downgraded mode value from MOdel
        /// </summary>
        /// <returns></returns>
        private string DowngradedMode()
        {
            // Empty when there is no root device or the attribute is missing.
            // CheckForFirmwareCompatibility compares the result with DOWNLOAD_ONLY.
            string downgradedMode = string.Empty;
            if (systemDeviceBrick != null)
            {
                IAttribute downgradedModeAtt = systemDeviceBrick.ExtraDataParametersManager.GetElement(DOWNGRADEDMODEPATH) as IAttribute;
                if (downgradedModeAtt != null)
                {
                    downgradedMode = downgradedModeAtt.AsString();
                }
            }
            return downgradedMode;
        }

        /// <summary>
        /// Returns Compatibilty Mode from Model
        /// </summary>
        /// <returns></returns>
        private string CompatibilityMode()
        {
            // Empty when there is no root device or the attribute is missing. An empty mode is not
            // NUTRAL, so in downgraded communication it still reaches ShowQuestionBox, which
            // returns true for it.
            string compatibiltityMode = string.Empty;
            if (systemDeviceBrick != null)
            {
                IAttribute compatibiltityModeAttribute = systemDeviceBrick.ExtraDataParametersManager.GetElement(COMPATIBILITYMODEPATH) as IAttribute;
                if (compatibiltityModeAttribute != null)
                {
                    compatibiltityMode = compatibiltityModeAttribute.AsString();
                }
            }
            return compatibiltityMode;
        }

        /// <summary>
        /// Packs the three flags into one integer, with driveSafetyPresent as the highest bit (4),
        /// dtmSafetyPresent as 2 and showOverwrite as 1, and writes it to the
        /// SafetyScreenNavigationUC attribute. Example: the drive has safety, the project has none
        /// and overwrite was chosen, so the value is 4 + 0 + 1 = 5.
        /// </summary>
        private void SetSafetyScreenNavigationAttribute(bool driveSafetyPresent, bool dtmSafetyPresent, bool showOverwrite)
        {
            BitArray bitArray = new BitArray(new bool[] { driveSafetyPresent, dtmSafetyPresent, showOverwrite });
            int attributeValue = GetIntFromBitArray(bitArray);
            IAttribute safteyScreenNavigationAttribute = systemDeviceBrick.ExtraDataParametersManager.GetElement(SafetyScreenNavigationAttributePath) as IAttribute;

            if (safteyScreenNavigationAttribute != null)
            {
                safteyScreenNavigationAttribute.ChangeFrom(this, attributeValue);
            }
        }

        /// <summary>
        /// Reads the bit array as a binary number with element 0 as the most significant bit. Each
        /// bit is first written as a decimal digit and the string is parsed as a decimal integer.
        /// Its digits are then taken from the right with weights 1, 2, 4 and so on. Example: false,
        /// true, true gives "011", parsed as 11, which is 1·1 + 1·2 = 3. An empty array makes
        /// int.Parse throw, and more than ten bits overflow it.
        /// </summary>
        private int GetIntFromBitArray(BitArray bitArray)
        {
            int result = 0;
            int powerFactor = 1;
            StringBuilder bitString = new StringBuilder();
            bitString.Append(string.Empty);            
            for (int i = 0; i < bitArray.Length; i++)
            {
               bitString.Append(Convert.ToInt16(bitArray[i]).ToString());            
            };
            int val = int.Parse(bitString.ToString());
            while (val > 0)
            {
                int rDigit = val % 10;
                result = result + rDigit * powerFactor;
                val = val / 10;
                powerFactor = powerFactor * 2;
            }
            return result;
        }

        /// <summary>
        /// Runs the SafetyDisplayUpdateServiceLauncher service, without arguments, on each direct
        /// sub-device that has it. LoadFromDevice calls this before validation, so it runs even
        /// when validation then stops the upload.
        /// </summary>
        private void UploadSafetyDisplayParameters()
        {
            if (deviceBrick != null)
            {
                if (deviceBrick.SubDevices != null && deviceBrick.SubDevices.Count > 0)
                {
                    foreach (IDeviceBrick subDevice in deviceBrick.SubDevices.Values)
                    {
                        if (subDevice.SynchronousServiceExists(ServiceLauncherName))
                            subDevice.ExecuteSynchronousDeviceService(ServiceLauncherName);
                    }
                }
            }
        }

        /// <summary>
        /// For each direct sub-device with SafetyPasswordManagerService, initialises the service,
        /// executes it with "UploadFromDrive" and ends it. Execute and End run only when Init
        /// succeeds. LoadFromDevice calls this only when the user accepts the safety dialog and the
        /// drive's package has no SftyConfig.cfg.
        /// </summary>
        private void UpdatePasswordinSafetyModel()
        {
            if (deviceBrick != null)
            {
                if (deviceBrick.SubDevices != null && deviceBrick.SubDevices.Count > 0)
                {
                    foreach (IDeviceBrick subDevice in deviceBrick.SubDevices.Values)
                    {
                        if (subDevice.SynchronousServiceExists("SafetyPasswordManagerService"))
                        {
                            if (subDevice.InitSynchronousDeviceService("SafetyPasswordManagerService"))
                            {
                                subDevice.ExecuteSynchronousDeviceService("SafetyPasswordManagerService", "UploadFromDrive");
                                subDevice.EndSynchronousDeviceService("SafetyPasswordManagerService");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///  Uploads the manifest , compatibility file and then all the other file.
        ///  Creates filename and data dictionary.
        ///  Send all the files to model for valuation.
        /// </summary>
        /// <returns></returns>
        private bool LoadFromDevice()
        {
            // Reset first, so any early return or exception leaves the upload reported as failed,
            // and nothing from an earlier upload on this instance (its decoded files, a declined
            // safety dialog) carries over.
            uploadSuccessed = false;
            dictionaryOfFileNameAndData = null;
            _continueWithSafetyTransfer = true;
            progressValue = 1;
            // The sub-device safety display services run before validation.
            UploadSafetyDisplayParameters();
            bool isValidationCancelled;
            // ValidateUpload may read the Ethernet configuration files from the drive and ask the
            // user through ParametersManagerServices. Its two results give three outcomes:
            // cancelled returns false; not cancelled but not continuing shows the equal-data
            // message and returns true without transferring anything; otherwise the package upload
            // goes ahead. Both early exits clear IsRefreshExecuted, so EndExecute skips its
            // post-upload work.
            bool continueValidateUpload = ValidateUpload(out isValidationCancelled);

            if (!isValidationCancelled && !continueValidateUpload)
            {
                SystemDeviceBrick sysBrick = systemDeviceBrick as SystemDeviceBrick;
                // Messages are shown only when the root device is a SystemDeviceBrick not running
                // in a PS3 FDT. Inside a host whose FDT tool name contains "Unity", a kernel
                // warning replaces the dialog.
                if (sysBrick != null && !sysBrick.IsPS3FDT())
                {
                    if (!(fdtIdentification.AsString()).Contains("Unity"))
                    {
                        MsgConf msgConf = new MsgConf(MsgIco.Information, MsgStyle.None, MsgBt.OK, Properties.Resources.Message_Title_Upload_Status);
                        List<string> msgParams = new List<string>() { Properties.Resources.Message_Refresh_Warn_EqualData };
                        functionManager.DisplayMessageDialogBox(msgConf, msgParams);
                    }
                    else
                    {
                        kernel.ServicesManager.NotifyError(ErrorLevel.Warning, Properties.Resources.Message_Refresh_Warn_EqualData);
                    }
                }

                IsRefreshExecuted = false;
                return true;
            }

            if (isValidationCancelled)
            {
                IsRefreshExecuted = false;
                return false;
            }

		    string failedArea = string.Empty;

			try
			{
                // The number of supported files is the total for the progress bar. Both the
                // background progress thread and the final 100 % notification use it.
                dictionaryOfFileNamesAndTheirVersionCount = (uint)dictionaryOfFileNamesAndTheirVersion.Count;
                uint notifyValue = (dictionaryOfFileNamesAndTheirVersionCount / 2) / 2;

                DateTime currentTime = DateTime.Now;
                if (operateTimeStampAttribute != null)
                {
                    // The format gives the day without padding, the full month name, and a 12-hour
                    // time with an AM/PM designator, all in the current culture.
                    operateTimeStampAttribute.ChangeFrom(this, currentTime.ToString("d MMMM yyyy hh:mm:ss tt"), true);
                }

                Stopwatch timer = new Stopwatch();
                timer.Start();
                // The whole configuration arrives as one zip archive. A null or empty result
                // leaves uploadSuccessed false and dictionaryOfFileNameAndData null, so the
                // routing block below is skipped and only the success message is withheld.
                byte[] confPackageFileData = UploadConfPackageFile("User:/Drive/Conf/ConfPackage.cfg");
                timer.Stop();
                timer.Reset();

			    if (confPackageFileData != null && confPackageFileData.Length > 0)
				{
                   timer.Start();
                   // failedArea names the step or file in progress so the error dialog can point
                   // at it. It is cleared after each step that completes.
                   failedArea = "ConfPackage.cfg";
				   UnZipTheConfPackageFile(confPackageFileData);
                   timer.Stop();

                   timer.Start();
                   failedArea = "DecodeThePckAndCompatibilityFiles";
                   DecodeThePckAndCompatibilityFiles();
                   failedArea = string.Empty;
                   timer.Stop();

                   // Success is recorded as soon as unpacking and decoding finish. An exception
                   // while routing files to the model below resets it through the catch.
                   uploadSuccessed = true;
                }

			    if (dictionaryOfFileNamesAndTheirVersion != null && dictionaryOfFileNameAndData != null)
				{

                    _isSafetyModulePresent = CheckIfSafetyModuleIsPresent();
                    _dtmHasSafety = CheckIfSafetyConfigurationIsPresent();
                    // The decoded name has no leading '/', because
                    // DecodeThePckAndCompatibilityFiles trims it. The drive therefore counts as
                    // having safety only when this exact key exists.
                    _driveHasSafety = dictionaryOfFileNameAndData.ContainsKey("Modules/Conf/C/SFTY/SftyConfig.cfg");

                    // The safety dialog is shown only when the drive reports a safety module and
                    // the project already holds a safety password. Declining clears
                    // _continueWithSafetyTransfer, which keeps this upload's safety files out of the
                    // model.
                    if (_isSafetyModulePresent && _dtmHasSafety)
                    {
                        // The dialog is shown only when the model supports the
                        // CfgSafetyConfigurationVar encoder, and its result is used only when it
                        // has exactly one element. Any answer other than MrOk declines. Accepting
                        // when the drive has no safety configuration also pulls the safety
                        // password from the drive into the sub-devices.
                        if (dictionaryOfFileNamesAndTheirVersion.ContainsKey("CfgSafetyConfigurationVar"))
                        {
                            object[] result= functionManager.DisplayComplexDialogBoxNoBorder("SafetyLoadFromDeviceWarning");
                            if (result != null && result.Length == 1)
                            {                                
                                if (_driveHasSafety)
                                {
                                   if (!result[0].Equals(ModalResult.MrOk))
                                   {
                                     _overwriteSafety = false;
                                     _continueWithSafetyTransfer = false;
                                   }
                                   else
                                   {
                                     _overwriteSafety = true;
                                   }
                                }
                                else
                                {
                                   if (!result[0].Equals(ModalResult.MrOk))
                                   {
                                       _overwriteSafety = false;
                                       _continueWithSafetyTransfer = false;
                                   }
                                   else
                                   {
                                       _overwriteSafety = true;
                                       UpdatePasswordinSafetyModel();
                                   }
                                }
                            }
                        }
                        // The navigation attribute is written here, right after the dialog, and
                        // again after the try block on every path past validation.
                        SetSafetyScreenNavigationAttribute(_driveHasSafety, _dtmHasSafety, _overwriteSafety);
                    }

				   // Each decoded file is routed by its path to an encoder name, which is the
				   // model's file format, and a component name. A file that matches no rule keeps
				   // encoderName null and is ignored.
				   foreach (KeyValuePair<string, byte[]> keyValuePair in dictionaryOfFileNameAndData)
					{
						string encoderName = null;
						string fileComponentName = null;
                        string uploadedFileName = keyValuePair.Key;

				        failedArea = uploadedFileName;
					   // The compatibility file and the common base file have fixed names. All
					   // other paths are split on '/' and matched by position.
					   if (uploadedFileName.Equals("PrdConfigPackCompat.cfg"))
						{
						   fileComponentName = "PrdConfigPackCompat";
						   encoderName = "PrdConfigPackCompat";
						}
						else if (uploadedFileName.Equals("Common/CfgBaseNotFactVar.cfg"))
						{
						   fileComponentName = "CfgBaseNotFactVar";
						   encoderName = "CfgBaseNotFactVar";
					    }
                        else
                        {
                           // Need to update the file names to custom files for the new configuration if any.
                           // For User Pages
                           string[] dirStruct = uploadedFileName.Split('/');
                           // Example: "Custom/Conf1/CfgMotorPrm.cfg" splits into Custom, Conf1 and
                           // CfgMotorPrm.cfg, giving component "Custom/Conf1" and encoder
                           // "CfgMotorPrm". Only paths with exactly three parts whose second part
                           // contains "Conf" match. OEM paths are handled the same way.
                           if ((dirStruct[0].Equals("Custom") || dirStruct[0].Equals("OEM")) && dirStruct[1].Contains("Conf") && dirStruct.Length == 3)
                            {
                                fileComponentName = dirStruct[0] + "/" + dirStruct[1];
                                encoderName = dirStruct[2].Split('.')[0];
                            } 
                           // Module files
                           else if ((dirStruct[0].Equals("Modules")))
                            {
                               // Module paths are matched by position.
                               // "Modules/Conf/1/ADV/IPCL/Config.eth" splits into six parts with
                               // "1" at index 2, "ADV" at 3 and "Config.eth" at 5, so it becomes
                               // EthernetEmbV2. "1" versus "A" at index 2 separates the embedded
                               // files from the option-card files. Index 4 is checked only for the
                               // option-card signature, which needs "UAP0".
                               if (dirStruct.Length >= 6 && "1".Equals(dirStruct[2]) && "ADV".Equals(dirStruct[3]) && "Config.eth".Equals(dirStruct[5])) // embedded ethernet configuration
                               {
                                 encoderName = fileComponentName = "EthernetEmbV2";
                               }
                               else if (dirStruct.Length >= 6 && "1".Equals(dirStruct[2]) && "ADV".Equals(dirStruct[3]) && "Config.sig".Equals(dirStruct[5]))
                               {
                                 // Signature files are not passed to the model. Their bytes are
                                 // kept as a hyphenated hex string, for example bytes 0x0A and
                                 // 0xFF become "0A-FF", for the counter update in EndExecute.
                                 ethernetSignature = BitConverter.ToString(keyValuePair.Value);
                               }
                               else if (dirStruct.Length >= 6 && "A".Equals(dirStruct[2]) && "ADV".Equals(dirStruct[3]) && "UAP0".Equals(dirStruct[4]) && "Config.sig".Equals(dirStruct[5]))
                               {
                                 // option card ethernet signature
                                 optEthernetSignature = BitConverter.ToString(keyValuePair.Value);
                               }
                               else if (dirStruct.Length >= 6 && "A".Equals(dirStruct[2]) && "ADV".Equals(dirStruct[3]) && "Config.eth".Equals(dirStruct[5])) // option card ethernet 
                               {
                                 encoderName = fileComponentName = "ComOption";
                               }
                               // Safety files are mapped only while _continueWithSafetyTransfer is
                               // set, so a declined dialog leaves them without an encoder. When
                               // CheckIfSafetyModuleIsPresent is true, both SftyCstm.cfg and
                               // SftyConfig.cfg are mapped; when the V2 check is true, only
                               // SftyCstm.cfg is. Both need five parts, for example
                               // "Modules/Conf/C/SFTY/SftyConfig.cfg".
                               if (_continueWithSafetyTransfer)
                               {
                                _isSafetyModuleV2Present = CheckIfSafetyModuleV2IsPresent();
                                if (_isSafetyModulePresent)
                                {
                                    if (dirStruct.Length >= 5 && "C".Equals(dirStruct[2]) && "SFTY".Equals(dirStruct[3]) && "SftyCstm.cfg".Equals(dirStruct[4]))
                                    {
                                        encoderName = fileComponentName = "CfgSafetyCustomVar";
                                    }
                                    if (dirStruct.Length >= 5 && "C".Equals(dirStruct[2]) && "SFTY".Equals(dirStruct[3]) && "SftyConfig.cfg".Equals(dirStruct[4]))
                                    {
                                        encoderName = fileComponentName = "CfgSafetyConfigurationVar";
                                    }
                                }
                                if (_isSafetyModuleV2Present)
                                {
                                    if (dirStruct.Length >= 5 && "C".Equals(dirStruct[2]) && "SFTY".Equals(dirStruct[3]) && "SftyCstm.cfg".Equals(dirStruct[4]))
                                    {
                                        encoderName = fileComponentName = "CfgSafetyCustomVar";
                                    }
                                }
                               }
                            }
                           // User access file
                           else if ((dirStruct.Length >= 5 && dirStruct[0].Equals("Security") && "1".Equals(dirStruct[1]) && "ADV".Equals(dirStruct[2])))
                            {
                              // Security files with "1" and "ADV" after the first part, and at
                              // least five parts, go to the embedded security-policy encoder. The
                              // option-card "A/ADV/UAP0" form is tested next.
                              encoderName = fileComponentName = "SecurityPolicyFileEncoder";
                            }
                            // option card userAccess and profile files
                            else if ((dirStruct.Length >= 5 && dirStruct[0].Equals("Security") && dirStruct[1].Equals("A") && dirStruct[2].Equals("ADV") && dirStruct[3].Equals("UAP0")))
                            {
                              encoderName = fileComponentName = "SecurityPolicyFileEncoderAdvEthOption";
                            }
                            // profinet userAccess and profile files
                          else if ((dirStruct.Length >= 5 && dirStruct[0].Equals("Security")))
                            {
                                // Profinet security files under "PNT" or "PNT2" are skipped
                                // entirely by 'continue' unless the option module reports CAL
                                // support. Among the rest, only slots "C" and "A" get an encoder,
                                // and a Profinet V2 board selects the V2 variant. A new
                                // compatibility handler is built for each such file.
                                if ("PNT".Equals(dirStruct[2]) || "PNT2".Equals(dirStruct[2]))
                                {
                                    ProfinetCompatibilityHandler handlerClass = new ProfinetCompatibilityHandler(systemDeviceBrick);
                                    if (!IsOptionModuleSupportsCAL())
                                        continue;
                                    if ("C".Equals(dirStruct[1]) || "A".Equals(dirStruct[1]))
                                    {
                                        if (handlerClass?.IsProfinetV2BoardUsed() == true)
                                            encoderName = fileComponentName = "SecurityPolicyFileEncoderForProfinetV2";
                                        else
                                            encoderName = fileComponentName = "SecurityPolicyFileEncoderForProfinet";
                                    }
                                }
                            }
                        }

                        // Only encoders the model lists as supported are written, each with the
                        // version string the model supplied for it. The status SetFileContent
                        // returns is traced but does not change uploadSuccessed.
                        if (encoderName != null && dictionaryOfFileNamesAndTheirVersion.ContainsKey(encoderName))
						{
                           bool status = deviceParameterModel.SetFileContent(encoderName,
                                                 dictionaryOfFileNamesAndTheirVersion[encoderName],
                                                 keyValuePair.Value,
                                                 fileComponentName,
                                                 currentUCAttribute?.AsString());
						   Trace.WriteLine("OPAL::LoadFromDevice()::SetFileContent()" + "encoderName=" + encoderName +
                                        " keyValuePair.Value.Length=" + keyValuePair.Value.Length + " status=" + status);

						}

                        failedArea = string.Empty;
                    }
					// current equals total here, so NotifyProgress reports 100 %.
					NotifyProgress(Properties.Resources.UPLOADING_CONFIG_DATA,dictionaryOfFileNamesAndTheirVersionCount, dictionaryOfFileNamesAndTheirVersionCount);
				}

			}
			catch (Exception exception)
			{
                ((DeviceBrick)deviceBrick)?.functionManager?.DisplayComplexDialogBoxNoBorder("ErrorMessageDialog", "Error2001", "", GetMoreInformationMessage(exception.StackTrace, failedArea));
                // Any exception from unpacking, decoding or routing shows the Error2001 dialog.
                // Its detail text lists the decoded file names, the failed area and the stack
                // trace. The upload is marked failed and the exception is not rethrown.
                uploadSuccessed = false;
			}

            // Written on every path that got past validation, including failure, using whatever
            // values the three safety fields hold now.
            SetSafetyScreenNavigationAttribute(_driveHasSafety, _dtmHasSafety, _overwriteSafety);
            // The success message follows the same host rules as the equal-data message above. In
            // a Unity host it is sent as an information-level kernel notification.
            if (uploadSuccessed)
            {
                SystemDeviceBrick sysBrick = systemDeviceBrick as SystemDeviceBrick;
                if (sysBrick != null && !sysBrick.IsPS3FDT())
                {
                    if (!(fdtIdentification.AsString()).Contains("Unity"))
                    {
                        MsgConf msgConf = new MsgConf(MsgIco.Information, MsgStyle.None, MsgBt.OK, Properties.Resources.Message_Title_Upload_Status);
                        List<string> msgParams = new List<string>() { Properties.Resources.MESSAGE_UPLOAD_SUCCESSFULL };
                        functionManager.DisplayMessageDialogBox(msgConf, msgParams);
                    }
                    else
                    {
                        kernel.ServicesManager.NotifyError(ErrorLevel.Information, Properties.Resources.MESSAGE_UPLOAD_SUCCESSFULL);
                    }
                }
			  }
			return uploadSuccessed;
		}

        /// <summary>
        /// False when the root device, its extra-data manager or the CalAttributes attribute is
        /// missing.
        /// </summary>
        private bool IsOptionModuleSupportsCAL()
        {
            IAttribute calAttribute = systemDeviceBrick?.ExtraDataParametersManager?.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#CalAttributes|ATB#IsCalOptionCardSupportsCal");
            return calAttribute != null && calAttribute.AsBoolean();
        }

        /// <summary>
        /// True only when the drive's O3CT identification attribute reads exactly "136" or "143".
        /// </summary>
        private bool CheckIfSafetyModuleIsPresent()
        {
            bool present = false;
            IAttribute o3CTAttribute = systemDeviceBrick.ParametersManager.GetAttribute(O3CTParamterPath);
            if (o3CTAttribute.AsString().Equals("136") || o3CTAttribute.AsString().Equals("143"))
            {
                present = true;
            }
            return present;
        }

        /// <summary>
        /// True when the project holds a non-empty safety password attribute. A missing device,
        /// manager or attribute gives false, and any exception is swallowed and also gives false.
        /// </summary>
        private bool CheckIfSafetyConfigurationIsPresent()
        {
            bool present = false;

            try
            {
                IAttribute passwordAttribute = systemDeviceBrick?.ParametersManager?.GetAttribute("MDL#Topology|CFG#System_Current|CFG#Drive_Current|CFG#OB3_Current|PRM#OB3_Identification|ATB#OB3_SM_DTM_PWD");

                string password = passwordAttribute?.AsString();
                if (!string.IsNullOrEmpty(password))
                {
                    present = true;
                }
            }
            catch (Exception)
            {
            }

            return present;
        }

        /// <summary>
        /// True only when the O3CT identification attribute exists and reads exactly "142".
        /// </summary>
        private bool CheckIfSafetyModuleV2IsPresent()
        {
            IAttribute o3CTAttribute = systemDeviceBrick.ParametersManager.GetAttribute(O3CTParamterPath);
            if ((o3CTAttribute != null) && (o3CTAttribute.AsString().Equals("142")))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the dialog's detail text in this order: a header chosen by failedReadingFilePath,
        /// one decoded file name per line, a failed-area line when failedArea is not empty, and the
        /// stack trace.
        /// </summary>
        private string GetMoreInformationMessage(string stackTrace, string failedArea)
        {
            // The decoded files are listed; there are none when the failure happened before
            // decoding.
            string moreInformationMsg = failedReadingFilePath ? Properties.Resources.ErrorReadingFilePath : Properties.Resources.ErrorReadingFile;

            //Adding Uploaded File Name and Data in the More Information Message.
            foreach (KeyValuePair<string, byte[]> keyValuePair in dictionaryOfFileNameAndData ?? new Dictionary<string, byte[]>())
            {
                moreInformationMsg += keyValuePair.Key + "\n";
            }

            //Adding Failed area i.e File Name
            if (failedArea != null && !failedArea.Equals(String.Empty))
            {
                moreInformationMsg += "\n" + Properties.Resources.Failed_Area + failedArea + "\n";
            }

            //Adding Exception StackTrace in the More Information Message.
            moreInformationMsg += "\n" + Properties.Resources.Stack_Trace + "\n" + stackTrace;

            return moreInformationMsg;
        }

        /// <summary>
        /// This reads the configuration signature object from the drive
        /// </summary>
        /// <returns>signature</returns>
        private byte[] ReadConfSignatureFromDrive()
        {
            // Starts from 16 zero bytes and returns them unchanged when there is no protocol
            // manager, the protocol is in timeout, or the ReadObjects reply is not a bool followed
            // by a single-element ReadObjectResult array. Otherwise it returns that result's
            // value, whatever its length. The object index is passed as a ushort, the only
            // argument.
            byte[] sign = new byte[16];
            if (deviceBrick.ProtocolsManager != null && !deviceBrick.ProtocolsManager.IsInTimeout())
            {
                object[] ip1Args = { (ushort)2466 };
                object[] readConfSign = deviceBrick.ProtocolsManager.ExecuteCommunicationService("ReadObjects", ip1Args);
                if (readConfSign != null && readConfSign.Length == 2 && readConfSign[0] is bool && readConfSign[1] is ReadObjectResult[])
                {
                    ReadObjectResult[] outData = (ReadObjectResult[])readConfSign[1];
                    if (outData != null && outData.Length == 1)
                    {
                        sign = outData[0].value;
                    }
                }
            }

            return sign;
        }

        /// <summary>
        /// Executes service
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        protected override object[] DoExecute(params object[] arguments)
		{
            // In recovery mode the service reports success without any drive access.
            if (_isDtrModeEnabled)
            {
               return new object[] { true };
            }

            // The signature taken here is what EndExecute compares against after the upload.
            // uploadSuccessed is reset so a run that uploads nothing returns { false }.
            driveSignatureBefore = DeviceConfigStateCounterUtility.GetSignatureFromDrive(deviceBrick);
            uploadSuccessed = false;

            object[] returnValue = { true };

            // Set on every run. LoadFromDevice clears it when validation ends the upload early,
            // and EndExecute then skips its post-upload work.
            IsRefreshExecuted = true;
            continueLockedMode = systemDeviceBrick.ExtraDataParametersManager.GetElement(continueInLockmodePath) as IAttribute;

            // Nothing is uploaded when the firmware check fails, and the method then returns {
            // false }.
            if (CheckForFirmwareCompatibility())
            {
                ProtectionOptions.CurrentAction currentAction = ProtectionOptions.CurrentAction.Upload;
                string currentUC = currentUCAttribute.AsString();
                // A use-case name ending in "ConnectToDevice" or "CreateProjectOnlineAction" marks
                // a connect rather than an upload. Both the action sent to the unlock service and
                // the relock decision below depend on it.
                if (currentUC.EndsWith(ConnectFromOfflineProject) || currentUC.EndsWith(ConnectFromHomePage))
                    currentAction = ProtectionOptions.CurrentAction.Connect;

                if (transferRights == null)
                {
                    transferRights = new ProtectionOptions();
                }

                // ReadConfigurationInfo fills transferRights from the drive, and
                // UpdateConfigurationIntoToModel copies it into the model. The numeric Psst value
                // is then cast to the protection state that chooses the branch below.
                protectionManager.ReadConfigurationInfo(transferRights);
                protectionManager.UpdateConfigurationIntoToModel(transferRights);

                short isDriveUnprotected = transferRights.Ulr;
                ProtectionOptions.DriveState state = (ProtectionOptions.DriveState)transferRights.Psst;
                bool isSessionOpen = false;

                // In a PS3 FDT host a session is opened just for this query and closed in finally
                // even if the query throws. isSessionOpen is the negation of the bool in element 1
                // of the GetSessionInfo reply, and it stays false when the reply does not have
                // that shape.
                try
                {
                    SystemDeviceBrick systemDevice = systemDeviceBrick as SystemDeviceBrick;
                    if (systemDevice.IsPS3FDT())
                    {
                        protocolsManager.ExecuteCommunicationService("OpenSession", null);
                    }

                    object[] resultParams = protocolsManager.ExecuteCommunicationService("GetSessionInfo", null);
                    if (resultParams != null && resultParams.Length == 2 && resultParams[1] is bool)
                    {
                        isSessionOpen = !(bool)resultParams[1];
                    }
                }
                finally
                {
                    SystemDeviceBrick systemDevice = systemDeviceBrick as SystemDeviceBrick;
                    if (systemDevice.IsPS3FDT())
                    {
                        protocolsManager.ExecuteCommunicationService("CloseSession", true);
                    }
                }

                // Unlock Drive
                if (state == ProtectionOptions.DriveState.ProtectedLocked)
                {
                    // In continue-in-lock mode during a topology update, the stored project
                    // password is used. If it is not empty and LockUnlockDrive succeeds, the
                    // upload runs and the drive is relocked with the password read again. An empty
                    // password or a failed unlock leaves uploadSuccessed false without a message.
                    if (continueLockedMode != null && continueLockedMode.AsBoolean() && kernel.DtmMode == DtmMode.TopologyUpdate)
                    {
                        //Lock drive 
                        SecureString password = ProtectionUtilities.ToSecureString(protectionManager.ReadPassword());
                        bool lockStatus = false;
                        if(password.Length!= 0)
                          lockStatus = protectionManager.LockUnlockDrive(password);

                        if (lockStatus)
                        {
                            // upload configuration
                            uploadSuccessed = LoadFromDevice();
                            
                            SecureString passWord = ProtectionUtilities.ToSecureString(protectionManager.ReadPassword());
                            // re protect device
                            ProtectionRelock(deviceBrick, passWord);
                        }
                    }
                    else
                    {
                        //Not Continued Lock
                        returnValue = ProtectionUnlock(deviceBrick, (int)currentAction);

                        // The unlock service reply is read by position. If element 2 is true,
                        // nothing more happens. Element 0 tells whether the drive was unlocked,
                        // element 3 carries the password string used to relock it, and element 1
                        // asks for a further relock with the stored project password. Elements 0
                        // to 2 are cast directly to bool.
                        if (returnValue != null && returnValue.Length > 3)
                        {
                            uploadSuccessed = false;
                            if (!(bool)returnValue[2])
                            {
                                if ((bool)returnValue[0])
                                {
                                    string password = returnValue[3] as string;

                                    currentOperationLabelAttribute.ChangeFromString(this, Properties.Resources.UploadParameters);
                                    // upload configuration
                                    uploadSuccessed = LoadFromDevice();

                                    if (uploadSuccessed)
                                    {
                                        _OpalParametersManagerPort.UpdateDeviceNameToEnvModel();
                                    }

                                    //Security password reason
                                    if (!currentUC.EndsWith(ConnectFromOfflineProject) && !currentUC.EndsWith(ConnectFromHomePage))
                                    {
                                        // After a plain upload the drive is relocked with the
                                        // password the unlock service returned. In a connect use
                                        // case this step is skipped, and only element 1 can still
                                        // cause a relock.
                                        SecureString passWord = ProtectionUtilities.ToSecureString(password);
                                        // re protect device
                                        ProtectionRelock(deviceBrick, passWord);
                                    }
                                    if ((bool)returnValue[1])
                                    {
                                        SecureString passWord = ProtectionUtilities.ToSecureString(protectionManager.ReadPassword());
                                     // re protect device
                                        ProtectionRelock(deviceBrick, passWord);
                                    }
                                }
                                else
                                {
                                    //error cannot unlock drive!!!
                                    kernel.ServicesManager.NotifyError(ErrorLevel.Warning, Properties.Resources.ERROR_CANNOT_UNLOCK);
                                    currentOperationLabelAttribute.ChangeFromString(this, Properties.Resources.ERROR_CANNOT_UNLOCK);
                                }
                            }
                        }
                        else
                        {
                            //error cannot unlock drive!!!
                            kernel.ServicesManager.NotifyError(ErrorLevel.Warning, Properties.Resources.ERROR_CANNOT_UNLOCK);
                            currentOperationLabelAttribute.ChangeFromString(this, Properties.Resources.ERROR_CANNOT_UNLOCK);
                        }
                    }
                }
                else if (state == ProtectionOptions.DriveState.ProtectedUnlocked && isSessionOpen != false)
                {
                    //Check for continue lock mode
                    if (continueLockedMode != null && continueLockedMode.AsBoolean() && kernel.DtmMode == DtmMode.TopologyUpdate)
                    {
                        // upload configuration
                        uploadSuccessed = LoadFromDevice();
                    }
                    else if (kernel.DtmMode == DtmMode.Online)
                    {
                        //This case will only occur, if com is lost during the lock and unlock
                        currentAction = ProtectionOptions.CurrentAction.UploadSecondSession;
                        // In online mode the unlock service is asked again with
                        // UploadSecondSession, or ConnectSecondSession for connect use cases.
                        // Unlike the locked branch, no relock follows a successful upload here.
                        if (currentUC.EndsWith(ConnectFromOfflineProject) || currentUC.EndsWith(ConnectFromHomePage))
                            currentAction = ProtectionOptions.CurrentAction.ConnectSecondSession;
                        returnValue = ProtectionUnlock(deviceBrick, (int)currentAction);

                        if (returnValue != null && returnValue.Length > 3)
                        {
                            uploadSuccessed = false;
                            if (!(bool)returnValue[2])
                            {
                                if ((bool)returnValue[0])
                                {
                                    string password = returnValue[3] as string;

                                    currentOperationLabelAttribute.ChangeFromString(this, Properties.Resources.UploadParameters);
                                    // upload configuration
                                    uploadSuccessed = LoadFromDevice();

                                    if (uploadSuccessed)
                                    {
                                        _OpalParametersManagerPort.UpdateDeviceNameToEnvModel();
                                    }
                                }
                                else
                                {
                                    //error cannot unlock drive!!!
                                    kernel.ServicesManager.NotifyError(ErrorLevel.Warning, Properties.Resources.ERROR_CANNOT_UNLOCK);
                                    currentOperationLabelAttribute.ChangeFromString(this, Properties.Resources.ERROR_CANNOT_UNLOCK);
                                }
                            }
                        }
                        else
                        {
                            //error cannot unlock drive!!!
                            kernel.ServicesManager.NotifyError(ErrorLevel.Warning, Properties.Resources.ERROR_CANNOT_UNLOCK);
                            currentOperationLabelAttribute.ChangeFromString(this, Properties.Resources.ERROR_CANNOT_UNLOCK);
                        }
                    }
                    else
                    {
                        // In any other DTM mode a drive that is already unlocked with a session is
                        // uploaded directly.
                        uploadSuccessed = LoadFromDevice();
                    }
                }
               else
                {
                    // Reached for the Unprotected and Unknown states, and for ProtectedUnlocked
                    // when no session was found. The upload runs without an unlock; in
                    // continue-in-lock topology update the drive is then protected with the stored
                    // password, if there is one.
                    uploadSuccessed = LoadFromDevice();
                    //ReProtect drive
                    if (kernel.DtmMode == DtmMode.TopologyUpdate && continueLockedMode != null && continueLockedMode.AsBoolean())
                    {
                       SecureString password = ProtectionUtilities.ToSecureString(protectionManager.ReadPassword());

                       if(password.Length != 0)
                       {
                           ProtectionRelock(deviceBrick, password);
                       }
                    }
                }
            }

            // The single element is the upload result. EndExecute reads the same outcome from the
            // uploadSuccessed field.
            return new object[]{uploadSuccessed};
		}

        /// <summary>
        /// Receives the data which includes the parameters file from the device.
        /// Provides a progress of the data transfer.
        /// </summary>
        /// <returns></returns>
        private byte[] UploadConfPackageFile(string confPackageFilePath)
        {
            // Returns the file bytes, or null when the transfer was skipped, failed, or the reply
            // has fewer than three elements. Element 0 is parsed as a bool from its ToString form,
            // element 1 is the data and element 2 the error message.
            byte[] readConfBytes = null;

            bool status = false;
            string message = null;
            bool abortedDinbecFS = false;

            object[] readFileResultParams = null;
            FileTransferArgs readArgs = new FileTransferArgs();
            readArgs.FileOpenMode = "r";
            readArgs.FilePath = confPackageFilePath;
            readArgs.OperationAborted = false;

            // Start the thread that allows update of the progress bar according to the file reading progress
            Thread progressThread = new Thread(NotifyUploadProgressStatus);
            // The progress thread starts before the transfer and polls NumberOfByteTransferred on
            // the same FileTransferArgs. It stops only when uploadFileExecutionCompleted is set in
            // the finally block below.
            progressThread.Start(readArgs);

            try
            {
                IParameter o1ctParameter = deviceParameterModel.GetConfiguration("RAM").GetParameter("O1CT");
                IAttribute o1ctProtocolAttribute = o1ctParameter.GetAttribute("Value");
                if (o1ctProtocolAttribute != null)
                {
                    // o1ctValue is shared with the progress thread, which chooses its
                    // bytes-per-unit divisor from it.
                    o1ctValue = o1ctProtocolAttribute.AsString();
                }

                // The flag is cleared before the transfer and set after it, even when the lookup or
                // the transfer throws. Setting it is the only thing that ends the progress thread.
                uploadFileExecutionCompleted = false;

                // A protocol already in timeout skips the transfer, and that is treated as a user
                // interruption.
                if (!protocolsManager.IsInTimeout())
                {
                    readFileResultParams = protocolsManager.ExecuteCommunicationService("UploadFile", readArgs);
                }
                else
                {
                    // user interruption detected!
                    abortedDinbecFS = true;
                }
            }
            finally
            {
                uploadFileExecutionCompleted = true;
            }

            if (readFileResultParams != null && readFileResultParams.Length > 2)
            {
                Boolean.TryParse(readFileResultParams[0].ToString(), out status);
                if (status)
                {
                    readConfBytes = readFileResultParams[1] as byte[];
                }
                else
                {
                    message = readFileResultParams[2] as string;
                }
            }

            // The interruption dialog appears both when the transfer was skipped and when the
            // protocol went into timeout during it. Both operands of the non-short-circuit | are
            // always evaluated.
            if (protocolsManager.IsInTimeout() | abortedDinbecFS)
            {
                DisplayModalDialogBox("TransferInterruptionDangerScreen", false, null);
            }

            // A failure message is shown only when the status is false and the reply carried a
            // non-empty message. The resource culture is first switched to the UI culture so the
            // title is localised, and that setting stays in effect for later resource lookups.
            if (!status && !string.IsNullOrEmpty(message))
            {
                //Display the File Transfer Error message according from FMP File Transfer Layer Module with additional message depending upon path.
                var cultureInfo = kernel.ServicesManager.GetUICulture();
                if (cultureInfo != null)
                {
                    Properties.Resources.Culture = cultureInfo;
                }
                Trace.WriteLine("FMP: UploadConfPackageFile status : " + message);
                MsgConf msgConf = new MsgConf(MsgIco.Information, MsgStyle.None, MsgBt.OK, Properties.Resources.Message_Title_Upload_Status);
                List<string> msgParams = new List<string>() { message };
                ((DeviceBrick)deviceBrick).functionManager.DisplayMessageDialogBox(msgConf, msgParams);
            }

            return readConfBytes;
        }

        private bool CheckForFirmwareCompatibility()
        {
            bool returnType = true;

            // Downgraded communication in DOWNLOAD_ONLY mode raises a critical error and returns
            // false. Downgraded communication in any other compatibility mode except NUTRAL
            // returns ShowQuestionBox's answer, which is false only for DRIVE_INCONSISTENT.
            // Without downgraded communication the result is true.
            if (DowngradedCom() && DowngradedMode() == DownloadOnlyMode)
            {
                kernel.ServicesManager.NotifyError(ErrorLevel.Critical, Properties.Resources.ERROR_UPLOAD_ABORTED_FIRMWARE_VERSION);
                returnType = false;
            }
            else
            {
                //Used to identify whether customization exists or not
                string mode = CompatibilityMode();

                if (DowngradedCom() && CompatibilityMode() != NutralMode)
                {
                    returnType = ShowQuestionBox(CompatibilityMode());
                }

                //Its last step only- Detect inconsistent data after reading from controller
                if (mode == DeviceDataIsInConsistentMode)
                {
                    // With compatibility mode DEVICE_INCONSISTENT the model is reset to factory
                    // settings while consistency checking is off. Consistency is re-enabled in
                    // finally even if the reset throws, and the reset is skipped when
                    // DisableConsistency returns false. This step does not depend on downgraded
                    // communication.
                    if (_OpalParametersManagerPort != null && _OpalParametersManagerPort.DisableConsistency())
                    {
                        try
                        {
                            _OpalParametersManagerPort.ResetToFactorySettings();
                        }
                        finally
                        {
                            _OpalParametersManagerPort.EnableConsistency();
                        }
                    }
                }
            }
            return returnType;
        }

        /// <summary>
        /// Display dialog box depending upon the choice of compatibilitymode during Upload
        /// </summary>
        /// <param name="compatibilityMode"></param>
        /// <returns></returns>
       public bool ShowQuestionBox(string compatibilityMode)
        {
            // Shows an OK-only compatibility dialog with its own message for DRIVE_SUP,
            // DRIVE_INCONSISTENT and DEVICE_INCONSISTENT, and returns false only for
            // DRIVE_INCONSISTENT. Any other mode, DRIVE_LESS included, shows nothing and returns
            // true. The dialog's own result is not used.
            bool showDialog = true;
            DialogBoxUtility.DialogBoxStyle messageResult;
            IList<string> parameters = new List<string>();

            switch (compatibilityMode)
            {
                case DriveDataIsCompatible:
                    parameters.Add(Properties.Resources.FWC_STMT_TITLE);
                    parameters.Add(Properties.Resources.FWC_STMT_UPLOAD_AVOIDANCE_SUPIRIOR);
                    messageResult = DialogBoxUtility.DialogBoxStyle.OK;
                    DisplayModalDialogBox("CompatHyperlinkConfirmationId", true, parameters, messageResult);
                    break;
                case DriveDataIsInConsistentMode:
                    parameters.Add(Properties.Resources.FWC_STMT_TITLE);
                    parameters.Add(Properties.Resources.FWC_STMT_UPLOAD_AVOIDANCE_DRIVE_INCONST);
                    messageResult = DialogBoxUtility.DialogBoxStyle.OK;
                    DisplayModalDialogBox("CompatHyperlinkConfirmationId", true, parameters, messageResult);
                    showDialog = false;
                    break;
                case DeviceDataIsInConsistentMode:
                    parameters.Add(Properties.Resources.FWC_STMT_TITLE);
                    parameters.Add(Properties.Resources.FWC_STMT_UPLOAD_AVOIDANCE_DEVICE_INCONST);
                    messageResult = DialogBoxUtility.DialogBoxStyle.OK;
                    DisplayModalDialogBox("CompatHyperlinkConfirmationId", true, parameters, messageResult);
                    break;
            }
            return showDialog;
        }
        #region Event Handling

        /// <summary>
        /// Notifies the current progress during file upload process.
        /// </summary>
        /// <param name="args"></param>
        private void NotifyUploadProgressStatus(object args)
        {
            // Runs on the background thread and loops without sleeping until
            // uploadFileExecutionCompleted is true. The reported current is files × bytes / unit,
            // where the unit is 2352 for a non-ADV O1CT and 2759 for ADV, so current/total equals
            // bytes/unit. Example: 40 files and 1176 bytes on a non-ADV drive give 40 × 1176 /
            // 2352 = 20, which is 50 %. Nothing is reported while o1ctValue is empty.
            FileTransferArgs readArgs = args as FileTransferArgs;
            if (readArgs != null)
            {
                uint notifyValue = 0;

                while (!uploadFileExecutionCompleted)
                {
                    if (!string.IsNullOrEmpty(o1ctValue) && o1ctValue != "ADV")
                    {
                        //2352 = 2048 bytes of data + 12 bytes of file header + 192 bytes of ECC information + 64 bytes of access control information
                        notifyValue = (dictionaryOfFileNamesAndTheirVersionCount * readArgs.NumberOfByteTransferred) / 2352;
                        NotifyProgress(Properties.Resources.UPLOADING_CONFIG_DATA, dictionaryOfFileNamesAndTheirVersionCount, notifyValue);
                    }
                    else if (!string.IsNullOrEmpty(o1ctValue) && o1ctValue == "ADV")
                    {
                        notifyValue = (dictionaryOfFileNamesAndTheirVersionCount * readArgs.NumberOfByteTransferred) / 2759;
                        NotifyProgress(Properties.Resources.UPLOADING_CONFIG_DATA, dictionaryOfFileNamesAndTheirVersionCount, notifyValue);
                    }
                }
            }
        }

        /// <summary>
        /// Gets PRC file from encoded package received from the drive 
        /// Filters Filename and their data
        /// Adds to dictionary
        /// </summary>
        private void DecodeThePckAndCompatibilityFiles()
        {
            // Needs exactly three unpacked files. Any other count leaves the dictionary empty but
            // not null, so LoadFromDevice still runs its routing loop, over nothing. Conf.pck is
            // split into its entries, and the other two files are added under their own names.
            dictionaryOfFileNameAndData = new Dictionary<string, byte[]>();

            if (dictionaryOfUploadedFilesAndData!=null && dictionaryOfUploadedFilesAndData.Count == 3)
            {
                foreach (KeyValuePair<string, byte[]> keyValuePair in dictionaryOfUploadedFilesAndData)
                {
                    if (keyValuePair.Key.Equals("Conf.pck"))
                    {
                        byte[] prcEntryData = keyValuePair.Value;
                        // Entry layout: one length byte, that many ASCII path bytes, a four-byte
                        // data length, then the data. Example: 05, "A/b.c", 00 00 00 03, then
                        // three data bytes is one entry named "A/b.c" with three bytes, and the
                        // index moves 1 + 5 + 4 + 3 = 13.
                        for (int i = 0; i < prcEntryData.Length;)
                         {

                           byte filePathLen = prcEntryData[i];
                           byte[] filePath = new byte[filePathLen];
                           i++;
                           // The one-byte length limits a path to 255 bytes. failedReadingFilePath
                           // is true only while the path is copied, so a package cut off inside a
                           // path makes Array.Copy throw with the flag still set, and the error
                           // text then uses the ErrorReadingFilePath header.
                           failedReadingFilePath = true;
                           Array.Copy(prcEntryData, i, filePath, 0, filePath.Length);
                           string fileName = System.Text.Encoding.ASCII.GetString(filePath);
                           i = i + filePathLen;
                           failedReadingFilePath = false;

                           byte[] fileDataLen = new byte[4];
                           Array.Copy(prcEntryData, i, fileDataLen, 0, fileDataLen.Length);
                           // The length is stored most significant byte first, and reversing it
                           // lets BitConverter read it on a little-endian machine. Example: 00 00
                           // 01 2C gives 300.
                           Array.Reverse(fileDataLen);
                           uint fileDataSize = BitConverter.ToUInt32(fileDataLen, 0);
                           i = i + fileDataLen.Length;
                           // A declared length larger than the bytes left throws
                           // InvalidDataException, which LoadFromDevice reports as a failed
                           // upload.
                           if (fileDataSize > (uint)(prcEntryData.Length - i))
                           {
                               throw new InvalidDataException("Conf.pck entry length exceeds package size.");
                           }

                           byte[] fileData = new byte[fileDataSize];
                           Array.Copy(prcEntryData, i, fileData, 0, fileData.Length);
                           i = i + fileData.Length;

                           // Padding NULs and a leading '/' are removed, so "/Modules/Conf/..." is
                           // stored as "Modules/Conf/...", the form the routing in LoadFromDevice
                           // matches. If a name repeats, the first entry is kept.
                           fileName = fileName.Trim('\0');
                           fileName = fileName.TrimStart('/');
                           if (!dictionaryOfFileNameAndData.ContainsKey(fileName))
                           {
                            dictionaryOfFileNameAndData.Add(fileName, fileData);
                           }
                         }
                    }
                    else
                    {
                       if (!dictionaryOfFileNameAndData.ContainsKey(keyValuePair.Key)){
                            dictionaryOfFileNameAndData.Add(keyValuePair.Key, keyValuePair.Value);
                       }
                    }
                }
            }
        }

        /// <summary>
        /// Uncompress all filles which are zipped in confPackageFileData
        /// Add the filename and data in dictionary
        /// </summary>
        /// <param name="confPackageFileData"></param>
        private void UnZipTheConfPackageFile(byte[] confPackageFileData)
        {
            // Reads each non-directory entry of the in-memory zip and stores it under the part of
            // its name after the last '/', so "a/b/Conf.pck" is stored as "Conf.pck". An entry
            // whose short name repeats is skipped, leaving the first. The dictionary is replaced
            // on every call.
            using (ZipInputStream zipInputStream = new ZipInputStream(new MemoryStream(confPackageFileData)))
            {
                ZipEntry zipEntry;
                dictionaryOfUploadedFilesAndData = new Dictionary<string, byte[]>();
                while ((zipEntry = zipInputStream.GetNextEntry()) != null)
                {
                    if (!zipEntry.IsDirectory)
                    {
                      if (zipEntry.FileName != null)
                      {
                        int lastIndex = zipEntry.FileName.LastIndexOf("/", StringComparison.Ordinal);
                        string uploadedFileName = zipEntry.FileName;
                        if (lastIndex != -1)
                        {
                            lastIndex++; // increment by 1 so that actual FileName can be obtained.
                            uploadedFileName = zipEntry.FileName.Substring(lastIndex, zipEntry.FileName.Length - lastIndex);
                        }
                        try
                        {
                            if (!dictionaryOfUploadedFilesAndData.ContainsKey(uploadedFileName))
                            {
                                byte[] confFile;
                                using (MemoryStream entryStream = new MemoryStream())
                                {
                                    // Copies the current entry's decompressed bytes up to its end.
                                    // A skipped duplicate is not read, and GetNextEntry moves past
                                    // it.
                                    zipInputStream.CopyTo(entryStream);
                                    confFile = entryStream.ToArray();
                                }
                                dictionaryOfUploadedFilesAndData.Add(uploadedFileName, confFile);
                            }
                        }
                        catch (Exception)
                        {
                            // A failure while reading one entry abandons the archive and is
                            // reported by the catch in LoadFromDevice as a failed upload.
                            throw;
                        }
                    }
                   }

                 }
            }
        }

        /// <summary>
        /// Display complex panel depending on the group level using which 
        /// this service is called.
        /// </summary>
        public int DisplayModalDialogBox(string panelId, bool showBorder, params object[] userData)
        {
            // Uses the first FunctionsManagerBrick the kernel provides and returns element 0 of
            // the dialog result cast to int, or 0 when there is no such brick. showBorder chooses
            // between the bordered and borderless dialog.
            int returnValue = 0;

            //The following block returns the function manager instance
            IList<FunctionsManagerBrick> functionsList = kernel.ElementsProvider.GetElements<FunctionsManagerBrick>();
            if (functionsList.Count > 0)
            {
                FunctionsManagerBrick functionsManagerBrick = functionsList[0];
                returnValue = (int)(showBorder ? functionsManagerBrick.DisplayComplexDialogBox(panelId, userData) :
                                                    functionsManagerBrick.DisplayComplexDialogBoxNoBorder(panelId, userData))[0];
            }
            return returnValue;
        }


		/// <summary>
		/// Notify the current progress
		/// </summary>
		/// <param name="title"></param>
		/// <param name="total"></param>
		/// <param name="current"></param>
		protected virtual void NotifyProgress(string title, uint total, uint current)
		{
			//Progress value between [0,100]
			ushort val = 0;
			//Validate Argument
			if (title == null && total == 0 && current == 0)
				title = string.Empty;
			else if (current >= total)
				val = 100;
			else
				val = (ushort)((current * 100) / total);

			//Check if progress value changed
			if (progressValue != val)
			{
				// The percentage is current × 100 / total, so total 40 and current 10 give 25;
				// current ≥ total, including total 0 with a title, gives 100. A null title with
				// both values zero gives 0 and an empty title. The event is sent only when the
				// percentage changes. Because LoadFromDevice sets progressValue to 1, a 0 %
				// notification after it still goes out.
				progressValue = val;
                //Update xml
                onProgressElement.Attributes[TitleAttributeName].Value = title;
                onProgressElement.Attributes[PercentAttributeName].Value = val.ToString(CultureInfo.InvariantCulture);
                //notify using progress event
                kernel.ServicesManager.NotifyEvent("OnProgress", progressDocument.InnerXml);

            }
		}

		/// <summary>
		/// Calculates Configuration File Signature
		/// </summary>
		/// <returns></returns>
		private byte[] ComputeConfigurationSignature()
		{
			// Concatenates, in this order, the custom-configuration block, the common block, the
			// option-card Ethernet MD5 (only with a communication card) and the embedded Ethernet
			// MD5, and returns the 16-byte MD5 of the whole. A missing Ethernet file adds nothing.
			// Needs dictionaryOfFileNameAndData already filled by the decode step.
			List<byte> confFileId = new List<byte>();

			//Computation of signature
			byte[] confCustomSignature = GetConfCustomSignature();
			if (confCustomSignature != null)
			{
				confFileId.AddRange(confCustomSignature);
			}

			byte[] confCommonSignature = GetConfCommonSignature();
			if (confCommonSignature != null)
			{
				confFileId.AddRange(confCommonSignature);
			}
		    if (communicationCardExists)
		    {
		      byte[] comOptionConfSignature = GetComOptionSignature();
		      if (comOptionConfSignature != null)
		      {
		        confFileId.AddRange(comOptionConfSignature);
		      }
		    }

		    byte[] ethConfSignature = GetEtherntConfSignature();
			if (ethConfSignature != null)
			{
				confFileId.AddRange(ethConfSignature);
			}

			return MD5.Create().ComputeHash(confFileId.ToArray());
		}

        /// <summary>
        /// Get signature of com Option
        /// </summary>
        /// <returns></returns>
        private byte[] GetComOptionSignature()
	    {
	        // Returns the 16-byte MD5 of the file stored under this exact key, or null when that
	        // key is absent.
	        string comOptionFileName = @"/Ethernet/ComOption.cfg";
	        byte[] comOptionFull = null;

	        if (dictionaryOfFileNameAndData.ContainsKey(comOptionFileName))
	        {
	            byte[] comOptionFile = dictionaryOfFileNameAndData[comOptionFileName];
	            comOptionFull = MD5.Create().ComputeHash(comOptionFile);
	        }

	        return comOptionFull;
	    }

	    /// <summary>
	    /// Get signature of Config.eth
	    /// </summary>
	    /// <returns></returns>
	    private byte[] GetEtherntConfSignature()
        {
            // Returns the 16-byte MD5 of the embedded Config.eth stored under this key, or null
            // when the package has no such file.
            string embdEtherntFileName = @"Modules/Conf/1/ADV/IPCL/Config.eth";
            byte[] embdEtherntFileFull = null;

            if (dictionaryOfFileNameAndData.ContainsKey(embdEtherntFileName))
            {
                byte[] embdEtherntFile = dictionaryOfFileNameAndData[embdEtherntFileName];
                embdEtherntFileFull = MD5.Create().ComputeHash(embdEtherntFile);
            }

            return embdEtherntFileFull;
        }


		/// <summary>
		/// Computes common signature
		/// </summary>
		/// <returns></returns>
		private byte[] GetConfCommonSignature()
		{
			// For each name in commonFiles, which holds only CfgBaseNotFactVar, appends the
			// two-byte array and then the four-byte array that GetFileIdAndCRC filled, so one file
			// adds six bytes. A file missing from the package adds six zero bytes.
			List<byte> confCommonSignature = new List<byte>();

			foreach (string fileName in commonFiles)
			{
				byte[] fileId = new byte[4];
				byte[] crc = new byte[2];
				//Taking informaation from the file
				GetFileIdAndCRC(fileName, ref crc, ref fileId);

				if (crc != null && fileId != null)
				{
					confCommonSignature.AddRange(crc);
					confCommonSignature.AddRange(fileId);
				}
			}
			return confCommonSignature.ToArray();
		}

		/// <summary>
		/// Computes custom signature
		/// </summary>
		/// <returns></returns>
		private byte[] GetConfCustomSignature()
		{
			// Each file in the ranked list adds its two-byte and four-byte arrays. A name in
			// neither list also adds twelve zero bytes; a name found in confCommonFiles adds the
			// four-byte array three more times; a name found in commonFiles adds nothing more.
			// Example: CfgMotorPrm gives 2 + 4 + 12 = 18 bytes, and CfgBaseNotFactVar gives 6.
			List<byte> confCustomSignature = new List<byte>();

			foreach (string fileName in confFilesInOrderOfValRank)
			{
				byte[] fileId = new byte[4];
				byte[] crc = new byte[2];
				//Taking informaation from the file
				GetFileIdAndCRC(fileName, ref crc, ref fileId);

				if (crc != null && fileId != null)
				{
					if (!confCommonFiles.Contains(fileName) && !commonFiles.Contains(fileName))
					{
						confCustomSignature.AddRange(crc);
						confCustomSignature.AddRange(fileId);

						for (int i = 0; i < 2; i++)
						{
							confCustomSignature.AddRange(new byte[6]);
						}
					}
					else if (confCommonFiles.Contains(fileName))
					{
						confCustomSignature.AddRange(crc);
						confCustomSignature.AddRange(fileId);
						for (int i = 0; i < 3; i++)
						{
							confCustomSignature.AddRange(fileId);
						}
					}
					else if (commonFiles.Contains(fileName))
					{
						confCustomSignature.AddRange(crc);
						confCustomSignature.AddRange(fileId);
					}
				}
			}

			return confCustomSignature.ToArray();
		}

		/// <summary>
		/// Gets file-id and crc of the provided file
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="fileId"></param>
		/// <param name="crc"></param>
		private void GetFileIdAndCRC(string fileName, ref byte[] fileId, ref byte[] crc)
		{
			// Turns a bare name into a package key. Names in confCommonFiles go under
			// "Custom/ConfCmn/", ComOption and EthernetEmb go under "Modules/" when the Ethernet
			// type is not "None", PrdConfigPackCompat stays as it is, and everything else goes
			// under "Custom/Conf0/". Example: "CfgMotorPrm" becomes
			// "Custom/Conf0/CfgMotorPrm.cfg".
			fileName = fileName + ".cfg";
			if (confCommonFiles.Contains(fileName))
			{
				fileName = @"Custom/ConfCmn/" + fileName;
			}
			else
			{
                if (!ethernetTypeAtt.AsString().Equals("None") && (fileName.Equals("ComOption.cfg") || fileName.Equals("EthernetEmb.cfg")))
                {
                    fileName = "Modules/" + fileName;
                }
                else if (!fileName.Equals("PrdConfigPackCompat.cfg"))
                {
                    fileName = @"Custom/Conf0/" + fileName;
                }
            }

			// When the key is absent both arrays are left unchanged. Otherwise the first ref
			// argument receives bytes 2 and 3 of the file and the second receives its last four
			// bytes. A file shorter than four bytes makes Array.Copy throw.
			if (dictionaryOfFileNameAndData.ContainsKey(fileName))
			{
				byte[] fileData = dictionaryOfFileNameAndData[fileName];
				//Extract ConfigurationId
				Array.Copy(fileData, 2, fileId, 0, 2);
				//Extract Crc
				Array.Copy(fileData, fileData.Length - 4, crc, 0, 4);
			}
		}

        /// <summary>
        /// Reads the project ethernet information before upload
        /// </summary>
        private void CheckIPRelatedInfoBeforeUpload()
        {
            // Records the project's Ethernet settings only on Control Interface Plus. Embedded
            // parameters are read without a communication card, option-card parameters with one.
            // Otherwise projectEthernetInfo keeps its earlier value.
            if (deviceParameterModel != null)
            {
                IConfiguration ramConfig = deviceParameterModel.GetConfiguration("RAM");
                if (ramConfig != null)
                {
                    if (kernel.IsControlInterfacePlus)
                    {
                        if (!communicationCardExists)
                        {
                            //Code for Embedded Ethernet
                            projectEthernetInfo = ReadParamsUtility.GetEmbeddedEthernetInfoFromProject(ramConfig);
                        }
                        else if (communicationCardExists)
                        {
                            projectEthernetInfo = ReadParamsUtility.GetOptionEthernetInfoFromProject(ramConfig);
                        }
                    }
                }
            }
        }//CheckIPRelatedInfoBeforeUpload

        /// <summary>
        /// Check Ip Related Changes and update models and attributes
        /// </summary>
        private void CheckIPRelatedInfoAfterUpload()
        {
            // Reads the drive's Ethernet data from the RAM configuration that the upload just
            // filled, choosing the embedded or option-card source the same way as before the
            // upload.
            IAttribute refreshIpInfoAtt = systemDeviceBrick.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ApplicativeStates|ATB#RefreshIpInfo");
            IConfiguration ramConfig = deviceParameterModel.GetConfiguration("RAM");

            if (!communicationCardExists)
            {
                deviceEthernetInfo = ReadParamsUtility.GetEmbeddedEthernetInfoFromDevice(deviceBrick, ramConfig);            
            }
            else if (communicationCardExists)
            {
                deviceEthernetInfo = ReadParamsUtility.GetOptionEthernetInfoFromDevice(deviceBrick, ramConfig);
            }

            if(kernel.IsControlInterfacePlus)
            {
             if (!communicationCardExists) 
             {
                    IAttribute projetIpInfoAtt = systemDeviceBrick.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ApplicativeStates|ATB#ProjectIpInfo");

                    IAttribute deviceIpInfoAtt = systemDeviceBrick.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ApplicativeStates|ATB#DeviceIpInfo");

                    // On a mismatch both settings are stored as XML, the refresh flag is toggled
                    // and a warning dialog lists both. Nothing happens when no project info was
                    // captured.
                    if ((this.projectEthernetInfo != null && !this.projectEthernetInfo.Equals(this.deviceEthernetInfo)))
                    {
                        AddObjectToString(projetIpInfoAtt, deviceIpInfoAtt, refreshIpInfoAtt);
                        // The last dialog argument is true only inside a Unity host.
                        if (!(fdtIdentification.AsString()).Contains("Unity"))
                        {
                            ((DeviceBrick)deviceBrick).functionManager.DisplayComplexDialogBox("UploadEthernetWarningDialog", projectEthernetInfo, deviceEthernetInfo, true, false);
                        }
                        else
                        {
                            ((DeviceBrick)deviceBrick).functionManager.DisplayComplexDialogBox("UploadEthernetWarningDialog", projectEthernetInfo, deviceEthernetInfo, true, true);
                        }
                    }
                }
             else if (communicationCardExists)
             {
                        IAttribute projetOptionIpInfoAtt = systemDeviceBrick.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ApplicativeStates|ATB#ProjectOptionIpInfo");
                        IAttribute deviceOptionIpInfoAtt = systemDeviceBrick.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ApplicativeStates|ATB#DeviceOptionIpInfo");

                        if ((this.projectEthernetInfo != null && !this.projectEthernetInfo.Equals(this.deviceEthernetInfo)))
                        {
                            AddObjectToString(projetOptionIpInfoAtt, deviceOptionIpInfoAtt, refreshIpInfoAtt);
                            if (!(fdtIdentification.AsString()).Contains("Unity"))
                            {
                                ((DeviceBrick)deviceBrick).functionManager.DisplayComplexDialogBox("UploadEthernetWarningDialog", projectEthernetInfo, deviceEthernetInfo, true, false);
                            }
                            else
                            {
                                ((DeviceBrick)deviceBrick).functionManager.DisplayComplexDialogBox("UploadEthernetWarningDialog", projectEthernetInfo, deviceEthernetInfo, true, true);
                            }
                        }            
                    
             }
           }

            // The drive's Ethernet data is written back into the model whether or not it matched
            // the project.
            if (!communicationCardExists)
            {
                UpdateIpInModel(deviceEthernetInfo);
            }
            else if (communicationCardExists)
            {
                UpdateIpInModelOption(deviceEthernetInfo);
            }
        }


        /// <summary>
        /// Update the IP in the model
        /// </summary>
        /// <param name="ethernetInfo"></param>
        private void UpdateIpInModel(EthernetInfo ethernetInfo)
        {
            if (deviceParameterModel != null)
            {
                IConfiguration ramConfig = deviceParameterModel.GetConfiguration("RAM");
                // The address is written only when IM00's value is non-zero. That value must be a
                // boxed short, because the unboxing cast throws otherwise.
                if (ramConfig != null && (short)ramConfig.GetParameter("IM00").GetAttribute("Value").AsObject() != 0)
                {
                        IPAddress ipAddress;
                        // Address, mask and gateway are handled separately, and an empty or
                        // unparseable string skips only its own group. The four bytes go to
                        // parameters 01 to 04 in order, with the first byte in 01.
                        if (!string.IsNullOrEmpty(ethernetInfo.IPAddess) && IPAddress.TryParse(ethernetInfo.IPAddess, out ipAddress))
                        {
                            byte[] ipAddressByteArray = ipAddress.GetAddressBytes();
                            IExtendedAttribute ic01 = ramConfig.GetParameter("IC01").GetAttribute("Value");
                            IExtendedAttribute ic02 = ramConfig.GetParameter("IC02").GetAttribute("Value");
                            IExtendedAttribute ic03 = ramConfig.GetParameter("IC03").GetAttribute("Value");
                            IExtendedAttribute ic04 = ramConfig.GetParameter("IC04").GetAttribute("Value");
                            ic01.ChangeFrom(this, ipAddressByteArray[0], true);
                            ic02.ChangeFrom(this, ipAddressByteArray[1], true);
                            ic03.ChangeFrom(this, ipAddressByteArray[2], true);
                            ic04.ChangeFrom(this, ipAddressByteArray[3], true);
                        }

                        IPAddress subnetMask;
                        if (!string.IsNullOrEmpty(ethernetInfo.SubnetMask) && IPAddress.TryParse(ethernetInfo.SubnetMask, out subnetMask))
                        {
                            byte[] subnetMaskByteArray = subnetMask.GetAddressBytes();
                            IExtendedAttribute im01 = ramConfig.GetParameter("IM01").GetAttribute("Value");
                            IExtendedAttribute im02 = ramConfig.GetParameter("IM02").GetAttribute("Value");
                            IExtendedAttribute im03 = ramConfig.GetParameter("IM03").GetAttribute("Value");
                            IExtendedAttribute im04 = ramConfig.GetParameter("IM04").GetAttribute("Value");
                            im01.ChangeFrom(this, subnetMaskByteArray[0], true);
                            im02.ChangeFrom(this, subnetMaskByteArray[1], true);
                            im03.ChangeFrom(this, subnetMaskByteArray[2], true);
                            im04.ChangeFrom(this, subnetMaskByteArray[3], true);
                        }

                        IPAddress gateway;
                        if (!string.IsNullOrEmpty(ethernetInfo.Gateway) && IPAddress.TryParse(ethernetInfo.Gateway, out gateway))
                        {
                            byte[] gatewayByteArray = gateway.GetAddressBytes();
                            IExtendedAttribute ig01 = ramConfig.GetParameter("IG01").GetAttribute("Value");
                            IExtendedAttribute ig02 = ramConfig.GetParameter("IG02").GetAttribute("Value");
                            IExtendedAttribute ig03 = ramConfig.GetParameter("IG03").GetAttribute("Value");
                            IExtendedAttribute ig04 = ramConfig.GetParameter("IG04").GetAttribute("Value");
                            ig01.ChangeFrom(this, gatewayByteArray[0], true);
                            ig02.ChangeFrom(this, gatewayByteArray[1], true);
                            ig03.ChangeFrom(this, gatewayByteArray[2], true);
                            ig04.ChangeFrom(this, gatewayByteArray[3], true);
                        }
                }
           }

        }

        /// <summary>
        /// Update the IP in the model
        /// </summary>
        /// <param name="ethernetInfo"></param>
        private void UpdateIpInModelOption(EthernetInfo ethernetInfo)
        {
            if (deviceParameterModel != null)
            {
                IConfiguration ramConfig = deviceParameterModel.GetConfiguration("RAM");
                // The option-card variant uses IM10 as its gate and parameters 11 to 14. It needs
                // all three strings to be non-null before any of them is written.
                if (ramConfig != null && (short)ramConfig.GetParameter("IM10").GetAttribute("Value").AsObject() != 0 && ethernetInfo.IPAddess != null && ethernetInfo.SubnetMask != null && ethernetInfo.Gateway != null)
                {
                    IPAddress ipAddress;
                    if (IPAddress.TryParse(ethernetInfo.IPAddess, out ipAddress))
                    {
                        byte[] ipAddressByteArray = ipAddress.GetAddressBytes();
                        IExtendedAttribute ic11 = ramConfig.GetParameter("IC11").GetAttribute("Value");
                        IExtendedAttribute ic12 = ramConfig.GetParameter("IC12").GetAttribute("Value");
                        IExtendedAttribute ic13 = ramConfig.GetParameter("IC13").GetAttribute("Value");
                        IExtendedAttribute ic14 = ramConfig.GetParameter("IC14").GetAttribute("Value");
                        ic11.ChangeFrom(this, ipAddressByteArray[0], true);
                        ic12.ChangeFrom(this, ipAddressByteArray[1], true);
                        ic13.ChangeFrom(this, ipAddressByteArray[2], true);
                        ic14.ChangeFrom(this, ipAddressByteArray[3], true);
                    }

                    IPAddress subnetMask;
                    if (IPAddress.TryParse(ethernetInfo.SubnetMask, out subnetMask))
                    {
                        byte[] subnetMaskByteArray = subnetMask.GetAddressBytes();
                        IExtendedAttribute im11 = ramConfig.GetParameter("IM11").GetAttribute("Value");
                        IExtendedAttribute im12 = ramConfig.GetParameter("IM12").GetAttribute("Value");
                        IExtendedAttribute im13 = ramConfig.GetParameter("IM13").GetAttribute("Value");
                        IExtendedAttribute im14 = ramConfig.GetParameter("IM14").GetAttribute("Value");
                        im11.ChangeFrom(this, subnetMaskByteArray[0], true);
                        im12.ChangeFrom(this, subnetMaskByteArray[1], true);
                        im13.ChangeFrom(this, subnetMaskByteArray[2], true);
                        im14.ChangeFrom(this, subnetMaskByteArray[3], true);
                    }

                    IPAddress gateway;
                    if (IPAddress.TryParse(ethernetInfo.Gateway, out gateway))
                    {
                        byte[] gatewayByteArray = gateway.GetAddressBytes();
                        IExtendedAttribute ig11 = ramConfig.GetParameter("IG11").GetAttribute("Value");
                        IExtendedAttribute ig12 = ramConfig.GetParameter("IG12").GetAttribute("Value");
                        IExtendedAttribute ig13 = ramConfig.GetParameter("IG13").GetAttribute("Value");
                        IExtendedAttribute ig14 = ramConfig.GetParameter("IG14").GetAttribute("Value");
                        ig11.ChangeFrom(this, gatewayByteArray[0], true);
                        ig12.ChangeFrom(this, gatewayByteArray[1], true);
                        ig13.ChangeFrom(this, gatewayByteArray[2], true);
                        ig14.ChangeFrom(this, gatewayByteArray[3], true);
                    }
                }

           }
        }


        /// <summary>
        /// To Set the IP in the in the Model
        /// </summary>
        /// <param name="projectIpInfoAttrib"></param>
        /// <param name="deviceIpInfoAttrib"></param>
        /// <param name="refreshIpInfoAttrb"></param>
        private void AddObjectToString(IAttribute projectIpInfoAttrib, IAttribute deviceIpInfoAttrib, IAttribute refreshIpInfoAttrb)
        {
            // Serialises the project and device EthernetInfo objects to XML and stores each in its
            // attribute. Any exception is swallowed, so a failure leaves the attributes as far as
            // they got.
            try
            {
                if (projectIpInfoAttrib != null && deviceIpInfoAttrib != null && this.projectEthernetInfo != null)
                {
                    StringBuilder stringBuilder = new StringBuilder();

                    using (StringWriter writer = new StringWriter(stringBuilder))
                    {
                        System.Xml.Serialization.XmlSerializer xser = new System.Xml.Serialization.XmlSerializer(typeof(EthernetInfo));
                        xser.Serialize(writer, this.projectEthernetInfo);
                    }

                    projectIpInfoAttrib.ChangeFrom(this, stringBuilder.ToString(), true);

                    stringBuilder = new StringBuilder();
                    using (StringWriter writer = new StringWriter(stringBuilder))
                    {
                        System.Xml.Serialization.XmlSerializer xser = new System.Xml.Serialization.XmlSerializer(typeof(EthernetInfo));
                        xser.Serialize(writer, this.deviceEthernetInfo);
                    }

                    deviceIpInfoAttrib.ChangeFrom(this, stringBuilder.ToString(), true);

                    if (refreshIpInfoAttrb != null)
                    {
                        // The refresh flag is inverted rather than set, so every mismatch changes
                        // its value.
                        refreshIpInfoAttrb.ChangeFrom(this, !refreshIpInfoAttrb.AsBoolean(),true);
                    }
                }
            }
            catch (Exception)
            { }
        }


        /// <summary>
        /// Checks, before the package transfer, whether the drive's Ethernet configuration differs
        /// from the project's, and lets ParametersManagerServices decide whether to go on.
        /// userCancelled is the negation of that decision.
        /// </summary>
        private bool ValidateUpload(out bool userCancelled)
        {
            userCancelled = false;
            bool continueValidateUpload = false;

            //Fetch AppProtocol
            var o1ctParameter = deviceParameterModel.GetConfiguration("RAM")?.GetParameter("O1CT");
            var o1ctProtocolAttribute = o1ctParameter?.GetAttribute("Value");

            if (ethernetTypeAtt != null && kernel != null && kernel.IsControlInterfacePlus && ethernetTypeAtt.AsString().Equals("Embeded"))
            {
                // The embedded Config.eth is read straight from the drive with the same transfer
                // routine as the package, and is validated with version "V1" against the encoder
                // name held in EtherNetFileRelatedParameters.
                byte[] data = UploadConfPackageFile("Proc:/Mod/Conf/1/ADV/IPCL/Config.eth");
                string embeddedEthernetUploadFile = null;

                IParameter embeddedEthernetUploadFileParameter = deviceParameterModel.GetConfiguration("EtherNetFileRelatedParameters")
                    .GetParameter("Ethernet_Embedded_EncoderFile_Name");

                if (embeddedEthernetUploadFileParameter != null)
                {
                    embeddedEthernetUploadFile = embeddedEthernetUploadFileParameter.GetAttribute("Value").AsString();
                }
                // When the embedded file could not be read, validation passes at once and the
                // option-card check is not made.
                if (data == null) return true;
                TypeOfDatasetChange ret = deviceParameterModel.ValidateFileContent(embeddedEthernetUploadFile, "V1", data, string.Empty);
                userCancelled = !ValidateModification(ret);

                continueValidateUpload = !userCancelled;
            }
            // With an "ADV" O1CT in any case, the option-card file is checked. If there is no path
            // or encoder, or the transfer fails, ret stays None, ValidateModification gives false,
            // and userCancelled becomes true.
            if (o1ctProtocolAttribute != null && kernel.IsControlInterfacePlus && string.Equals(o1ctProtocolAttribute.AsString(), "ADV", StringComparison.OrdinalIgnoreCase))
            {
                TypeOfDatasetChange ret = TypeOfDatasetChange.None;
                string[] advEthernetFileInfo = GetAdvEthernetFilesInfo();
                if (advEthernetFileInfo != null && advEthernetFileInfo.Length >= 3)
                {
                    string ethOptionFilePath = advEthernetFileInfo[0];
                    string ethOptionEncoderFileName = advEthernetFileInfo[1];

                    if (!string.IsNullOrEmpty(ethOptionFilePath) && !string.IsNullOrEmpty(ethOptionEncoderFileName))
                    {
                        byte[] optionCardEthernetFileData = UploadConfPackageFile(ethOptionFilePath);
                        if (optionCardEthernetFileData != null)
                        {
                            ret = deviceParameterModel.ValidateFileContent(ethOptionEncoderFileName, "V1", optionCardEthernetFileData, string.Empty);
                        }
                    }
                }
                userCancelled = !ValidateModification(ret);

                continueValidateUpload = !userCancelled;
            }
            else
            {
                // Without an ADV card the result is true, but a userCancelled flag set by the
                // embedded check still stands.
                return true;
            }
            return continueValidateUpload;
        }

        /// <summary>
        /// Returns the option-card file path, its encoder name and the signature path, with the
        /// first and third prefixed by "Proc:/Mod". Without the EtherNetFileRelatedParameters
        /// configuration it returns "Proc:/Mod", an empty string and "Proc:/Mod".
        /// </summary>
        private string[] GetAdvEthernetFilesInfo()
        {
            IConfiguration ethernetFileRelatedConfig = deviceParameterModel.GetConfiguration("EtherNetFileRelatedParameters");

            string embeddedEthernetOptionFilePath = string.Empty;
            string ethernetOptionEncoderFileName = string.Empty;
            string signatureFilePath = string.Empty;

            if (ethernetFileRelatedConfig != null)
            {
                IParameter ethernetOptionEncoderFileNameParameter = ethernetFileRelatedConfig.GetParameter("Ethernet_Option_EncoderFile_Name");

                if (ethernetOptionEncoderFileNameParameter != null)
                {
                    ethernetOptionEncoderFileName = ethernetOptionEncoderFileNameParameter.GetAttribute("Value").AsString();
                }

                IParameter ethernetFilePathDefPrmParameter = ethernetFileRelatedConfig.GetParameter("Ethernet_Option_File_Path");

                if (ethernetFilePathDefPrmParameter != null)
                {
                    embeddedEthernetOptionFilePath = ethernetFilePathDefPrmParameter.GetAttribute("Value").AsString();
                }

                string fwVersionFromDrive = "";
                IAttribute fwAttribute = systemDeviceBrick.ParametersManager.GetAttribute(FirmwareVersionPath);
                if (fwAttribute != null)
                {
                    fwVersionFromDrive = fwAttribute.AsString();
                }

                if (DowngradedCom())
                {
                    // In downgraded communication, the firmware versions listed here clear all
                    // three values, so ValidateUpload skips the option-card file. Any other
                    // version uses the fixed UAP0 paths and the "ComOption" encoder.
                    if (fwVersionFromDrive.Equals("V1.1IEXX") ||
                        fwVersionFromDrive.Equals("V1.2IEXX") ||
                        fwVersionFromDrive.Equals("V1.3IEXX") ||
                        fwVersionFromDrive.Equals("V1.4IEXX") ||
                        fwVersionFromDrive.Equals("V1.5IEXX") ||
                        fwVersionFromDrive.Equals("V1.6IEXX") ||
                        fwVersionFromDrive.Equals("V1.7IEXX") ||
                        fwVersionFromDrive.Equals("V1.8IEXX") ||
                        fwVersionFromDrive.Equals("V1.9IEXX") ||
                        fwVersionFromDrive.Equals("V2.1IEXX") ||
                        fwVersionFromDrive.Equals("V2.1IEXX") ||
                        fwVersionFromDrive.Equals("V2.2IEXX") ||
                        fwVersionFromDrive.Equals("V2.3IEXX") ||
                        fwVersionFromDrive.Equals("V3.1IEXX") ||
                        fwVersionFromDrive.Equals("V3.2IEXX") ||
                        fwVersionFromDrive.Equals("V3.3IEXX") ||
                        fwVersionFromDrive.Equals("V3.4IEXX") ||
                        fwVersionFromDrive.Equals("V3.5IEXX")
                        )
                    {
                        embeddedEthernetOptionFilePath = string.Empty;
                        signatureFilePath = string.Empty;
                        ethernetOptionEncoderFileName = string.Empty;
                    }
                    else
                    {
                        embeddedEthernetOptionFilePath = "/Conf/A/ADV/UAP0/Config.eth";
                        signatureFilePath = "/Conf/A/ADV/UAP0/Config.sig";
                        ethernetOptionEncoderFileName = "ComOption";
                    }
                }
                else {
                    signatureFilePath = @"/Conf/A/ADV/UAP0/Config.sig";
                }
            }

            // Example: the downgraded path "/Conf/A/ADV/UAP0/Config.eth" becomes
            // "Proc:/Mod/Conf/A/ADV/UAP0/Config.eth".
            return new string[] { "Proc:/Mod" + embeddedEthernetOptionFilePath, ethernetOptionEncoderFileName, "Proc:/Mod" + signatureFilePath };
        }

        /// <summary>
        /// Returns false for None without calling any service. Otherwise it returns the bool from
        /// ParametersManagerServices, and false when that service is not registered or its reply
        /// does not start with a bool.
        /// </summary>
        private bool ValidateModification(TypeOfDatasetChange typeOfDatasetChange)
        {
            bool canContinueProcedure = false;
            if (typeOfDatasetChange != TypeOfDatasetChange.None)
            {
                string pmService = "ParametersManagerServices";
                if (kernel.ServicesManager.SynchronousServiceRegistered(pmService))
                {
                    object[] inParam = new object[] { PMServicesType.ValidateTypeOfDataSetChange, typeOfDatasetChange };
                    object[] execResult = kernel.ServicesManager.ExecuteInternalService(pmService, inParam);
                    if (execResult != null && execResult.Length > 0 && execResult[0] is bool)
                    {
                        canContinueProcedure = (bool)execResult[0];
                    }
                }
            }
            return canContinueProcedure;
        }

        #endregion Event Handling



        #region Declaration

        /// <summary>
        /// Download Only compatibility mode value
        /// </summary>
        private const string DownloadOnlyMode = "DOWNLOAD_ONLY";
        /// <summary>
        /// Drive is Suprior compatibility mode value
        /// </summary>
        private const string DriveDataIsCompatible = "DRIVE_SUP";
        /// <summary>
        /// Drive is less compatibility Mode value
        /// </summary>
        private const string DriveIsLesser = "DRIVE_LESS";
        /// <summary>
        /// Drive is inconsistent compatibility mode value
        /// </summary>
        private const string DriveDataIsInConsistentMode = "DRIVE_INCONSISTENT";
        /// <summary>
        /// Device is inconsistent compatibility mode value
        /// </summary>
        private const string DeviceDataIsInConsistentMode = "DEVICE_INCONSISTENT";
        /// <summary>
        /// UploadDevice service string used for registering service
        /// </summary>
        private const string UploadDeviceServiceId = "UploadDevice";
        #region Fields
		/// <summary>
		/// Read from the root device in BeforeExecute. DoExecute and EndExecute test it to return
		/// early.
		/// </summary>
		private bool _isDtrModeEnabled;
		private XmlElement onProgressElement;
		private XmlDocument progressDocument;
        /// <summary>
        /// The topmost device found through GetRootDevice. It hosts the application state
        /// attributes.
        /// </summary>
        private readonly IDeviceBrick systemDeviceBrick;
        private IModel deviceParameterModel;
        private IAttribute currentUCAttribute;
        private StringAttribute currentOperationLabelAttribute;
        private StringAttribute operateTimeStampAttribute;
        private BooleanAttribute _uploadDoneOnceAttribute;
        /// <summary>
        /// Protocols manager brick used for reading/writing the file(s).
        /// </summary>
        private readonly IProtocolsManagerPort protocolsManager;
        /// <summary>
        /// dictionary of file names and their version used for checking consistency and 
        /// sending dictionary of filenames and file data to the model to check the consistency.
        /// </summary>
        private Dictionary<string, string> dictionaryOfFileNamesAndTheirVersion=null;
        /// <summary>
        /// the generic parameter manager port to interact with model
        /// </summary>
        private readonly OpalParametersManager.OpalParametersManagerPort _OpalParametersManagerPort;
        /// <summary>
        /// the Device brick.
        /// </summary>
        private readonly IDeviceBrick deviceBrick;
        /// <summary>
        /// ProtectionOptions used to store current protection options 
        /// </summary>
        private ProtectionOptions transferRights;
        /// <summary>
        /// ProtectionManager to read and store password
        /// </summary>
        private ProtectionManager protectionManager;
        /// <summary>
        /// confCommonFiles list used to set filename of Common Configuration Files
        /// </summary>
        private List<string> confCommonFiles;
        /// <summary>
        /// confFilesOrderByValRank list used to set order of customization files (accoring to valuation)
        /// </summary>
        private List<string> confFilesInOrderOfValRank;
        /// <summary>
        /// commonFiles list used to set commos filename
        /// </summary>
        private List<string> commonFiles;
        /// <summary>
        /// Looked up in DoExecute. With a true value during a topology update, the stored project
        /// password is used to unlock and relock the drive.
        /// </summary>
        private IAttribute continueLockedMode;
        private IAttribute ethernetTypeAtt;
        private IAttribute fdtIdentification;
        /// <summary>
        /// The safety fields are set while LoadFromDevice routes files and are written together
        /// through SetSafetyScreenNavigationAttribute.
        /// </summary>
        private bool _isSafetyModulePresent;
        bool _isSafetyModuleV2Present = false;
        private bool _driveHasSafety;
        private bool _dtmHasSafety;
        private bool _overwriteSafety;
        /// <summary>
        /// Dictionary used to storeg filenames and their data
        /// </summary>
        private Dictionary<string, byte[]> dictionaryOfFileNameAndData;
        /// <summary>
        /// Dictionary used to storeg filenames and their data
        /// </summary>
        private Dictionary<string, byte[]> dictionaryOfUploadedFilesAndData;

        /// <summary>
        /// progress count
        /// </summary>
        private uint dictionaryOfFileNamesAndTheirVersionCount;

        /// <summary>
        /// function manager
        /// </summary>
        private FunctionsManagerBrick functionManager;

        /// <summary>
        /// Flag indicating whether upload file execution has been completed or not
        /// </summary>
        private bool uploadFileExecutionCompleted;
        /// <summary>
        /// Project and drive Ethernet data compared in CheckIPRelatedInfoAfterUpload. The drive
        /// data is also written back into the model.
        /// </summary>
        private EthernetInfo projectEthernetInfo;
        private EthernetInfo deviceEthernetInfo;

        /// <summary>
        /// The last percentage sent with OnProgress. NotifyProgress sends an event only when the
        /// value changes.
        /// </summary>
        private ushort progressValue;

        private string ethernetSignature;
        private string optEthernetSignature;
        private DeviceConfigStateParameters configStateParam;
        /// <summary>
        /// Taken at the start of DoExecute and compared with driveSignatureAfter in EndExecute.
        /// </summary>
        private string driveSignatureBefore;
        private string driveSignatureAfter;
        /// <summary>
        /// The result DoExecute returns. EndExecute also reads it to decide on signature checks and
        /// post-upload work.
        /// </summary>
        private bool uploadSuccessed = false;

        /// <summary>
        /// Represents the cnfsValue before Execute of the Service
        /// </summary>
        private IAttribute cnfsValueBeforeExecute;
        /// <summary>
        /// Indicates that reading a file path from the package failed
        /// </summary>
        private bool failedReadingFilePath;
        #endregion

        #endregion

        #region Internal Type Declarations
        private enum CurrentAction
        {
            /// <summary>
            /// <para>Download parameters from drive to pilot</para>
            /// </summary>
            Upload = 1,
            /// <summary>
            /// <para>Upload parameters from pilot to drive</para>
            /// </summary>
            Download = 2,
            /// <summary>
            /// <para>Connect to drive</para>
            /// </summary>
            Connect = 3,
            /// <summary>
            /// <para>UnKnow</para>
            /// </summary>
            UnKnown = 4
        }
        /// <summary>
        /// Possible Security States
        /// </summary>
        public enum DriveState
        {
            /// <summary>
            /// Drive is unprotected
            /// </summary>
            Unprotected = 0x00,
            /// <summary>
            /// Drive is protected and firmware protection state is unlocked
            /// </summary>
            ProtectedUnlocked = 0x01,
            /// <summary>
            /// Drive is protected and firmware protection state is locked
            /// </summary>
            ProtectedLocked = 0x02,
            /// <summary>
            /// Drive protection state is unknown
            /// </summary>
            Unknown = 0x03
        }
        #endregion
        //Constants
        /// <summary>
        /// PRM files titling
        /// </summary>
        private const string TitleAttributeName = "title";
        /// <summary>
        /// Percentage of progresss done
        /// </summary>
        private const string PercentAttributeName = "percent";
        /// <summary>
        /// indicates Connect after lose of com has been done(Online-> offline -> connect)
        /// </summary>
        private const string ConnectFromOfflineProject = "ConnectToDevice";
        /// <summary>
        /// indicates Connect after lose of com has been done(Online-> offline -> connect)
        /// </summary>
        private const string ConnectFromHomePage = "CreateProjectOnlineAction";

        /// <summary>
        /// nutral compatibilty mode value constant
        /// </summary>
        private const string NutralMode = "NUTRAL";

        /// <summary>
        /// PARAMETER_VALUES_TO_UPDATE_FROM_DRIVE_GROUP
        /// </summary>
        private const string ParameterValuesToUpdateFromDriveGroup = "ParameterValuesToUpdateFromDrive";
        private const string DpacSupportedParameters = "DpacSupportedParameters";

        private const string CurrentoperationLabel = "MDL#Environment|CFG#DTMStatusBar|PRM#CurrentOperation_Area|ATB#label.Text";
        private const string VGPPath = "MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_VGP";
        private const string OperateTimeStamp = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#OperateSettingPanelTimeStamp|ATB#value";
        private const string UploadDoneOnce = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#UploadDoneOnce";
        private const string DOWNGRADEDCOMPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedCom|ATB#value";
        private const string DOWNGRADEDMODEPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedMode|ATB#value";
        private const string FdtToolIdentificationPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#FdtToolIdentification|ATB#Name";
        private const string FirmwareVersionPath = "MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version";
        private const string COMPATIBILITYMODEPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#CompatibilityMode|ATB#value";
        private const string CurrentUCPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CurrentUC";
        private const ushort FileHeaderLenght = 12;
        private const string currentContainer="MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#FdtToolIdentification|ATB#Name";
        private const string ETHERNET_TYPE = @"MDL#Environment|CFG#ApplicativeStates|ATB#EthernetType";
        private const string FUNCTION_BRICK_PATH = @"OPAL#FunctionModule#FunctionModule.DD.UserFunctions";
        private const string SafetyScreenNavigationAttributePath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#SafetyScreenNavigationUC|ATB#value";
        /// <summary>
        /// Path of the continue-in-lock-mode flag read in DoExecute.
        /// </summary>
        private string continueInLockmodePath = "MDL#Environment|CFG#ProtectionStates|PRM#ContinueInLockMode|ATB#value";
        private const string O3CTParamterPath = "MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_O3CT";
        /// <summary>
        /// Written by UploadConfPackageFile on the calling thread and read by the progress thread.
        /// </summary>
        private string o1ctValue = string.Empty;
        private bool IsRefreshExecuted = true;
        private const string ServiceLauncherName = "SafetyDisplayUpdateServiceLauncher";
        /// <summary>
        /// Cleared when the user declines the safety dialog, which keeps safety files from being
        /// routed to the model.
        /// </summary>
        private bool _continueWithSafetyTransfer = true;

        /// <summary>
        /// Indicates the communication card exists or not
        /// If value is true communication card exists
        /// If value is false communication card do not exist
        /// </summary>
        private bool communicationCardExists;
    }
}
