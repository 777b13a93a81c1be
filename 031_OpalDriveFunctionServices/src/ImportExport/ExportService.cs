/*
 * Exports a drive's configuration to a user-chosen file as a zipped package. BeforeRun loads the
 * device's supported-file list (file key to version), the common-file names, the Ethernet type
 * attribute and the option-card flag. ExecuteFunction then asks for a target path, prunes safety
 * files from that list, and has EncodeTheDataToDownload map each remaining file to an archive path
 * and fetch its bytes into dictionaryOfFileNameAndData. PrePareConfPackageFile serialises that map
 * into Conf.pck inside a fresh temp folder and zips it with minizip.exe into ConfPackage.cfg,
 * whose bytes become the exported file. AfterRun deletes the temp folder, so these steps must run
 * in this order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DD.FM;
using DD.FM.Architecture;
using System.Security.Cryptography;
using System.IO;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;

using ParametersManager.Valorizations.Model;
using GUILibraryInterfaces.DialogBox;
using System.Windows.Forms;

using CommonDtmShared;
using CommonDtmShared.Common;
using System.Diagnostics;
using static CommonDtmShared.FactorySettings.FactorySettingsOptions;
using DllCheckSumManager;
using OpalChecksumManager;

namespace OpalDriveFunctionServices.ImportExport
{
    /// <summary>
    /// Function service run through BeforeRun, ExecuteFunction and AfterRun. It keeps its file maps
    /// and flags in fields that are rebuilt on each run.
    /// </summary>
    public class ExportService : FunctionService
    {
        #region Private Constants

        private const string myFunctionModelId = "ExportService";
        private const string serviceId = "ExportService";
        /// <summary>
        /// Appended to the kernel's DomainId to build the element id used to look up the
        /// FunctionsManagerBrick that shows dialogs.
        /// </summary>
        private const string functionManagerBrickPath = "#FunctionModule#FunctionModule.DD.UserFunctions";
        /// <summary>
        /// Attribute path of the Ethernet type on the root device's extra-data parameters. Its
        /// string value decides whether the embedded Ethernet and embedded security policy files
        /// are exported.
        /// </summary>
        private const string ETHERNET_TYPE = "MDL#Environment|CFG#ApplicativeStates|PRM#EthernetType|ATB#value";
        /// <summary>
        /// Threshold for the VGP parameter. A VGP below this value selects the "C" Profinet
        /// security policy path, and any other value selects the "A" path.
        /// </summary>
        private const int ProfinetSecuritySupportFirmwareValue = 13;

        #endregion

        #region Private Fields

        /// <summary>
        /// Archive path (or bare name for PrdConfigPackCompat.cfg and MANIFEST.MF) mapped to file
        /// bytes. EncodeTheDataToDownload fills it and PrePareConfPackageFile serialises it.
        /// </summary>
        private Dictionary<string, byte[]> dictionaryOfFileNameAndData;
        /// <summary>
        /// Supported file key, without the ".cfg" extension, mapped to the version passed to
        /// GetFileContent. It is copied on each BeforeRun.
        /// </summary>
        private Dictionary<string, string> dictionaryOfFileNamesAndTheirVersion;
        /// <summary>
        /// Names of the files stored under the shared ConfCmn folders instead of a
        /// per-configuration folder.
        /// </summary>
        private List<string> confCommonFiles;
        /// <summary>
        /// True when the O1CT card type is "ADV". It controls whether ComOption and the option-card
        /// security policy get module paths and whether ComOption is packaged.
        /// </summary>
        private bool communicationCardExists;
        private IModel deviceParameterModel;
        private readonly CommonParametersManager.IDtmParametersManagerPort _parametersManagerPort;
        private readonly FunctionsManagerBrick functionManager;
        private readonly DeviceBrick deviceBrick;
        IDeviceBrick systemDeviceBrick;
        /// <summary>
        /// Temp folder created by PrePareConfPackageFile and deleted by AfterRun.
        /// </summary>
        private string confPackageParentPath;
        private FactorySettingsMode mode;

        bool IsCustomConf1Exists = false;
        bool IsCustomConf2Exists = false;
        bool IsCustomConf3Exists = false;
        bool IsOemMode = false;
        private IAttribute ethernetTypeAtt;

        #endregion

        #region Constructor

        /// <summary>
        /// Takes the owning DeviceBrick and derives the root device, the parameters-manager port
        /// (null when the cast fails) and the function manager used for dialogs.
        /// </summary>
        public ExportService(IArchitectureElement serviceOwner)
            : base(myFunctionModelId, serviceId, serviceOwner)
        {
            var deviceBrick = serviceOwner as DeviceBrick;

            if (deviceBrick != null)
            {
                this.deviceBrick = deviceBrick;
            }

            // The root device supplies the Ethernet type, CAL support and safety-module attributes
            // read later.
            systemDeviceBrick = this.deviceBrick.GetRootDevice();

            _parametersManagerPort = deviceBrick.ParametersManager as CommonParametersManager.IDtmParametersManagerPort;

            this.functionManager = this.deviceBrick.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(this.deviceBrick.Kernel.DomainId + functionManagerBrickPath);

        }

        #endregion

        #region Public Functions

        public override bool BeforeRun(params object[] arguments)
        {

            // The file list is reloaded as a copy on every run. Entries removed by
            // RemoveSafetyModuleTokenExists therefore apply to one run only.
            if (this._parametersManagerPort != null)
            {
                // The "DeviceParameters" model supplies the supported-file list, the RAM
                // parameters and the file contents.
                this.deviceParameterModel = this._parametersManagerPort.GetModel("DeviceParameters");

                if (this.deviceParameterModel != null)
                {
                    var supportedFileDetails = deviceParameterModel.GetSupportedFileDetails();
                    dictionaryOfFileNamesAndTheirVersion = supportedFileDetails != null ? new Dictionary<string, string>(supportedFileDetails) : null;
                }
            }

            // Recreated on every run so the membership tests in EncodeTheDataToDownload and
            // BuildConfigDependantFiles always see the same five names.
            confCommonFiles = new List<string>() { 
            "CfgCommonNotFactVar.cfg", 
            "CfgCommonPrm.cfg" , 
            "CfgParametersProtectionVar.cfg" , 
            "CfgHmiConfigurationsNameVar.cfg",
            "CfgBaseNotFactVar.cfg"
            };

            if (systemDeviceBrick != null && systemDeviceBrick.ExtraDataParametersManager != null)
            {
                ethernetTypeAtt = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(ETHERNET_TYPE);
            }

            // Computed after deviceParameterModel is loaded, because the card type is read from
            // that model.
            this.UpdateCommunicationBoardExistsFlag();

            return base.BeforeRun(arguments);
        }

        protected override bool ExecuteFunction()
        {
            // Use the FunctionManager service to display the "save as" dialog box.
            var fileDialogSettings = new FileDialogSettings("SaveFileDialog", 
                Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                Properties.Resource.Confpackage_FileName, Properties.Resource.Confpackage_Extension, false);

            if (this.functionManager != null)
            {
                // display file dislog
                object[] dialogResult = this.functionManager.DisplayFileDialogBox(fileDialogSettings);

                // dialah[0]= 1 confirm save button,0 is for cancel
                if (dialogResult != null && (int)dialogResult[0] == 1)
                {
                    //replaces the file dialog setting object from object 
                    FileDialogSettings fileDialogSetting = (FileDialogSettings)dialogResult[1];

                    // Taken before ".cfg" may be appended below. A file named "export" has no
                    // extension, so it becomes "export.cfg".
                    string selectedFileextension = Path.GetExtension(fileDialogSetting.SelectedFile);

                    // The pruning must happen before EncodeTheDataToDownload, which walks the
                    // supported-file list. Removed safety files are then absent from every
                    // configuration folder in the package.
                    object[] ifSafetyModuleIsPreset = CheckIfSafetyModuleIsPresent();
                    RemoveSafetyModuleTokenExists(ifSafetyModuleIsPreset);

                    // ".cfg" is appended when the name has no extension or a different one.
                    if (!selectedFileextension.Equals(".cfg", StringComparison.CurrentCultureIgnoreCase))
                        fileDialogSetting.SelectedFile += ".cfg";

                    var filePath = fileDialogSetting.SelectedFile;

                   this.EncodeTheDataToDownload();

                    // Returns null when minizip fails or its checksum check fails. In that case
                    // nothing is written and no message is shown.
                    byte[] confPackfile = PrePareConfPackageFile();

                    if (confPackfile != null && confPackfile.Length > 0)
                    {
                        var isExceptionOccured = false;

                        try
                        {
                            // Only an exception thrown here turns the message below into the
                            // failure text.
                            File.WriteAllBytes(filePath, confPackfile);
                        }

                        catch (Exception ex)
                        {
                            isExceptionOccured = true;
                        }
                        finally
                        {
                            // Apply culture selected by User
                            System.Globalization.CultureInfo currentCulture = this.kernel.ServicesManager.GetUICulture();
                            if (null != currentCulture)
                            {
                                // Set before the resource strings below are read, so the title and
                                // message follow the user's UI culture.
                                Properties.Resource.Culture = currentCulture;
                            }

                            // Message Configuration
                            var messageConfiguration = new MsgConf();
                            messageConfiguration.defaultResultButton = MsgBt.OK;
                            messageConfiguration.buttonsList = MsgStyle.OK;
                            messageConfiguration.iconType = MsgIco.Information;

                            // Message Title
                            messageConfiguration.title = Properties.Resource.Message_Title_Export_Configuration;

                            // Message Content Message Configuration Failed
                            var message = Properties.Resource.Message_Export_Configuration_NoSuccess;

                            if (!isExceptionOccured)
                            {
                                // Message Content 
                                message = Properties.Resource.Message_Configuration_Export_Success;
                            }

                            if (this.functionManager != null)
                            {
                                // Display dialog box
                                this.functionManager.DisplayMessageDialogBox(messageConfiguration, new List<string> { message });
                            }
                        }
                    }
                }
            }

            return true;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // Deletes the temp folder even when the run was interrupted. A null path (packaging
            // never reached) is ignored.
            RemoveConfPackageFolder(confPackageParentPath);

            return base.AfterRun(interupted, arguments);
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Builds Conf.pck from dictionaryOfFileNameAndData in a new temp folder, then runs minizip
        /// to zip it. The archive also holds PrdConfigPackCompat.cfg and MANIFEST.MF as loose
        /// files. Returns the bytes of the resulting ConfPackage.cfg, or null when setup fails, the
        /// minizip checksum is rejected, or minizip does not report exit code 0.
        /// </summary>
        private byte[] PrePareConfPackageFile()
        {
            byte[] confPackagefile = null;
            bool IsException = false;

            String minizipPath = null;
            bool isPckCrtCompleted = false;

            if (this.kernel != null)
            {
                String absoluteDrive_BinPath = this.kernel.GetFullAbsoluteBinPath("");
                try
                {
                    // A GUID-named folder keeps each export's intermediate files apart from any
                    // other.
                    var tempPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());

                    if (Directory.Exists(tempPath))
                    {
                        Directory.Delete(tempPath, true);
                    }

                    Directory.CreateDirectory(tempPath);
                    confPackageParentPath = tempPath;
                    minizipPath = Path.Combine(absoluteDrive_BinPath, "minizip.exe");
                }
                catch (Exception ex)
                {
                    IsException = true;
                }
            }

            /* Get conf package file path */
            if (!IsException)
            {
                var confConfigPackFilePath = Path.Combine(confPackageParentPath, "ConfPackage.cfg");

                // minizip takes the archive file first and then the files to add. The flags -1 and
                // -9 are compression-level options, and -j stores the files without their folder
                // paths.
                var minizipArgument = new StringBuilder();
                minizipArgument.AppendFormat("-1 ");
                minizipArgument.AppendFormat("-9 ");
                minizipArgument.AppendFormat("-j ");
                minizipArgument.AppendFormat("\"");
                minizipArgument.AppendFormat(confConfigPackFilePath);
                minizipArgument.AppendFormat("\" ");
                var prdFilePath = Path.Combine(confPackageParentPath, "PrdConfigPackCompat.cfg");
                minizipArgument.AppendFormat("\"");
                minizipArgument.AppendFormat(prdFilePath);
                minizipArgument.AppendFormat("\" ");
                var ManifestFilePath = Path.Combine(confPackageParentPath, "MANIFEST.MF");
                minizipArgument.AppendFormat("\"");
                minizipArgument.AppendFormat(ManifestFilePath);
                minizipArgument.AppendFormat("\" ");
                
                var pckFilePath = Path.Combine(confPackageParentPath, "Conf.pck");
                minizipArgument.AppendFormat("\"");
                minizipArgument.AppendFormat(pckFilePath);
                minizipArgument.AppendFormat("\" ");

                List<byte> fileData = new List<byte>();

                foreach (var item in dictionaryOfFileNameAndData)
                {
                    // Keys that contain "ComOption.cfg" are packaged only when the ADV card
                    // exists. Without the card, ComOption keeps its "/Custom/Conf0/ComOption.cfg"
                    // key from EncodeTheDataToDownload and is skipped here.
                    if (!item.Key.Contains("ComOption.cfg") || communicationCardExists)
                    {
                        String Path = item.Key;
                        // PrdConfigPackCompat.cfg and MANIFEST.MF are also written as separate
                        // files, because minizip adds them next to Conf.pck. Inside Conf.pck their
                        // names get a leading "/".
                        if (item.Key == "PrdConfigPackCompat.cfg")
                        {
                            using (FileStream fileStream = System.IO.File.Create(System.IO.Path.Combine(confPackageParentPath, item.Key), item.Value.Length))
                            {
                                fileStream.Write(item.Value, (int)0, (int)item.Value.Length);
                            }
                            Path = "/" + Path;
                        }

                        if (item.Key == "MANIFEST.MF")
                        {
                            using (FileStream fileStream = System.IO.File.Create(System.IO.Path.Combine(confPackageParentPath, item.Key), item.Value.Length))
                            {
                                fileStream.Write(item.Value, (int)0, (int)item.Value.Length);
                            }
                            Path = "/" + Path;
                        }

                        // Each record in Conf.pck is one byte holding the name length (including
                        // this trailing zero), the ASCII name, a four-byte length and the data.
                        // Example: "/MANIFEST.MF\0" gives a length byte of 13, and 300 data bytes
                        // give a length field of 00 00 01 2C.
                        Path = Path + "\0";

                        var name = System.Text.Encoding.ASCII.GetBytes(Path);

                        var Length = BitConverter.GetBytes(item.Value.Length);
                        // BitConverter uses machine byte order. Reversing it on a little-endian
                        // host puts the most significant byte first.
                        Array.Reverse(Length);
                        fileData.Add((byte)name.Length);
                        fileData.AddRange(name);
                        fileData.AddRange(Length);
                        fileData.AddRange(item.Value);
                    }
                }

                using (FileStream fileStream = System.IO.File.Create(System.IO.Path.Combine(confPackageParentPath, "Conf.pck"), fileData.Count))
                {
                    fileStream.Write(fileData.ToArray(), (int)0, (int)fileData.Count);
                }

                var argument = minizipArgument.ToString().Trim();
                if (!string.IsNullOrEmpty(minizipPath))
                {
                    // minizip.exe is started only when its hash matches one of the accepted keys.
                    // Otherwise a warning box is shown and null is returned.
                    if ((new ValidateDllCheckSum().ValidateChecksum(minizipPath, OpalChecksumManager.OpalChecksumManager.PossibleExeHashKeys)))
                    {
                        var procStartInfo = new System.Diagnostics.ProcessStartInfo(minizipPath, argument);
                    

                        procStartInfo.CreateNoWindow = true;
                        procStartInfo.RedirectStandardOutput = true;
                        procStartInfo.RedirectStandardError = true;
                        procStartInfo.RedirectStandardInput = true;
                        procStartInfo.UseShellExecute = false;
                        procStartInfo.WorkingDirectory = confPackageParentPath;

                        Process process = new System.Diagnostics.Process();
                        process.StartInfo = procStartInfo;
                        using (process)
                        {
                            // The handlers are empty, but reading stdout and stderr asynchronously
                            // drains the redirected pipes so minizip cannot stall on a full
                            // buffer.
                            process.ErrorDataReceived += new DataReceivedEventHandler(process_ErrorDataReceived);
                            process.OutputDataReceived += new DataReceivedEventHandler(process_OutputDataReceived);

                            // Deleted before the run, so the archive is built from scratch and
                            // does not add to a previous export.
                            if (File.Exists(confConfigPackFilePath))
                            {
                                File.Delete(confConfigPackFilePath);
                            }

                            try
                            {
                                process.Start();
                                process.BeginErrorReadLine();
                                process.BeginOutputReadLine();
                            }
                            catch (Exception ex)
                            {
                                isPckCrtCompleted = false;
                            }
                        
                            // Polls in 5 ms steps until minizip exits. The caller stays blocked
                            // for the whole compression.
                            while (!process.HasExited)
                            {
                                process.WaitForExit(5);
                            }

                            Trace.WriteLine(string.Format("FMP : minizip.exe process has exited ? = {0}", process.HasExited.ToString()));

                            if (process.HasExited)
                            {
                                // Only exit code 0 allows the archive to be read back.
                                if (process.ExitCode == 0)
                                {
                                    isPckCrtCompleted = true;
                                }
                                else if (process.ExitCode == -1)
                                {
                                    isPckCrtCompleted = false;
                                }
                            }

                            if (isPckCrtCompleted)
                            {
                                confPackagefile = File.ReadAllBytes(confConfigPackFilePath);
                            }
                        }
                    }

                    else
                    {
                        System.Windows.Forms.MessageBox.Show(Utilities.Checksum_Validation_Warning_Message, Utilities.Warning_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            return confPackagefile;
    }

        /// <summary>
        /// Deletes the temp folder and its contents. Deletion errors are swallowed, so AfterRun
        /// still reaches the base call.
        /// </summary>
        private void RemoveConfPackageFolder(string confPackagePath)
        {
            if (confPackagePath != null)
            {
                try
                {
                    if (Directory.Exists(confPackagePath))
                    {
                        Directory.Delete(confPackagePath,true);
                    }

                }
                catch (Exception ex)
                {

                }
            }
        }
        /// <summary>
        /// Fills dictionaryOfFileNameAndData by mapping each supported file key to an archive path
        /// and fetching its content. It then adds per-configuration files and Consistent.log
        /// markers for Conf0, for each custom configuration flagged on the device, and for the OEM
        /// tree in OEM mode. It ends with the fixed CfgBaseNotFactVar content and MANIFEST.MF. The
        /// map is cleared first, so each run starts empty.
        /// </summary>
        private void EncodeTheDataToDownload()
        {
            // Equals 15. It is stored as the second byte of every Consistent.log entry.
            byte confVersion = 0b1111;
            if (dictionaryOfFileNameAndData == null)
            {
                dictionaryOfFileNameAndData = new Dictionary<string, byte[]>();
            }else
                dictionaryOfFileNameAndData.Clear();

            var driveFunctionsUtility = new DriveFunctionsUtility();
            mode = driveFunctionsUtility.GetFactorySettingsModeFromCgty(deviceBrick);

            // Each flag adds a matching "/Custom/ConfN/" folder below, plus "/OEM/ConfN/" when in
            // OEM mode.
            IsCustomConf1Exists = driveFunctionsUtility.ReadDeviceStateParamOffline(this.deviceBrick, "CusConf1Value");
            IsCustomConf2Exists = driveFunctionsUtility.ReadDeviceStateParamOffline(this.deviceBrick, "CusConf2Value");
            IsCustomConf3Exists = driveFunctionsUtility.ReadDeviceStateParamOffline(this.deviceBrick, "CusConf3Value");
            
            if(mode == FactorySettingsMode.OEMMode)
            {
                IsOemMode = true;
            }

            if (dictionaryOfFileNamesAndTheirVersion != null)
            {
                foreach (KeyValuePair<string, string> entry in dictionaryOfFileNamesAndTheirVersion)
                {
                    var fileName = entry.Key + ".cfg";
                    var fileVersion = entry.Value;
                    var fileNameToGetData = entry.Key;

                    // Mapping examples: "CfgCommonPrm" becomes "/Custom/ConfCmn/CfgCommonPrm.cfg",
                    // and an ordinary key "X" becomes "/Custom/Conf0/X.cfg".
                    // PrdConfigPackCompat.cfg keeps its bare name, which PrePareConfPackageFile
                    // matches exactly.
                    if (confCommonFiles.Contains(fileName))
                    {
                        fileName = "/Custom/ConfCmn/" + fileName;
                    }

                    else if (fileName.Equals("EthernetEmbV2.cfg"))
                    {

                        // Skipped only when the Ethernet type is known and is not "Embeded". A
                        // missing attribute still exports the file.
                        if (ethernetTypeAtt != null && !ethernetTypeAtt.AsString().Equals("Embeded"))
                        {
                            continue;
                        }
                        /* Read Ethernet file path from application parameter */
                        var ethernetFilePath = driveFunctionsUtility.GetFilePathForEthernet(deviceBrick, "Ethernet_Embedded_File_Path");
                        // The module path comes from an application parameter and is appended to
                        // "/Modules".
                        fileName = "/Modules" + ethernetFilePath;
                     }

                     else if(fileName.Equals("ComOption.cfg") && communicationCardExists)
                     {
                        /* Read Ethernet file path from application parameter */
                        var ethernetFilePath = driveFunctionsUtility.GetFilePathForEthernet(deviceBrick, "Ethernet_Option_File_Path");
                        fileName = "/Modules" + ethernetFilePath;
                     }

                    else if (fileName.Equals("SecurityPolicyFileEncoder.cfg"))
                    {
                        if (ethernetTypeAtt != null && !ethernetTypeAtt.AsString().Equals("Embeded"))
                        {
                            continue;
                        }
                       fileName = "/Security/1/ADV/IPCL/securityPolicy.cfg";
                    }

                    else if (fileName.Equals("SecurityPolicyFileEncoderAdvEthOption.cfg") && communicationCardExists)
                    {
                        fileName = "/Security/A/ADV/UAP0/securityPolicy.cfg";
                    }
                    else if (fileName.Equals("SecurityPolicyFileEncoderForProfinet.cfg"))
                    {
                        // Exported only when a PNT/PNT2 card is fitted and the option card reports
                        // CAL support.
                        if (!ProfinetModuleExist() || !IsOptionModuleSupportsCAL())
                        {
                            continue;
                        }
                        var VGPValue = deviceParameterModel?.GetConfiguration("RAM")?.GetParameter("VGP")?.GetAttribute("Value")?.AsObject();
                        if (VGPValue != null)
                        {
                            // Example: VGP 12 is below 13, so the file goes to the "C" path. VGP
                            // 13 or more goes to the "A" path. A missing VGP leaves the bare file
                            // name.
                            var vgp = Convert.ToInt32(VGPValue);

                            if (vgp < ProfinetSecuritySupportFirmwareValue)
                            {
                                fileName = "/Security/C/PNT/IOC/securityPolicy.cfg";
                            }
                            else
                            {
                                fileName = "/Security/A/PNT/IOC/securityPolicy.cfg";
                            }
                        }
                    }

                     else if (!fileName.Equals("PrdConfigPackCompat.cfg") && !fileName.Equals("CfgBaseNotFactVar.cfg"))
                     {
                         fileName = "/Custom/Conf0/" + fileName;
                     }
                    

                    // When two keys map to the same path, the first one wins. A null content from
                    // the model adds nothing.
                    if (!dictionaryOfFileNameAndData.ContainsKey(fileName))
                    {
                        // The empty third argument asks for the Conf0 content.
                        // BuildConfigDependantFiles passes the target path instead.
                        var fileData = deviceParameterModel?.GetFileContent(fileNameToGetData, fileVersion, "");

                        if (fileData != null)
                            dictionaryOfFileNameAndData.Add(fileName, fileData);

                        if (ethernetTypeAtt != null && fileNameToGetData.Equals("EthernetEmbV2") && fileData != null && ethernetTypeAtt.AsString().Equals("Embeded"))
                        {
                            // Stores the MD5 of the embedded Ethernet file as its signature. This
                            // only happens when the Ethernet type is exactly "Embeded".
                            this.dictionaryOfFileNameAndData["/Modules/Conf/1/ADV/IPCL/Config.sig"] = MD5.Create().ComputeHash(fileData);    
                        }

                        if ("ComOption".Equals(fileNameToGetData) && fileData != null)
                        {
                            var opzConfiguration = deviceParameterModel?.GetConfiguration("RAM");
                            var correspondingParameter = opzConfiguration?.GetParameter("O1CT");
                            var cardType = correspondingParameter?.GetAttribute("Value");
                            if (cardType != null && string.Equals(cardType.AsString(), "ADV", StringComparison.OrdinalIgnoreCase))
                            {
                                // Signature for the option-card module file, added only for an ADV
                                // card.
                                this.dictionaryOfFileNameAndData["/Modules/Conf/A/ADV/IPCL/Config.sig"] = MD5.Create().ComputeHash(fileData);
                            }
                        }
                    }
                }

                // The same marker is added to every configuration folder that is built. A second
                // Add to an existing key would throw.
                var confFlag = new byte[] { 0, confVersion };
                dictionaryOfFileNameAndData.Add("/Custom/Conf0/Consistent.log", confFlag);

                if (IsCustomConf1Exists)
                {
                    this.BuildConfigDependantFiles("/Custom/Conf1/");
                    dictionaryOfFileNameAndData.Add("/Custom/Conf1/Consistent.log", confFlag);
                }

                if (IsCustomConf2Exists)
                {
                    this.BuildConfigDependantFiles("/Custom/Conf2/");
                    dictionaryOfFileNameAndData.Add("/Custom/Conf2/Consistent.log", confFlag);
                }

                if (IsCustomConf3Exists)
                {
                    this.BuildConfigDependantFiles("/Custom/Conf3/");
                    dictionaryOfFileNameAndData.Add("/Custom/Conf3/Consistent.log", confFlag);
                }

                if (IsOemMode)
                {
                    // OEM mode copies the configuration-dependent files into an "/OEM/Conf0/" tree
                    // and shared files into "/OEM/ConfCmn/". It also uses a different fixed
                    // CfgBaseNotFactVar content than the non-OEM branch.
                    BuildConfigDependantFiles("/OEM/Conf0/");
                    dictionaryOfFileNameAndData.Add("/OEM/Conf0/Consistent.log", confFlag);
                 

                    dictionaryOfFileNameAndData.Add("/Common/CfgBaseNotFactVar.cfg",
                            new byte[] { 0, 1, 7, 16, 0, 3, 0, 1, 10, 18, 182, 217, 193 });

                    if (IsCustomConf1Exists)
                    {
                        this.BuildConfigDependantFiles("/OEM/Conf1/");
                        dictionaryOfFileNameAndData.Add("/OEM/Conf1/Consistent.log", confFlag);
                    }
                    if (IsCustomConf2Exists)
                    {
                        this.BuildConfigDependantFiles("/OEM/Conf2/");
                        dictionaryOfFileNameAndData.Add("/OEM/Conf2/Consistent.log", confFlag);
                    }
                    if (IsCustomConf3Exists)
                    {
                        this.BuildConfigDependantFiles("/OEM/Conf3/");
                        dictionaryOfFileNameAndData.Add("/OEM/Conf3/Consistent.log", confFlag);
                    }
                }
                else
                {
                    dictionaryOfFileNameAndData.Add("/Common/CfgBaseNotFactVar.cfg",
                       new byte[] { 0, 1, 7, 16, 0, 3, 0, 1, 0, 61, 60, 15, 23 });
                }

                byte[] manifestData = Properties.Resource.MANIFEST;
                // Added under its bare name, which PrePareConfPackageFile matches to write it as a
                // loose file for minizip.
                dictionaryOfFileNameAndData.Add("MANIFEST.MF", manifestData);
            }
        }
        /// <summary>
        /// Sets communicationCardExists from O1CT, true for "ADV" in any letter case and false for
        /// other types. When any lookup step is null the flag keeps its previous value.
        /// </summary>
        private void UpdateCommunicationBoardExistsFlag()
        {
            if (this.deviceParameterModel != null)
            {
                var opzConfiguration = this.deviceParameterModel.GetConfiguration("RAM");
                if (opzConfiguration != null)
                {
                    var correspondingParameter = opzConfiguration.GetParameter("O1CT");
                    if (correspondingParameter != null)
                    {
                        var cardType = correspondingParameter.GetAttribute("Value");
                        if (cardType != null)
                        {
                            var type = cardType.AsString();

                            if (String.Equals(type, "ADV", StringComparison.InvariantCultureIgnoreCase))
                            {
                                this.communicationCardExists = true;
                            }
                            else
                            {
                                this.communicationCardExists = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when O1CT is exactly "PNT" or "PNT2". Letter case is compared as written.
        /// </summary>
        private bool ProfinetModuleExist()
        {
            bool result = false;
            var opzConfiguration = this.deviceParameterModel?.GetConfiguration("RAM");
            if (opzConfiguration != null)
            {
                var correspondingParameter = opzConfiguration.GetParameter("O1CT");
                if (correspondingParameter != null)
                {
                    var cardType = correspondingParameter.GetAttribute("Value");
                    if (cardType != null)
                    {
                        var type = cardType.AsString();
                        if (type == "PNT" || type == "PNT2")
                        {
                            result = true;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Copies configuration-dependent files under confName. Device-level files
        /// (PrdConfigPackCompat, ComOption, EthernetEmb, EthernetEmbV2, SecurityPolicyFileEncoder,
        /// the Profinet policy) are skipped. Common files are skipped except for OEM folders, where
        /// all but CfgBaseNotFactVar go once to "/OEM/ConfCmn/". Example: "/Custom/Conf1/" with key
        /// "X" gives "/Custom/Conf1/X.cfg".
        /// </summary>
        private void BuildConfigDependantFiles(string confName)
        {
            foreach (var KeyPair in dictionaryOfFileNamesAndTheirVersion)
            {
                var fileName = KeyPair.Key + ".cfg";

                var fileVersion = KeyPair.Value;
                // SecurityPolicyFileEncoderAdvEthOption.cfg is not in this list, so it also
                // receives the confName prefix.
                if (!fileName.Equals("PrdConfigPackCompat.cfg") && !fileName.Equals("ComOption.cfg") && !fileName.Equals("EthernetEmbV2.cfg")
                    && !fileName.Equals("EthernetEmb.cfg") && !fileName.Equals("SecurityPolicyFileEncoder.cfg")
                    && !fileName.Equals("SecurityPolicyFileEncoderForProfinet.cfg") && !confCommonFiles.Contains(fileName))
                {
                    fileName = (confName + fileName);
                }
                else
                {
                    if (confCommonFiles.Contains(fileName) && !fileName.Equals("CfgBaseNotFactVar.cfg") && confName.Contains("OEM"))
                    {
                        fileName = "/OEM/ConfCmn/" + fileName;
                    }
                    else
                    {
                        continue;
                    }
                }

                if (!this.dictionaryOfFileNameAndData.ContainsKey(fileName))
                {
                    // The target path is passed so the model can return the content for that
                    // configuration.
                    var fileData = deviceParameterModel?.GetFileContent(KeyPair.Key, fileVersion, fileName);

                    if (fileData != null)
                        dictionaryOfFileNameAndData.Add(fileName, fileData);
                }
            }
        }

        void process_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
        }

        void process_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
        }

        /// <summary>
        /// Returns false when the root device or the CAL attribute is missing.
        /// </summary>
        private bool IsOptionModuleSupportsCAL()
        {
            bool result = false;
            var isCalOptionCardAtt = systemDeviceBrick?.ExtraDataParametersManager?.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#CalAttributes|ATB#IsCalOptionCardSupportsCal");
            if (isCalOptionCardAtt != null)
            {
                result = isCalOptionCardAtt.AsBoolean();
            }

            return result;
        }

        /// <summary>
        /// Returns { safetyOptionStatus, tokenStatus } from the drive's O3CT value: "136" or "143"
        /// set the first, "142" sets the second, and any other value or an exception leaves both
        /// false.
        /// </summary>
        private object[] CheckIfSafetyModuleIsPresent()
        {
            bool safetyOptionStatus = false; bool tokenStatus = false;
            try
            {
                IAttribute attrValue = systemDeviceBrick.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_O3CT");
                if (attrValue != null)
                {
                    string SafetyValue = attrValue.AsString();
                    if (SafetyValue == "136" || SafetyValue == "143")
                    {
                        safetyOptionStatus = true;
                    }
                    else if (SafetyValue == "142")
                    {
                        tokenStatus = true;

                    }

                }

            }
            catch (Exception ex)
            {

            }
            return new object[] { safetyOptionStatus, tokenStatus };

        }

        /// <summary>
        /// Prunes safety files from the supported-file list for this run. With no safety card and
        /// both files listed, both are removed, which covers "142" and unknown values. With a card
        /// but no token, as for "136", only CfgSafetyConfigurationVar is removed. When only that
        /// file is listed and both flags are false, the second branch removes it.
        /// </summary>
        private void RemoveSafetyModuleTokenExists(object[] ifSafetyModuleIsPresent)
        {
            if (ifSafetyModuleIsPresent == null || ifSafetyModuleIsPresent.Length <= 1)
                return;
            bool safetyCardPresent = (bool)ifSafetyModuleIsPresent[0];
            bool tokenPresent = (bool)ifSafetyModuleIsPresent[1];
            try
            {
                if (!safetyCardPresent && dictionaryOfFileNamesAndTheirVersion.ContainsKey("CfgSafetyConfigurationVar") && dictionaryOfFileNamesAndTheirVersion.ContainsKey("CfgSafetyCustomVar"))
                {
                    dictionaryOfFileNamesAndTheirVersion.Remove("CfgSafetyConfigurationVar");
                    dictionaryOfFileNamesAndTheirVersion.Remove("CfgSafetyCustomVar");
                }
                else if (!tokenPresent && dictionaryOfFileNamesAndTheirVersion.ContainsKey("CfgSafetyConfigurationVar"))
                {
                    dictionaryOfFileNamesAndTheirVersion.Remove("CfgSafetyConfigurationVar");
                }

            }
            catch (Exception ex)
            {

            }
        }

        #endregion
    }

}
