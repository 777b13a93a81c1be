/*
 * Imports a configuration package chosen by the user into the device parameter model and, when the
 * project is synchronized and the user agrees, also writes the package to the device.
 * ExecuteFunction drives the flow: it checks for pending edits, asks for a file, unzips it,
 * unpacks the inner Conf.pck container, compares compatibility words with the project, then maps
 * each unpacked entry to a model file id and stores it. The unzip and decode steps pass data
 * through instance dictionaries, so they must run in that order before the mapping loop. BeforeRun
 * must run first to load supported file versions and disable consistency, which AfterRun
 * re-enables. Storing to the device goes through BeforeDownload, a worker thread with a status
 * dialog, and AfterDownload.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using CommonDtmShared;
using CommonDtmShared.Common;
using CommonDtmShared.Protection;
using DD.FM;
using DD.FM.Architecture;
using RENLAVO.SysDev.Architecture;
using FMP.FileTransfert;
using GUILibraryInterfaces.DialogBox;
using Ionic.Zip;
using OpalDriveFunctionServices.Properties;
using ParametersManager.Architecture;
using ParametersManager.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using CommonParametersManager;
using KernelInterfaces.Architecture;
using KernelInterfaces.Techno;

namespace OpalDriveFunctionServices.ImportExport
{
    /// <summary>
    /// Imports a configuration package into the project and optionally stores it to the device
    /// </summary>
    public class ImportService: FunctionService
    {
        #region const attributes

        /// <summary>
        /// Id of function as defined in functions model file
        /// </summary>
        private const string myFunctionModelId = "ImportService";

        /// <summary>
        /// Passed as both identifiers to the FunctionService base constructor; its value matches
        /// myFunctionModelId.
        /// </summary>
        private const string serviceId = "ImportService";
        /// <summary>
        /// Function manager path for get FM service
        /// </summary>
        private const string functionManagerBrickPath = "#FunctionModule#FunctionModule.DD.UserFunctions";

        /// <summary>
        /// Passed as the last argument of every SetFileContent call in the import loop, tagging
        /// those writes as coming from a configuration file import.
        /// </summary>
        private const string ImportCFGFile = "ImportCFGFile";
        #endregion const attributes

        #region attributes

        /// <summary>
        /// For displaying  different dialogues based on 'serviceId'
        /// </summary>
        private readonly FunctionsManagerBrick functionManager;

        /// <summary>
        /// Assigned only when the owner is a DeviceBrick; the constructor and the transfer methods
        /// dereference it directly.
        /// </summary>
        private readonly DeviceBrick deviceBrick;

        /// <summary>
        /// Dictionary for uploaded files and data associated with them
        /// </summary>
        private Dictionary<string, byte[]> dictionaryOfUploadedFilesAndData;

        /// <summary>
        /// Dictionary for file names and their data
        /// </summary>
        private Dictionary<string, byte[]> dictionaryOfFileNameAndData;
        /// <summary>
        /// Dictionary to model files and it's version
        /// </summary>
        private Dictionary<string, string> dictionaryOfFileNamesAndTheirVersion;

        /// <summary>
        /// Parameters manager port of the device; when it is null, BeforeRun skips loading the
        /// model and AfterRun skips re-enabling consistency.
        /// </summary>
        private readonly IDtmParametersManagerPort _OpalParametersManagerPort;
        /// <summary>
        /// Device parameter model loaded in BeforeRun; it supplies file versions and the project
        /// compatibility file, and it receives the imported file contents.
        /// </summary>
        private IModel deviceParameterModel;

        private List<string> confCommonFiles;

        /// <summary>
        /// Written by the worker thread in ImportToDevice and read in DownloaToDevice only after
        /// Join, so the result message sees the final value.
        /// </summary>
        private bool downloadStatus;
        /// <summary>
        /// Created for each store operation and shared between the worker thread, which fills
        /// Status and ImportCompleted, and the status dialog that receives it.
        /// </summary>
        private ImportStatusData importStatusData;
        /// <summary>
        /// Set by BeforeDownload when it unlocked a locked device; AfterDownload reads this flag
        /// and the password below it to relock.
        /// </summary>
        private bool relockingOfDeviceRequired;
        private string userPassword;
        /// <summary>
        /// Protection options filled by ProtectionManager.ReadConfigurationInfo; their Dlr and Psst
        /// values decide in BeforeDownload whether storing is allowed.
        /// </summary>
        private ProtectionOptions transferRights;
        private ProtectionManager protectionManager;
        private DriveFunctionsUtility UtilityClass;
        /// <summary>
        /// Root device of the owner; its extra data parameters hold the Synchronized and IsEditing
        /// states read before and during the import.
        /// </summary>
        private IDeviceBrick systemDeviceBrick;
        #endregion attributes

        #region constructor

        /// <summary>
        /// ImportService Constructor
        /// </summary>
        /// <param name="serviceOwner">Service owner</param>
        public ImportService(IArchitectureElement serviceOwner)
            : base(serviceId, serviceId, serviceOwner)
        {
            DeviceBrick tempDeviceBrick = serviceOwner as DeviceBrick;

            if (tempDeviceBrick != null)
            {
                deviceBrick = tempDeviceBrick;
            }

            // The applicative state flags read later come from the root device's extra data
            // parameters, not from deviceBrick itself.
            systemDeviceBrick = ((IDeviceBrick)deviceBrick).GetRootDevice();

            // The cast yields null when the parameters manager does not implement
            // IDtmParametersManagerPort; BeforeRun and AfterRun then skip their model and
            // consistency steps.
            _OpalParametersManagerPort= deviceBrick.ParametersManager as IDtmParametersManagerPort;
            // Looked up by the domain id joined with the fixed path; it shows the dialogs of this
            // service, and most call sites tolerate it being null.
            functionManager = deviceBrick.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(
                deviceBrick.Kernel.DomainId + functionManagerBrickPath);

        }

        
 
        #endregion constructor

        /// <summary>
        /// This function is executed before this service is run. 
        /// It prepares the parameter model and the protection data.
        /// </summary>
        /// <param name="arguments">arguments for this function</param>
        /// <returns>true if all is ok, false otherwise</returns>
        public override bool BeforeRun(params object[] arguments)
        {
            // Helper used in the import loop to update the offline device state for Conf1 to Conf3
            // entries.
            UtilityClass = new DriveFunctionsUtility();
            confCommonFiles=new List<string>{ "CfgCommonNotFactVar.cfg",
                                                "CfgCommonPrm.cfg",
                                                "CfgParametersProtectionVar.cfg",
                                                "CfgHmiConfigurationsNameVar.cfg",
                                                "CfgBaseNotFactVar.cfg"};
            if (_OpalParametersManagerPort != null)
            {
                // The supported file list is loaded only on the first run and reused afterwards;
                // if the model is missing, the list stays null and ExecuteFunction skips both the
                // compatibility check and the file mapping.
                if (dictionaryOfFileNamesAndTheirVersion == null)
                {
                    deviceParameterModel = _OpalParametersManagerPort.GetModel("DeviceParameters");
                    if (deviceParameterModel != null)
                        dictionaryOfFileNamesAndTheirVersion = deviceParameterModel.GetSupportedFileDetails();    
                }

                // Consistency stays disabled for the whole run while files are written; AfterRun
                // re-enables it, so the two calls must stay paired.
                _OpalParametersManagerPort.DisableConsistency();    
            }
            
            // Protection objects are recreated on every run, so BeforeDownload always reads fresh
            // protection options.
            protectionManager = new ProtectionManager(deviceBrick);
            transferRights = new ProtectionOptions();
            return (base.BeforeRun(arguments));
        }

        /// <summary>
        /// Lets the user select a Confpackage file and imports it
        /// </summary>
        /// <returns>
        /// A <see cref="Boolean" />.
        /// </returns>
        protected override bool ExecuteFunction()
        {
            // Pending edits in configuration mode block the import; CheckForModfiedData has
            // already shown the message, so the method just ends with true.
            if (CheckForModfiedData())
                return true;

            FileDialogSettings fileDlgSettings = new FileDialogSettings(
                    "OpenFileDialog",
                    Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                    Resource.Confpackage_FileName,
                    Resource.Confpackage_Extension, false);

            // With no function manager the result is null and nothing is imported. Only status 1
            // in element 0 continues, and element 1 then carries the settings with the selected
            // path.
            object[] result = functionManager?.DisplayFileDialogBox(fileDlgSettings);
            if ((result != null) && (result.Length > 0) && (result[0] != null) && ((int)result[0] == 1))
            {
                // Asked after the file choice and before the file is read; a false answer from the
                // parameters manager service ends the import with nothing changed.
                if (!ValidateModification())
                {
                    return true;
                }

                FileDialogSettings fileDialogSettings = (FileDialogSettings) result[1];

                string selectedFileNameIncludingTheAbsolutePath = fileDialogSettings.SelectedFile;

                FileInfo fileInfo = new FileInfo(selectedFileNameIncludingTheAbsolutePath);

                // The package is read as a ZIP archive but must carry the .cfg extension, compared
                // without regard to case; missing files, other extensions and empty files end the
                // method silently.
                if (fileInfo.Exists && fileInfo.Extension.Equals(".cfg", StringComparison.InvariantCultureIgnoreCase))
                {
                    byte[] fileData = File.ReadAllBytes(selectedFileNameIncludingTheAbsolutePath);

                    if (fileData.Length > 0)
                    {
                        bool triggerErrorMessage = false;

                        // The store-to-device question is asked before unpacking; Cancel sets the
                        // flag and ends the import, while No or an unsynchronized project leads to
                        // a project-only import.
                        bool downloadTheFileToDrive = CheckAndConfirmToImportToDevice(ref triggerErrorMessage);

                        if (triggerErrorMessage)
                        {
                            return true;
                        }

                        // These two calls fill the instance dictionaries in order: first the ZIP
                        // entries keyed by file name, then the entries unpacked from Conf.pck
                        // together with the remaining ZIP entries.
                        UnZipTheConfPackageFile(fileData);

                        DecodeThePckAndCompatibilityFiles();

                        // The compatibility check runs only when the package carries
                        // PrdConfigPackCompat.cfg with content; a package without that file is
                        // imported unchecked.
                        if (dictionaryOfFileNameAndData != null &&
                            dictionaryOfFileNamesAndTheirVersion != null
                            && dictionaryOfFileNameAndData.ContainsKey(("PrdConfigPackCompat.cfg")))
                        {
                            byte[] importedCompatibilityData =
                                dictionaryOfFileNameAndData["PrdConfigPackCompat.cfg"];
                            if (importedCompatibilityData != null &&importedCompatibilityData.Length>0)
                            {
                                // Compatibility data of the current project, read from the model
                                // so the imported words can be compared with it.
                                byte[] projectCompatData = deviceParameterModel.GetFileContent("PrdConfigPackCompat", "V1","");

                                // On a mismatch CheckForCompatibility has already told the user,
                                // so the import stops before any file is written.
                                if (!CheckForCompatibility(importedCompatibilityData,projectCompatData,downloadTheFileToDrive))
                                {
                                    return true;
                                }
                            }
                        }

                        if (dictionaryOfFileNamesAndTheirVersion != null && dictionaryOfFileNameAndData != null)
                        {
                            foreach (KeyValuePair<string, byte[]> keyPair in
                                dictionaryOfFileNameAndData)
                            {
                                string fileId = null;
                                string folderId = null;
                                string key = keyPair.Key;
                                // Maps package entry names to model file and folder ids; for
                                // example, Custom/Conf2/Cus.cfg becomes folder Custom/Conf2 and
                                // file Cus. Entries that match no rule keep a null file id and are
                                // skipped.
                                if (key.Equals("PrdConfigPackCompat.cfg"))
                                {
                                    folderId = "PrdConfigPackCompat";
                                    fileId = "PrdConfigPackCompat";
                                }
                                else if (key.Equals("Common/CfgBaseNotFactVar.cfg"))
                                {
                                    folderId = "CfgBaseNotFactVar";
                                    fileId = "CfgBaseNotFactVar";
                                }
                                else
                                {
                                    string[] keyData = key.Split('/');
                                    //CFG file for Custom Apps
                                    if ((keyData[0].Equals("Custom") || keyData[0].Equals("OEM")) && ((keyData[1].Contains("Conf")) && keyData.Length == 3))
                                    {
                                        folderId = keyData[0] + "/" + keyData[1];
                                        // The file id is the name up to its first dot, so
                                        // App.v2.cfg gives App.
                                        fileId = keyData[2].Split('.')[0];
                                        if (keyData[1] == "Conf1" || keyData[1] == "Conf2" ||
                                            keyData[1] == "Conf3")
                                        {
                                            // Conf1 to Conf3 entries also mark the matching
                                            // offline device state parameter, for example
                                            // CusConf2Value for Conf2.
                                            UtilityClass.UpdateDeviceStateParamOffline(deviceBrick,
                                                "Cus" + keyData[1] + "Value");
                                        }

                                    }
                                    else
                                    {
                                        //File data for Ethernet & Can slot cards
                                        if (keyData[0].Equals("Modules"))
                                        {
                                            // Module entries are recognized by fixed segment
                                            // values: Modules/x/1/ADV/y/Config.eth maps to
                                            // EthernetEmbV2, and Modules/x/A/ADV/UAP0/Config.eth
                                            // maps to ComOption; any other module path is skipped.
                                            if (keyData.Length >= 6 && "1".Equals(keyData[2]) &&
                                                "ADV".Equals(keyData[3]) && "Config.eth".Equals(keyData[5]))
                                                folderId = fileId = "EthernetEmbV2";
                                            else if (keyData.Length >= 6 && "A".Equals(keyData[2]) &&
                                                     "ADV".Equals(keyData[3]) && "UAP0".Equals(keyData[4]) &&
                                                     "Config.eth".Equals(keyData[5]))
                                                folderId = fileId = "ComOption";
                                        }
                                    }
                                }
                                // Only ids the model declares as supported are written, each with
                                // the version the model reported for it; other entries are dropped
                                // silently.
                                if (fileId != null && dictionaryOfFileNamesAndTheirVersion.ContainsKey(fileId))
                                {
                                    deviceParameterModel.SetFileContent(fileId,
                                        dictionaryOfFileNamesAndTheirVersion[fileId], keyPair.Value, folderId, ImportCFGFile);
                                }

                            }
                        }

                        if (downloadTheFileToDrive)
                        {
                            // The whole package as read from disk is sent to the device, not the
                            // unpacked entries.
                            DownloaToDevice(fileData);
                        }
                        else
                        {
                            // Project-only import: the resource culture is switched to the UI
                            // culture before the success message is built.
                            CultureInfo cultureInfo = kernel.ServicesManager.GetUICulture();

                            if (cultureInfo != null)
                            {
                                Resource.Culture = cultureInfo;
                            }

                            MsgConf msgConfig = new MsgConf
                            {
                                defaultResultButton = MsgBt.Ok,
                                buttonsList = MsgStyle.OK,
                                iconType = MsgIco.icError,
                                title = Resource.Message_Title_ImportConfiguration
                            };

                            if (functionManager != null)
                            {
                                string message = Resource.Message_ImportSuccesful;
                                functionManager.DisplayMessageDialogBox(msgConfig,
                                new List<string> { message });
                            }
                        }
                        // Raised on both the store and the project-only paths, once the model has
                        // been written.
                        kernel.ServicesManager.NotifyEvent("OnParameterChanged", "<OnParameterChanged/>");
                    }

                }
            }
            return true;
        }

        /// <summary>
        /// Asks the ParametersManagerServices service whether a configuration modification may
        /// proceed; when that service is not registered, or its answer is not a bool, the
        /// modification is allowed.
        /// </summary>
        protected  bool ValidateModification()
        {
            bool resultOfModification = true;

            if (kernel.ServicesManager.SynchronousServiceRegistered("ParametersManagerServices"))
            {
                object[] parametersManagerMode = new object[]
                {
                    PMServicesType.TypeOfDatasetChange,
                    TypeOfDatasetChange.ConfigurationModified
                };
                object[] result = kernel.ServicesManager.ExecuteInternalService("ParametersManagerServices",
                    parametersManagerMode);
                if (result != null && result.Length > 0 && result[0] is bool)
                {
                    resultOfModification = (bool)result[0];
                }
            }

            return resultOfModification;

        }

        /// <summary>
        /// Reads up to 27 big-endian 16-bit words into a fixed 27-slot array, ignoring a trailing
        /// odd byte and leaving missing slots at 0. For bytes 01 02 the pair is swapped to 02 01,
        /// which BitConverter reads as 0x0102 on a little-endian host.
        /// </summary>
        private ushort[] parseCompatData(byte[] compatData)
        {
            ushort[] resultOfCompatData = new ushort[27]; // Max possible number for the compat 26 and 0 to 26 is 27 

            byte[] tempBytes = new byte[2];
            for (int i = 0; i < compatData.Length / 2; i++)
            {
                if (i == 27)
                    break;
                tempBytes[0] = compatData[i * 2 + 1];
                tempBytes[1] = compatData[i * 2];
                resultOfCompatData[i] = BitConverter.ToUInt16(tempBytes, 0);
            }
            if (compatData.Length / 2 == 22)
                resultOfCompatData[22] = 0;
            return resultOfCompatData;
        }
        /// <summary>
        /// Strips the file framing from both inputs, parses each into 27 words and requires
        /// equality only at the listed positions; words at other positions may differ. On failure
        /// it shows an error before returning false.
        /// </summary>
        private bool CheckForCompatibility(byte[] importedCompatData, byte[] projectCompatData,bool downloadtoDrive)
        {
            bool result = false;
            ushort[] importedArrayValue = parseCompatData(GetActualData(importedCompatData));
            ushort[] dataToDeviceArrayValue = parseCompatData(GetActualData(projectCompatData));
            // 11 - CUSTOM_ARJ051,12 - CUSTOM_ARJ052,14 - DCM19,15 - DCM20, 16- DCM26, 17 - CUSTOM_AR06049 18 - APPL_AR06049, 22 - HOST , 25 - OEM_AR06002 , 26 - OEM_AR06055
            ushort[] beckOffForCompat = new ushort[] {11, 12, 15, 16,17,18,25,26,14,22 };
            // Read before the comparison because the failure text depends on it: YES selects
            // Message_ImportNotCompatible, and any other value selects
            // Message_ImportNotCompatibleWithProject.
            var checkIfValueNeedsToBeReported =systemDeviceBrick.ExtraDataParametersManager.GetElement("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value") as IAttribute;
            // Both arrays come from parseCompatData with 27 slots, so the length check passes and
            // each listed index is in range; a listed index of 27 or more would throw.
            if (importedArrayValue != null && dataToDeviceArrayValue != null &&
                importedArrayValue.Length == dataToDeviceArrayValue.Length)
            {
                result = true;
                for (int i = 0; i < beckOffForCompat.Length; i++)
                {
                    int pos = beckOffForCompat[i];
                    if (importedArrayValue[pos] != dataToDeviceArrayValue[pos])
                    {
                        result = false;
                        break;
                    }
                }
            }
            if (!result)
            {
                CultureInfo cultureInfo = kernel.ServicesManager.GetUICulture();
                if (cultureInfo != null)
                {
                    Resource.Culture = cultureInfo;
                }
                MsgConf messageConfigImportFailure = new MsgConf
                {
                    defaultResultButton = MsgBt.Ok,
                    buttonsList = MsgStyle.OK,
                    iconType = MsgIco.icError,
                    title = Resource.Message_Title_ImportConfiguration
                };
                if (functionManager != null)
                {
                    string messageImportDeviceNotCompatible = Resource.Message_ImportNotCompatibleWithProject;
                    if (checkIfValueNeedsToBeReported != null && checkIfValueNeedsToBeReported.AsString() == "YES")
                        messageImportDeviceNotCompatible = Resource.Message_ImportNotCompatible;
                   functionManager.DisplayMessageDialogBox(messageConfigImportFailure,
                        new List<string> { messageImportDeviceNotCompatible });
                }

                //Notify user for incompatability
            }
            return result;
        }

        /// <summary>
        /// Runs on the worker thread started by DownloaToDevice and writes the package bytes to a
        /// fixed file on the device through the DownloadFile communication service. Element 0 of
        /// the answer is parsed as a bool and element 1 supplies the failure text; an answer that
        /// is null or has fewer than two elements counts as failure with no reason.
        /// </summary>
        private void ImportToDevice(object arguments)
        {
            byte[] data = arguments as byte[];
            bool result = true;
            string targetFilename = @"User:/Drive/Conf/ConfPackage.cfg";
            bool isSuccess = false;
            bool iscommunicationTimedOut = false;
            string failureReason = null;
            object[] resultValue = null;
            FileTransferArgs importFileTransferArgs = new FileTransferArgs();
            importFileTransferArgs.FileOpenMode = "w";
            importFileTransferArgs.FilePath = targetFilename;
            importFileTransferArgs.OperationAborted = false;
            importFileTransferArgs.DataToTransfer = data;
            // When the link is already in timeout, no transfer is attempted.
            if (!deviceBrick.protocolsManager.IsInTimeout())
                resultValue = deviceBrick.protocolsManager.ExecuteCommunicationService("DownloadFile", importFileTransferArgs);
            else
                iscommunicationTimedOut = true;
            if (resultValue != null && resultValue.Length > 1)
            {
                bool.TryParse(resultValue[0].ToString(), out isSuccess);
                if (!isSuccess)
                {
                    failureReason = resultValue[1] as string;
                }
            }
            // Timeout is checked again after the transfer, so a timeout during it reports the
            // timeout text even if the service answered.
            if (deviceBrick.protocolsManager.IsInTimeout() | iscommunicationTimedOut)
            {
                result = false;
                importStatusData.Status = "Communication time out";
            }
            else if (!isSuccess)
            {
                result = false;
                importStatusData.Status = failureReason;
            }
            downloadStatus = result;
            // Set last, after Status and downloadStatus, so anything watching this flag sees the
            // final status.
            importStatusData.ImportCompleted = true;
        }

        /// <summary>
        /// Decides from the device's protection options whether the package may be stored. A
        /// configuration marked not writable shows a protection message and refuses. Unprotected,
        /// unlocked or unknown states, or a write-allowed right, pass. A locked device goes through
        /// the unlock service, and any other state returns false.
        /// </summary>
        private  bool BeforeDownload(object arguments)
        {
            bool result = false;
            // Cleared on each call, so a relock from an earlier store cannot carry over into this
            // one.
            relockingOfDeviceRequired = false;
            userPassword = string.Empty;

            protectionManager.ReadConfigurationInfo(transferRights);
            int dlr = transferRights.Dlr;
            ProtectionOptions.DriveState driveState = (ProtectionOptions.DriveState)transferRights.Psst;
            if (dlr == (int)Dlr.Write.IsNotAllowedXml)
            {
                CultureInfo cultureInfo = kernel.ServicesManager.GetUICulture();

                if (cultureInfo != null)
                {
                    Resource.Culture = cultureInfo;
                }
                MsgConf messageConfigurationProtected;


                messageConfigurationProtected = new MsgConf
                {
                    title = Resource.PROTECTION,
                    iconType = MsgIco.icError,
                    buttonsList = MsgStyle.OK
                };

                List<String> message = new List<string>
                {
                    Resource.STORE_TO_DEVICE_NOT_ALLOWED
                };
                deviceBrick.FunctionManager.DisplayMessageDialogBox(messageConfigurationProtected, message);
            }
            else if (driveState == ProtectionOptions.DriveState.Unprotected
                     || driveState == ProtectionOptions.DriveState.ProtectedUnlocked
                     || driveState == ProtectionOptions.DriveState.Unknown
                     || dlr == (int)Dlr.Write.IsAllowed
                     )
            {
                result = true;
            }
            else if (driveState == ProtectionOptions.DriveState.ProtectedLocked)
            {
                object[] rightsResult = null;

                rightsResult = ProtectionUnlock(deviceBrick, (int)DtmActions.WriteConfiguration);
                // The unlock answer needs at least four elements. When element 2 is false and
                // element 0 is true, the password in element 3 is kept for relocking. When element
                // 0 is false, a warning is posted. When element 2 is true, the store is refused
                // without a message, and a missing service also refuses.
                if (rightsResult != null && rightsResult.Length > 3)
                {
                    result = false;
                    
                    if (!(bool)rightsResult[2])
                    {
                        if ((bool)rightsResult[0])
                        {

                            userPassword = rightsResult[3] as string;
                            result = true;
                            relockingOfDeviceRequired = true;
                        }
                        else
                        {
                            kernel.ServicesManager.NotifyError(ErrorLevel.ServiceWarning,
                                Resource.ERROR_CANNOT_UNLOCK);

                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Relocks only when BeforeDownload unlocked the device, using the password it captured; it
        /// returns true in every case.
        /// </summary>
        private  bool AfterDownload(object arguments)
        {
            if (relockingOfDeviceRequired)
            {
                ProtectionRelock(deviceBrick, userPassword);
            }
            return true;
        }

        /// <summary>
        /// Returns null when the device offers no ProtectionUnlock service, which BeforeDownload
        /// treats as a refusal.
        /// </summary>
        protected object[] ProtectionUnlock(IDeviceBrick device, int currentAction)
        {
            object[] result = null;
            if (device.SynchronousServiceExists("ProtectionUnlock"))
            {
                result = device.ExecuteSynchronousDeviceService("ProtectionUnlock", currentAction);

            }
            return result;
        }

        protected void ProtectionRelock(IDeviceBrick device, string m_userPassword)
        {
            if (device.SynchronousServiceExists("ProtectionRelock"))
            {
                device.ExecuteSynchronousDeviceService("ProtectionRelock", m_userPassword);

            }
        }
        /// <summary>
        /// Stores the package only when BeforeDownload allows it; otherwise nothing runs and no
        /// result message appears. The transfer runs on its own thread while the status dialog is
        /// shown with the shared status object, and the finally block relocks and reports success
        /// or failure even if the dialog throws.
        /// </summary>
        private  void DownloaToDevice(object arguments)
        {
            if (arguments is byte[] && BeforeDownload(arguments))
            {
                try
                {
                    importStatusData = new ImportStatusData();
                    importStatusData.ImportCompleted = false;
                    Thread importToDeviceThread = new Thread(ImportToDevice);
                    importToDeviceThread.Start(arguments);

                    functionManager.DisplayComplexDialogBox("ImportStatusDialog", "ImportStatusDialog", importStatusData);
                    // Join makes downloadStatus final before the finally block reads it.
                    importToDeviceThread.Join();
                }
                finally
                {
                    AfterDownload(arguments);
                    CultureInfo cultureInfo = kernel.ServicesManager.GetUICulture();

                    if (cultureInfo != null)
                    {
                        Resource.Culture = cultureInfo;
                    }
                    MsgConf msgConfig = new MsgConf
                    {
                        defaultResultButton = MsgBt.Ok,
                        buttonsList = MsgStyle.OK,
                        iconType = MsgIco.icError,
                        title = Resource.Message_Title_ImportConfiguration
                    };
                    String defaultMessage = String.Empty;
                    if (functionManager != null)
                    {
                        // downloadStatus was set by ImportToDevice; a failed transfer or a timeout
                        // shows the failure text.
                        if (downloadStatus)
                        {
                            defaultMessage = Resource.Message_ImportSuccesfulToDevice;
                        }
                        else
                        {
                            defaultMessage = Resource.Message_ImportFailedToDevice;
                        }
                    }
                    if (functionManager != null)
                        {
                            functionManager.DisplayMessageDialogBox(msgConfig,
                            new List<string> { defaultMessage });
                    }
                }
            }
        }
        /// <summary>
        /// Function used to check parameter synchronization value to perform Store to device operation.
        /// </summary>
        /// <param name="CancelTheOperation">Set to true if the parameter synchronized is in Yes and Operator clicks on Cancel </param>
        /// <returns>True/False</returns>
        private  bool CheckAndConfirmToImportToDevice(ref bool CancelTheOperation)
        {
            // Without a Synchronized value of YES, or without a function manager, no question is
            // asked and the import stays project-only.
            bool downloadFile = false;
            string path = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
            var checkIfValueNeedsToBeReported = systemDeviceBrick.ExtraDataParametersManager.GetElement(path) as IAttribute;
            if ((checkIfValueNeedsToBeReported != null) && (checkIfValueNeedsToBeReported.AsString() == "YES"))
            {
                CultureInfo cultureInfo = kernel.ServicesManager.GetUICulture();

                if (cultureInfo != null)
                {
                    Resource.Culture = cultureInfo;
                }
                MsgConf messageConfigImportConfirm = new MsgConf
                {
                    defaultResultButton = MsgBt.Yes,
                    buttonsList = MsgStyle.YesNoCancel,
                    iconType = MsgIco.Question,
                    title = Resource.Message_Title_ImportConfiguration
                };

                if (functionManager != null)
                {
                    //Display the message that Store to device will reset the datasets
                    MsgBt msgResult = functionManager.DisplayMessageDialogBox(messageConfigImportConfirm,
                    new List<string> { Resource.Message_ImportToDevice });

                    //For Yes,store the file to device . For Cancel Operation,return from from here.
                    //For No return false without performing any operation.
                    if (msgResult == MsgBt.Yes)
                    {
                        downloadFile = true;
                    }
                    else if (msgResult == MsgBt.btCancel)
                    {
                        CancelTheOperation = true;
                    }
                }

            }
            return downloadFile;
        }

        /// <summary>
        /// Drops an 8-byte header and a 4-byte trailer, so a 20-byte input yields bytes 8 to 15.
        /// Null input or input shorter than 12 bytes gives an empty array, which parseCompatData
        /// turns into all zeros.
        /// </summary>
        private byte[] GetActualData(byte[] fileData)
        {
            byte[] actualDataArray = new byte[0];
            const int dataChunkSize = 12;
            const int offset = 4;
            if (fileData != null && fileData.Length > 0 && fileData.Length >= dataChunkSize)
            {
                actualDataArray = new byte[fileData.Length-dataChunkSize];
                Array.Copy(fileData, dataChunkSize - offset, actualDataArray, 0, fileData.Length - dataChunkSize);
            }
            return actualDataArray;
        }

        /// <summary>
        /// Returns true, after telling the user to apply or cancel, only in configuration mode
        /// while the root device reports a pending edit; otherwise the import may go on.
        /// </summary>
        private bool CheckForModfiedData()
        {
            bool result = false;
            if (kernel.DtmMode == DtmMode.Conf)
            {
                const string isEditingpath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsEditing";
                if (systemDeviceBrick != null)
                {
                    var isPendingEdit = systemDeviceBrick.ExtraDataParametersManager.GetElement(isEditingpath) as IAttribute;
                    if (isPendingEdit != null)
                    {
                        if (isPendingEdit.AsBoolean())
                        {
                            result = true;
                            CultureInfo cultureInfo = kernel.ServicesManager.GetUICulture();

                            if (cultureInfo != null)
                            {
                                Resource.Culture = cultureInfo;
                            }
                            MsgConf confirmationOfImportingConf = new MsgConf
                            {
                                defaultResultButton = MsgBt.Ok,
                                buttonsList = MsgStyle.OK,
                                iconType = MsgIco.icError,
                                title = Resource.Message_Title_ImportConfiguration
                            };
                            if (functionManager != null)
                            {
                                functionManager.DisplayMessageDialogBox(confirmationOfImportingConf,
                                    new List<string> {Resource.Message_ApplyCancelBeforeImport});
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// This function is executed at serveice completion.
        /// It enables the parameter consistency again.
        /// </summary>
        /// <param name="interupted">Is the service interupted?</param>
        /// <param name="arguments">arguments for this function</param>
        /// <returns>Results of the operation</returns>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // Consistency is re-enabled whether or not the run was interrupted, undoing the
            // disable done in BeforeRun.
            if (_OpalParametersManagerPort != null)
            {
                _OpalParametersManagerPort.EnableConsistency();    
            }
            return (base.AfterRun(interupted, arguments));
        }


        /// <summary>
        /// Function used to unzip the Conf package file to store all the files and it's content under dictionaryOfUploadedFilesAndData.
        /// </summary>
        /// <param name="confPackageFileData">The conf package file data</param>
        private void UnZipTheConfPackageFile(byte[] confPackageFileData)
        {
            // Entries are keyed by their last path segment, so folders are flattened and a later
            // entry with a name already seen is skipped.
            using (ZipInputStream zipInputStream = new ZipInputStream(new MemoryStream(confPackageFileData)))
            {
                // Recreated on each call, so entries from an earlier package never mix in.
                dictionaryOfUploadedFilesAndData = new Dictionary<string, byte[]>();

                ZipEntry zipEntry;

                while ((zipEntry = zipInputStream.GetNextEntry()) != null)
                {
                    if (!zipEntry.IsDirectory)
                    {
                        if (zipEntry.FileName != null)
                        {
                            int index = zipEntry.FileName.LastIndexOf("/", StringComparison.Ordinal);
                            string fileName = zipEntry.FileName;
                            if (index != -1)
                            {
                                index++;
                                fileName = zipEntry.FileName.Substring(index, zipEntry.FileName.Length - index);
                            }

                            try
                            {
                                if (!dictionaryOfUploadedFilesAndData.ContainsKey(fileName))
                                {
                                    // The buffer is sized from the entry's stated uncompressed
                                    // size and filled in a loop, because a single Read may return
                                    // fewer bytes than requested.
                                    byte[] buffer = new byte[zipEntry.UncompressedSize];
                                    int totalRead = 0;
                                    int bytesRead;
                                    while (totalRead < buffer.Length &&
                                           (bytesRead = zipInputStream.Read(buffer, totalRead, buffer.Length - totalRead)) > 0)
                                    {
                                        totalRead += bytesRead;
                                    }
                                    dictionaryOfUploadedFilesAndData.Add(fileName, buffer);
                                }
                            }
                            catch (Exception)
                            {
                                // A read error ends unzipping with the entries collected so far;
                                // the caller is not told, and later steps work on the partial set.
                                return;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Function used to unzip the Conf package (.PCK) file and PrdConfigPackCompat.cfg file to store all the files its content
        /// and total number of files in the .PCK file unde dictionaryOfFileNameAndData
        /// </summary>
        private void DecodeThePckAndCompatibilityFiles()
        {
            // Recreated on every call, so a package that fails the check below leaves it empty and
            // no file is imported.
            dictionaryOfFileNameAndData = new Dictionary<string, byte[]>();

            // Only a package holding exactly three files, after folders are flattened, is decoded.
            if (dictionaryOfUploadedFilesAndData != null && dictionaryOfUploadedFilesAndData.Count == 3)
            {
                //First filter out the .PCK and cmptFile
                foreach (KeyValuePair<String, byte[]> kvp in
                    dictionaryOfUploadedFilesAndData)
                {
                    // Conf.pck is a sequence of records: one length byte, that many ASCII name
                    // bytes, a 4-byte big-endian content length, then the content. For example, 05
                    // 'a.cfg' 00 00 00 03 followed by three bytes yields entry a.cfg with 3 bytes
                    // of content.
                    if (kvp.Key.Equals("Conf.pck"))
                    {
                        byte[] pckFileData = kvp.Value;
                        int pos = 0;

                        while (pos < pckFileData.Length)
                        {
                            byte nameLength = pckFileData[pos];
                            byte[] nameByte = new byte[nameLength];

                            pos++;
                            // Stops when the name and the length field would run past the end of
                            // the data.
                            if (pckFileData.Length - pos < nameLength + 4)
                            {
                                break;
                            }
                            Array.Copy(pckFileData, pos, nameByte, 0, nameByte.Length);
                            string fileName = Encoding.ASCII.GetString(nameByte);

                            // Move to length field
                            pos += nameLength;
                            byte[] lengthByte = new byte[4];
                            Array.Copy(pckFileData, pos, lengthByte, 0, lengthByte.Length);
                            Array.Reverse(lengthByte);
                            uint len = BitConverter.ToUInt32(lengthByte, 0);

                            // move to next field containing content
                            pos += lengthByte.Length;
                            // Stops when the stated content length exceeds the remaining bytes,
                            // keeping the entries already decoded.
                            if (len > (uint)(pckFileData.Length - pos))
                            {
                                break;
                            }
                            byte[] content = new byte[len];
                            Array.Copy(pckFileData, pos, content, 0, content.Length);

                            // Move to next file
                            pos += content.Length;

                            // Padding NULs and a leading slash are removed, so a name such as
                            // /Common/CfgBaseNotFactVar.cfg matches the keys used in
                            // ExecuteFunction.
                            fileName = fileName.Trim('\0');
                            fileName = fileName.TrimStart('/');
                            if (!dictionaryOfFileNameAndData.ContainsKey(fileName))
                            {
                                dictionaryOfFileNameAndData.Add(fileName, content);
                            }
                        }
                    }
                    else if (!dictionaryOfFileNameAndData.ContainsKey(kvp.Key))
                    {
                        // Other ZIP files, such as PrdConfigPackCompat.cfg, are kept under their
                        // own names unless that name is already present.
                        dictionaryOfFileNameAndData.Add(kvp.Key, kvp.Value);
                    }
                }
            }
        }


    }
}
