/*
 * Refreshes a drive project from the connected device: it unlocks protection when needed, uploads
 * a zipped configuration package, unpacks it and the packed sub-file inside it, and writes each
 * recognised file into the device parameter model. BeforeExecute caches status-bar attributes, the
 * model's file-version map and whether an ADV option card is fitted, and disables model
 * consistency. DoExecute picks the protection path and calls RefreshConfiguration. EndExecute
 * re-enables consistency, updates configuration counters, runs post-upload steps, reconciles IP
 * settings and resets the status bar. The phases share state through fields such as
 * refreshSuccessed, IsRefreshExecuted, currentUC and the signature strings, so they must run in
 * that order on one instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using ArchitectureLayer.Services;
using CommonDtmShared;
using static CommonDtmShared.CommonEnums;
using CommonDtmShared.DeviceConfigurationCountersImpl;
using CommonDtmShared.Ethernet;
using CommonDtmShared.Protection;
using CommonParameterTemplates;
using DD.FM;
using RENLAVO.SysDev.Architecture;
using FMP.FileTransfert;
using FuncMan = DD.FM.Architecture.FunctionsManagerBrick;
using ParametersManager.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.ProtMgr.Architecture;
using KernelInterfaces.Techno;
using OpalChecksumManager;
using OpalParametersManager;
using OpalProtocolServices.Common;
using OpalProtocolServices.Upload;
using System.Xml;
using System.Xml.Serialization;
using OpalSystemServices.Identification;
using OpalSystemServices.ServiceHelper;
using Ionic.Zip;
using System.Linq;

namespace OpalProtocolServices.Connect
{
    /// <summary>
    /// Service to refresh the whole configuration from the connected device
    /// </summary>
    internal class RefreshConfigurationDriveV1 : SynchronousService
    {
        /// <summary>
        /// Service name handed to the SynchronousService base constructor.
        /// </summary>
        private const string serviceId = "RefreshConfigurationDevice";

        /// <summary>
        /// Variable indicating whether communication module present 
        /// or now.
        /// </summary>
        private bool communicationCardExists = false;
        /// <summary>
        /// Set in RefreshConfiguration when the decoded package holds
        /// Modules/Conf/C/SFTY/SftyConfig.cfg. It is bit 0 of the value packed by
        /// SetSafetyScreenNavigationAttribute.
        /// </summary>
        private bool _driveHasSafety = false;
        /// <summary>
        /// True when the first byte of the project's stored safety configuration is 1 or 2. It is
        /// false for 0 or any other byte value.
        /// </summary>
        private bool _dtmHasSafety = false;
        /// <summary>
        /// True only when the user answered the SafetyLoadFromDeviceWarning dialog with OK. A
        /// non-OK answer also clears continueWithSafetyTransfer.
        /// </summary>
        private bool _overwriteSafety= false;

        // Communication Task's temporary variables Start
        private BooleanAttribute progressBarRollingModeAttr = null;
        /// <summary>
        /// Filled in BeforeExecute from the root device's extra-data manager. It stays null when
        /// that manager is missing, so most uses check for null first.
        /// </summary>
        private Int16Attribute progressBarValueAttribute = null;
        private StringAttribute currentOperationLabelAttribute = null;
        private readonly IProtocolsManagerPort protocolsManager;
        /// <summary>
        /// These three status-bar paths use '|'-separated MDL#/CFG#/PRM#/ATB# segments. They are
        /// resolved against systemDeviceBrick.ExtraDataParametersManager, not the device's own
        /// parameters manager.
        /// </summary>
        private const string progressbarvaluePath = "MDL#Environment|CFG#DTMStatusBar|PRM#ProgressAction_Area|ATB#progressBar.Value";
        private const string progressBarRollingModeAttrPath = "MDL#Environment|CFG#DTMStatusBar|PRM#ProgressAction_Area|ATB#progressBar.UseRollingMode";
        private const string currentoperationLabel = "MDL#Environment|CFG#DTMStatusBar|PRM#CurrentOperation_Area|ATB#label.Text";
        /// <summary>
        /// Maps a model file name to the version the model supports. It is filled only once, on the
        /// first BeforeExecute that finds the DeviceParameters model. RefreshConfiguration writes a
        /// decoded file only when its model name is a key here, and passes the mapped version to
        /// SetFileContent.
        /// </summary>
        private Dictionary<string, string> dictionaryOfFileNamesAndTheirVersion = null;
        private readonly OpalParametersManagerPort _OpalParametersManagerPort;
        private readonly IDeviceBrick deviceBrick;
        private IModel deviceParameterModel;
        private StringAttribute operateTimeStampAttribute = null;
        private BooleanAttribute _uploadDoneOnceAttribute = null;
        /// <summary>
        /// RefreshConfiguration stamps this attribute with the local time whenever it reaches the
        /// upload step, whether or not the upload then succeeds.
        /// </summary>
        private const string operateTimeStamp = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#OperateSettingPanelTimeStamp|ATB#value";
        /// <summary>
        /// EndExecute sets this flag to true after every executed, successful refresh outside the
        /// OnlineCompare use case.
        /// </summary>
        private const string UploadDoneOnce = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#UploadDoneOnce";
        /// <summary>
        /// Group name passed to ReadParamsUtility.PostUpload in EndExecute on both the
        /// online-compare path and the normal path.
        /// </summary>
        private const string PARAMETER_VALUES_TO_UPDATE_FROM_DRIVE_GROUP = "ParameterValuesToUpdateFromDrive";
        private ProtectionOptions transferRights = null;
        private ProtectionManager protectionManager;
        private const string FUNCTION_BRICK_PATH = "OPAL#FunctionModule#FunctionModule.DD.UserFunctions";
        /// <summary>
        /// When the value here equals SynchronizationValue, ValidateRefresh returns false without
        /// uploading anything, and RefreshConfiguration then reports equal data and stops.
        /// </summary>
        private const string dtmSynchronizedPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DtmSynchronized|ATB#value";
        /// <summary>
        /// Boolean read by DowngradedCom. GetAdvEthernetFilesInfo uses that result to choose fixed
        /// option-card file paths.
        /// </summary>
        private const string DOWNGRADEDCOMPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedCom|ATB#value";
        private const string DOWNGRADEDMODEPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedMode|ATB#value";
        private const string VGPPath = "MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_VGP";
        /// <summary>
        /// Compared with currentUC. RefreshConfiguration's collect-mode check ignores case. The
        /// progress title and the EndExecute branch use an exact, case-sensitive Equals.
        /// </summary>
        private const string OnlineCompareUseCase = "OnlineCompare";
        /// <summary>
        /// When the Name read here contains Unity, results and warnings go through NotifyError or a
        /// dialog flag instead of message boxes.
        /// </summary>
        private const string FdtToolIdentificationPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#FdtToolIdentification|ATB#Name";
        private const string FirmwareVersionPath = "MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware Version";
        private const string SafetyDisplayUpdateServiceLauncher = "SafetyDisplayUpdateServiceLauncher";
        private const string SafetyScreenNavigationAttributePath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#SafetyScreenNavigationUC|ATB#value";
        /// <summary>
        /// CheckIfSafetyModuleIsPresent compares the string at this path with CMO_SFTY.
        /// </summary>
        private const string O3CTParamterPath = "MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_O3CT";
        /// <summary>
        /// AddObjectToString toggles this attribute after writing new XML into the project and
        /// device IP attributes, so that a change is raised even when the text is unchanged.
        /// </summary>
        private const string RefreshIpInfoPath = "MDL#Environment|CFG#ApplicativeStates|ATB#RefreshIpInfo";
        private const string ProjectIpInfoPath = "MDL#Environment|CFG#ApplicativeStates|ATB#ProjectIpInfo";
        private const string DeviceIpInfoPath = "MDL#Environment|CFG#ApplicativeStates|ATB#DeviceIpInfo";
        /// <summary>
        /// Option-card counterparts of ProjectIpInfoPath and DeviceIpInfoPath. They are used when
        /// communicationCardExists is true.
        /// </summary>
        private const string ProjectOptionEthernetInfoPath = "MDL#Environment|CFG#ApplicativeStates|ATB#ProjectOptionIpInfo";
        private const string DeviceOptionEthernetInfoPath = "MDL#Environment|CFG#ApplicativeStates|ATB#DeviceOptionIpInfo";
        /// <summary>
        /// Read by IsOptionModuleSupportsCAL. When it is false or missing, the option-card security
        /// files are skipped during mapping.
        /// </summary>
        private const string IsCalOptionCardSupportsCalPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#CalAttributes|ATB#IsCalOptionCardSupportsCal";

        /// <summary>
        /// The RAM configuration holds the CNFS, O1CT and IP address parameters read below.
        /// </summary>
        private const string RAM_CONF = "RAM";
        private const string CNFS_PRM = "CNFS";
        private const string O1CT_PRM = "O1CT";
        private const string P_VALUE = "Value";
        private const string ADV_ECO = "ADV";
        private const string DEVICE_CONFIG_STATE_MANAGEMENT_CONF = "DeviceConfigStateManagement";
        private const string DEVICE_CONFIG_STATE_PRM = "DeviceConfigStatePrm";
        private const string Unity = "Unity";
        private const string CMO_SFTY = "136";
        /// <summary>
        /// Name of the one entry in the zipped package whose content is itself a sequence of
        /// length-prefixed named files. DecodeThePckAndCompatibilityFiles splits that sequence.
        /// </summary>
        private const string PckFileName = "Conf.pck";
        private const string ModeToOpenFileInDevice = "r";
        private const string ForwardSlash = "/";
        /// <summary>
        /// Key of the drive's safety configuration in the decoded map, after the leading '/' has
        /// been trimmed from the packed names.
        /// </summary>
        private const string CfgSafetyConfigPath = "Modules/Conf/C/SFTY/SftyConfig.cfg";
        private const string CfgSafetyConfigurationVar = "CfgSafetyConfigurationVar";
        /// <summary>
        /// Version string passed to GetFileContent and ValidateFileContent for the safety and
        /// Ethernet files.
        /// </summary>
        private const string Version1 = "V1";
        private const string SafetyLoadFromDeviceWarning = "SafetyLoadFromDeviceWarning";
        private const string Embeded = "Embeded";
        private const string OpalParameterChangedEvent = "OnParameterChanged";
        private const string OpalParameterChangedContent = "<OnParameterChanged/>";
        private const string DRIVE_CNF0 = "CNF0";
        private const string NO = "NO";
        private const string STRING_1 = "1";
        private const string ParametersManagerServicesCallName = "ParametersManagerServices";
        private const string UpdateSignatureFlag = "UpdateSignatureFlag";
        private const string ProtectionUnlockCallName = "ProtectionUnlock";
        private const string ProtectionRelockCallName = "ProtectionRelock";
        private const string TransferInterruptionDangerScreen = "TransferInterruptionDangerScreen";
        private const string UploadEthernetWarningDialog = "UploadEthernetWarningDialog";
        private const string SynchronizationValue = "SYNC";
        /// <summary>
        /// Device path of the embedded Ethernet file. ValidateRefresh uploads it alone to decide
        /// whether the full refresh should run.
        /// </summary>
        private const string EthernetEmbeddedFilePath = "Proc:/Mod/Conf/1/ADV/IPCL/Config.eth";
        private const string Ethernet_EmbeddedEncoderFile = "Ethernet_Embedded_EncoderFile_Name";

        /// <summary>
        /// IM00 gates the embedded IP write. IC01–IC04, IM01–IM04 and IG01–IG04 hold the four bytes
        /// of address, mask and gateway. The IM10/IC1x/IM1x/IG1x set does the same for the option
        /// card.
        /// </summary>
        private const string IM00_PARAMETER = "IM00";
        private const string IC01_PARAMETER = "IC01";
        private const string IC02_PARAMETER = "IC02";
        private const string IC03_PARAMETER = "IC03";
        private const string IC04_PARAMETER = "IC04";
        private const string IM01_PARAMETER = "IM01";
        private const string IM02_PARAMETER = "IM02";
        private const string IM03_PARAMETER = "IM03";
        private const string IM04_PARAMETER = "IM04";
        private const string IG01_PARAMETER = "IG01";
        private const string IG02_PARAMETER = "IG02";
        private const string IG03_PARAMETER = "IG03";
        private const string IG04_PARAMETER = "IG04";
        private const string IM10_PARAMETER = "IM10";
        private const string IC11_PARAMETER = "IC11";
        private const string IC12_PARAMETER = "IC12";
        private const string IC13_PARAMETER = "IC13";
        private const string IC14_PARAMETER = "IC14";
        private const string IM11_PARAMETER = "IM11";
        private const string IM12_PARAMETER = "IM12";
        private const string IM13_PARAMETER = "IM13";
        private const string IM14_PARAMETER = "IM14";
        private const string IG11_PARAMETER = "IG11";
        private const string IG12_PARAMETER = "IG12";
        private const string IG13_PARAMETER = "IG13";
        private const string IG14_PARAMETER = "IG14";

        /// <summary>
        /// Decoded map of file path to content. It is rebuilt by each
        /// DecodeThePckAndCompatibilityFiles call. An empty map makes RefreshConfiguration report
        /// failure.
        /// </summary>
        private Dictionary<string, byte[]> dictionaryOfFileNameAndData = null;
        /// <summary>
        /// Entries of the uploaded zip, keyed by file name with the folder part removed. The first
        /// entry wins when two names collide.
        /// </summary>
        private Dictionary<string, byte[]> dictionaryOfUploadedFilesAndData = null;
        private List<string> listOfCommonFiles;
        private const string DpacSupportedParameters = "DpacSupportedParameters";
        private IAttribute continueLockedMode = null;
        private readonly IDeviceBrick systemDeviceBrick = null;
        private EthernetInfo projectEthernetInfo = null;
        private EthernetInfo deviceEthernetInfo = null;
        private IAttribute dtmSynchonized = null;
        private FuncMan functionManager;
        /// <summary>
        /// Hex strings of the package's Config.sig files, with '-' separators. They are reset in
        /// BeforeExecute, set during mapping, and handed to the counter utility in EndExecute.
        /// </summary>
        private string ethernetSignature = string.Empty;
        private string optEthernetSignature = string.Empty;
        /// <summary>
        /// Looked up once from the DeviceConfigStateManagement configuration. EndExecute passes it
        /// to the Ethernet signature updates.
        /// </summary>
        private DeviceConfigStateParameters configStateParam;
        private string driveSignatureAfter = string.Empty;
        /// <summary>
        /// Drive signature read at the start of DoExecute. EndExecute compares it with
        /// driveSignatureAfter to decide whether configuration counters are updated.
        /// </summary>
        private string driveSignatureBefore = string.Empty;
        /// <summary>
        /// Result of the last RefreshConfiguration call, or false when protection blocked it.
        /// DoExecute returns it, and EndExecute gates all post-processing on it.
        /// </summary>
        private bool refreshSuccessed = false;
        const string ETHERNET_TYPE = "MDL#Environment|CFG#ApplicativeStates|ATB#EthernetType";
        private IAttribute ethernetTypeAtt = null;
        private IAttribute fdtIdentification = null;
        // Communication Task's temporary variables End

        private IAttribute cnfsValueBeforeExecute;
        /// <summary>
        /// When the boolean here is true and the drive is ProtectedUnlocked, DoExecute asks for an
        /// unlock before refreshing.
        /// </summary>
        private string continueInLockmodePath = "MDL#Environment|CFG#ProtectionStates|PRM#ContinueInLockMode|ATB#value";
        /// <summary>
        /// Use case from DoExecute's first argument. It is empty when no string argument is given,
        /// and is passed on to SetFileContent.
        /// </summary>
        string currentUC = string.Empty;
        /// <summary>
        /// Cleared when RefreshConfiguration returns early after validation. EndExecute then skips
        /// post-processing even though the returned value may be true.
        /// </summary>
        bool IsRefreshExecuted = true;
        /// <summary>
        /// When false, the safety files in the package are not mapped to model names, so they are
        /// not written into the project.
        /// </summary>
        private bool continueWithSafetyTransfer = true;
        private readonly DeviceNameDataHandler _deviceNameDataHandler;
        /// <summary>
        /// Resolves the root device by walking parents, then builds the name handler and protection
        /// manager from it. The casts to OpalParametersManagerPort and SystemDeviceBrick use 'as',
        /// so those references may be null; the DeviceBrick cast throws for other types.
        /// </summary>
        public RefreshConfigurationDriveV1(IDeviceBrick serviceOwner)
          : base(serviceId, serviceOwner)
        {
            deviceBrick = serviceOwner;
            systemDeviceBrick = GetRootDevice(serviceOwner);
            _OpalParametersManagerPort = deviceBrick.ParametersManager as OpalParametersManagerPort;
            _deviceNameDataHandler = new DeviceNameDataHandler(systemDeviceBrick as SystemDeviceBrick);
            protocolsManager = serviceOwner.ProtocolsManager;
            protectionManager = new ProtectionManager((DeviceBrick)deviceBrick);
        }
        /// <summary>
        /// Returns false when the root device or the attribute is missing; otherwise returns the
        /// attribute's boolean value.
        /// </summary>
        private bool DowngradedCom()
        {
            bool DowngradedCom = false;
            if (systemDeviceBrick != null)
            {
                var DowngradedComAtt = systemDeviceBrick.ExtraDataParametersManager.GetElement(DOWNGRADEDCOMPATH) as IAttribute;
                if (DowngradedComAtt != null)
                {
                    DowngradedCom = DowngradedComAtt.AsBoolean();
                }
            }
            return DowngradedCom;
        }
        private string DowngradedMode()
        {
            string DowngradedMode = string.Empty;
            if (systemDeviceBrick != null)
            {
                var DowngradedModeAtt = systemDeviceBrick.ExtraDataParametersManager.GetElement(DOWNGRADEDMODEPATH) as IAttribute;
                if (DowngradedModeAtt != null)
                {
                    DowngradedMode = DowngradedModeAtt.AsString();
                }
            }
            return DowngradedMode;
        }
        /// <summary>
        /// Must run before DoExecute. Returns false, without calling base.BeforeExecute, when the
        /// file-version map could not be obtained, because the &amp;&amp; short-circuits.
        /// </summary>
        public override bool BeforeExecute()
        {
            #region Communication Task Start

            // All status, timestamp, FDT tool and synchronisation attributes come from the root
            // device's extra-data store. They stay null when that store is missing.
            if (systemDeviceBrick != null && systemDeviceBrick.ExtraDataParametersManager != null)
            {
                // Function manager used for every message and complex dialog box raised during the
                // refresh.
                functionManager = kernel.ElementsProvider.GetElement<DD.FM.Architecture.FunctionsManagerBrick>(FUNCTION_BRICK_PATH);
                ethernetTypeAtt = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(ETHERNET_TYPE);
                fdtIdentification = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(FdtToolIdentificationPath);
                progressBarValueAttribute = systemDeviceBrick.ExtraDataParametersManager.GetElement(progressbarvaluePath) as Int16Attribute;
				currentOperationLabelAttribute = systemDeviceBrick.ExtraDataParametersManager.GetElement(currentoperationLabel) as StringAttribute;
                currentOperationLabelAttribute = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(currentoperationLabel) as StringAttribute;
                progressBarRollingModeAttr = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(progressBarRollingModeAttrPath) as BooleanAttribute;
                operateTimeStampAttribute = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(operateTimeStamp) as StringAttribute;
                _uploadDoneOnceAttribute = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(UploadDoneOnce) as BooleanAttribute;
                dtmSynchonized = systemDeviceBrick.ExtraDataParametersManager.GetElement(dtmSynchronizedPath) as IAttribute;
            }

            #endregion
            // The consistency switched off in this block is switched back on at the start of
            // EndExecute, so a maintainer must keep the two calls paired.
            if (_OpalParametersManagerPort != null)
            {
                // Runs only while the map is still null. As a result, communicationCardExists and
                // the CNFS attribute are captured on the first successful pass only.
                if (dictionaryOfFileNamesAndTheirVersion == null)
                {
                    deviceParameterModel = _OpalParametersManagerPort.GetModel("DeviceParameters");
                    if (deviceParameterModel != null)
                    {
                        dictionaryOfFileNamesAndTheirVersion = deviceParameterModel.GetSupportedFileDetails();
                        IConfiguration ramConf = deviceParameterModel.GetConfiguration(RAM_CONF);
                        if (ramConf != null)
                        {
                            IParameter cnfsPRM = ramConf.GetParameter(CNFS_PRM);
                            if (cnfsPRM != null)
                            {
                                cnfsValueBeforeExecute = cnfsPRM.GetAttribute(P_VALUE);
                            }
                            IParameter o1ctParam = ramConf.GetParameter(O1CT_PRM);
                            if (o1ctParam != null)
                            {
                                IExtendedAttribute o1CTVersion = o1ctParam.GetAttribute(P_VALUE);
                                if (o1CTVersion != null)
                                {
                                    // An O1CT value of exactly ADV marks an option communication
                                    // card. Any other value clears the flag, and a missing
                                    // parameter leaves the flag unchanged.
                                    if (o1CTVersion.AsString() == ADV_ECO)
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
                }

                //TASK that was required for the feature of Online compare     
                _OpalParametersManagerPort.DisableConsistency();
            }

            if (currentOperationLabelAttribute != null)
            {
                currentOperationLabelAttribute.ChangeFromString(this, Properties.Resources.UploadingParameters);
            }

            // Must follow the O1CT check, because it picks embedded or option project IP info from
            // communicationCardExists.
            CheckIPRelatedInfoBeforeUpload();

            listOfCommonFiles = new List<string>();
            listOfCommonFiles.Add("CfgCommonNotFactVar.cfg");
            listOfCommonFiles.Add("CfgCommonPrm.cfg");
            listOfCommonFiles.Add("CfgParametersProtectionVar.cfg");
            listOfCommonFiles.Add("CfgHmiConfigurationsNameVar.cfg");
            listOfCommonFiles.Add("CfgBaseNotFactVar.cfg");

            // Cleared on every run so that a package without Config.sig files does not reuse
            // signatures from an earlier refresh.
            ethernetSignature = string.Empty;
            optEthernetSignature = string.Empty;
            //Update the DeviceConfigStatePrm
            if (configStateParam == null)
            {
                if (deviceParameterModel != null)
                {
                    IConfiguration configStateConfiguration = deviceParameterModel.GetConfiguration(DEVICE_CONFIG_STATE_MANAGEMENT_CONF);
                    configStateParam = configStateConfiguration.GetParameter(DEVICE_CONFIG_STATE_PRM) as DeviceConfigStateParameters;
                }
            }
            
            // The result depends first on the version map: with no map, DoExecute is not meant to
            // proceed.
            return (dictionaryOfFileNamesAndTheirVersion != null) && base.BeforeExecute();
        }
        /// <summary>
        /// Climbs ParentDevice links until there is no parent or a device is its own parent. For a
        /// top-level device the result is the argument itself.
        /// </summary>
        protected IDeviceBrick GetRootDevice(IDeviceBrick deviceBrickInstance)
        {
            var tempDeviceInstance = deviceBrickInstance;
            while (tempDeviceInstance.ParentDevice != null && tempDeviceInstance.ParentDevice != tempDeviceInstance)
            {
                tempDeviceInstance = tempDeviceInstance.ParentDevice;
            }
            return tempDeviceInstance;
        }
        /// <summary>
        /// Chooses between three paths from the protection state read from the drive. It always
        /// returns a single-element array holding refreshSuccessed.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            // The flag is reset, and the drive signature captured, before any unlock or upload, so
            // that EndExecute compares against the state before this run.
            refreshSuccessed = false;
            driveSignatureBefore = DeviceConfigStateCounterUtility.GetSignatureFromDrive(deviceBrick);
            IsRefreshExecuted = true;
            continueLockedMode = systemDeviceBrick.ExtraDataParametersManager.GetElement(continueInLockmodePath) as IAttribute;

            // Only a string first argument sets the use case. For example, "onlinecompare" sets
            // collect mode in RefreshConfiguration but not the exact-match branch in EndExecute.
            if (arguments != null && arguments.Length != 0 && arguments[0] is string)
            {
                currentUC = arguments[0] as string;
            }
            else
            {
                currentUC = string.Empty;
            }

            object[] result = new object[] { true };
            CurrentAction currentOperation = CurrentAction.Upload;
            // Setting the rolling mode as true for the vertical direction in the progress bar of communication mode.
            if (progressBarRollingModeAttr != null)
            {
                progressBarRollingModeAttr.ChangeFrom(this, true);
            }

            // Created once per instance. ReadConfigurationInfo refills its Ulr and Psst fields on
            // each run.
            if (transferRights == null)
            {
                transferRights = new ProtectionOptions();
            }

            protectionManager.ReadConfigurationInfo(transferRights);
            int ulr = transferRights.Ulr;
            UploadDriveV1.DriveState drivestate = (UploadDriveV1.DriveState)transferRights.Psst;

            // Locked drive with Ulr equal to 1. The service unlocks for an Upload action,
            // refreshes, then relocks with the password the unlock dialog returned.
            if ((drivestate == UploadDriveV1.DriveState.ProtectedLocked) && (ulr == 1))
            {
                // Expected layout: [0] validation succeeded, [2] user cancelled, [3] password.
                // Fewer than four elements, or a null result from a missing service, is reported
                // as a failed unlock.
                result = ProtectionUnlock(deviceBrick, (int)currentOperation);
                if (result != null && result.Length > 3)
                {
                    string userPassword = result[3] as string;
                    // On cancel nothing is reported and refreshSuccessed stays false.
                    if (!((bool)result[2])) //userCancelled
                    {
                        if ((bool)result[0])//validation
                        {
                            refreshSuccessed = RefreshConfiguration();
                            // Relock runs whether the refresh succeeded or not, so that the drive
                            // is left locked as it was found.
                            ProtectionRelock(deviceBrick, userPassword);
                        }
                        else
                        {
                            kernel.ServicesManager.NotifyError(ErrorLevel.Error, Properties.Resources.ERROR_CANNOT_UNLOCK);
                            currentOperationLabelAttribute.ChangeFromString(this, Properties.Resources.ERROR_CANNOT_UNLOCK);
                        }
                    }
                }
                else
                {
                    kernel.ServicesManager.NotifyError(ErrorLevel.Error, Properties.Resources.ERROR_CANNOT_UNLOCK);
                    currentOperationLabelAttribute.ChangeFromString(this, Properties.Resources.ERROR_CANNOT_UNLOCK);
                }
            }
            else if ((drivestate == UploadDriveV1.DriveState.ProtectedUnlocked) && continueLockedMode != null && continueLockedMode.AsBoolean())
            {
                // Unlocked drive with continue-in-locked-mode set. The service requests unlock
                // with action code 5 and refreshes, but does not relock afterwards.
                result = ProtectionUnlock(deviceBrick, 5);
                if (result != null && result.Length > 3)
                {
                    string userPassword = result[3] as string;
                    if (!((bool)result[2])) //userCancelled
                    {
                        if ((bool)result[0])//validation
                        {
                            refreshSuccessed = RefreshConfiguration();
                        }
                        else
                        {
                            kernel.ServicesManager.NotifyError(ErrorLevel.Error, Properties.Resources.ERROR_CANNOT_UNLOCK);
                            currentOperationLabelAttribute.ChangeFromString(this, Properties.Resources.ERROR_CANNOT_UNLOCK);
                        }
                    }
                }
                else
                {
                    kernel.ServicesManager.NotifyError(ErrorLevel.Error, Properties.Resources.ERROR_CANNOT_UNLOCK);
                    currentOperationLabelAttribute.ChangeFromString(this, Properties.Resources.ERROR_CANNOT_UNLOCK);
                }
            }
            else
            {
                // Every other protection state refreshes directly, without any unlock dialog.
                refreshSuccessed = RefreshConfiguration();
            }
            return new object[] { refreshSuccessed };
        }
        /// <summary>
        /// UploadSafetyDisplayParameters
        /// </summary>
        private void UploadSafetyDisplayParameters()
        {
            // Each sub-device that registers the safety display launcher service runs it before
            // the package is uploaded.
            if (deviceBrick != null && deviceBrick.SubDevices != null && deviceBrick.SubDevices.Count > 0)
            {
                foreach (IDeviceBrick subDevice in deviceBrick.SubDevices.Values)
                {
                    if (subDevice.SynchronousServiceExists(SafetyDisplayUpdateServiceLauncher))
                    {
                        subDevice.ExecuteSynchronousDeviceService(SafetyDisplayUpdateServiceLauncher);
                    }
                }
            }
        }
        /// <summary>
        /// Refreshes the configuration.
        /// </summary>
        /// <returns></returns>
        private bool RefreshConfiguration()
        {
            // Returns true only when the package decoded into at least one file, or when
            // validation decided that no refresh was needed. IsRefreshExecuted tells these two
            // cases apart for EndExecute.
            bool success = false;
            #region SafetyDisplayUpload
            UploadSafetyDisplayParameters();
            #endregion SafetyDisplayUpload
            // Collect mode is the online compare: it skips validation and safety prompts and only
            // gathers device data into the model.
            bool collectMode = OnlineCompareUseCase.Equals(currentUC, StringComparison.OrdinalIgnoreCase);
            if (!collectMode)
            {
                bool userCancelled;
                // Three outcomes: cancelled returns false; not valid means equal data, so it
                // reports that and returns true; valid continues to the upload.
                bool validOrNotPS3FdtDevice = ValidateRefresh(out userCancelled);
                if (!userCancelled && !validOrNotPS3FdtDevice)
                {
                    var systemDevice = systemDeviceBrick as SystemDeviceBrick;
                    if (systemDevice != null && (!systemDevice.IsPS3FDT()))
                    {
                        if (!(fdtIdentification.AsString().Contains(Unity)))
                        {
                            var msgConfig = new MsgConf(MsgIco.MSGICO_WARNING, MsgStyle.MSGSTYLE_CUSTOM, MsgBt.MSGBT_OK,
                                                        Properties.Resources.Message_Title_Refresh_Status);
                            List<string> messages = new List<string>() { Properties.Resources.Message_Refresh_Warn_EqualData };
                            functionManager.DisplayMessageDialogBox(msgConfig, messages);
                        }
                        else
                        {
                            kernel.ServicesManager.NotifyError(ErrorLevel.Error, Properties.Resources.Message_Refresh_Warn_EqualData);
                        }
                    }
                    // True is returned, but IsRefreshExecuted is false, so EndExecute performs no
                    // counter, IP or post-upload work.
                    IsRefreshExecuted = false;
                    return true;//Binaries are same, No need to call refresh
                }
                if (userCancelled)
                {
                    IsRefreshExecuted = false;
                    return false; //User cancelled refresh, No need to notify error, return directly
                }
            }

            // Called with total and current both 0 and a non-null title, so NotifyProgress takes
            // the current >= total branch and shows 100 with the title.
            NotifyProgress(OnlineCompareUseCase.Equals(currentUC) ? Properties.Resources.Message_Online_compare_in_progress : Properties.Resources.REFRESHING_DATA, 0, 0);
            // Reads the whole configuration package in one transfer. A null or empty result leaves
            // success false, and the previous decoded map is still used below.
            byte[] confPackageFileData = UploadConfPackageFile("User:/Drive/Conf/ConfPackage.cfg");
            DateTime stampTime = DateTime.Now;
            if (operateTimeStampAttribute != null)
            {
                // The local time is written in the current culture: day without a leading zero,
                // full month name, four-digit year, then a 12-hour clock with an AM/PM designator.
                operateTimeStampAttribute.ChangeFrom(this, stampTime.ToString("d MMMM yyyy hh:mm:ss tt"), true);
            }

            // The zip is unpacked first, and its Conf.pck is then split. Success needs at least
            // one decoded file.
            if (confPackageFileData != null && confPackageFileData.Length != 0)
            {
                UnZipTheConfPackageFile(confPackageFileData);
                DecodeThePckAndCompatibilityFiles();

                success = dictionaryOfFileNameAndData.Count != 0;
            }

            // The mapping needs both maps. The decoded map is null only if no package has ever
            // been decoded on this instance.
            if (dictionaryOfFileNamesAndTheirVersion != null &&
                dictionaryOfFileNameAndData != null)
            {
                #region Safety screen navigation attribute upload

                // The safety prompt runs only when the root device reports the safety module and
                // this is not an online compare.
                if (CheckIfSafetyModuleIsPresent() && !collectMode)
                {
                    _driveHasSafety = dictionaryOfFileNameAndData.ContainsKey(CfgSafetyConfigPath);
                    if (dictionaryOfFileNamesAndTheirVersion.ContainsKey(CfgSafetyConfigurationVar))
                    {
                        // The project's own safety configuration is read at Version1. Its first
                        // byte classifies how much safety data the project already holds.
                        byte[] sftyCfgData = deviceParameterModel.GetFileContent(CfgSafetyConfigurationVar, Version1);
                        if (sftyCfgData != null && sftyCfgData.Length > 0)
                        {
                            // Example: first byte 2 with a drive safety file present and OK chosen
                            // gives drive=true, dtm=true, overwrite=true.
                            switch (sftyCfgData[0])
                            {
                                case 0:
                                    _dtmHasSafety = false;
                                    break;
                                case 1:
                                case 2:
                                    //if either plc safety settings or sra safety parameters in PC is not
                                    //default, show screen that its values will overwrite software values.
                                    _dtmHasSafety = true;
                                    // The dialog result is used only when it is an object array
                                    // with exactly one element. Anything else leaves the overwrite
                                    // flags as they were.
                                    var result = functionManager.DisplayComplexDialogBoxNoBorder(SafetyLoadFromDeviceWarning);
                                    if (result is object[] && (result.Length == 1))
                                    {
                                        // The OK/non-OK handling is the same whether or not the
                                        // drive sent a safety file. A non-OK answer also stops the
                                        // safety files from being mapped below.
                                        if (_driveHasSafety)
                                        {
                                            if (!result[0].Equals(ModalResult.MrOk))
                                            {
                                                _overwriteSafety = false;
                                                continueWithSafetyTransfer = false;
                                            }
                                            else
                                            {
                                                _overwriteSafety = true;
                                            }
                                        }
                                        else
                                        {
                                            _driveHasSafety = false;
                                            if (!result[0].Equals(ModalResult.MrOk))
                                            {
                                                _overwriteSafety = false;
                                                continueWithSafetyTransfer = false;
                                            }
                                            else
                                            {
                                                _overwriteSafety = true;
                                            }
                                        }
                                    }

                                    break;
                                default:
                                    // Unknown first byte values clear all three flags.
                                    _driveHasSafety = _dtmHasSafety = _overwriteSafety = false;
                                    break;
                            }

                        }
                    }
                    // The flags are published even when the project has no safety configuration
                    // file, using whatever values they hold at this point.
                    SetSafetyScreenNavigationAttribute(_driveHasSafety, _dtmHasSafety, _overwriteSafety);
                }
                #endregion

                // Each decoded path is turned into a model configuration name and file name. A
                // path that matches no rule leaves modelFileName null and is skipped.
                foreach (KeyValuePair<string, byte[]> fileEntry in dictionaryOfFileNameAndData)
                {
                    string modelFileName = null;
                    string modelConfigurationName = null;
                    // Keys come from the packed names with the leading '/' trimmed, or from plain
                    // zip entry names for non-pck files.
                    string driveFilePath = fileEntry.Key;

                    //To get file name from driveFilePath for new cfg files //common for all !!
                    if (driveFilePath.Equals("PrdConfigPackCompat.cfg"))
                    {
                        // The compatibility file is a separate zip entry, not a pck member, so its
                        // key is the bare file name.
                        modelConfigurationName = "PrdConfigPackCompat";
                        modelFileName = "PrdConfigPackCompat";
                    }
                    else if (driveFilePath.Equals("Common/CfgBaseNotFactVar.cfg"))
                    {
                        modelConfigurationName = "CfgBaseNotFactVar";
                        modelFileName = "CfgBaseNotFactVar";
                    }
                    else
                    {
                        //CUSTOM   //OEM
                        string[] driveFileFolders = driveFilePath.Split('/');
                        // Only three-segment paths qualify, with Custom or OEM first and a middle
                        // folder containing Conf.
                        if ((driveFileFolders[0].Equals("Custom") || driveFileFolders[0].Equals("OEM"))
                                    && driveFileFolders[1].Contains("Conf") && driveFileFolders.Length == 3)
                        {
                            // Example: OEM/UserConf/Table.cfg gives configuration OEM/UserConf and
                            // file Table. Text after the first '.' of the last segment is dropped.
                            modelConfigurationName = driveFileFolders[0] + "/" + driveFileFolders[1];
                            modelFileName = driveFileFolders[2].Split('.')[0];
                        }
                        //for EthernetEmbedded
                        else if (driveFileFolders[0].Equals("Modules"))
                        {
                            // Segment indexes: [0] Modules, [2] slot, [3] ADV, [4] sub-folder, [5]
                            // file name. Slot 1 files are the embedded Ethernet ones; slot A with
                            // UAP0 are the option card ones.
                            if (driveFileFolders.Length >= 6 && "1".Equals(driveFileFolders[2])
                                && "ADV".Equals(driveFileFolders[3]) && "Config.eth".Equals(driveFileFolders[5]))
                            {
                                modelFileName = modelConfigurationName = "EthernetEmbV2";
                            }
                            else if (driveFileFolders.Length >= 6 && "1".Equals(driveFileFolders[2])
                                && "ADV".Equals(driveFileFolders[3]) && "Config.sig".Equals(driveFileFolders[5]))
                            {
                                // BitConverter.ToString renders the bytes as uppercase hex pairs
                                // joined by '-'; for example, bytes 0A and 1B give 0A-1B.
                                ethernetSignature = BitConverter.ToString(fileEntry.Value);

                            }
                            //ADVANCED OPTION                                     
                            else if (driveFileFolders.Length >= 6 && "A".Equals(driveFileFolders[2])
                                && "ADV".Equals(driveFileFolders[3]) && "UAP0".Equals(driveFileFolders[4]) && "Config.sig".Equals(driveFileFolders[5]))
                            {
                                optEthernetSignature = BitConverter.ToString(fileEntry.Value);

                            }
                            else if (driveFileFolders.Length >= 6 && "A".Equals(driveFileFolders[2]) &&
                                "ADV".Equals(driveFileFolders[3]) && "Config.eth".Equals(driveFileFolders[5]))
                            {
                                modelFileName = modelConfigurationName = "ComOption";
                            }
                            // Checked after the Ethernet rules for the same Modules path. A safety
                            // match overwrites any name set above.
                            if (continueWithSafetyTransfer && CheckIfSafetyModuleIsPresent())
                            {
                                if (driveFileFolders.Length >= 5 && "C".Equals(driveFileFolders[2]) &&
                                    "SFTY".Equals(driveFileFolders[3]) && "SftyCstm.cfg".Equals(driveFileFolders[4]))
                                {
                                    modelFileName = modelConfigurationName = "CfgSafetyCustomVar";
                                }
                                if (driveFileFolders.Length >= 5 && "C".Equals(driveFileFolders[2]) &&
                                    "SFTY".Equals(driveFileFolders[3]) && "SftyConfig.cfg".Equals(driveFileFolders[4]))
                                {
                                    modelFileName = modelConfigurationName = "CfgSafetyConfigurationVar";
                                }
                            }
                        }
                        //for Drive Security Policy
                        else if (driveFileFolders.Length >= 5 && driveFileFolders[0].Equals("Security")
                            && driveFileFolders[1].Equals("1") && driveFileFolders[2].Equals("ADV"))
                        {
                            // Security policy for the embedded port: Security/1/ADV with at least
                            // five segments.
                            modelFileName = modelConfigurationName = "SecurityPolicyFileEncoder";
                        }
                        //for Availability of Option card when Profinet is in native mode (Profinet is inbuilt) but option module is IL
                        else if (driveFileFolders.Length >= 5 && driveFileFolders[0].Equals("Security")
                            && driveFileFolders[1].Equals("A") && driveFileFolders[2].Equals("ADV") && driveFileFolders[3].Equals("UAP0"))
                        {
                            // Option-card security files are skipped entirely unless the root
                            // device flags CAL support.
                            if (!IsOptionModuleSupportsCAL())
                            {
                                continue;
                            }
                            modelFileName = modelConfigurationName = "SecurityPolicyFileEncoderAdvEthOption";
                        }
                        //for Profinet Option Module - for both profinet x1 ,x2
                        else if (driveFileFolders.Length >= 5 && driveFileFolders[0].Equals("Security"))
                        {
                            // Profinet security files, under either PNT or PNT2 in the third
                            // segment. They are mapped only under slot C or A.
                            if (("PNT".Equals(driveFileFolders[2]) || "PNT2".Equals(driveFileFolders[2])))
                            {
                                ProfinetCompatibilityHandler profinetCompatibility = new ProfinetCompatibilityHandler(systemDeviceBrick);
                                if (!IsOptionModuleSupportsCAL())
                                {
                                    continue;
                                }
                                if ("C".Equals(driveFileFolders[1]) || "A".Equals(driveFileFolders[1]))
                                {
                                    // Picks the V2 encoder when the compatibility handler reports
                                    // a V2 board in use, and the older encoder otherwise.
                                    if (profinetCompatibility?.IsProfinetV2BoardUsed() == true)
                                    {
                                        modelFileName = modelConfigurationName = "SecurityPolicyFileEncoderForProfinetV2";
                                    }
                                    else
                                    {
                                        modelFileName = modelConfigurationName = "SecurityPolicyFileEncoderForProfinet";
                                    }
                                }
                            }
                        }
                    }
                    // Files whose model name the model does not list in its version map are
                    // silently left out.
                    if (modelFileName != null && dictionaryOfFileNamesAndTheirVersion.ContainsKey(modelFileName))
                    {
                        deviceParameterModel.SetFileContent(modelFileName, dictionaryOfFileNamesAndTheirVersion[modelFileName],
                                                             fileEntry.Value, modelConfigurationName, currentUC);
                    }
                }
            }

            #region NotControlInterfacePlus
            // The success message is shown only for a plain refresh with an empty use case, and
            // never on a PS3 FDT system.
            if (success)
            {
                var systemDevice = systemDeviceBrick as SystemDeviceBrick;
                if (systemDevice != null && (!systemDevice.IsPS3FDT()))
                {
                    if (string.IsNullOrEmpty(currentUC))
                    {
                        if (!(fdtIdentification.AsString().Contains(Unity)))
                        {
                            var msgConfig = new MsgConf(MsgIco.MSGICO_INFORMATION, MsgStyle.MSGSTYLE_CUSTOM, MsgBt.MSGBT_OK,
                                                        Properties.Resources.Message_Title_Refresh_Status);
                            List<string> messages = new List<string>() { Properties.Resources.MESSAGE_REFRESH_SUCCESSFULL };
                            functionManager.DisplayMessageDialogBox(msgConfig, messages);
                        }
                        else
                        {
                            kernel.ServicesManager.NotifyError(ErrorLevel.Information, Properties.Resources.MESSAGE_REFRESH_SUCCESSFULL);
                        }
                    }
                }
            }
            #endregion
            if (success)
            {
                // Refreshes the device name in the environment model only after a successful
                // decode.
                _deviceNameDataHandler?.UpdateDeviceNameToEnvModel("");
            }
            return success;
        }
        /// <summary>
        /// SetSafetyScreenNavigationAttribute
        /// </summary>
        /// <returns></returns>
        private void SetSafetyScreenNavigationAttribute(bool driveSafetyPresent, bool dtmSafetyPresent, bool showOverwrite)
        {
            // The bits go in index order: drive, DTM, overwrite. GetIntFromBitArray treats the
            // first as the most significant.
            BitArray bits = new BitArray(new[] { driveSafetyPresent, dtmSafetyPresent, showOverwrite });
            int value = GetIntFromBitArray(bits);
            IAttribute safetyNavigationAttribute = systemDeviceBrick.ExtraDataParametersManager.GetElement(SafetyScreenNavigationAttributePath) as IAttribute;
            safetyNavigationAttribute?.ChangeFrom(this, value);
        }
        /// <summary>
        /// GetIntFromBitArray
        /// </summary>
        /// <returns></returns>
        private int GetIntFromBitArray(BitArray bitArray)
        {
            // Builds a string of 0/1 digits, parses it as a decimal number, then reads it back
            // digit by digit in base 2. Example: true,false,true gives "101", which yields 1*1 +
            // 0*2 + 1*4 = 5. "011" parses to 11, which yields 3.
            int value = 0;
            int powerOfX = 1;//required power of base 2
            StringBuilder binaryBit = new StringBuilder();
            for (int i = 0; i < bitArray.Length; i++)
            {
                binaryBit.Append(Convert.ToInt16(bitArray[i]));//producing  binary somethgin like 101
            }
            // With three input bits the decimal number is at most 111, so int.Parse cannot
            // overflow here.
            int binaryValue = int.Parse(binaryBit.ToString());
            while (binaryValue > 0)
            {
                int lastDigit = binaryValue % 10;
                value += lastDigit * powerOfX;
                binaryValue /= 10;
                powerOfX *= 2;
            }
            return value;
        }
        /// <summary>
        /// CheckIfSafetyModuleIsPresent().
        /// </summary>
        private bool CheckIfSafetyModuleIsPresent()
        {
            // True only when the O3CT attribute exists and its string equals CMO_SFTY exactly.
            IAttribute attribute = systemDeviceBrick.ParametersManager.GetAttribute(O3CTParamterPath);
            if (attribute != null && attribute.AsString().Equals(CMO_SFTY))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Decodes the PCK and compatibility file
        /// </summary>
        private void DecodeThePckAndCompatibilityFiles()
        {
            // The map is replaced even when nothing is decoded, so a failed upload ends with an
            // empty map and success false.
            dictionaryOfFileNameAndData = new Dictionary<string, byte[]>();

            // Decoding runs only when the zip held exactly three distinctly named files; any other
            // count leaves the map empty.
            if (dictionaryOfUploadedFilesAndData != null && dictionaryOfUploadedFilesAndData.Count == 3)
            {
                foreach (KeyValuePair<string, byte[]> uploadedFileEntry in dictionaryOfUploadedFilesAndData)
                {
                    if (uploadedFileEntry.Key.Equals(PckFileName))
                    {
                        byte[] pckContent = uploadedFileEntry.Value;
                        int offset = 0;
                        while (offset < pckContent.Length)
                        {
                            // Each pck record is: one length byte, that many ASCII name bytes, a
                            // four-byte length, then the content. A record truncated at any point
                            // ends the loop, and earlier records are kept.
                            byte directoryNameLength = pckContent[offset];
                            ++offset;
                            if (pckContent.Length - offset < directoryNameLength)
                            {
                                break;
                            }
                            byte[] directoryBytes = new byte[directoryNameLength];
                            Array.Copy(pckContent, offset, directoryBytes, 0, directoryBytes.Length);
                            string directoryName = ASCIIEncoding.ASCII.GetString(directoryBytes);
                            offset += directoryNameLength;

                            byte[] filelengthBytes = new byte[4];
                            if (pckContent.Length - offset < filelengthBytes.Length)
                            {
                                break;
                            }
                            Array.Copy(pckContent, offset, filelengthBytes, 0, filelengthBytes.Length);
                            // The length bytes are reversed before BitConverter, so on a
                            // little-endian host the field is read most significant byte first;
                            // for example, 00 00 01 2C gives 300.
                            Array.Reverse(filelengthBytes);
                            uint filelength = BitConverter.ToUInt32(filelengthBytes, 0);
                            offset += filelengthBytes.Length;

                            // The length is compared as unsigned against the bytes remaining, so a
                            // length larger than the buffer stops decoding instead of allocating.
                            if (filelength > (uint)(pckContent.Length - offset))
                            {
                                break;
                            }
                            byte[] filecontent = new byte[filelength];
                            Array.Copy(pckContent, offset, filecontent, 0, filecontent.Length);
                            offset += filecontent.Length;

                            // Trailing NUL padding and the leading '/' are removed, so
                            // /Modules/Conf/C/SFTY/SftyConfig.cfg matches CfgSafetyConfigPath.
                            directoryName = directoryName.Trim('\0');
                            directoryName = directoryName.TrimStart('/');
                            // The first record with a given name wins; later duplicates are
                            // dropped.
                            if (!dictionaryOfFileNameAndData.ContainsKey(directoryName))
                            {
                                dictionaryOfFileNameAndData.Add(directoryName, filecontent);
                            }
                        }
                    }
                    else
                    {
                        // Non-pck zip entries, such as the compatibility file, are added under
                        // their bare names.
                        if (!dictionaryOfFileNameAndData.ContainsKey(uploadedFileEntry.Key))
                        {
                            dictionaryOfFileNameAndData.Add(uploadedFileEntry.Key, uploadedFileEntry.Value);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Upload conf package file from the drive
        /// </summary>
        /// <returns></returns>
        private byte[] UploadConfPackageFile(string filePath)
        {
            // Returns the file bytes on success, or null on timeout or failure. A failure with a
            // status text shows that text in a dialog box. It is used for the package and for
            // single Ethernet files.
            byte[] confPackagefileData = null;
            bool ok = false;
            string status = null;
            bool timeoutStatus = false;
            object[] results = null;
            FileTransferArgs fileTransferArgs = new FileTransferArgs()
            {
                FileOpenMode = ModeToOpenFileInDevice,
                FilePath = filePath,
                OperationAborted = false,
            };

            #region Modal Dialog Box when the time-out occurs during the initial refresh
            // When the protocol manager is already in timeout, no transfer is attempted, and only
            // the timeout dialog is raised.
            if (!protocolsManager.IsInTimeout())
            {
                results = protocolsManager.ExecuteCommunicationService("UploadFile", fileTransferArgs);
            }
            else
            {
                timeoutStatus = true;
            }

            // Expected layout: [0] ok flag, parsed from its string form; [1] file bytes; [2]
            // status text when not ok.
            if (results != null && results.Length > 2)
            {
                bool.TryParse(results[0].ToString(), out ok);
                if (ok)
                {
                    confPackagefileData = results[1] as byte[];
                }
                else
                {
                    status = results[2] as string;
                }
            }

            // The timeout dialog runs on a separate thread, so this method returns without waiting
            // for it.
            if (protocolsManager.IsInTimeout() | timeoutStatus)
            {
                Thread newThread = new Thread(new ThreadStart(DisplayModalDialogBox));
                newThread.Start();
            }
            #endregion Modal Dialog Box when the time-out occurs during the initial refresh

            if (!ok && !string.IsNullOrEmpty(status))
            {
                Trace.WriteLine("FMP: UploadConfPackageFile status : " + status);
                var msgConfig = new MsgConf(MsgIco.MSGICO_INFORMATION, MsgStyle.MSGSTYLE_CUSTOM, MsgBt.MSGBT_OK,
                                            Properties.Resources.Message_Title_Refresh_Status);
                List<string> messages = new List<string>() { status };
                ((DeviceBrick)deviceBrick).functionManager.DisplayMessageDialogBox(msgConfig, messages);
            }
            return confPackagefileData;
        }
        /// <summary>
        /// Unzips the conf package file.
        /// </summary>
        /// <param name="confPackageFileData">The configuration package file data.</param>
        private void UnZipTheConfPackageFile(byte[] confPackageFileData)
        {
            // Rebuilds the uploaded-files map from the zip stream entry by entry, skipping folder
            // entries.
            using (ZipInputStream zipStream = new ZipInputStream(new MemoryStream(confPackageFileData)))
            {
                dictionaryOfUploadedFilesAndData = new Dictionary<string, byte[]>();
                ZipEntry entry;

                while ((entry = zipStream.GetNextEntry()) != null)
                {
                    if (!entry.IsDirectory && entry.FileName != null)
                    {
                        // Only the part after the last '/' is kept; for example,
                        // Drive/Conf/Conf.pck becomes Conf.pck.
                        int index = entry.FileName.LastIndexOf(ForwardSlash, StringComparison.Ordinal);
                        string fileNameWithoutPath = entry.FileName;
                        if (index != -1)
                        {
                            index++;//To avoid '/' char
                            fileNameWithoutPath = entry.FileName.Substring(index, (entry.FileName.Length - index));
                        }
                        try
                        {
                            if (!dictionaryOfUploadedFilesAndData.ContainsKey(fileNameWithoutPath))
                            {
                                var data = new byte[entry.UncompressedSize];
                                // The loop reads until the buffer is full or a Read returns 0.
                                // count starts at 1 only so that the first pass is entered.
                                for (int read = 0, count = 1; read < data.Length && count > 0; read += count)
                                {
                                    count = zipStream.Read(data, read, data.Length - read);
                                }
                                dictionaryOfUploadedFilesAndData.Add(fileNameWithoutPath, data);
                            }
                        }
                        catch (Exception)
                        {
                            // An exception while reading ends unzipping, keeping the entries read
                            // so far. The decode then usually sees a count other than three.
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// End Execute of refresh service.
        /// </summary>
        public override void EndExecute()
        {
            // Exceptions in the body are swallowed, and base.EndExecute always runs in finally.
            try
            {
                string isConfigurationModifiedString = "1";
                if (_OpalParametersManagerPort != null)
                {
                    //TASK that was required for the feature of Online compare   
                    _OpalParametersManagerPort.EnableConsistency();
                }
                bool isSignatureEqual = false;

                // The drive signature is re-read only after a successful refresh. Equality means
                // the refresh left the drive's signature unchanged.
                if (refreshSuccessed)
                {
                    driveSignatureAfter = DeviceConfigStateCounterUtility.GetSignatureFromDrive(deviceBrick);
                    if (driveSignatureAfter.Equals(driveSignatureBefore))
                    {
                        isSignatureEqual = true;
                    }
                }

                // Both flags are needed: a validation shortcut sets refreshSuccessed true but
                // IsRefreshExecuted false.
                if (IsRefreshExecuted && refreshSuccessed)
                {
                    // The exact-case OnlineCompare use case only applies drive values to the
                    // parameters group, and skips counters, IP checks and persistence.
                    if (OnlineCompareUseCase.Equals(currentUC))
                    {
                        ReadParamsUtility paramConfig = new ReadParamsUtility();
                        paramConfig.PostUpload(deviceBrick, PARAMETER_VALUES_TO_UPDATE_FROM_DRIVE_GROUP, OnlineCompareUseCase);
                    }
                    else if (deviceBrick != null)
                    {
                        // Counters and signatures are updated for a load-from-device only when the
                        // drive signature did not change during the refresh.
                        if (isSignatureEqual)
                        {
                            IConfiguration ramConfiguration = deviceParameterModel?.GetConfiguration(RAM_CONF);
                            IExtendedAttribute o1CTVersion = ramConfiguration?.GetParameter(O1CT_PRM)?.GetAttribute(P_VALUE);
                            bool configmodified = DeviceConfigStateCounterUtility.UpdateDeviceConfigCounters(deviceBrick,
                                                        DeviceConfigStateCounterUtility.StateOperation.LoadFromDevice);
                            // The embedded Ethernet signature counts only when the Ethernet type
                            // is Embeded. The option signature counts only when O1CT is ADV,
                            // compared ignoring case.
                            if (ethernetTypeAtt != null && ethernetTypeAtt.AsString().Equals(Embeded))
                            {
                                configmodified |= DeviceConfigStateCounterUtility.UpdateEthernetSignature(this.configStateParam, ethernetSignature, DeviceConfigStateCounterUtility.StateOperation.LoadFromDevice);
                            }
                            if (o1CTVersion != null && string.Equals(o1CTVersion.AsString(), ADV_ECO, StringComparison.OrdinalIgnoreCase))
                            {
                                configmodified |= DeviceConfigStateCounterUtility.UpdateOptionEthernetSignature(this.configStateParam, optEthernetSignature, DeviceConfigStateCounterUtility.StateOperation.LoadFromDevice);
                            }
                            // The change event is raised once, after all counter updates, if any
                            // of them reported a change.
                            if (configmodified) //Xml Event
                            {
                                kernel.ServicesManager.NotifyEvent(OpalParameterChangedEvent, OpalParameterChangedContent);
                            }
                        }
                        // Set on every executed, successful normal refresh, even when the
                        // signatures differ.
                        if (_uploadDoneOnceAttribute != null)
                        {
                            _uploadDoneOnceAttribute.ChangeFrom(this, true, true);
                        }
                        ReadParamsUtility paramConfig = new ReadParamsUtility();
                        paramConfig.PostUpload(deviceBrick, PARAMETER_VALUES_TO_UPDATE_FROM_DRIVE_GROUP, string.Empty);
                        // DPAC parameters are post-processed only with an option card and only
                        // when the model defines that group.
                        if (communicationCardExists)
                        {
                            if (deviceParameterModel?.GetGroup(DpacSupportedParameters) != null)
                            {
                                paramConfig.PostUpload(deviceBrick, DpacSupportedParameters, string.Empty);
                            }
                        }
                        // Compares project and device IP settings, warns on a difference, then
                        // writes the device values into the model.
                        CheckIPRelatedInfoAfterUpload();
                        IConfiguration configStateConfiguration = deviceParameterModel?.GetConfiguration(DEVICE_CONFIG_STATE_MANAGEMENT_CONF);
                        var deviceConfigStateparam = configStateConfiguration?.GetParameter(DEVICE_CONFIG_STATE_PRM) as DeviceConfigStateParameters;
                        // isConfigurationModifiedString stays "1" when the state parameter is
                        // missing, which blocks the custom configuration copy below.
                        if (deviceConfigStateparam != null)
                        {
                            isConfigurationModifiedString = deviceConfigStateparam.MultiConfState.ToString();
                        }
                        IConfiguration ramConf2 = deviceParameterModel?.GetConfiguration(RAM_CONF);
                        if (ramConf2 != null)
                        {
                            IParameter cnfsPrm = ramConf2.GetParameter(CNFS_PRM);
                            if (cnfsPrm != null)
                            {
                                IAttribute beforeAttribute = cnfsPrm.GetAttribute(P_VALUE);
                                if (cnfsValueBeforeExecute != null && beforeAttribute != null)
                                {
                                    string cnfsValue1 = cnfsValueBeforeExecute.AsString();
                                    string cnfsValue2 = beforeAttribute.AsString();
                                    // The copy runs only when CNFS is non-empty, unchanged across
                                    // the refresh, neither CNF0 nor NO (ignoring case), and the
                                    // multi-configuration state is not "1".
                                    if (!string.IsNullOrEmpty(cnfsValue1) &&
                                        !string.IsNullOrEmpty(cnfsValue2) &&
                                        (cnfsValue1 == cnfsValue2) &&
                                        (!cnfsValue2.Equals(DRIVE_CNF0, StringComparison.InvariantCultureIgnoreCase)) &&
                                        (!cnfsValue2.Equals(NO, StringComparison.InvariantCultureIgnoreCase)) &&
                                        (isConfigurationModifiedString != STRING_1))
                                    {
                                        // Example: CNFS equal to CNF2 gives CusConf2Value, which
                                        // is passed with the Value attribute name and the RAM
                                        // configuration to CopyConfiguration.
                                        string cusConfWithValue = GetCusConfigurationValue(cnfsValue2);
                                        if (!string.IsNullOrEmpty(cusConfWithValue))
                                        {
                                            _OpalParametersManagerPort?.CopyConfiguration(cusConfWithValue, P_VALUE, ramConf2, ramConf2);
                                        }
                                    }
                                }
                            }
                        }
                        // Asks the root device's parameters manager service to persist with the
                        // signature-update flag set.
                        if (systemDeviceBrick != null && systemDeviceBrick.SynchronousServiceExists(ParametersManagerServicesCallName))
                        {
                            object[] args = { PMServicesType.Persist, UpdateSignatureFlag, true };
                            systemDeviceBrick.ExecuteSynchronousDeviceService(ParametersManagerServicesCallName, args);
                        }
                    }
                }
                // The status bar is cleared on every run, including failed or shortcut refreshes,
                // as long as no earlier step threw.
                if (currentOperationLabelAttribute != null)
                {
                    currentOperationLabelAttribute.ChangeFromString(this, string.Empty);
                }
                if (progressBarValueAttribute != null)
                {
                    progressBarValueAttribute.ChangeFromString(this, "0");
                }
                // Setting the rolling mode as false for the vertical direction in the progress bar of communication mode.
                if (progressBarRollingModeAttr != null)
                {
                    progressBarRollingModeAttr.ChangeFrom(this, false);
                }
            }
            #region catch
            catch (Exception)
            {

            }
            #endregion
            finally
            {
                base.EndExecute();
            }
        }

        /// <summary>
        /// Maps CNF0 to CNF3 to the matching CusConfNValue name. Any other value gives an empty
        /// string, which the caller treats as "no copy".
        /// </summary>
        private string GetCusConfigurationValue(string cnfsValue)
        {
            string cnfsConfigPrm = string.Empty;
            string cnfs0 = "CusConf0Value";
            string cnfs1 = "CusConf1Value";
            string cnfs2 = "CusConf2Value";
            string cnfs3 = "CusConf3Value";
            switch (cnfsValue)
            {
                case "CNF0":
                    cnfsConfigPrm = cnfs0;
                    break;
                case "CNF1":
                    cnfsConfigPrm = cnfs1;
                    break;
                case "CNF2":
                    cnfsConfigPrm = cnfs2;
                    break;
                case "CNF3":
                    cnfsConfigPrm = cnfs3;
                    break;
            }
            return cnfsConfigPrm;
        }

        /// <summary>
        /// Returns null when the device does not offer the unlock service, which DoExecute reports
        /// as an unlock failure.
        /// </summary>
        protected object[] ProtectionUnlock(IDeviceBrick device, int currentAction)
        {
            object[] result = null;
            if (device.SynchronousServiceExists(ProtectionUnlockCallName))
            {
                result = device.ExecuteSynchronousDeviceService(ProtectionUnlockCallName, currentAction);
            }
            return result;
        }

        /// <summary>
        /// Modal Dialog Box for time-out while reading
        /// </summary>
        public void DisplayModalDialogBox()
        {
            // Shows the transfer-interruption screen on the first function manager the kernel
            // provides, and does nothing when there is none.
            IList<FuncMan> functionmanagerBrick = kernel.ElementsProvider.GetElements<FuncMan>();
            if (functionmanagerBrick.Count > 0)
            {
                functionmanagerBrick[0].DisplayComplexDialogBoxNoBorder(TransferInterruptionDangerScreen, null);
            }
        }
        /// <summary>
        /// ProtectionRelock
        /// </summary>
        /// <param name="device"></param>
        protected void ProtectionRelock(IDeviceBrick device, string userPassword)
        {
            // Does nothing when the device has no relock service.
            if (device.SynchronousServiceExists(ProtectionRelockCallName))
            {
                device.ExecuteSynchronousDeviceService(ProtectionRelockCallName, userPassword);
            }
        }

        /// <summary>
        /// A null title with both counts at 0 clears the label and sets the bar to 0. Otherwise the
        /// bar shows a whole percentage and the label shows the title.
        /// </summary>
        protected void NotifyProgress(string title, uint total, uint current)
        {

            if ((title == null) && (total == 0) && (current == 0))
            {
                if (currentOperationLabelAttribute != null)
                {
                    currentOperationLabelAttribute.ChangeFromString(this, string.Empty);
                }
                if (progressBarValueAttribute != null)
                {
                    progressBarValueAttribute.ChangeFromString(this, "0");
                }
                return;
            }

            ushort percentage = 0;
            // Counts where current reaches or passes total, including total 0, show 100. Example:
            // current 3 and total 8 give 300 / 8 = 37.
            if (current >= total)
            {
                percentage = 100;
            }
            else
            {
                percentage = (ushort)((current * 100) / total);
            }
            if (progressBarValueAttribute != null)
            {
                progressBarValueAttribute.ChangeFromString(this, percentage.ToString(CultureInfo.InvariantCulture));
            }
            if (currentOperationLabelAttribute != null)
            {
                currentOperationLabelAttribute.ChangeFromString(this, title);
            }
        }

        /// <summary>
        /// Only on a Control Interface Plus kernel does it record the project's IP settings before
        /// upload, embedded or option according to communicationCardExists, for comparison after
        /// upload.
        /// </summary>
        private void CheckIPRelatedInfoBeforeUpload()
        {
            IConfiguration ramConfiguration = deviceParameterModel?.GetConfiguration(RAM_CONF);
            if (ramConfiguration != null)
            {
                if (kernel.IsControlInterfacePlus && (!communicationCardExists))
                {
                    projectEthernetInfo = ReadParamsUtility.GetEmbeddedEthernetInfoFromProject(ramConfiguration);
                }
                else if (kernel.IsControlInterfacePlus && communicationCardExists)
                {
                    projectEthernetInfo = ReadParamsUtility.GetOptionEthernetInfoFromProject(ramConfiguration);
                }
            }
        }

        private void CheckIPRelatedInfoAfterUpload()
        {
            // Device IP info is read for the port matching the card flag, even when the kernel is
            // not Control Interface Plus.
            IAttribute refreshIpInfoAttrb = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(RefreshIpInfoPath);
            IConfiguration ramConfiguration = deviceParameterModel.GetConfiguration(RAM_CONF);
            if (!communicationCardExists)
            {
                deviceEthernetInfo = ReadParamsUtility.GetEmbeddedEthernetInfoFromDevice(deviceBrick, ramConfiguration);
            }
            else if (communicationCardExists)
            {
                deviceEthernetInfo = ReadParamsUtility.GetOptionEthernetInfoFromDevice(deviceBrick, ramConfiguration);
            }

            if (kernel != null && kernel.IsControlInterfacePlus)
            {
                if (!communicationCardExists)
                {
                    IAttribute projectIpInfoAttrib = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(ProjectIpInfoPath);
                    IAttribute deviceIpInfoAttrib = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(DeviceIpInfoPath);

                    // A difference is reported only when project info was captured before upload.
                    // Both values go into attributes as XML, then the warning dialog opens.
                    if (projectEthernetInfo != null && !projectEthernetInfo.Equals(deviceEthernetInfo))
                    {
                        AddObjectToString(projectIpInfoAttrib, deviceIpInfoAttrib, refreshIpInfoAttrb);
                        // The last dialog argument is true only when the FDT tool name contains
                        // Unity.
                        if (!(fdtIdentification.AsString().Contains(Unity)))
                        {
                            ((DeviceBrick)deviceBrick).functionManager.DisplayComplexDialogBox(UploadEthernetWarningDialog, new object[] { projectEthernetInfo, deviceEthernetInfo, true, false });
                        }
                        else
                        {
                            ((DeviceBrick)deviceBrick).functionManager.DisplayComplexDialogBox(UploadEthernetWarningDialog, new object[] { projectEthernetInfo, deviceEthernetInfo, true, true });
                        }
                    }
                }
                else if (communicationCardExists)
                {
                    IAttribute projectOptionEthernetInfo = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(ProjectOptionEthernetInfoPath);
                    IAttribute deviceOptionEthernetInfo = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(DeviceOptionEthernetInfoPath);

                    if (projectEthernetInfo != null && !projectEthernetInfo.Equals(deviceEthernetInfo))
                    {
                        AddObjectToString(projectOptionEthernetInfo, deviceOptionEthernetInfo, refreshIpInfoAttrb);
                        if (!(fdtIdentification.AsString().Contains(Unity)))
                        {
                            ((DeviceBrick)deviceBrick).functionManager.DisplayComplexDialogBox(UploadEthernetWarningDialog, new object[] { projectEthernetInfo, deviceEthernetInfo, true, false });
                        }
                        else
                        {
                            ((DeviceBrick)deviceBrick).functionManager.DisplayComplexDialogBox(UploadEthernetWarningDialog, new object[] { projectEthernetInfo, deviceEthernetInfo, true, true });
                        }
                    }
                }
            }
            // The model's IP parameters receive the device values. Any exception here is ignored
            // so that EndExecute can continue.
            try
            {
                if (!communicationCardExists)
                {
                    UpdateIpInModel(deviceEthernetInfo);
                }
                else if (communicationCardExists)
                {
                    UpdateIpInModelOption(deviceEthernetInfo);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Writes the option card's address, mask and gateway bytes into IC11–IC14, IM11–IM14 and
        /// IG11–IG14 of the RAM configuration.
        /// </summary>
        private void UpdateIpInModelOption(EthernetInfo ethernetInfo)
        {
            if (deviceParameterModel != null)
            {
                IConfiguration ramconfiguration = deviceParameterModel.GetConfiguration(RAM_CONF);
                IConfiguration config = ramconfiguration;
                // Writes happen only when the IM10 value, read as a short, is non-zero.
                if (ramconfiguration != null &&
                    ((short)((IAttribute)config.GetParameter(IM10_PARAMETER).GetAttribute(P_VALUE)).AsObject() != 0))
                {

                    // All three strings must be present. Each one is then parsed on its own, and
                    // one that fails to parse leaves its four parameters unchanged.
                    if (ethernetInfo.IPAddess != null && ethernetInfo.SubnetMask != null && ethernetInfo.Gateway != null)
                    {
                        IPAddress ipAddress;
                        // An address a.b.c.d puts a, b, c and d into the first to fourth parameter
                        // of its group, in order.
                        if (IPAddress.TryParse(ethernetInfo.IPAddess, out ipAddress))
                        {
                            byte[] ipv4Bytes = ipAddress.GetAddressBytes();

                            IExtendedAttribute byte0 = config.GetParameter(IC11_PARAMETER).GetAttribute(P_VALUE);
                            IExtendedAttribute byte1 = config.GetParameter(IC12_PARAMETER).GetAttribute(P_VALUE);
                            IExtendedAttribute byte2 = config.GetParameter(IC13_PARAMETER).GetAttribute(P_VALUE);
                            IExtendedAttribute byte3 = config.GetParameter(IC14_PARAMETER).GetAttribute(P_VALUE);

                            byte0.ChangeFrom(this, ipv4Bytes[0], true);
                            byte1.ChangeFrom(this, ipv4Bytes[1], true);
                            byte2.ChangeFrom(this, ipv4Bytes[2], true);
                            byte3.ChangeFrom(this, ipv4Bytes[3], true);
                        }

                        IPAddress subnetAddress;
                        if (IPAddress.TryParse(ethernetInfo.SubnetMask, out subnetAddress))
                        {
                            byte[] ipv4Bytes = subnetAddress.GetAddressBytes();

                            IExtendedAttribute byte0 = config.GetParameter(IM11_PARAMETER).GetAttribute(P_VALUE);
                            IExtendedAttribute byte1 = config.GetParameter(IM12_PARAMETER).GetAttribute(P_VALUE);
                            IExtendedAttribute byte2 = config.GetParameter(IM13_PARAMETER).GetAttribute(P_VALUE);
                            IExtendedAttribute byte3 = config.GetParameter(IM14_PARAMETER).GetAttribute(P_VALUE);

                            byte0.ChangeFrom(this, ipv4Bytes[0], true);
                            byte1.ChangeFrom(this, ipv4Bytes[1], true);
                            byte2.ChangeFrom(this, ipv4Bytes[2], true);
                            byte3.ChangeFrom(this, ipv4Bytes[3], true);
                        }

                        IPAddress gatewayAddress;
                        if (IPAddress.TryParse(ethernetInfo.Gateway, out gatewayAddress))
                        {
                            byte[] ipv4Bytes = gatewayAddress.GetAddressBytes();

                            IExtendedAttribute byte0 = config.GetParameter(IG11_PARAMETER).GetAttribute(P_VALUE);
                            IExtendedAttribute byte1 = config.GetParameter(IG12_PARAMETER).GetAttribute(P_VALUE);
                            IExtendedAttribute byte2 = config.GetParameter(IG13_PARAMETER).GetAttribute(P_VALUE);
                            IExtendedAttribute byte3 = config.GetParameter(IG14_PARAMETER).GetAttribute(P_VALUE);

                            byte0.ChangeFrom(this, ipv4Bytes[0], true);
                            byte1.ChangeFrom(this, ipv4Bytes[1], true);
                            byte2.ChangeFrom(this, ipv4Bytes[2], true);
                            byte3.ChangeFrom(this, ipv4Bytes[3], true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the embedded port's address, mask and gateway into IC01–IC04, IM01–IM04 and
        /// IG01–IG04 when IM00 is non-zero. It uses the same per-field parsing as
        /// UpdateIpInModelOption.
        /// </summary>
        private void UpdateIpInModel(EthernetInfo ethernetInfo)
        {
            if (deviceParameterModel != null)
            {
                IConfiguration ramconfiguration = deviceParameterModel.GetConfiguration(RAM_CONF);
                IConfiguration config = ramconfiguration;
                if (ramconfiguration != null &&
                    ((short)((IAttribute)config.GetParameter(IM00_PARAMETER).GetAttribute(P_VALUE)).AsObject() != 0))
                {

                    if (ethernetInfo.IPAddess != null && ethernetInfo.SubnetMask != null && ethernetInfo.Gateway != null)
                    {
                        IPAddress ipAddress;
                        if (IPAddress.TryParse(ethernetInfo.IPAddess, out ipAddress))
                        {
                            byte[] ipv4Bytes = ipAddress.GetAddressBytes();

                            IExtendedAttribute byte0 = config.GetParameter(IC01_PARAMETER).GetAttribute(P_VALUE);
                            IExtendedAttribute byte1 = config.GetParameter(IC02_PARAMETER).GetAttribute(P_VALUE);
                            IExtendedAttribute byte2 = config.GetParameter(IC03_PARAMETER).GetAttribute(P_VALUE);
                            IExtendedAttribute byte3 = config.GetParameter(IC04_PARAMETER).GetAttribute(P_VALUE);

                            byte0.ChangeFrom(this, ipv4Bytes[0], true);
                            byte1.ChangeFrom(this, ipv4Bytes[1], true);
                            byte2.ChangeFrom(this, ipv4Bytes[2], true);
                            byte3.ChangeFrom(this, ipv4Bytes[3], true);
                        }

                        IPAddress subnetAddress;
                        if (IPAddress.TryParse(ethernetInfo.SubnetMask, out subnetAddress))
                        {
                            byte[] ipv4Bytes = subnetAddress.GetAddressBytes();

                            IExtendedAttribute byte0 = config.GetParameter(IM01_PARAMETER).GetAttribute(P_VALUE);
                            IExtendedAttribute byte1 = config.GetParameter(IM02_PARAMETER).GetAttribute(P_VALUE);
                            IExtendedAttribute byte2 = config.GetParameter(IM03_PARAMETER).GetAttribute(P_VALUE);
                            IExtendedAttribute byte3 = config.GetParameter(IM04_PARAMETER).GetAttribute(P_VALUE);

                            byte0.ChangeFrom(this, ipv4Bytes[0], true);
                            byte1.ChangeFrom(this, ipv4Bytes[1], true);
                            byte2.ChangeFrom(this, ipv4Bytes[2], true);
                            byte3.ChangeFrom(this, ipv4Bytes[3], true);
                        }

                        IPAddress gatewayAddress;
                        if (IPAddress.TryParse(ethernetInfo.Gateway, out gatewayAddress))
                        {
                            byte[] ipv4Bytes = gatewayAddress.GetAddressBytes();

                            IExtendedAttribute byte0 = config.GetParameter(IG01_PARAMETER).GetAttribute(P_VALUE);
                            IExtendedAttribute byte1 = config.GetParameter(IG02_PARAMETER).GetAttribute(P_VALUE);
                            IExtendedAttribute byte2 = config.GetParameter(IG03_PARAMETER).GetAttribute(P_VALUE);
                            IExtendedAttribute byte3 = config.GetParameter(IG04_PARAMETER).GetAttribute(P_VALUE);

                            byte0.ChangeFrom(this, ipv4Bytes[0], true);
                            byte1.ChangeFrom(this, ipv4Bytes[1], true);
                            byte2.ChangeFrom(this, ipv4Bytes[2], true);
                            byte3.ChangeFrom(this, ipv4Bytes[3], true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Serializes the project and device EthernetInfo objects to XML text in the two
        /// attributes, then toggles the refresh flag. Nothing is written unless both attributes and
        /// the project info exist, and errors are ignored.
        /// </summary>
        private void AddObjectToString(IAttribute projectIpInfoAttrib, IAttribute deviceIpInfoAttrib, IAttribute refreshIpInfoAttrb)
        {
            try
            {
                if (projectIpInfoAttrib != null && deviceIpInfoAttrib != null && projectEthernetInfo != null)
                {
                    StringBuilder sb = new StringBuilder();
                    using (StringWriter sw = new StringWriter(sb))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(EthernetInfo));
                        serializer.Serialize(sw, projectEthernetInfo);
                    }
                    projectIpInfoAttrib.ChangeFrom(this, sb.ToString(), true);
                    sb = new StringBuilder();
                    using (StringWriter sw = new StringWriter(sb))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(EthernetInfo));
                        serializer.Serialize(sw, deviceEthernetInfo);
                    }
                    deviceIpInfoAttrib.ChangeFrom(this, sb.ToString(), true);
                    if (refreshIpInfoAttrb != null)
                    {
                        // The stored boolean is inverted rather than set, so each difference
                        // produces a value change that listeners can observe.
                        refreshIpInfoAttrb.ChangeFrom(this, !refreshIpInfoAttrb.AsBoolean(), true);
                    }
                }
            }
            catch (Exception)
            { }

        }
        /// <summary>
        /// Returns false without asking when nothing changed or the parameters manager service is
        /// not registered. Otherwise it returns the user's confirmation from the first result
        /// element.
        /// </summary>
        private bool ValidateModification(TypeOfDatasetChange typeOfDatasetChange)
        {
            bool success = false;

            if (typeOfDatasetChange != TypeOfDatasetChange.NoChange)
            {
                const string parammanager = "ParametersManagerServices";
                if (kernel.ServicesManager.SynchronousServiceRegistered(parammanager))
                {
                    object[] results = kernel.ServicesManager.ExecuteInternalService(parammanager,
                                                                                  PMServicesType.DisplayUpdateConfirmation, typeOfDatasetChange);
                    if (results != null && results.Length > 0 && results[0] is bool)
                    {
                        success = (bool)results[0];
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// True means the refresh should run. False with userCancelled false means the data is
        /// equal and the refresh is skipped. userCancelled true means the user rejected the change.
        /// </summary>
        private bool ValidateRefresh(out bool userCancelled)
        {
            userCancelled = false;
            bool success = false;
            // Validation dialogs run only when the DTM is not marked SYNC. A SYNC state returns
            // false, which is treated as equal data.
            if (!SynchronizationValue.Equals(dtmSynchonized.AsString()))
            {
                if (kernel != null && kernel.IsControlInterfacePlus && (!communicationCardExists))
                {
                    // Only the embedded Ethernet file is uploaded and compared with the project.
                    // An upload failure returns true, so the full refresh still runs.
                    byte[] configFile = UploadConfPackageFile(EthernetEmbeddedFilePath);
                    string typeOfEthernet = null;
                    IParameter param = deviceParameterModel.GetConfiguration("EtherNetFileRelatedParameters").GetParameter(Ethernet_EmbeddedEncoderFile);
                    if (param != null)
                    {
                        typeOfEthernet = param.GetAttribute(P_VALUE).AsString();
                    }
                    if (configFile == null)
                    {
                        return true;
                    }
                    TypeOfDatasetChange typeOfChange = deviceParameterModel.ValidateFileContent(typeOfEthernet, Version1, configFile, string.Empty);
                    // A detected change needs user confirmation. Declining sets userCancelled, and
                    // accepting makes the result true.
                    userCancelled = typeOfChange != TypeOfDatasetChange.NoChange && !ValidateModification(typeOfChange);
                    success = !userCancelled && typeOfChange != TypeOfDatasetChange.NoChange;
                }
                else if (kernel != null && kernel.IsControlInterfacePlus && communicationCardExists)
                {
                    // For an option card the default is NoChange. Missing file info or a failed
                    // upload therefore counts as equal data and skips the refresh.
                    TypeOfDatasetChange typeOfChange = TypeOfDatasetChange.NoChange;
                    var advEthernetFilesInfo = GetAdvEthernetFilesInfo();
                    if (advEthernetFilesInfo != null && advEthernetFilesInfo.Length >= 3)
                    {
                        var optionFilePath = advEthernetFilesInfo[0];
                        var optionFileName = advEthernetFilesInfo[1];
                        if (!string.IsNullOrEmpty(optionFilePath) && !string.IsNullOrEmpty(optionFileName))
                        {
                            var optionFileData = UploadConfPackageFile(optionFilePath);
                            if (optionFileData != null)
                            {
                                typeOfChange = deviceParameterModel.ValidateFileContent(optionFileName, Version1, optionFileData, string.Empty);
                            }
                        }
                    }
                    userCancelled = typeOfChange != TypeOfDatasetChange.NoChange && !ValidateModification(typeOfChange);
                    success = !userCancelled && typeOfChange != TypeOfDatasetChange.NoChange;
                }
                else
                {
                    // Kernels that are not Control Interface Plus always refresh once the DTM is
                    // not in SYNC.
                    return true;
                }
            }
            return success;
        }
        /// <summary>
        /// Returns three strings: the device path of the option Ethernet file, its model file name,
        /// and the signature file path. The two paths are prefixed with Proc:/Mod, so an empty path
        /// comes out as Proc:/Mod alone.
        /// </summary>
        private string[] GetAdvEthernetFilesInfo()
        {
            IConfiguration ethernetValidationConfig = deviceParameterModel.GetConfiguration("EtherNetFileRelatedParameters");
            string ethernetOptionPath = string.Empty;
            string optionEthernetFileName = string.Empty;
            string ethernetOptionSignatureFilePath = string.Empty;
            if (ethernetValidationConfig != null)
            {
                IParameter param1 = ethernetValidationConfig.GetParameter("Ethernet_Option_EncoderFile_Name");
                if (param1 != null)
                {
                    optionEthernetFileName = param1.GetAttribute(P_VALUE).AsString();
                }
                IParameter param2 = ethernetValidationConfig.GetParameter("Ethernet_Option_File_Path");
                if (param2 != null)
                {
                    ethernetOptionPath = param2.GetAttribute(P_VALUE).AsString();
                }

                string driveVGPValue = "";
                IAttribute driveVGP = systemDeviceBrick.ParametersManager.GetAttribute(FirmwareVersionPath);
                if (driveVGP != null)
                {
                    driveVGPValue = driveVGP.AsString();
                }
				// In downgraded communication, the firmware versions listed here clear all three
				// values, so ValidateRefresh finds no file and treats the data as equal. Other
				// versions use the fixed UAP0 paths with the ComOption name.
				if (DowngradedCom())
                {
                    if ((driveVGPValue.Equals("V1.1IEXX")) || (driveVGPValue.Equals("V1.2IEXX")) || (driveVGPValue.Equals("V1.3IEXX")) || (driveVGPValue.Equals("V1.4IEXX")) || (driveVGPValue.Equals("V1.5IEXX")) || (driveVGPValue.Equals("V1.6IEXX")) || (driveVGPValue.Equals("V1.7IEXX")) || (driveVGPValue.Equals("V1.8IEXX")) || (driveVGPValue.Equals("V1.9IEXX"))
                                    || (driveVGPValue.Equals("V2.1IEXX")) || (driveVGPValue.Equals("V2.1IEXX")) || (driveVGPValue.Equals("V2.2IEXX")) || (driveVGPValue.Equals("V2.3IEXX"))
                                   || (driveVGPValue.Equals("V3.1IEXX")) || (driveVGPValue.Equals("V3.2IEXX")) || (driveVGPValue.Equals("V3.3IEXX")) || (driveVGPValue.Equals("V3.4IEXX")) || (driveVGPValue.Equals("V3.5IEXX")))
                    {
                        ethernetOptionPath = string.Empty;
                        ethernetOptionSignatureFilePath = string.Empty;
                        optionEthernetFileName = string.Empty;
                    }
                    else
                    {
                        ethernetOptionPath = "/Conf/A/ADV/UAP0/Config.eth";
                        ethernetOptionSignatureFilePath = "/Conf/A/ADV/UAP0/Config.sig";
                        optionEthernetFileName = "ComOption";
                    }
                }
                else
                {
                    // Without downgraded communication, the path and name come from the model
                    // parameters, and only the signature path is fixed.
                    ethernetOptionSignatureFilePath = "/Conf/A/ADV/UAP0/Config.sig";
                }
            }
            return new[] { "Proc:/Mod" + ethernetOptionPath, optionEthernetFileName, "Proc:/Mod" + ethernetOptionSignatureFilePath};
        }

        /// <summary>
        /// False when the root device, its extra-data manager or the CAL attribute is missing;
        /// otherwise the attribute's boolean value.
        /// </summary>
        private bool IsOptionModuleSupportsCAL()
        {
            var extraDataParameterManager = systemDeviceBrick?.ExtraDataParametersManager;
            IAttribute isCalOptionCardSupportsCal = extraDataParameterManager?.GetAttribute(IsCalOptionCardSupportsCalPath);
            return isCalOptionCardSupportsCal != null && isCalOptionCardSupportsCal.AsBoolean();
        }

        /// <summary>
        /// DoExecute passes Upload as 1 to the unlock service.
        /// </summary>
        private enum CurrentAction
        {
            Upload = 1,
            Download = 2,
            Connect = 3,
            UnKnown = 4
        }
    }
}
